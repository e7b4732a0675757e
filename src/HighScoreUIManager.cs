/*
 * Pages through the high-score slots. A static page index, kept across scene loads until
 * ResetPageIndex, is shared with every HighScoreUI through _PageIndex. Each change refreshes all
 * slots and then enables the previous and next buttons according to the index.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighScoreUIManager : MonoBehaviour {

    public const int uiPerPage = 7;
    /// <summary>
    /// Used as the highest page index, so the index runs from 0 to 4.
    /// </summary>
    protected const int pages = 4;

    protected static int _pageIndex = 0;
    
    [SerializeField]
    protected Button btnPrevious;
    [SerializeField]
    protected Button btnNext;

    [SerializeField]
    protected HighScoreUI[] hsuis;

    // Use this for initialization
    private void Start () {
	    this.SetUIs();
	}

	// Update is called once per frame
	private void Update () {
	
	}

    public static int _PageIndex {
        get {
            return HighScoreUIManager._pageIndex;
        }
    }

    public void ResetPageIndex() {
        HighScoreUIManager._pageIndex = 0;
        this.SetUIs();
    }

	public void IncrementIndex() {
	    // Clamping keeps repeated presses at the last page, 4, instead of running past it.
	    HighScoreUIManager._pageIndex = Mathf.Clamp(HighScoreUIManager._pageIndex + 1, 0, HighScoreUIManager.pages);
	    this.SetUIs();
	}

    public void DecrementIndex() {
        HighScoreUIManager._pageIndex = Mathf.Clamp(HighScoreUIManager._pageIndex - 1, 0, HighScoreUIManager.pages);
        this.SetUIs();
    }

    private void SetUIs() {
        foreach(HighScoreUI hsui in this.hsuis) {
            hsui.SetUI();
        }

        // Both buttons are disabled first, then enabled only where a neighbouring page exists.
        this.btnPrevious.interactable = false;
        this.btnNext.interactable = false;
        if(HighScoreUIManager._pageIndex > 0) {
            this.btnPrevious.interactable = true;
        }
        if(HighScoreUIManager._pageIndex < HighScoreUIManager.pages) {
            this.btnNext.interactable = true;
        }
	}

}
