/*
 * Runs one level button on the selection screen and hands the chosen level to the gameplay scene
 * through static fields. InitLevel runs on Start and again from LevelManager on every page change.
 * It sets the star sprites, the number label and the lock image from save data, the star
 * requirements and whether the level's text asset exists. LoadLevel checks the same rules and
 * shows a message box when one fails, then fills the static fields before CanvasMainManager loads
 * the level.
 */
using UnityEngine;
using UnityEngine.UI;

public class Level : MonoBehaviour
{
    /// <summary>
    /// Filled by LoadLevel for the next scene; LevelCreation parses _LEVELID to choose which level
    /// file to build.
    /// </summary>
    public static TextAsset _LEVELTEXTASSET;
    public static Texture2D _LEVELTEXTURE;
    public static string _LEVELID;
    public static int _MOVESSILVER, _MOVESBRONZE;

    /// <summary>
    /// levelCount is both the per-page stride in LevelID and the upper bound of the
    /// played-previous-level rule; maxLevelCount is the number of save slots summed for stars.
    /// </summary>
    protected const int levelCount = 15, maxLevelCount = 30;

    [SerializeField]
    protected TextAsset levelTextAsset;
    [SerializeField]
    protected int movesSilver, movesBronze;

    [SerializeField]
    protected Sprite levelSprite;

    [SerializeField]
    protected int levelID;

    [SerializeField]
    protected Text textID;

    [SerializeField]
    protected Image[] starImages;

    [SerializeField]
    protected Image imageLocked;

    public static string _LEVELIDTEXT
    {
        get
        {
            // Turns the zero-based stored ID into the number shown to the player, so "4" gives
            // "5"; an ID that does not parse returns "0".
            int res = 0;
            if (int.TryParse(_LEVELID, out res))
            {
                // Parse was successful.
                res++;
            }
            return res.ToString();
        }
    }

    public int LevelID
    {
        get
        {
            // Slot 4 on page 1 gives 4 + 15 × 1 = 19, which is shown as 20.
            return levelID + (levelCount * LevelManager._LEVELINDEXID);
        }
    }

    private void Start()
    {
        InitLevel();
    }

    public void InitLevel()
    {
        LevelManager lm = FindObjectOfType<LevelManager>();
        SetStars(lm.SpriteStarGray, lm.SpriteStarBronze, lm.SpriteStarSilver, lm.SpriteStarGold);

        bool existance = LevelCreation.DoesLevelExist(LevelID);

        bool hasReq = true;

        hasReq = StatRequirement.HasLevelStatReqBeenPassed(LevelID);

        if (textID)
        {
            string text = ((existance) && (hasReq)) ? (LevelID + 1).ToString() : string.Empty;
            textID.SetText(text, true);
        }
        // The lock shows when the star requirement fails, and otherwise only when the level file
        // is missing.
        if (imageLocked)
        {
            imageLocked.gameObject.SetActive(!hasReq);
            if (hasReq)
            {
                imageLocked.gameObject.SetActive(!existance);
            }
        }
    }

    private void Update()
    {
    }

    /// <summary>
    /// Actually loads the selected level on the main menu.
    /// </summary>
    public void LoadLevel()
    {
        // IDs 1 to 14 need the previous ID played, and that level's shown number equals this
        // LevelID; ID 0 and IDs from 15 up need enough total stars instead.
        if ((LevelID > 0) && (LevelID < levelCount))
        {
            if (!StatRequirement.HasLevelBeenPlayed(LevelID - 1))
            {
                Messagebox.messagebox.ShowMessagebox("REQUIREMENTS", "PLAY LEVEL " + (LevelID).ToString() + " UNLOCK THIS!", Messagebox.MessageboxButtons.Ok, null, null);
                return;
            }
        }
        else
        {
            if (!StatRequirement.HasLevelStatReqBeenPassed(LevelID))
            {
                Messagebox.messagebox.ShowMessagebox("REQUIREMENTS", "YOU NEED " + StatRequirement.GetStatReqAmount(LevelID).ToString() + " STARS TO UNLOCK THIS!", Messagebox.MessageboxButtons.Ok, null, null);
                return;
            }
        }

        if (!LevelCreation.DoesLevelExist(LevelID))
        {
            Messagebox.messagebox.ShowMessagebox("LEVEL", "LEVEL DOES NOT EXIST", Messagebox.MessageboxButtons.Ok, null, null);
            FindObjectOfType<SoundManager>().PlaySound(3);
            return;
        }

        // Set the texture to display while loading the level.
        if ((levelSprite) && (levelSprite))
        {
            _LEVELTEXTURE = levelSprite.texture;
        }

        // Set to null when there is no asset, so the previous level's asset is not carried over.
        if (levelTextAsset)
        {
            _LEVELTEXTASSET = levelTextAsset;
        }
        else
        {
            _LEVELTEXTASSET = null;
        }

        _LEVELID = LevelID.ToString();

        _MOVESSILVER = movesSilver;
        _MOVESBRONZE = movesBronze;

        // Play the selection sound.
        FindObjectOfType<SoundManager>().PlaySound(2);

        CanvasMainManager cmm = FindObjectOfType<CanvasMainManager>();
        if (cmm)
        {
            cmm.LoadLevel();
        }
    }

    /// <summary>
    /// Sets the current level the user is in.
    /// </summary>
    /// <param name="p_level"></param>
    public void SetLevel(Level p_level, int p_id, Sprite gray, Sprite bronze, Sprite silver, Sprite gold)
    {
        // Takes the content from the template but the ID from p_id, then refreshes the stars for
        // that ID.
        levelTextAsset = p_level.levelTextAsset;
        levelSprite = p_level.levelSprite;
        levelID = p_id;
        movesSilver = p_level.movesSilver;
        movesBronze = p_level.movesBronze;
        if (levelSprite)
        {
            levelSprite = p_level.levelSprite;
        }
        SetStars(gray, bronze, silver, gold);
    }

    /// <summary>
    /// Sets the stars on the level selection screen.
    /// </summary>
    private void SetStars(Sprite gray, Sprite bronze, Sprite silver, Sprite gold)
    {
        if (starImages.Length < 1)
        {
            return;
        }

        int stars = SaveGame.saveGame.LoadLevelData(LevelID.ToString()).Stars;
        Sprite displaySprite = gray;
        // One sprite marks all earned stars: 2 stars gives silver, silver, gray; counts outside 1
        // to 3 leave all three gray.
        switch (stars)
        {
            case 1:
                displaySprite = bronze;
                break;
            case 2:
                displaySprite = silver;
                break;
            case 3:
                displaySprite = gold;
                break;
        }

        for (int i = 0; i < 3; i++)
        {
            starImages[i].sprite = gray;

            if (stars >= (i + 1))
            {
                starImages[i].sprite = displaySprite;
            }
        }
    }

    public static int GetTotalStarsEarned()
    {
        int earned = 0;

        // Counts IDs 0 to 29 whether or not each level exists.
        for (int i = 0; i < maxLevelCount; i++)
        {
            LevelData data = SaveGame.saveGame.LoadLevelData(i.ToString());
            earned += data.Stars;
        }

        return earned;
    }
}
