using UnityEngine;
using System;

/// <summary>
/// Controls the requirements needed to check a value against to unlock something.
/// It is accessed from the user's save game file.
/// </summary>
public class StatRequirement : MonoBehaviour 
{
    #region Variables

    [SerializeField]
    protected StatType statType;

    [SerializeField]
    protected int requiredStatAmount;
    #endregion

    #region Get/Set
    public StatType _StatType { get { return statType; } }
    public int RequiredStatAmount { get { return requiredStatAmount; } }

    public string GetAmountFormatted(int p_amount) 
    {
        string amount = p_amount.ToString();

        // Playtime is formatted as a time; every other stat as a plain number.
        switch (statType)
        {
            case StatType.Playtime:
                amount = SaveGame.FormatTimeValueCheck(p_amount);
                break;
            default:
                amount = SaveGame.FormatValueCheck(p_amount, int.MaxValue);
                break;
        }

        return amount;
    }

    /// <summary>
    /// With no save game every stat reads as 0, so any positive requirement fails.
    /// </summary>
    public int GetCurrentAmount() 
    {
        // no save game
        if (!SaveGame.saveGame)
            return 0;

        switch (statType)
        {
            case StatType.Playtime:
                    // Play time is rounded to a whole number before comparison.
                    return Mathf.RoundToInt(SaveGame.saveGame.GetPlayTime());
            case StatType.Stars:
                    return Level.GetTotalStarsEarned();
            case StatType.LevelsPlayed:
                    return SaveGame.saveGame.GetTotalLevelsPlayed();
            case StatType.Pixels:
                    return SaveGame.saveGame.GetTotalPixelsCollected();
            case StatType.Deaths:
                    return SaveGame.saveGame.GetTotalDeaths();
            case StatType.Jumps:
                    return SaveGame.saveGame.GetTotalJumps();
            case StatType.Boosts:
                    return SaveGame.saveGame.GetTotalBoosts();
            case StatType.TotalScore:
                    return SaveGame.saveGame.GetScore();
            case StatType.Moves:
                    return SaveGame.saveGame.GetTotalMoves();
            case StatType.Diamonds:
                    return SaveGame.saveGame.GetTotalDiamonds();
            case StatType.EnemiesDefeated:
                    return SaveGame.saveGame.GetTotalEnemiesKilled();
            case StatType.SwitchesActivated:
                    return SaveGame.saveGame.GetTotalSwitchesActivated();
        }

        // A stat type with no case above reads as 0.
        return 0;
    }

    public bool HasPassedRequirement 
    { 
        get 
        {
            // A requirement of 0 always passes.
            bool hasPassed = GetCurrentAmount() >= requiredStatAmount;
            return hasPassed;
        } 
    }
    #endregion

    #region Types
    public enum StatType
    {
        Playtime,
        Stars,
        LevelsPlayed,
        Jumps,
        Pixels,
        Deaths,
        Boosts,
        Moves,
        TotalScore,
        Diamonds,
        EnemiesDefeated,
        SwitchesActivated,
    }
    #endregion

    #region Implementation

    // Initialization
    void Start() 
    {
        
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Displays a messagebox messageing the user of the message required to unlock.
    /// </summary>
    public void ShowRequirementMessage() 
    {
        // This requires a SoundManager in the scene; FindObjectOfType returns null otherwise and
        // this line throws.
        FindObjectOfType<SoundManager>().PlaySound(3);

        // get text from the stat requirement component
        string current = GetAmountFormatted(GetCurrentAmount());
        string required = GetAmountFormatted(requiredStatAmount);
        string value = current + "/" + required;

        // format the nice StatType enum name
        string typeName = statType.ToString().SplitUppercase();

        // display messagebox
        Messagebox.messagebox.ShowMessagebox("REQUIREMENTS", "YOU NEED " + current + "/" + required + " " + typeName + " TO UNLOCK THIS!", Messagebox.MessageboxButtons.Ok, null, null);
    }

    /// <summary>
    /// Checks if the level id number has passed to requirements to unlock it.
    /// </summary>
    public static bool HasLevelStatReqBeenPassed(int p_levelId)
    {
        // the first levels are unlocked by playing the previous level
        if (p_levelId > 0 && p_levelId < 15)
        {
            // Levels 1 to 14 unlock once the previous level has at least one star. Level 0 and
            // levels from 15 up use the statreqs file.
            return HasLevelBeenPlayed(p_levelId - 1);
        }

        TextAsset txtData = Resources.Load<TextAsset>("statreqs");
        if (txtData)
        {
            string data = txtData.text;
            // The file holds bracketed entries indexed by level id; "[0][3][10]" becomes
            // "0","3","10". Empty entries are dropped, so "[]" would shift every later index.
            string[] single_data = data.Split(new char[] { '[', ']' }, System.StringSplitOptions.RemoveEmptyEntries);

            // safety check (probably a messed up/invalid statreqs.data)
            if (single_data.Length < (p_levelId + 1))
                return false;

            // get the required amount of stars to unlock the corresponding level id index
            if (single_data[p_levelId] != null)
            {
                int reqAmt = 0;
                // A non-numeric entry keeps the level locked.
                if (int.TryParse(single_data[p_levelId], out reqAmt))
                {
                    if (Level.GetTotalStarsEarned() >= reqAmt)
                        return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Checks if the level id number has been played.
    /// </summary>
    public static bool HasLevelBeenPlayed(int p_levelId)
    {
        // A level counts as played only with more than zero stars, so finishing it with none
        // leaves the next level locked. This requires a loaded save game.
        if(SaveGame.saveGame.LoadLevelData(p_levelId.ToString()).Stars>0){
            return true;
        }

        return false;
    }

    /// <summary>
    /// Checks the amount of required stats to pass to unlock.
    /// </summary>
    public static int GetStatReqAmount(int p_levelId)
    {
        TextAsset txtData = Resources.Load<TextAsset>("statreqs");
        if (txtData)
        {
            string data = txtData.text;
            string[] single_data = data.Split(new char[] { '[', ']' }, System.StringSplitOptions.RemoveEmptyEntries);

            // safety check (probably a messed up/invalid statreqs.data)
            if (single_data.Length < (p_levelId + 1))
                return 0;

            // get the required amount of stars to unlock the corresponding level id index
            if (single_data[p_levelId] != null)
            {
                int reqAmt = 0;
                if (int.TryParse(single_data[p_levelId], out reqAmt))
                {
                    return reqAmt;
                }
            }
        }

        return 0;
    }
    #endregion
}
