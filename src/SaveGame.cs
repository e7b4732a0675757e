/*
 * Stores player progress and lifetime statistics in Unity PlayerPrefs under fixed string keys, and
 * exposes itself through a static instance set in Awake. Add methods read the stored value, add
 * the increment, write it back and call PlayerPrefs.Save. Set methods overwrite without comparing.
 * Per-level stars and score are stored under keys built from the level id and are only ever
 * raised. Formatted getters pass raw values through FormatValueCheck or FormatTimeValueCheck for
 * display. Deletion runs through queued confirmation message boxes, wipes all PlayerPrefs, then
 * reloads the current scene.
 */
using UnityEngine;
using System.Collections;
using System;

public class SaveGame : MonoBehaviour {
	#region Constants
	// General
	protected const string _ADD = "+";
	/// <summary>
	/// Display cap used by every formatted counter getter: a value above this is shown as
	/// "999999999+" instead of its real number.
	/// </summary>
	protected const int _MAX = 999999999;

	// Statistics
	protected const string _PLAYTIME = "PlayTime"; protected const string _TOTALSCORE = "TotalScore";
	protected const string _TOTALLEVELSPLAYED = "TotalLevelsPlayed"; protected const string _TOTALLEVELSPERFECT = "TotalLevelsPerfect";
	protected const string _UNIQUELEVELSPLAYED = "UniqueLevelsPlayed"; protected const string _UNIQUELEVELSPERFECT = "UniqueLevelsPerfect";
	protected const string _TOTALPIXELS = "TotalPixels"; protected const string _TOTALDEATHS = "TotalDeaths";
    protected const string _TOTALJUMPS = "TotalJumps"; protected const string _BOOSTTIME = "BoostTime";
    protected const string _BOOSTS = "Boosts";
    protected const string _BLOCKSPAINTED = "BlocksPainted"; protected const string _ENEMIESKILLED = "EnemiesKilled";
	protected const string _DIFFICULTY = "Difficulty"; protected const string _SHOTSFIRED = "ShotsFired";
	protected const string _ENEMIESALLIED = "EnemiesAllied"; protected const string _TOTALBONUSLEVELSPLAYED = "TotalBonusLevelsPlayed";
	protected const string _TOTALBONUSLEVELSPERFECT = "TotalBonusLevelsPerfect"; protected const string _TUTORIALREAD = "TutorialHasBeenRead";
    protected const string _MOVES = "Moves"; protected const string _SWITCHES = "Switches"; protected const string _DIAMONDS = "Diamonds";

    // Score Attack
	protected const string _TOTALSCOREATTACK = "TotalScoreAttack"; protected const string _TOTALPIXELSSCOREATTACK = "TotalPixelsScoreAttack";
	protected const string _TOTALCHECKPOINTSSCOREATTACK = "TotalCheckpointsScoreAttack"; protected const string _HIGHESTDIFFICULTYSCOREATTACK = "HighestDifficultyScoreAttack";

	protected const string _PLAYERCOLOR = "PlayerColor";
	protected const string _PLAYERMODEL = "PlayerModel";

	// Unlockables / Game Mode
	protected const string _GAMEMODE = "GameMode";

	// Achievements
	protected const string _ACHIEVEMENTS = "Achievements";

	// Tutorial
	protected const string _TUTORIALPASSED = "TutorialPassed";
	#endregion

	#region Public Variables
	/// <summary>
	/// Assigned in Awake, so it stays null until a SaveGame has awoken; if several instances exist,
	/// the last one to awake replaces the others here.
	/// </summary>
	public static SaveGame saveGame;
	#endregion

	#region Main
	/// <summary>
	/// Per-level keys are a fixed prefix plus the id, e.g. level id "3" gives "SAVEGAMESTARS_3" and
	/// "SAVEGAMESCORE_3".
	/// </summary>
	protected string _LEVELKEYSTARS(string p_id) { return "SAVEGAMESTARS_" + p_id; }
	protected string _LEVELKEYSCORE(string p_id) { return "SAVEGAMESCORE_" + p_id; }

	/// <summary>
	/// Set in Awake rather than Start so other scripts can already reach SaveGame.saveGame from
	/// their own Start.
	/// </summary>
	private void Awake () {
		saveGame = this;
	}

