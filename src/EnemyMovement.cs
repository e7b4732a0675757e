using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class that handles movement of non-stationary enemy objects.
/// </summary>
public class EnemyMovement : MonoBehaviour
{
    /// <summary>
    /// Movement types for the enemy, which can be:
    /// Idle (stationary), Horizontal, Vertical, Homing or Follow.
    /// </summary>
    protected enum EnemyType
    {
        Idle,
        Horizontal,
        Vertical,
        Homing,
        Follow
    }
    [SerializeField]
    protected EnemyType enemyType = EnemyType.Horizontal;

    protected List<Vector3> waypoints;

    /// <summary>
    /// Index should be staying at 0 and 1 by default as
    /// currently we're dealing with only two points.
    /// </summary>
    protected int waypointIndex;

    protected Vector3 startPosition;

    /// <summary>
    /// Determines the speed of the object that's moving (like an enemy).
    /// </summary>
    [SerializeField]
    protected float speed = 6;

    /// <summary>
    /// Determines how far the object will travel from a point to the points
    /// it can travel to.
    /// </summary>
    [SerializeField]
    protected float travelDistance = 3;

    [SerializeField]
    protected bool doesRotateOnMove;
    protected float rotateSpeed;
    protected Quaternion rotBase;

    protected Vector3 velocity = Vector3.zero;
    protected float velocityIncrease = 3f;

    protected bool isMoving;
    /// <summary>
    /// Tells when the object is moving.
    /// </summary>
    public bool IsMoving
    {
        get { return isMoving; }
    }

    protected float timeWait = 2;
    protected float timeLast = 0;

    /// <summary>
    /// The transforms that are moved and rotated. They default to this
    /// object's transform and can be set in the Inspector window for this script.
    /// </summary>
    [SerializeField]
    protected Transform trMovement;
    [SerializeField]
    protected Transform trRotation;

    protected Transform trPlayer;
    protected PlayerMovement pm;
    protected Player player;
    public Player _Player
    {
        get { return player; }
    }
    [SerializeField]
    protected LayerMask mask;

    // Use this for initialization
    void Start ()
    {
        // Waypoints come from the spawn position, so Horizontal and Vertical enemies patrol around
        // where they start.
        waypoints = new List<Vector3>();
        SetWaypoints();
        startPosition = transform.position;
        // Rotation speed scales with speed, e.g. speed 6 gives 10.5 degrees per physics step.
        rotateSpeed = speed * 1.75f;
        rotBase = transform.rotation;

        isMoving = true;

        if (!trMovement)
            trMovement = transform;
        if (!trRotation)
            trRotation = transform;

        // Assumes a Player and PlayerMovement exist in the scene; without them later steps throw.
        player = GameObject.FindObjectOfType<Player>();
        trPlayer = player.transform;
        pm = GameObject.FindObjectOfType<PlayerMovement>();
    }

    void Update()
    {
    }

    void FixedUpdate()
    {
        if (!Finish.HasFinished)
            UpdateFixedMovement();
    }

    private void UpdateFixedMovement()
    {
        if (enemyType == EnemyType.Idle)
            return;
        // Defaults to the current position, so Homing currently has no target and does not move.
        Vector3 target = trMovement.position;

        if (enemyType == EnemyType.Homing)
        {

        }
        else if (enemyType == EnemyType.Horizontal ||
                enemyType == EnemyType.Vertical)
        {
            // Needed because SetWaypoints adds points only for Horizontal and Vertical.
            if (waypoints.Count == 0)
                return;
            target = waypoints[waypointIndex];
        }
        else if (enemyType == EnemyType.Follow)
        {
            bool isBlocked = false;
            // Only horizontal direction is followed; the vertical position never changes here.
            Vector3 dirFollow = trPlayer.position.x > transform.position.x ? Vector3.right : Vector3.left;
            // A powered-up player makes the enemy flee, flipping the direction away from them.
            dirFollow.x = player.IsPoweredUp ? -dirFollow.x : dirFollow.x;
            RaycastHit rc = new RaycastHit();
            if (Physics.Raycast(new Ray(transform.position, dirFollow), out rc, 1f, mask))
            {
                // check for miscellaneous triggers from colliding like level panels
                if (!rc.collider.isTrigger || rc.collider.name.Contains("Gate"))
                {
                    target.x = Mathf.RoundToInt(trMovement.position.x);
                    isBlocked = true;
                }
            }

            // if Player1 isn't leveled with the horizontal dimension of the enemy in question
            // or if the Player can't move due to not being in a controllable state,
            // or there is an object in the way of the enemy's movement
            // in that case, move to the closest whole-number value and halt.
            if (!trPlayer.position.y.IsCloseTo(transform.position.y, 0.5f) ||
                !pm.IsControllable ||
                isBlocked)
            {
                // Finishes moving to the nearest whole x before halting, so stopped enemies rest
                // on grid positions.
                if (isMoving && trMovement.position.x != Mathf.RoundToInt(trMovement.position.x))
                {
                    target.x = Mathf.RoundToInt(trMovement.position.x);
                }
                else
                {
                    trRotation.rotation = rotBase;
                    isMoving = false;
                    return;
                }
            }
            else
            {
                isMoving = true;
                // When fleeing, the target is one unit ahead in the flee direction each step.
                target.x = player.IsPoweredUp ? transform.position.x + dirFollow.x : trPlayer.position.x;
            }
        }

        // Keeps all movement inside x from -10 to 10; a waypoint outside that range counts as
        // reached at the edge.
        target.x = Mathf.Clamp(target.x, -10f, 10f);

        if (enemyType == EnemyType.Horizontal ||
            enemyType == EnemyType.Vertical)
        {
            // Exact arrival starts the wait, which MoveTowards allows by landing exactly on the
            // target.
            if (trMovement.position == target && isMoving)
            {
                isMoving = false;
                timeLast = Time.time;
                trRotation.rotation = rotBase;
            }
            else
            {
                // Waits timeWait seconds (2) at each end before heading to the next waypoint.
                if (!isMoving && Time.time > timeLast + timeWait)
                {
                    // Alternates between the two waypoints: 0, 1, 0, and so on.
                    waypointIndex = (int)Mathf.Repeat((float)(waypointIndex + 1), (float)waypoints.Count);
                    isMoving = true;
                }
            }
        }

        if (isMoving)
        {
            // Uses deltaTime inside FixedUpdate, which Unity returns as the fixed step.
            trMovement.position = Vector3.MoveTowards(trMovement.position, target, Time.deltaTime * speed);
            // Spin direction follows the movement direction along x.
            float targetValue = target.x < transform.position.x ? -1 : 1;
            // Rotation
            trRotation.Rotate(new Vector3(0, targetValue, 0) * rotateSpeed, Space.World);
        }
    }

    private void SetWaypoints()
    {
        switch (enemyType)
        {
            case EnemyType.Horizontal:
                waypoints.Add(transform.position + Vector3.left * travelDistance);
                waypoints.Add(transform.position + Vector3.right * travelDistance);
                break;
            case EnemyType.Vertical:
                waypoints.Add(transform.position + Vector3.up * travelDistance);
                waypoints.Add(transform.position + Vector3.down * travelDistance);
                break;
        }
    }
}
