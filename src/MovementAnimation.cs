/*
 * Animates an object each frame in one of two ways: it moves it back and forth between its start
 * position and start + (x, y, z), or it rotates it by (x, y, z) scaled by a speed. The rotation
 * speed eases toward a target set through SetRotationSpeed. In the "_game" scene, every object not
 * tagged Player stops animating once the game is over or finished.
 */
using UnityEngine;

public class MovementAnimation : MonoBehaviour {

	#region types
    public enum MovementType { Move, Rotate }
    #endregion types

    #region editor
    [SerializeField] protected MovementType movementType;
    /// <summary>
    /// For Move these are the offset to the far end; for Rotate they are the degrees applied each
    /// frame at speed 1.
    /// </summary>
    [SerializeField] protected float x, y, z;
    protected Vector3 actionVector;
    protected Vector3 startPos, endPos, targetPos;
    protected Vector3 velocity;
    [SerializeField] protected float movementDamping = 1f;
    [SerializeField] protected float rotationSpeed = 1f;
    protected float rotationSpeedTarget = 1f;
    #endregion editor

    #region properties
    public MovementType MovementTypeGet { get { return movementType; } }
    #endregion properties

    #region utils
    /// <summary>
    /// Without p_instant only the target changes, and DoRotate eases the current speed toward it.
    /// </summary>
    public void SetRotationSpeed (float p_newSpeed, bool p_instant) {

        if (p_instant) {
            rotationSpeed = p_newSpeed;
        }

        rotationSpeedTarget = p_newSpeed;
    }
    #endregion utils

    #region unity
    private void Awake () {
        // This copies the inspector speed into the target so rotation does not ease from the
        // field's default of 1.
        SetRotationSpeed(rotationSpeed, true);
    }

    private void Start () {

        // set base values
        actionVector = new Vector3(x, y, z);
        startPos = transform.position;
        endPos = startPos + actionVector;

        // default to end position
        targetPos = endPos;
	}
	
	private void Update () {

        // Objects tagged Player keep animating after game over or finish; in any other scene
        // nothing is frozen.
        if (gameObject.tag != "Player" && Application.loadedLevelName == "_game") {
            if (GameOver.IsGameOver || Finish.HasFinished) {
                return;
            }
        }
        
        DoAnimation();
	}

    private void DoAnimation () {

        switch (movementType) {
            case MovementType.Rotate:
                DoRotate();
                break;
            case MovementType.Move:
                DoMove();
                break;
        }
    }

    private void DoRotate () {
        // With a factor of deltaTime × 4, each frame closes about 4·dt of the gap, roughly 6.7%
        // per frame at 60 fps.
        rotationSpeed = Mathf.Lerp(rotationSpeed, rotationSpeedTarget, Time.deltaTime * 4f);
        // The rotation is applied per frame with no deltaTime factor, so the turn per second
        // scales with frame rate.
        transform.Rotate(actionVector * rotationSpeed);
    }

    private void DoMove () {

        // damp between the two
        transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref velocity, Time.deltaTime * movementDamping);

        // check if close to target position
        if (transform.position.IsCloseTo(targetPos, 0.1f)) {
            // Within 0.1 units of the current end, the target swaps to the other end, which makes
            // the object ping-pong.
            targetPos = targetPos == endPos ? startPos : endPos;
        }
    }
    #endregion utils
}