	private void Start () {
		Init ();
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Each default is written only when its key is missing, so existing progress is never
	/// overwritten on startup.
	/// </summary>
	private void Init () {
		if (!PlayerPrefs.HasKey (_ACHIEVEMENTS)) {
			SetAchievementString ("0000000000");
		}

		// tutorial
		if (!PlayerPrefs.HasKey (_TUTORIALPASSED)) {
			PlayerPrefs.SetInt (_TUTORIALPASSED, 0);
		}
	}
    #endregion

    #region Input Methods
    /// <summary>
    /// Input is polled only inside the editor, so the F2 cheat does nothing in built players.
    /// </summary>
    private void Update() {
        if (Application.isEditor) {
            UpdateInput();
        }
    }

    private void UpdateInput() {
        // F2 key
        if (Input.GetKeyDown(KeyCode.F2)) {
            CheatStats();
        }
    }
	#endregion

	#region Cheat Methods
	/// <summary>
	/// Adds fixed amounts to several totals and calls AddLevelPlayed 149 times, each with its own
	/// Save. It then writes 3 stars and score 100 for level ids "0" to "29" through SaveLevelData.
	/// As a side effect, Level._LEVELID is left at "29".
	/// </summary>
	public void CheatStats() {
		AddPlayTime(3599f);
		AddScore(999999);
		AddPixelsCollected(2499);
		AddDiamonds(249);
		AddJumps(249);
		AddEnemiesKilled(49);
		AddMoves(2499);
		AddSwitchesActivated(99);
		AddBoosts(149);
		for (int i = 0; i < 149; i++) {
			AddLevelPlayed();
		}
		for (int i = 0; i < 30; i++) {
			Level._LEVELID = i.ToString();
			SaveLevelData(3, 100);
		}
	}
	#endregion

	#region SaveLevelData Methods
	/// <summary>
	/// Reads the level id from the static Level._LEVELID, so the caller must set it first. Stars
	/// and score are each written only when the key is absent or the new value is strictly higher.
	/// The flags report which of the two became a new best. The returned LevelData holds the values
	/// passed in, not the stored best. Example: stored 2 stars and score 500, call (3, 400): stars
	/// becomes 3 and starsIsNew is true, score stays 500 and scoreIsNew is false, and the result is
	/// (3, 400, true, false).
	/// </summary>
	public LevelData SaveLevelData(int starsEarned, int p_score) {
		
		bool starsIsNew = false;
		bool scoreIsNew = false;
		
		string key = _LEVELKEYSTARS(Level._LEVELID);
		if (PlayerPrefs.HasKey(key)) {
			if (starsEarned > PlayerPrefs.GetInt(key)) {
				PlayerPrefs.SetInt(key, starsEarned);
				starsIsNew = true;
			}
		} else {
			PlayerPrefs.SetInt(key, starsEarned);
			starsIsNew = true;
		}
		
		key = _LEVELKEYSCORE(Level._LEVELID);
		if (PlayerPrefs.HasKey(key)) {
			if (p_score > PlayerPrefs.GetInt(key)) {
				PlayerPrefs.SetInt(key, p_score);
				scoreIsNew = true;
			}
		} else {
			PlayerPrefs.SetInt(key, p_score);
			scoreIsNew = true;
		}
		
		LevelData l = new LevelData(starsEarned,p_score,starsIsNew,scoreIsNew);
		return l;
	}
	
	/// <summary>
	/// Missing keys leave stars and score at 0. Both "is new" flags are always false, because
	/// nothing is written here.
	/// </summary>
	public LevelData LoadLevelData(string p_levelID) {
		int starsEarned = 0;
		int p_score = 0;
		
		string key = _LEVELKEYSTARS(p_levelID);
		if (PlayerPrefs.HasKey(key)) {
			starsEarned = PlayerPrefs.GetInt(key);
		}
		
		key = _LEVELKEYSCORE(p_levelID);
		if (PlayerPrefs.HasKey(key)) {
			p_score = PlayerPrefs.GetInt(key);
		}
		
		LevelData l = new LevelData(starsEarned,p_score,false,false);
		return l;
	}
	#endregion
	
	#region 99999+ Methods
	/// <summary>
	/// "N0" inserts group separators according to the current culture, e.g. 1234 gives "1,234"
	/// under en-US. Above max, the cap is printed without separators plus "+", e.g. 1000000000 with
	/// _MAX gives "999999999+".
	/// </summary>
	public static string FormatValueCheck (int value, int max) {
		string returnValue = value.ToString ("N0");
		if (value > max) {
			returnValue = max.ToString () + _ADD;
		}
		return returnValue;
	}

	/// <summary>
	/// Hours come from the truncated TotalHours, so they can run past 24. "D2" pads each part to at
	/// least two digits. Example: 3725 seconds gives 1 hour, 2 minutes and 5 seconds, shown as
	/// "01:02:05". Beyond 999 hours, the output is fixed at "999:59:59+".
	/// </summary>
	public static string FormatTimeValueCheck (float secondsTime) {
		TimeSpan t = TimeSpan.FromSeconds (secondsTime);
		int secs = t.Seconds;
		int mins = t.Minutes;
		int hours = (int)t.TotalHours;

		string format = "D2";

		string returnString = hours.ToString (format) + ":" + mins.ToString (format) + ":" + secs.ToString (format);
		if (hours > 999) {
			hours = 999;
			mins = 59;
			secs = 59;
			returnString = hours.ToString (format) + ":" + mins.ToString (format) + ":" + secs.ToString (format) + _ADD;
		}

		return returnString;
	}
	#endregion

	#region Setter Methods

	/// <summary>
	/// Deletes every PlayerPrefs key, including the ones Init seeds; they are not restored until
	/// Init runs again.
	/// </summary>
	public void ResetPlayerPrefs() {
		PlayerPrefs.DeleteAll();
	}

	/// <summary>
	/// GetPlayTime returns 0 when the key is missing, so the first call simply stores addTime.
	/// </summary>
	public void AddPlayTime (float addTime) {
		float currentTime = GetPlayTime();
		currentTime += addTime;
		PlayerPrefs.SetFloat(_PLAYTIME, currentTime);
		PlayerPrefs.Save ();
	}
	public void SetPlayTime (float newTime) {
		PlayerPrefs.SetFloat(_PLAYTIME, newTime);
		PlayerPrefs.Save ();
	}
	
	/// <summary>
	/// A plain int addition with no cap; the display limit is applied only later, in
	/// FormatValueCheck.
	/// </summary>
	public void AddScore (int scoreAdd) {
		int currentScore = GetScore();
		currentScore += scoreAdd;
		PlayerPrefs.SetInt(_TOTALSCORE, currentScore);
		PlayerPrefs.Save ();
	}
	/// <summary>
	/// Same read, increment, write and Save pattern as the counters below; a missing key counts as
	/// 0.
	/// </summary>
	public void AddLevelPlayed () {
		PlayerPrefs.SetInt(_TOTALLEVELSPLAYED, GetTotalLevelsPlayed() + 1);
		PlayerPrefs.Save ();
	}
	public void AddLevelPerfected () {
		PlayerPrefs.SetInt(_TOTALLEVELSPERFECT,GetTotalLevelsPerfected() + 1);
		PlayerPrefs.Save ();
	}
	public void AddUniqueLevelPlayed () {
		PlayerPrefs.SetInt(_UNIQUELEVELSPLAYED,GetUniqueLevelsPlayed() + 1);
		PlayerPrefs.Save ();
	}

	public void AddUniqueLevelPerfected () {
		PlayerPrefs.SetInt(_UNIQUELEVELSPERFECT,GetUniqueLevelsPerfected() + 1);	
		PlayerPrefs.Save ();
	}
	
	public void AddBonusLevelPlayed () {
		PlayerPrefs.SetInt(_TOTALBONUSLEVELSPLAYED, GetTotalBonusLevelsPlayed() + 1);
		PlayerPrefs.Save ();
	}
	public void AddBonusLevelPerfected () {
		PlayerPrefs.SetInt(_TOTALBONUSLEVELSPERFECT,GetTotalBonusLevelsPerfected() + 1);
		PlayerPrefs.Save ();
	}
	public void AddPixelsCollected (int pixelsCollectedAmount) {
		PlayerPrefs.SetInt(_TOTALPIXELS,GetTotalPixelsCollected() + pixelsCollectedAmount);		
		PlayerPrefs.Save ();
	}
	public void AddDeaths (int deathAmount) {
		PlayerPrefs.SetInt(_TOTALDEATHS, GetTotalDeaths() + deathAmount);		
		PlayerPrefs.Save ();
	}
	public void AddJumps (int jumpAmount) {
		PlayerPrefs.SetInt(_TOTALJUMPS,GetTotalJumps() + jumpAmount);		
		PlayerPrefs.Save ();
	}

    public void AddBoosts(int p_boosts) {
        PlayerPrefs.SetInt(_BOOSTS, GetTotalBoosts() + p_boosts);
        PlayerPrefs.Save();
    }

    public void AddBoostTime(float addTime) {
        float currentTime = GetBoostTime();
        currentTime += addTime;
        PlayerPrefs.SetFloat(_BOOSTTIME, currentTime);
        PlayerPrefs.Save();
    }

    public void AddMoves(int p_moves) {
        PlayerPrefs.SetInt(_MOVES, GetTotalMoves() + p_moves);
        PlayerPrefs.Save();
    }

    public void AddDiamonds(int p_diamonds) {
        PlayerPrefs.SetInt(_DIAMONDS, GetTotalDiamonds() + p_diamonds);
        PlayerPrefs.Save();
    }

    public void AddSwitchesActivated(int p_switches) {
        PlayerPrefs.SetInt(_SWITCHES, GetTotalSwitchesActivated() + p_switches);
        PlayerPrefs.Save();
    }

    public void AddBlocksPainted (int blocksPaintedAmount) {
		PlayerPrefs.SetInt(_BLOCKSPAINTED,GetTotalBlocksPainted() + blocksPaintedAmount);		
		PlayerPrefs.Save ();
	}
	public void AddEnemiesKilled (int enemiesKilledAmount) {
		PlayerPrefs.SetInt(_ENEMIESKILLED,GetTotalEnemiesKilled() + enemiesKilledAmount);		
		PlayerPrefs.Save ();
	}
	public void AddEnemiesAllied (int enemiesAlliedAmount) {
		PlayerPrefs.SetInt(_ENEMIESALLIED, GetTotalEnemiesAllied() + enemiesAlliedAmount);		
		PlayerPrefs.Save ();
	}
	public void AddShotsFired (int shotsFiredAmount) {
		PlayerPrefs.SetInt(_SHOTSFIRED, GetTotalShotsFired() + shotsFiredAmount);		
		PlayerPrefs.Save ();
	}
	/// <summary>
	/// Overwrites the stored value unconditionally, as do the index setters below.
	/// </summary>
	public void SetDifficulty (int difficulty) {
		PlayerPrefs.SetInt(_DIFFICULTY, difficulty);
		PlayerPrefs.Save ();
	}

	public void SetPlayerColorIndex (int index) {
		PlayerPrefs.SetInt(_PLAYERCOLOR, index);
		PlayerPrefs.Save ();
	}
	public void SetPlayerModelIndex (int index) {
		PlayerPrefs.SetInt(_PLAYERMODEL, index);
		PlayerPrefs.Save ();
	}
	public void SetGameModeIndex (int index) {
		PlayerPrefs.SetInt(_GAMEMODE, index);
		PlayerPrefs.Save ();
	}
	
	/// <summary>
	/// Stores the id as given, but GetTutorialHasBeenRead reports true only when the stored value
	/// is exactly 1.
	/// </summary>
	public void SetTutorialHasBeenRead (int id) {
		PlayerPrefs.SetInt(_TUTORIALREAD, id);
		PlayerPrefs.Save ();
	}
	// Score Attack
	public void SetScoreAttack (int score) {
		// Overwrites unconditionally, as do the other score attack setters; unlike SaveLevelData,
		// these do not keep only a higher value.
		PlayerPrefs.SetInt(_TOTALSCOREATTACK,score);
		PlayerPrefs.Save ();
	}
	public void SetPixelsScoreAttack (int pixels) {
		PlayerPrefs.SetInt(_TOTALPIXELSSCOREATTACK, pixels);
		PlayerPrefs.Save ();
	}
	public void SetCheckpointsScoreAttack (int checkpoints) {
		PlayerPrefs.SetInt(_TOTALCHECKPOINTSSCOREATTACK, checkpoints);
		PlayerPrefs.Save ();
	}
	public void SetDifficultyScoreAttack (int diff) {
		PlayerPrefs.SetInt(_HIGHESTDIFFICULTYSCOREATTACK, diff);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// The whole achievement string is replaced; its length and contents are not checked here.
	/// </summary>
	public void SetAchievementString (string p_newString) {
		PlayerPrefs.SetString(_ACHIEVEMENTS, p_newString);
		PlayerPrefs.Save ();
	}
	public void SetTutorialPassed () {
		PlayerPrefs.SetInt(_TUTORIALPASSED, 1);
		PlayerPrefs.Save ();
	}
	/// <summary>
	/// A missing key reads as 0 and so returns false; Init seeds 0 so the key exists.
	/// </summary>
	public bool GetTutorialPassed () {
		return PlayerPrefs.GetInt (_TUTORIALPASSED) == 1;
	}

	public string GetAchievementString () {
		return PlayerPrefs.GetString (_ACHIEVEMENTS);
	}
	#endregion

	#region Getter Methods

	public float GetPlayTime () {
		return PlayerPrefs.GetFloat (_PLAYTIME);
	}
	public string GetPlayTimeFormatted () {
		// Play time is stored as float seconds and shown as hours:minutes:seconds with the
		// 999-hour cap.
		return FormatTimeValueCheck (GetPlayTime ());
	}
	public int GetScore () {
		return PlayerPrefs.GetInt (_TOTALSCORE);
	}
	public string GetScoreFormatted () {
		return FormatValueCheck (GetScore (), _MAX);
	}
	public int GetTotalLevelsPlayed () {
		return PlayerPrefs.GetInt (_TOTALLEVELSPLAYED);
	}
	public string GetTotalLevelsPlayedFormatted () {
		return FormatValueCheck (GetTotalLevelsPlayed (), _MAX);
	}
	public int GetTotalLevelsPerfected () {
		return PlayerPrefs.GetInt (_TOTALLEVELSPERFECT);
	}
	public string GetTotalLevelsPerfectedFormatted () {
		return FormatValueCheck (GetTotalLevelsPerfected (), _MAX);
	}
	public int GetUniqueLevelsPlayed () {
		return PlayerPrefs.GetInt (_UNIQUELEVELSPLAYED);
	}
	public string GetUniqueLevelsPlayedFormatted () {
		return FormatValueCheck (GetUniqueLevelsPlayed (), _MAX);
	}
	public int GetTotalBonusLevelsPlayed () {
		return PlayerPrefs.GetInt (_TOTALBONUSLEVELSPLAYED);
	}
	public string GetTotalBonusLevelsPlayedFormatted () {
		return FormatValueCheck (GetTotalBonusLevelsPlayed (), _MAX);
	}
	public int GetTotalBonusLevelsPerfected () {
		return PlayerPrefs.GetInt (_TOTALBONUSLEVELSPERFECT);
	}
	public string GetTotalBonusLevelsPerfectedFormatted () {
		return FormatValueCheck (GetTotalBonusLevelsPerfected (), _MAX);
	}
	public int GetUniqueLevelsPerfected () {
		return PlayerPrefs.GetInt (_UNIQUELEVELSPERFECT);
	}
	public string GetUniqueLevelsPerfectedFormatted () {
		return FormatValueCheck (GetUniqueLevelsPerfected (), _MAX);
	}
	public int GetTotalPixelsCollected () {
		return PlayerPrefs.GetInt (_TOTALPIXELS);
	}
	public string GetTotalPixelsFormattedFormatted () {
		return FormatValueCheck (GetTotalPixelsCollected (), _MAX);
	}
	public int GetTotalDeaths () {
		return PlayerPrefs.GetInt (_TOTALDEATHS);
	}
	public string GetTotalDeathsFormatted () {
		return FormatValueCheck (GetTotalDeaths (), _MAX);
	}
	public int GetTotalJumps () {
		return PlayerPrefs.GetInt (_TOTALJUMPS);
	}
    public int GetTotalBoosts() {
        return PlayerPrefs.GetInt(_BOOSTS);
    }

    public int GetTotalMoves() {
        return PlayerPrefs.GetInt(_MOVES);
    }

    public int GetTotalDiamonds() {
        return PlayerPrefs.GetInt(_DIAMONDS);
    }

    public int GetTotalSwitchesActivated() {
        return PlayerPrefs.GetInt(_SWITCHES);
    }
	public string GetTotalJumpsFormatted () {
		return FormatValueCheck (GetTotalJumps (), _MAX);
	}
	public float GetBoostTime () {
		return PlayerPrefs.GetFloat (_BOOSTTIME);
	}
	public string GetBoostTimeFormatted () {
		return FormatTimeValueCheck (GetBoostTime ());
	}

	
	public int GetTotalBlocksPainted () {
		return PlayerPrefs.GetInt (_BLOCKSPAINTED);
	}
	public string GetTotalBlocksPaintedFormatted () {
		return FormatValueCheck (GetTotalBlocksPainted (), _MAX);
	}
	public int GetTotalEnemiesKilled () {
		return PlayerPrefs.GetInt (_ENEMIESKILLED);
	}
	public string GetTotalEnemiesKilledFormatted () {
		return FormatValueCheck (GetTotalEnemiesKilled (), _MAX);
	}
	public int GetTotalEnemiesAllied () {
		return PlayerPrefs.GetInt (_ENEMIESALLIED);
	}
	public string GetTotalEnemiesAlliedFormatted () {
		return FormatValueCheck (GetTotalEnemiesAllied (), _MAX);
	}
	public int GetTotalShotsFired () {
		return PlayerPrefs.GetInt (_SHOTSFIRED);
	}
	public string GetTotalShotsFiredFormatted () {
		return FormatValueCheck (GetTotalShotsFired (), _MAX);
	}

	// Bonus Level Mode
	public string GetCheckpointsScoreAttackFormatted () {
		return FormatValueCheck (GetCheckpointsScoreAttack (), _MAX);
	}

	public int GetDifficulty () {
		return PlayerPrefs.GetInt (_DIFFICULTY);
	}

	public int GetPlayerColorIndex () {
		return PlayerPrefs.GetInt (_PLAYERCOLOR);
	}
	public int GetPlayerModelIndex () {
		return PlayerPrefs.GetInt (_PLAYERMODEL);
	}
	public int GetGameModeIndex () {
		return PlayerPrefs.GetInt (_GAMEMODE);
	}
	
	/// <summary>
	/// Any stored value other than 1, including an absent key read as 0, counts as not read.
	/// </summary>
	public bool GetTutorialHasBeenRead () {
		int readIndex = PlayerPrefs.GetInt (_TUTORIALREAD);
		return readIndex == 1;
	}
	// Score Attack
	public int GetScoreAttack () {
		return PlayerPrefs.GetInt (_TOTALSCOREATTACK);
	}
	public int GetPixelsScoreAttack () {
		return PlayerPrefs.GetInt (_TOTALPIXELSSCOREATTACK);
	}
	public int GetCheckpointsScoreAttack () {
		return PlayerPrefs.GetInt (_TOTALCHECKPOINTSSCOREATTACK);
	}
	public int GetDifficultyScoreAttack () {
		return PlayerPrefs.GetInt (_HIGHESTDIFFICULTYSCOREATTACK);
	}
	#endregion

	#region Reset Methods
	/// <summary>
	/// Static, so it works without an instance; it clears all keys without calling Save.
	/// </summary>
	public static void DeletePlayerPrefData () {
		PlayerPrefs.DeleteAll ();
	}
	public static void DeleteAllData () {
		DeletePlayerPrefData ();
	}
	#endregion
	
	
	
	#region Messageboxes
	/// <summary>
	/// Three boxes are queued in this order and then shown together. The first two pass
	/// CancelCachedMessageboxes as their last callback. Only the second box carries DataDeletion,
	/// so data is deleted from there alone. The third box carries DataDeletionEnd, which starts the
	/// reload.
	/// </summary>
	public void StartDataDeletion () {
		
		Messagebox.messagebox.AddMessagebox("DELETE SAVE","THIS WILL DELETE YOU SAVE FILE.\nARE YOU SURE?",
		                                    Messagebox.MessageboxButtons.YesNo,null,
		                                    new Messagebox.MessageboxCallback
		                                    (Messagebox.messagebox.CancelCachedMessageboxes));
		
		Messagebox.messagebox.AddMessagebox("DELETE SAVE","ARE YOU REALLY SURE YOU WANT TO DELETE YOUR SAVE?",
		                                    Messagebox.MessageboxButtons.YesNo,
		                                    new Messagebox.MessageboxCallback(DataDeletion),
		                                    new Messagebox.MessageboxCallback
		                                    (Messagebox.messagebox.CancelCachedMessageboxes));
		
		Messagebox.messagebox.AddMessagebox("DELETE SAVE","YOUR SAVE HAS BEEN DELETED.",
		                                    Messagebox.MessageboxButtons.Ok,
		                                    new Messagebox.MessageboxCallback(DataDeletionEnd), null);
		
		Messagebox.messagebox.ShowAllCachedMessageBoxes();

	}
	
	protected void DataDeletion () {
		DeleteAllData ();
	}
	protected void DataDeletionEnd () {
		StartCoroutine (DoDataDeletionEnd ());
	}
	/// <summary>
	/// Waits for the loading-manager coroutine to finish, then reloads the currently loaded scene
	/// by its index, so the scene is rebuilt after the wipe.
	/// </summary>
	IEnumerator DoDataDeletionEnd () {
		yield return StartCoroutine (LoadingManager._LoadingManager().StartLoading()); 
		Application.LoadLevel(Application.loadedLevel);
	}
	#endregion
	
}
