using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Derived UI Panel controller that displays the amount of total stars (collected and maximum) the user earned
/// globally within the game.
/// </summary>
public class TotalStars : MonoBehaviour 
{
    #region Variables
    
    [SerializeField]
    protected Text textCurrentStars;

    [SerializeField]
    protected Text textMaxStars;
    
    [SerializeField]
    protected ProgressBar progressBar;
    
    #endregion

    #region Implementation

    void OnEnable() 
    {
        // This recounts every time the panel is shown. On first enable the count runs twice,
        // because Start follows OnEnable.
        Start();
    }

    void Start()
    {
        SetTotalStars();
    }

    void Update()
    {
        if (Application.isEditor)
            UpdateInput();
    }

    void UpdateInput()
    {
        if (Input.GetKeyDown(KeyCode.KeypadPlus))
            SetTotalStarsUI(Random.Range(0, 72), 72);

        if (Input.GetKeyDown(KeyCode.KeypadMinus))
        {
            // This restores the real totals after a preview.
            SetTotalStars();
        }
    }

    void SetTotalStars() 
    {
        int totalStarsCollected = 0;
        int totalMaxStars = 0;

        // sum up all total stars from all areas
        Area[] areas = FindObjectsOfType<Area>();
        foreach (Area area in areas)
        {
            // 12 = max stars in a single area
            totalMaxStars += 12;
            totalStarsCollected += area.GetTotalStarsEarned();
        }

        SetTotalStarsUI(totalStarsCollected, totalMaxStars);
    }

    void SetTotalStarsUI(int p_currentStars, int p_maxStars) 
    {
		textCurrentStars.SetText(p_currentStars.ToString(), true);
        textMaxStars.SetText(p_maxStars.ToString(), true);

        if (progressBar)
            progressBar.SetProgressBar(p_currentStars, p_maxStars);
    }
    #endregion
}
