/*
 * Runs a horizontal laser that kills the player it touches. While firing, three parallel rays in
 * the firing direction look for a Player-tagged collider each frame. A separate ray stretches the
 * drawn beam toward the first obstacle and moves the impact particles to the beam's end. A laser
 * that is not timed fires once at start and holds the beam until Activate makes it timed. A timed
 * laser repeats a cycle: it waits, blinks its warning light in the second half of the wait, fires,
 * holds the beam for 180 frames, and then fades it out. The inherited timeLast is refreshed
 * throughout firing and fading, so the wait starts only when the beam is gone.
 */
using System.Collections;
using UnityEngine;

public class Laser : SwitchTarget {

    [SerializeField]
    protected LineRenderer lineRenderer;
    /// <summary>
    /// The beam's end point as an offset from the laser. Only x changes.
    /// </summary>
    protected Vector3 laserPosition;
    protected Color laserColor;
    protected bool isFiring = false;

    [SerializeField]
    protected GameObject objLaserParticlesPrefab;
    protected GameObject objLaserParticles;

    [SerializeField]
    protected Renderer rendererLaserLight;

    protected Color colorTarget;
    protected Color colorOff;
    protected Color colorOn;

    [SerializeField]
    protected LayerMask mask;
    [SerializeField]
    protected LayerMask maskLaser;

    [SerializeField]
    protected bool laserToLeft = true;
    
    private void Start() {
		base.Start();
		this.timeDelay = 2.0f;

        this.laserPosition = Vector3.zero;
        // Collapses the beam to zero length until the first shot.
        this.lineRenderer.SetPosition(1, this.laserPosition);

        this.laserColor = this.lineRenderer.material.GetColor("_TintColor");
        this.objLaserParticles = (GameObject)Object.Instantiate(this.objLaserParticlesPrefab, this.transform.position, this.objLaserParticlesPrefab.transform.rotation);
        // The particles are parented to the laser, so they can be placed with the same local
        // offset as the beam end.
        this.objLaserParticles.transform.SetParent(this.transform);
        this.HideParticles();

        if(LevelCreation._COLORSLEVEL != null) {
            this.colorOff = LevelCreation._COLORSLEVEL[(int)LevelCreation.Colors.dark_red];
            this.colorOn = LevelCreation._COLORSLEVEL[(int)LevelCreation.Colors.bright_orange];
            this.colorTarget = this.colorOff;
        }

        // Marks the laser active so that a timed laser runs UpdateLaser.
        this.isActive = true;
        if(this.isTimed == false) {
            this.FireLaser();
        }
    }

	// Update is called once per frame
	private void Update () {
	    if((Finish.HasFinished) || (GameOver.IsGameOver)) {
	        this.StopAllCoroutines();
            this.StopLaser();
	        this.lineRenderer.enabled = false;

            if(this.audio) {
                this.audio.Stop();
	        }

	        return;
	    }
		if(this.isFiring) {
		    // The rays are 0.25 units apart, so a player touching the beam above or below its
		    // centre line is still caught.
		    this.CheckForHits(new Ray(this.transform.position, this.laserToLeft ? Vector3.left : Vector3.right));
		    this.CheckForHits(new Ray(this.transform.position + (Vector3.up * 0.25f), this.laserToLeft ? Vector3.left : Vector3.right));
            this.CheckForHits(new Ray(this.transform.position + (Vector3.down * 0.25f), this.laserToLeft ? Vector3.left : Vector3.right));
        }

	    if(this.isTimed) {
	        if(this.isActive) {
                this.UpdateLaser();
	        }
	    }
	}

    private void UpdateLaser() {
        // The warning light's color eases toward its target at rate 2 by default.
        float delay = 2.0f;
        if(this.isFiring == false)
        {
            if(Time.time > (this.timeLast + this.timeDelay))
            {
                this.timeLast = Time.time;
                this.FireLaser();
                this.colorTarget = this.colorOn;
            }
            else if (Time.time > (this.timeLast + (this.timeDelay * 0.5f)))
            {
                // In the second half of the wait, the light eases faster, at rate 16, and switches
                // target whenever it gets within 0.1. This makes it blink before the next shot.
                delay = 16.0f;
                if (this.rendererLaserLight.materials[1].color.IsCloseTo(this.colorTarget, 0.1f))
                {
                    this.colorTarget = (this.colorTarget == this.colorOff) ? this.colorOn : this.colorOff;
                }
            }
        }

        // At 60 fps a rate of 16 moves the light about 27 percent of the remaining way each frame.
        this.rendererLaserLight.materials[1].color = Color.Lerp(this.rendererLaserLight.materials[1].color, this.colorTarget, Time.deltaTime * delay);
    }

    private void CheckForHits(Ray r) {
		RaycastHit hit;
		Physics.Raycast(r, out hit, 32.0f, this.maskLaser);
		// Only the collider is checked. If nothing is hit within 32 units, the collider is null
		// and nothing happens.
		if(hit.collider && (hit.collider.tag == "Player")) {
		    hit.collider.GetComponent<PlayerMovement>().DoDeath();
		}
    }

