/*
 * Fills one slot of the high-score list. The slot's index on the page is offset by the shared page
 * index, which gives the level number. The slot hides itself when that level does not exist. SetUI
 * runs on enable and on start, and the manager calls it again after page changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighScoreUI : MonoBehaviour {

    [SerializeField]
    protected int Id;

    [SerializeField]
    protected Text textLevelName;
    [SerializeField]
    protected Text textLevelScore;

	// Use this for initialization
	private void OnEnable () {
	    this.SetUI();
	}

    private void Start() {
        this.SetUI();
	}

	// Update is called once per frame
    private void Update () {
	
	}

    protected int ID {
        get {
            // With 7 slots per page, slot 2 on page 1 maps to level index 9.
            return this.Id + (HighScoreUIManager._PageIndex * HighScoreUIManager.uiPerPage);
        }
    }

    public void SetUI() {
        string lvlname = "---";
        string lvlscore = "---";
	    if (LevelCreation.DoesLevelExist(this.ID)) {
	        this.gameObject.SetActive(true);
	        LevelData lvldata = SaveGame.saveGame.LoadLevelData(this.ID.ToString());
	        // Shown one-based, so index 9 reads "LEVEL 10".
	        lvlname = "LEVEL " + (this.ID + 1).ToString();
	        // "N0" formats the score with group separators and no decimals.
	        lvlscore = lvldata.Score.ToString("N0");
	    }
	    else {
	        this.gameObject.SetActive(false);
	    }

		// The texts are still written when the slot hides itself, with "---" as the placeholder.
		this.textLevelName.SetText(lvlname, true);
		this.textLevelScore.SetText(lvlscore, true);
	}

}
