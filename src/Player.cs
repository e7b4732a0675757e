/*
 * Tracks pickup counts, the timed power-up, and the player's sounds and particle effects.
 * OnTriggerEnter routes each tagged collider to a collection or power-up handler. Reaching
 * scoreMax pixels starts the Finish sequence, and each point pickup refreshes the ScoreUI star
 * display. Sounds play on short-lived instances of audioPrefab. Power-up state is shared by
 * ActivatePowerUp, the expiry check in Update and StopPowerUp; DoDeath also calls StopPowerUp
 * before re-enabling every hidden power-up pickup.
 */
using UnityEngine;

public class Player : MonoBehaviour {
    /// <summary>
    /// Number of Pixel pickups needed to start the finish.
    /// </summary>
    protected int scoreMax = 3;
    protected int score;
    /// <summary>
    /// Replaced in Start by the number of PixelPoint-tagged objects present when the scene starts.
    /// </summary>
    protected int scoreStarsMax = 3;
    protected int scoreStars;
    /// <summary>
    /// Start overwrites this with the looping clip's length minus 0.1, so a 3.0 second clip gives
    /// 2.9 seconds.
    /// </summary>
    protected float powerUpTime = 6.0f;
    [SerializeField]
    protected AudioClip clipDeath;
    [SerializeField]
    protected AudioClip clipBoost;
    [SerializeField]
    protected AudioClip clipCollection;
    [SerializeField]
    protected AudioClip clipJump;
    [SerializeField]
    protected AudioClip clipPowerup;
    [SerializeField]
    protected AudioClip clipPowerupCollect;
    [SerializeField]
    protected AudioClip clipPowerupStop;
    [SerializeField]
    protected GameObject deathEffectPrefab;
    [SerializeField]
    protected GameObject collectionPrefab;
    [SerializeField]
    protected GameObject audioPrefab;
    protected bool isPoweredUp;
    protected bool hasDied;
    protected float powerUpStart;
    protected Color colorBasePlayer;
    protected Color colorFlash;
    protected Color colorTarget;
    /// <summary>
    /// Kept so that a new pickup or StopPowerUp can stop the looping sound.
    /// </summary>
    protected AudioSource asPowerUp;
    
    // Properties
    public int ScoreMax {
        get {
            return scoreMax;
        }
        set {
            scoreMax = value;
        }
    }

    public int ScoreStars {
        get {
            return scoreStars;
        }
    }

    public int ScoreStarsMax {
        get {
            return scoreStarsMax;
        }
    }

    public bool IsPoweredUp {
        get {
            return isPoweredUp;
        }
    }

    public bool HasDied {
        get {
            return hasDied;
        }
        set {
            hasDied = value;
        }
    }

    // Use this for initialization
    private void Start() {
        scoreStarsMax = GameObject.FindGameObjectsWithTag("PixelPoint").Length;
        ScoreUI scoreBoard = FindObjectOfType<ScoreUI>();
        if (scoreBoard) {
            scoreBoard.SetStarsPoints(scoreStars, scoreStarsMax);
        }

        colorBasePlayer = renderer.sharedMaterial.color;
        colorFlash = Color.white;
        colorTarget = colorFlash;
        
        powerUpTime = clipPowerup.length - 0.1f;
    }
	
	// Update is called once per frame
	private void Update() {
        if (isPoweredUp) {
            UpdatePowerUp();
        }

        // F2 sets both counters straight to their maxima, without adding score or starting the
        // finish.
        if (Input.GetKeyDown(KeyCode.F2)) {
            score = scoreMax;
            scoreStars = scoreStarsMax;
        }
    }

    private void UpdatePowerUp() {
        // Expires on the first frame past the recorded start plus powerUpTime; a start at 10.0
        // with 2.9 seconds ends just after 12.9.
        if (Time.time > powerUpStart + powerUpTime) {
            StopPowerUp();
        }
    }

    /// <summary>
    /// Returns null for a missing clip; otherwise the source lives only until its object is
    /// destroyed after p_duration seconds.
    /// </summary>
    private AudioSource PlaySound(AudioClip p_clip, bool p_loop, float p_duration) {
        if (!p_clip) {
            return null;
        }

        GameObject audioGO = Instantiate(audioPrefab) as GameObject;
        AudioSource audioSource = audioGO.GetComponent<AudioSource>();
        audioSource.clip = p_clip;
        audioSource.loop = p_loop;
        audioSource.Play();

        Destroy(audioGO, p_duration);

        return audioSource;
    }

