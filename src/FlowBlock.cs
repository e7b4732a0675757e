/*
 * Runs a block that the switch system turns between two orientations, a base rotation and the
 * opposite-facing rotation, and changes its material and collision to match. In Trick mode the
 * block also spins by 90 degrees on a timer. The two static helpers convert between a z Euler
 * angle and one of four screen directions.
 */
using UnityEngine;

public class FlowBlock : SwitchTarget {

    public enum FlowType {Normal, Trick};

    [SerializeField]
    protected FlowType flowType = FlowType.Normal;

    /// <summary>
    /// The rotation the block has when inactive, taken from its placed transform.
    /// </summary>
    protected Vector3 baseRotation;
    /// <summary>
    /// The rotation facing opposite to baseRotation, used while the block is active.
    /// </summary>
    protected Vector3 targetRotation;

    [SerializeField]
    protected Material matOn;
    [SerializeField]
    protected Material matOff;

    protected float timeLastTrick = 0.0f;
    protected float timeDelayTrick = 1.0f;
    protected float timeDelayTrickFast = 0.1f;

    private void Start() {
        this.baseRotation = transform.rotation.eulerAngles;
        // A placed z of 270 maps to right, so the target becomes the left rotation of 90.
        Vector3 dir = FlowBlock.RotationToDirection(transform.rotation.eulerAngles);
        if(dir == Vector3.right) {
            this.targetRotation = FlowBlock.DirectionToRotation(Vector3.left);
        }
        else if(dir == Vector3.left) {
            this.targetRotation = FlowBlock.DirectionToRotation(Vector3.right);
        }
        else if(dir == Vector3.up) {
            this.targetRotation = FlowBlock.DirectionToRotation(Vector3.down);
        }
        else if(dir == Vector3.down) {
            this.targetRotation = FlowBlock.DirectionToRotation(Vector3.up);
        }

        // Blocks linked to a switch count as timed, which lets UpdateTrick spin them faster while
        // they are off.
        this.isTimed = this.IsLinkedToSwitch();
    }

    private void Update() {
        if(this.flowType == FlowType.Trick) {
            this.UpdateTrick();
        }
    }

    private void UpdateTrick() {
        // A timed block that is off spins every 0.1 seconds. In every other case it spins every 1
        // second.
        float delay = this.isTimed && (!this.isActive) ? this.timeDelayTrickFast : this.timeDelayTrick;
        if(Time.time > (this.timeLastTrick + delay)) {
            this.timeLastTrick = Time.time;
            Vector3 rot = transform.rotation.eulerAngles;
            // Mathf.Repeat keeps the angle in the range 0 to 360, for example 270 + 90 becomes 0
            // and not 360.
            rot.z = Mathf.Repeat(rot.z + 90.0f, 360.0f);
            transform.rotation = Quaternion.Euler(rot);
        }
    }

    public override void Init(bool p_state) {
        base.Init(p_state);
        this.SetMaterial();
    }
    public override void Activate(bool p_state) {
        base.Activate(p_state);
        // In Trick mode this snap is later overwritten by UpdateTrick's timed spins.
        transform.rotation = this.isActive ? Quaternion.Euler(this.targetRotation) : Quaternion.Euler(this.baseRotation);
        this.SetMaterial();
    }

    private void SetMaterial() {
        renderer.sharedMaterial = this.isActive ? this.matOn : this.matOff;
        // The collider is enabled only while the block is active, so an inactive block cannot be
        // touched.
        collider.enabled = this.isActive;
    }

    public static Vector3 RotationToDirection(Vector3 p_rotation) {
        // eulerAngles returns z in the range 0 to 360. The negative checks only matter for callers
        // that pass raw angles. The tolerance is 0.1 degrees.
        if(p_rotation.z.IsCloseTo(-90.0f, 0.1f) || p_rotation.z.IsCloseTo(270.0f, 0.1f)) {
            return Vector3.right;
        }

        if(p_rotation.z.IsCloseTo(90.0f, 0.1f) || p_rotation.z.IsCloseTo(-270.0f, 0.1f)) {
            return Vector3.left;
        }

        if(p_rotation.z.IsCloseTo(180.0f, 0.1f) || p_rotation.z.IsCloseTo(-180.0f, 0.1f)) {
            return Vector3.down;
        }

        if(p_rotation.z.IsCloseTo(0.0f, 0.1f)) {
            return Vector3.up;
        }

        // An angle that matches none of the four directions is treated as left.
        return Vector3.left;
    }

    public static Vector3 DirectionToRotation(Vector3 p_direction) {
        if(p_direction == Vector3.right) {
            return new Vector3(0.0f, 0.0f, -90.0f);
        }

        if(p_direction == Vector3.left) {
            return new Vector3(0.0f, 0.0f, 90.0f);
        }

        if(p_direction == Vector3.down) {
            return new Vector3(0.0f, 0.0f, 180.0f);
        }

        // Up, and any vector that is not one of the four directions, maps to zero rotation.
        return Vector3.zero;
    }

}
