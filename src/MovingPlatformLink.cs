/*
 * Relays trigger events to a platform: a ride starts when an object tagged Player enters, but only
 * while the platform is active, and the ride ends on exit if one is in progress.
 */
using UnityEngine;

public class MovingPlatformLink : MonoBehaviour {

    [SerializeField] protected MovingPlatform platformCode;

    #region unity
	private void Start () {
	
	}

	private void Update () {
	
	}

    private void OnTriggerEnter (Collider p_collider) {
        // An inactive platform ignores entry, but an exit still ends a running ride.
        if (!platformCode.IsActive) {
            return;
        }

        if (p_collider.tag == "Player") {
            platformCode.StartPlayerRide(p_collider);
        }
    }

    private void OnTriggerExit (Collider p_collider) {

        if (p_collider.tag == "Player" && platformCode.PlayerIsRiding) {
            platformCode.StopPlayerRide(p_collider);
        }
    }
    #endregion unity
}
