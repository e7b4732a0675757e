using UnityEngine;

/// <summary>
/// Class that handles player death when the player touches this object.
/// </summary>
public class DamageCheck : MonoBehaviour
{
	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}

    /// <summary>
    /// Kills on entry regardless of power-up, unlike Enemy.
    /// </summary>
    void OnTriggerEnter(Collider p_collider)
    {
        if (p_collider.tag == "Player")
        {
            p_collider.GetComponent<PlayerMovement>().DoDeath();
        }
    }

    /// <summary>
    /// Also kills while the player stays inside, so a player already overlapping on spawn or
    /// respawn still dies.
    /// </summary>
    void OnTriggerStay(Collider p_collider)
    {
        if (p_collider.tag == "Player")
        {
            p_collider.GetComponent<PlayerMovement>().DoDeath();
        }
    }
}
