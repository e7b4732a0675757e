using UnityEngine;

/// <summary>
/// Enemy class, handles enemies.
/// </summary>
public class Enemy : MonoBehaviour
{
    // Currently unused.
    [SerializeField]
    protected bool damageOnTouch = true;

    [SerializeField]
    protected GameObject deathEffect;

    protected bool isAlive = true;
    public bool IsAlive
    {
        get { return isAlive; }
    }

    /// <summary>
    /// Shared by all enemies and only reset by reading EnemiesDefeated.
    /// </summary>
    protected static int enemiesDefeated;
    /// <summary>
    /// Holds the amount of enemies the Player has defeated and
    /// clears it to zero afterwards. For things like score,
    /// no other script instance needs to be made. Simply call
    /// it using Enemy.EnemiesDefeated and it keeps track of the
    /// value.
    /// </summary>
    public static int EnemiesDefeated
    {
        get
        {
            // Reading has a side effect: the count is cleared, so a second read in a row returns
            // 0.
            int i = enemiesDefeated;
            enemiesDefeated = 0;

            return i;
        }
    }

    void Start()
    {
    }

    void Update()
    {
    }

    void OnTriggerEnter(Collider p_collider)
    {
        if (p_collider.tag == "Player")
        {
            // A powered-up player destroys the enemy; otherwise the player dies.
            if (p_collider.GetComponent<Player>().IsPoweredUp)
            {
                DoDeath();
            }
            else
            {
                p_collider.GetComponent<PlayerMovement>().DoDeath();
            }
        }
    }

    /// <summary>
    /// Only creates the temporary game object and destroys it a few
    /// seconds after the main emission is over.
    /// </summary>
    /// <param name="p_prefab">Prefab.</param>
    private void CreateTemporaryPrefab(GameObject p_prefab)
    {
        GameObject go = (GameObject)Instantiate(p_prefab, transform.position, Quaternion.identity);

        // Destroy the object after the particle system has finished playing.
        Destroy(go, go.particleSystem.duration + go.particleSystem.startLifetime);
    }

    /// <summary>
    /// Creates the death effect.
    /// </summary>
    private void CreateDeathEffect()
    {
        CreateTemporaryPrefab(deathEffect);
    }

    private void DoDeath()
    {
        // Guards against scoring twice if several triggers arrive before deactivation.
        if (!isAlive)
            return;

        Player player = GameObject.FindObjectOfType<Player>();
        player.DoCollectionBase(250);

        CreateDeathEffect();

        ScoreMultiplier.AddToMulti();

        enemiesDefeated++;
        // Marked dead before deactivation so repeat calls return early.
        isAlive = false;
        gameObject.SetActive(false);

        SoundManager.PlaySoundStatic(9);
        SoundManager.PlaySoundStatic(10);
    }
}
