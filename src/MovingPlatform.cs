/*
 * Drives a switch-controlled platform that moves a child object 4 units right or up from this
 * transform and back, pausing 2 seconds at each end. When inactive, it heads back to the start. It
 * also carries the player: DoPlayerRide parents the player to the platform and settles them on
 * top, and UpdateMovement makes the player follow and ends the ride on death. A short raycast
 * ahead of the platform kills a player in its path. A platform that is not linked to a switch
 * activates itself at Start.
 */
using UnityEngine;
using System.Collections;

public class MovingPlatform : SwitchTarget {

    #region enums
    public enum Direction { Horizontal, Vertical }
    #endregion enums

	#region editor
    protected const float _pauseTime = 2f;
    [SerializeField] protected Direction direction;
    [SerializeField] protected Renderer rendererIndicator;
    [SerializeField] protected GameObject objectPlatform;
    [SerializeField] protected Material matOff, matOn;
    protected Vector3 startPosition, endPosition;
    protected float pauseStart;
    protected Vector3 target;
    protected bool doReturn;
    protected bool isMoving;
    #endregion editor

    #region properties
    public bool IsMoving { get { return isMoving; } }
    #endregion properties

    #region unity
	private void Start () {
        startPosition = transform.position;
        endPosition = transform.position;

        switch (direction) {
            case Direction.Horizontal:
                endPosition = transform.position + (Vector3.right * 4);
                break;
            case Direction.Vertical:
                endPosition = transform.position + (Vector3.up * 4);
                break;
        }

        target = endPosition;
        // The indicator shows the base class's starting state before any activation.
        SetMaterial(isActive);

        if (!IsLinkedToSwitch()) {
            Activate(true);
        }

        // A PlayerMovement with a Player component must exist in the scene, or these lookups leave
        // null references for Update.
        pm = FindObjectOfType<PlayerMovement>();
        p = pm.GetComponent<Player>();
	}

    [SerializeField]
    protected LayerMask mask;

    private PlayerMovement pm;
    private Player p;
    private void Update () {
        UpdateMovement();

        // This runs every frame, even during the pause in which UpdateMovement returns early.
        if (playerIsRiding && p.HasDied) {
            StopPlayerRide(p.collider);
            StopAllCoroutines();
        }
    }

    private void UpdateMovement () {
        // Each arrival and each Activate restart this timer, so movement resumes 2 seconds later.
        if (Time.time < pauseStart + _pauseTime) {
            return;
        }

        if (isActive) {
            // doReturn flips on every arrival, so an active platform alternates between its two
            // ends.
            target = doReturn ? startPosition : endPosition;
        }
        else {
            target = startPosition;
        }

        isMoving = true;

        if (playerIsRiding) {
            if (pm.GetComponent<Player>().HasDied) {
                StopPlayerRide(pm.collider);
                return;
            }
            pm.FollowTarget();
        }

        // do some kills righ here to make sure none get by them >.>
        Vector3 goSideways = doReturn ? Vector3.left : Vector3.right;
        // A horizontal platform casts left while returning and right otherwise; a vertical one
        // always casts down, whichever way it moves.
        goSideways = direction == Direction.Vertical ? Vector3.down : goSideways;

        // The ray starts 0.25 below the platform's centre, reaches 0.5 units, and hits only layers
        // in mask.
        Ray rayPlayerCrush = new Ray(objectPlatform.transform.position + (Vector3.down * 0.25f), goSideways);
        if (isMoving) {
            RaycastHit hitInfo = new RaycastHit();
            if (Physics.Raycast(rayPlayerCrush, out hitInfo, 0.5f, mask)) {
                if (hitInfo.collider) {
                    PlayerMovement pmCheck = hitInfo.collider.GetComponent<PlayerMovement>();
                    if (pmCheck) {
                        pmCheck.DoDeath();
                    }
                }
            }
        }

        // At 4 units per second, a 4-unit leg takes about one second before the 2-second pause.
        objectPlatform.transform.position = Vector3.MoveTowards(objectPlatform.transform.position, target, Time.deltaTime * 4f);

        // MoveTowards lands exactly on the target, so exact equality detects arrival.
        if (objectPlatform.transform.position == target) {
            pauseStart = Time.time;
            doReturn = !doReturn;
            isMoving = false;
            // Following is not stopped while the player is still settling in DoPlayerRide.
            if (playerIsRiding && !isGettingOn) {
                FindObjectOfType<PlayerMovement>().StopFollowing();
            }
        }
    }
    #endregion unity-

