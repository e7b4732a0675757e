/*
 * Tracks the player's lives and shows one image per remaining life; lives start at maxLives on
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class LivesUI : MonoBehaviour
{
    [SerializeField]
    protected Image[] imagesLives;

    [SerializeField]
    protected Sprite spriteLife, spriteDamaged;

    protected int lives;
    [SerializeField]
    protected int maxLives;

    public static LivesUI FindLivesUI()
    {
        return FindObjectOfType<LivesUI>();
    }

    public int Lives
    {
        get
        {
            return lives;
        }
    }

    // Use this for initialization
    void Start()
    {
        lives = maxLives;
        SetImages();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public bool AlterLives(int p_amount)
    {
        // Clamped to 0..maxLives, so damage or healing past either limit is absorbed. Returns true
        // once lives reach zero, after showing GameOver if one exists.
        lives = (int)Mathf.Clamp(lives + p_amount, 0, maxLives);
        SetImages();

        if (lives <= 0)
        {
            GameOver go = FindObjectOfType<GameOver>();
            if (go)
            {
                go.ShowGameOver();
            }
            return true;
        }
        return false;
    }

    private void SetImages()
    {
        for (int i = 0; i < maxLives; i++)
        {
            if (imagesLives.Length > i)
            {
                // Image i stays on while lives exceed i, so with 2 lives images 0 and 1 show.
                imagesLives[i].enabled = (((lives - 1) >= i) ? true : false);
            }
        }
    }
}