    private void ShowParticles(Vector3 p_position) {
        if(this.objLaserParticles) {
            this.objLaserParticles.transform.localPosition = p_position;
            if(!this.objLaserParticles.particleSystem.isPlaying) {
                this.objLaserParticles.particleSystem.Play();
            }
            if(!this.objLaserParticles.audio.isPlaying) {
                this.objLaserParticles.audio.Play();
            }
        }
    }
    private void HideParticles() {
        if(this.objLaserParticles) {
            this.objLaserParticles.particleSystem.Stop();
            this.objLaserParticles.audio.Stop();
        }
    }

	public override void Init(bool p_state) {
	    base.Init(p_state);
	}

	public override void Activate(bool p_state) {
	    base.Activate(p_state);
	    // Switching the laser makes it timed, which also releases a continuous beam held in
	    // DoFireLaser. It starts inactive with its light off.
	    this.isTimed = true;
	    this.isActive = false;

	    this.rendererLaserLight.materials[1].color = this.colorOff;
	}

	private void StopLaser() {
	    this.isFiring = false;
        this.HideParticles();
        this.colorTarget = this.colorOff;
	}

    private void FireLaser() {
        if(this.audio) {
            this.audio.Play();
        }

        this.isFiring = true;
        this.rendererLaserLight.materials[1].color = this.colorOn;
        this.StartCoroutine(this.DoFireLaser());
    }
    private IEnumerator DoFireLaser() {
        Color clr = this.laserColor;
        // Restores full alpha after the previous shot's fade.
        clr.a = 1.0f;
        this.laserColor = clr;
        this.lineRenderer.material.SetColor("_TintColor", this.laserColor);

        this.laserPosition = Vector3.zero;
        Vector3 target = this.SetLaserPosition();

        // Extends the beam from zero until it reaches the obstacle, refreshing timeLast so the
        // wait timer cannot run out during a shot.
        while(this.laserPosition != target) {
            this.timeLast = Time.time;
            target = this.SetLaserPosition();
            yield return new WaitForEndOfFrame();
        }

        this.isFiring = true;
        if(this.isTimed == false) {
            // A laser that is not timed keeps its beam until Activate sets isTimed.
            while(this.isTimed == false) {
                this.timeLast = Time.time;
                yield return new WaitForEndOfFrame();
            }
        }
        else {
            // Holds the beam for 180 frames, about 3 seconds at 60 fps, and keeps its length
            // updated in case obstacles move.
            int frames = 180;
		    for(int i = 0; i < frames; i++) {
                this.SetLaserPosition();
		        yield return new WaitForEndOfFrame();
		    }
        }
        this.StopLaser();

		// Fades the beam's alpha at 4 per second, about 0.25 seconds. timeLast is set again at the
		// end, so the next wait counts from the finished fade.
		while(this.laserColor.a != 0.0f) {
		    this.timeLast = Time.time;
		    float a = Mathf.MoveTowards(this.laserColor.a, 0.0f, Time.deltaTime * 4.0f);
		    clr = this.laserColor;
		    clr.a = a;
		    this.laserColor = clr;
		    this.lineRenderer.material.SetColor("_TintColor", this.laserColor);
		    yield return new WaitForEndOfFrame();
		}
		this.timeLast = Time.time;
    }

    private Vector3 SetLaserPosition() {
        Vector3 dir = this.laserToLeft ? Vector3.left : Vector3.right;
        Vector3 dirAlt = this.laserToLeft ? Vector3.right : Vector3.left;
        Vector3 lpos = this.transform.position + (Vector3.down * 0.25f);
        Ray r = new Ray(lpos, dir);
		RaycastHit hit;
		// This ray starts 0.25 units below centre and uses the obstacle mask, not the player mask
		// used by CheckForHits.
		Physics.Raycast(r, out hit, 32.0f, this.mask);

		this.lineRenderer.SetPosition(1, this.laserPosition);
		Vector3 target = this.laserPosition;
		if(hit.collider) {
		    // Stops half a unit short of the hit object's centre, on the side facing the laser.
		    // Facing left from x 0, a block at x -5 gives an end at -4.5.
		    float x = (hit.collider.transform.position.x - this.transform.position.x) + (dirAlt * 0.5f).x;
		    target.x = x;
		}
		else {
		    // With nothing hit, the beam reaches its full 32 units.
		    target.x = (dir * 32.0f).x;
		}

		// The beam grows at 96 units per second, so a full 32-unit beam needs about a third of a
		// second.
		this.laserPosition = Vector3.MoveTowards(this.laserPosition, target, Time.deltaTime * 96.0f);
		this.lineRenderer.SetPosition(1, this.laserPosition);

		Vector3 lposEffect = this.laserPosition;
		this.ShowParticles(lposEffect);

		// Returns the target, not the current end, so DoFireLaser can tell when the beam has
		// finished growing.
		return target;
    }

}