    #region utils
    public override void Activate(bool p_state) {
        base.Activate(p_state);
        SetMaterial(p_state);
        // Restarting the pause timer makes a newly switched platform wait 2 seconds before moving.
        pauseStart = Time.time;
    }

    private void SetMaterial (bool p_state) {
        if (rendererIndicator) {
            Material newMat = p_state ? matOn : matOff;

            // sharedMaterials returns a copy, so the edited array must be assigned back. The
            // renderer needs at least two material slots.
            Material[] mats = rendererIndicator.sharedMaterials;
            mats[1] = newMat;

            rendererIndicator.sharedMaterials = mats;
        }
    }
    #endregion utils

    #region player ride
    protected bool playerIsRiding = false;
    protected bool isGettingOn = false;

    public bool PlayerIsRiding { get { return playerIsRiding; } }

    public void StartPlayerRide (Collider p_collider) {
        PlayerMovement player = p_collider.GetComponent<PlayerMovement>();
        StartCoroutine(DoPlayerRide(player));
    }

    /// <summary>
    /// This unparents the collider passed in, but StopFollowing is called on the first
    /// PlayerMovement found in the scene.
    /// </summary>
    public void StopPlayerRide (Collider p_collider) {
        Transform playerT = p_collider.transform;
        playerT.SetParent(null);
        playerIsRiding = false;

        FindObjectOfType<PlayerMovement>().StopFollowing();
    }

    /// <summary>
    /// An airborne player is reset and slid to local (0, 0.75, 0) at 8 units per second. A grounded
    /// player is waited on until they stop, and then snapped to the same spot.
    /// </summary>
    private IEnumerator DoPlayerRide (PlayerMovement p_movement) {

        // update
        isGettingOn = true;
        playerIsRiding = true;
        p_movement.IsControllable = false;

        p_movement.transform.SetParent(objectPlatform.transform);

        Vector3 pos = Vector3.zero;
        pos.x = 0;
        pos.y = 0.75f;
        pos.z = 0;

        if (p_movement.IsFalling || p_movement.IsJumping) {
            p_movement.Init();
            p_movement.ResetStates();
            p_movement.IsControllable = false;

            while (p_movement.transform.localPosition != pos) {

                // StopAllCoroutines stops every coroutine on this component, not only this ride.
                if (p_movement.GetComponent<Player>().HasDied || !playerIsRiding) {
                    StopAllCoroutines();
                    yield break;
                }

                p_movement.transform.localPosition = Vector3.MoveTowards(p_movement.transform.localPosition, pos, Time.deltaTime * 8f);
                yield return 0;
            }
        }
        // player is moving?
        else {
            // wait for player to stop, this should only take a moment
            while (p_movement.IsMoving) {
                // This holds the pause 0.5 seconds short of expiry, so the platform stays still
                // while the player moves and starts 0.5 seconds after they stop.
                pauseStart = Time.time - (_pauseTime - 0.5f);
                yield return 0;
            }
        }

        isGettingOn = false;

        // The player is snapped to the exact local spot whichever branch ran.
        p_movement.transform.localPosition = pos;
        p_movement.Init();
        p_movement.ResetStates();
        p_movement.IsControllable = false;

        // update controls
        if (!isMoving) {
            p_movement.IsControllable = true;
        }
    }
    #endregion player ride
}
