/*
 * Runs a gate whose movable part slides 0.8 units up while the switch state is active and back
 * down while it is inactive. While up, both its blocking and damaging colliders are turned off. A
 * gate marked as timed flips its own state every 2 seconds. All movement stops after the level is
 * finished or lost.
 */
using UnityEngine;

public class Gate : SwitchTarget {

    [SerializeField]
    protected GameObject objGate;
    [SerializeField]
    protected Collider colliderGateBlock;
    [SerializeField]
    protected Collider colliderGateDamage;

    protected Vector3 startPosition;
    protected Vector3 targetPosition;

	private void Start () {
        base.Start();
        this.startPosition = this.objGate.transform.position;
        // The open position is 0.8 units above the closed one. At the speed of 4 units per second
        // used below, the gate takes 0.2 seconds to travel.
        this.targetPosition = this.objGate.transform.position + (Vector3.up * 0.8f);
        // Snaps to the starting state, so the gate does not slide into place on load.
        this.objGate.transform.position = this.isActive ? this.targetPosition : this.startPosition;
        this.timeDelay = 2.0f;
	}
	
	private void Update () {
	    if((Finish.HasFinished == false) && (GameOver.IsGameOver == false)) {
            this.UpdateMovement();
        }
	}

    private void UpdateMovement() {
        Vector3 target = this.isActive ? this.targetPosition : this.startPosition;
        this.objGate.transform.position = Vector3.MoveTowards(this.objGate.transform.position, target, Time.deltaTime * 4.0f);
        // Uses the inherited timer fields. timeLast is reset before Activate, so the next flip
        // comes a full timeDelay later.
        if(this.isTimed && (Time.time > (this.timeLast + this.timeDelay))) {
            this.timeLast = Time.time;
            this.Activate(!this.isActive);
        }
    }

	public override void Activate(bool p_state) {
	    base.Activate(p_state);
	    // An open gate neither blocks nor damages. A closed gate does both.
	    this.colliderGateBlock.enabled = !this.isActive;
	    this.colliderGateDamage.enabled = !this.isActive;
    }

}