    private void RespawnPowerUps() {
        GameObject[] powerUps = GameObject.FindGameObjectsWithTag("PowerUp");
        foreach (GameObject pu in powerUps) {
            pu.collider.enabled = true;
            // Pickups are hidden rather than destroyed, so restoring the collider and renderers
            // makes them collectable again.
            pu.SetRenderersInChildren(true);
        }
    }

    private void CreateTemporaryPrefab(GameObject p_prefab) {
        GameObject instance = Instantiate(p_prefab, transform.position, Quaternion.identity) as GameObject;
        // Lifetime is the particle duration plus start lifetime, so the last emitted particles can
        // finish; the prefab needs a ParticleSystem.
        Destroy(instance, instance.particleSystem.duration + instance.particleSystem.startLifetime);
    }

    private void CreateDeathEffect() {
        CreateTemporaryPrefab(deathEffectPrefab);
    }

    public void DoDeath() {
        // Ends any power-up loop and pulse before the death sound and effect play.
        StopPowerUp();
        PlaySound(clipDeath, false, clipDeath.length);
        CreateDeathEffect();
        RespawnPowerUps();
        hasDied = true;
    }

    public void DoBoost() {
        PlaySound(clipBoost, false, clipBoost.length);
    }

    public void DoJump() {
        PlaySound(clipJump, false, clipJump.length);
    }

    public void DoCollectionBase(int p_scoreAdd) {
        // Points are scaled by the current multiplier; 100 with a multiplier of 3 adds 300.
        int scoreFinalAdd = p_scoreAdd * ScoreMultiplier.GetMultiplier();
        ScorePointsUI.AddScore(scoreFinalAdd);
    }

    public void DoCollectionPixel() {
        DoCollectionBase(1000);
        // Runs after the score is added, so the raised multiplier applies to later pickups, not
        // this one.
        ScoreMultiplier.MaxMulti();

        SoundManager.PlaySoundStatic(8, 1.0f, 200);
        score++;
        CreateTemporaryPrefab(collectionPrefab);

        // Equality, so the finish starts only on the pickup that reaches scoreMax, e.g. the third
        // pixel when scoreMax is 3.
        if (score == scoreMax) {
            Finish finish = FindObjectOfType<Finish>();
            if (finish) {
                finish.StartFinish();
            }
        }
    }

    public void DoCollectionPixelPoint() {
        DoCollectionBase(100);
        ScoreMultiplier.AddToMulti();
        PlaySound(clipCollection, false, clipCollection.length);
        scoreStars++;
        CreateTemporaryPrefab(collectionPrefab);
        ScoreUI scoreBoard = FindObjectOfType<ScoreUI>();
        if (scoreBoard) {
            scoreBoard.SetStarsPoints(scoreStars, scoreStarsMax);
        }
    }

    private void ActivatePowerUp() {
        ScoreMultiplier.MaxMulti();
        isPoweredUp = true;
        // Restarting the timer means a second pickup gives a full powerUpTime from now.
        powerUpStart = Time.time;

        PlaySound(clipPowerupCollect, false, clipPowerupCollect.length);
        // A loop still playing is removed so that a second pickup restarts the sound instead of
        // layering another.
        if (asPowerUp != null) {
            asPowerUp.Stop();
            Destroy(asPowerUp.gameObject);
        }
        asPowerUp = PlaySound(clipPowerup, true, powerUpTime);

        ColorPulse pulser = GetComponent<ColorPulse>();
        if (pulser) {
            pulser.StartPulse();
        }
    }

    public void StopPowerUp() {
        // Prevents the stop sound when DoDeath calls this without an active power-up.
        if (!isPoweredUp) {
            return;
        }

        isPoweredUp = false;

        ColorPulse pulser = GetComponent<ColorPulse>();
        if (pulser) {
            pulser.StopPulse();
        }

        PlaySound(clipPowerupStop, false, clipPowerupStop.length);
        // The loop is only stopped; its object is still destroyed by the timer PlaySound set.
        if (asPowerUp != null) {
            asPowerUp.Stop();
        }
    }

    private void OnTriggerEnter(Collider p_collider) {
        if (p_collider.tag == "Pixel") {
            DoCollectionPixel();
            Destroy(p_collider.gameObject);
        } else if (p_collider.tag == "PixelPoint") {
            DoCollectionPixelPoint();
            Destroy(p_collider.gameObject);
        } else if (p_collider.tag == "PowerUp") {
            ActivatePowerUp();
            // Power-ups are disabled and hidden instead of destroyed, so RespawnPowerUps can
            // restore them after a death.
            p_collider.collider.enabled = false;
            p_collider.gameObject.SetRenderersInChildren(false);
        }
    }
}
