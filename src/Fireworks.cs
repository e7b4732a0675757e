/*
 * Launches bursts of firework particle effects while the inherited active flag is set. Update
 * checks the clock each frame, and once a random delay has passed it restarts the timer and starts
 * a coroutine that spawns a short volley of firework instances. Each instance is tinted either
 * from a small set of level palette entries or with a random color.
 */
using UnityEngine;
using System.Collections;

public class Fireworks : SwitchTarget {

    [SerializeField]
    protected bool useLevelColor = false;

    [SerializeField]
    protected GameObject prefabFireworks;

    /// <summary>
    /// Lower and upper bound, in seconds, of the random wait between volleys.
    /// </summary>
    protected Vector2 timeDelayFireworks = new Vector2(1.0f, 2.0f);
	protected float timeLastFireworks = 0.0f;
	protected float nextRandomDelay = 0.0f;

    private void Start() {
	    this.SetNextRandomDelay();
    }

	private void Update () {
		if(this.isActive) {
		    this.UpdateFireworks();
		}
	}

	private void UpdateFireworks() {
	    // timeLastFireworks only moves when a volley fires, so a target that stays inactive for a
	    // while fires at once when it becomes active again.
	    if(Time.time > (this.timeLastFireworks + this.nextRandomDelay)) {
	        this.timeLastFireworks = Time.time;
	        this.SetNextRandomDelay();
			this.StartCoroutine(this.DoFireworks());
	    }
	}

	private void SetNextRandomDelay() {
	    this.nextRandomDelay = Random.Range(this.timeDelayFireworks.x, this.timeDelayFireworks.y);
	}

    protected IEnumerator DoFireworks() {

        float x, y, z, wait;
        GameObject firework;
        // The integer Random.Range excludes its upper bound, so each volley holds 4 to 7
        // fireworks.
        int amount = Random.Range(4, 8);
		for(int i = 0; i < amount; i++) {
		    wait = Random.Range(0.05f, 0.1f);
		    x = Random.Range(-8.0f, 8.0f);
		    y = Random.Range(-8.0f, 4.0f);
		    z = 15.0f;
		    firework = (GameObject)Object.Instantiate(this.prefabFireworks, new Vector3(x, y, z), Quaternion.identity);

			// This is the default tint and also the value of case 0 below.
			Color clrLevel = LevelCreation._COLORSLEVEL[12];
			if(this.useLevelColor) {
				int rand = Random.Range(0, 4);
				switch(rand) {
					case 0:
						clrLevel = LevelCreation._COLORSLEVEL[12];
						break;
					case 1:
						clrLevel = LevelCreation._COLORSLEVEL[14];
						break;
					case 2:
						clrLevel = LevelCreation._COLORSLEVEL[0];
						break;
					case 3:
						clrLevel = LevelCreation._COLORSLEVEL[6];
						break;
				}
			}


			// Without useLevelColor, the tint is a random color passed through the clamping helper
			// with 1.0f.
			Color clr = this.useLevelColor ? clrLevel : Extensions.ClampKeepColorHigh(Extensions.RandomColor(default(Color)), 1.0f);
			firework.particleSystem.renderer.material.SetColor("_TintColor", clr);

		    // Spacing the spawns 0.05 to 0.1 seconds apart staggers the volley instead of spawning
		    // it in one frame.
		    yield return new WaitForSeconds(wait);
		}

    }

}
