/*
 * Handles scene-level actions for a level: pausing, the HUD, the exit dialog, the finish panel,
 * and loading the next level, the same level again, or the main scene. The pause flag is static
 * and is toggled by PauseGame rather than set, so calls must come in pairs, as ShowExit and
 * CancelExit do. HUD visibility is saved in the ISHUDON preference, and this class only changes it
 * when HUDToggle reports the feature as enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameActions : MonoBehaviour {

    /// <summary>
    /// Static, so it survives scene loads. DoReturnToMain clears it before leaving.
    /// </summary>
    protected static bool isPaused = false;

    /// <summary>
    /// Once SetHUD locks the HUD, as the game-over screen does, input toggling stops.
    /// </summary>
    protected bool lockHUD = false;

    [SerializeField]
    protected GameObject pauseContainer;
    [SerializeField]
    protected GameObject exitContainer;
    [SerializeField]
    protected GameObject finishContainer;

    [SerializeField]
    protected List<GameObject> listHUD;
    protected bool hudOn = true;

	// Use this for initialization
	private void Start () {
	    if(PlayerPrefs.HasKey("ISHUDON") && (PlayerPrefs.GetInt("ISHUDON") == 0)) {
	        this.SetHUD(false, false);
	    }
	}
	
	// Update is called once per frame
	private void Update () {
	    // The triple-tap and F5 shortcuts are only polled inside the editor.
	    if(!this.lockHUD && Application.isEditor) {
	        this.UpdateInput();
	    }
	}

    private void UpdateInput() {
	    if(Input.touchCount > 0) {
	        Touch currTouch = Input.GetTouch(0);
	        // Only the end of a third consecutive tap toggles the HUD.
	        if(currTouch.tapCount == 3 && currTouch.phase == TouchPhase.Ended) {
	            this.ToggleHUD();
	        }
	    }

        if(Input.GetKeyDown(KeyCode.F5)) {
            this.ToggleHUD();
        }
    }

    public void ToggleHUD() {
	    if(HUDToggle.CanHUDBeToggled) {
            // Writes the new state, not the current one: a visible HUD stores 0.
            PlayerPrefs.SetInt("ISHUDON", this.hudOn ? 0 : 1);
            this.SetHUD(!this.hudOn, false);
        }
	}

    public void SetHUD(bool p_hudOn, bool p_lockHUD) {
        this.hudOn = p_hudOn;
        this.lockHUD = p_lockHUD;
        foreach(GameObject go in this.listHUD) {
            if(go != null) {
                go.SetActive(this.hudOn);
            }
        }
	}

    public void ShowFinish(LevelData p_lvlData) {
        this.finishContainer.SetActive(true);
        // The container is activated before its FinishUI component is filled in.
        this.finishContainer.GetComponent<FinishUI>().SetTexts(p_lvlData);
	}

    public void ShowExit() {
        GameActions.PauseGame();
        // Yes leads to ReturnToMain. No leads to CancelExit, whose second toggle unpauses the
        // game.
        Messagebox.messagebox.ShowMessagebox("QUIT", "END CURRENT GAME?", Messagebox.MessageboxButtons.YesNo, this.ReturnToMain, this.CancelExit);
	}

    public void CancelExit() {
        GameActions.PauseGame();
	}

    public static bool IsPaused {
        get {
            return isPaused;
        }
    }

    public void ReturnToMain() {
        this.StartCoroutine(this.DoReturnToMain());
	}

    protected IEnumerator DoReturnToMain() {
        // The time scale is restored before loading, so the loading coroutine and the next scene
        // do not run frozen.
        GameActions.isPaused = false;
	    Time.timeScale = 1.0f;
	    yield return this.StartCoroutine(LoadingManager._LoadingManager().StartLoading());
	    Application.LoadLevel("_main");
	}

    public static void PauseGame() {
        GameActions.isPaused = !GameActions.isPaused;
        Time.timeScale = GameActions.isPaused ? 0.0f : 1.0f;
	}

    public void DoPauseGame() {
        GameActions.PauseGame();
	    if(pauseContainer) {
	        this.pauseContainer.SetActive(!this.pauseContainer.activeSelf);
	    }
	}

	public void LoadNextLevel() {
        int lastLevel = 0;
	    // An id that does not parse as a number sends the player back to the main scene.
	    if(int.TryParse(Level._LEVELID, out lastLevel)) {
	        lastLevel++;
	        if(StatRequirement.HasLevelStatReqBeenPassed(lastLevel)) {
	            // The id is stored before the reload, so the scene that loads again builds the
	            // next level.
	            Level._LEVELID = lastLevel.ToString();
	            this.StartCoroutine(this.DoLoadNextLevel());
	        }
	        else {
	            // The shown number is one-based, so id 5 appears as level 6.
	            Messagebox.messagebox.ShowMessagebox("LOCKED", "REQUIREMENTS FOR LEVEL " + (lastLevel + 1).ToString() + " HAVE NOT BEEN MET.", Messagebox.MessageboxButtons.Ok, null, null);
	        }
        }
        else {
            Application.LoadLevel("_main");
        }
    }
    private IEnumerator DoLoadNextLevel() {
        yield return this.StartCoroutine(LoadingManager._LoadingManager().StartLoading());
        // Reloads the current scene, which then reads the updated level id.
        Application.LoadLevel(Application.loadedLevel);
	}

    public void ReloadLevel() {
        PlayerMovement pm = FindObjectOfType<PlayerMovement>();
        // Player control is switched off first, so the player cannot move while the loading screen
        // runs.
        pm.IsControllable = false;
        this.StartCoroutine(this.DoReloadLevel());
    }
    protected IEnumerator DoReloadLevel() {
        yield return this.StartCoroutine(LoadingManager._LoadingManager().StartLoading());
        Application.LoadLevel(Application.loadedLevel);
    }

}
