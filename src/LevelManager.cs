/*
 * Manages the level selection page and its page buttons. The static page index, which
 * Level.LevelID reads, wraps between 0 and _MaxLevelIndex. Each change updates the buttons and
 * re-runs InitLevel on every Level in the scene, so their IDs, labels and locks follow the new
 * page. On Start it also shows a one-time message once 45 stars are earned, and records the flag
 * in the save so the message does not show again.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{    
    protected const int _MaxLevelIndex = 1;

    [SerializeField]
    protected Level[] levels;

    [SerializeField]
    protected Sprite spriteStarGray, spriteStarBronze, spriteStarSilver, spriteStarGold;

    [SerializeField]
    protected Button btnNext, btnPrevious;

    protected static int _LevelIndexID = 0;
    public static int _LEVELINDEXID
    {
        get
        {
            return _LevelIndexID;
        }
    }

    public Sprite SpriteStarGray
    {
        get
        {
            return spriteStarGray;
        }
    }

    public Sprite SpriteStarBronze
    {
        get
        {
            return spriteStarBronze;
        }
    }

    public Sprite SpriteStarSilver
    {
        get
        {
            return spriteStarSilver;
        }
    }

    public Sprite SpriteStarGold
    {
        get
        {
            return spriteStarGold;
        }
    }

    // Use this for initialization
    void Start()
    {
        HandleButtons();
        CheckForTutorialPass();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetLevels(Level[] p_levels, int p_id, Sprite gray, Sprite bronze, Sprite silver, Sprite gold)
    {
        for (int i = 0; i < p_levels.Length; i++)
        {
            if (i < levels.Length)
            {
                // Slot IDs advance by four per p_id, so p_id 2 and i 1 give 9. Entries beyond
                // levels.Length are ignored, and a button is clickable only if its level file
                // exists.
                int index = (p_id * 4) + i;
                levels[i].SetLevel(p_levels[i], index, gray, bronze, silver, gold);
                levels[i].gameObject.GetComponent<Button>().interactable = LevelCreation.DoesLevelExist(index);
            }
        }
    }

    public void IncrementLevelIndex()
    {
        // Mathf.Repeat wraps the index: from page 1, next gives Repeat(2, 2) = 0, and from page 0,
        // previous gives Repeat(-1, 2) = 1.
        _LevelIndexID = (int)Mathf.Repeat(_LevelIndexID + 1, _MaxLevelIndex + 1);
        HandleButtons();
    }

    public void DecrementLevelIndex()
    {
        _LevelIndexID = (int)Mathf.Repeat(_LevelIndexID - 1, _MaxLevelIndex + 1);
        HandleButtons();
    }

    private void HandleButtons()
    {
        bool allowSilverLevels = Level.GetTotalStarsEarned() >= 45;

        btnPrevious.interactable = _LevelIndexID > 0;
        btnNext.interactable = _LevelIndexID < _MaxLevelIndex;

        InitAllLevels();
    }

    private void InitAllLevels()
    {
        Level[] levelArray = FindObjectsOfType<Level>();
        foreach (Level l in levelArray)
        {
            l.InitLevel();
        }
    }

    private void CheckForTutorialPass()
    {
        // 45 is three stars on each of the 15 first-page levels.
        if ((Level.GetTotalStarsEarned() >= 45) && (!SaveGame.saveGame.GetTutorialPassed()))
        {
            Messagebox.messagebox.ShowMessagebox("NEW LEVELS UNLOCKED", "CONGRATULATIONS!\nYOU'VE PASSED THE FIRST 15 LEVELS BUT WE'RE JUST GETTING STARTED.\n\nGET READY FOR THE REAL CHALLENGE!", Messagebox.MessageboxButtons.Ok, null, null);
            SaveGame.saveGame.SetTutorialPassed();
        }
    }
}
