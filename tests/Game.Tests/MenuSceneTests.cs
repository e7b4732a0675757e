/*
 * Drives the menu scene through host commands and checks what the screen prints, which scene is
 * loaded and what the save holds. Restart saves the preferences and starts a new run on the same
 * save path, so tests can see settings, stars and achievements carried across runs. F2 in an
 * editor run fills the save with stars and statistics that several tests then read back.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 1 to 13, the menu scene, driven through the example's commands.
/// </summary>
public class MenuSceneTests
{
    static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    // The host saves the preferences when it ends; the next run reads them.
    static void Restart(bool editor = false, string picture = null)
    {
        // Preferences set during the test are saved before the new run starts on the same save
        // path, so the new run reads them.
        PlayerPrefs.Save();
        TestGame.Start(editor, picture, TestGame.SavePath);
    }

    [Fact]
    public void MenuNavigationShowsEachViewAfterItsDelayAndAnimatesTheBackground()
    {
        TestGame.Start();
        TestGame.Do("click PLAY");
        // The title stays until the one-second delay passes. The area view then has a red
        // background, which BACK turns dark again after three seconds.
        Assert.Contains("TitleText", TestGame.Screen());
        TestGame.Do("wait 1");
        Assert.DoesNotContain("TitleText", TestGame.Screen());
        Assert.Contains("AreaName: EASY", TestGame.Screen());
        Assert.True(Find<Image>("Background").color.r > 0.9f);

        TestGame.Do("click BACK", "wait 3");
        Assert.Contains("TitleText", TestGame.Screen());
        Assert.True(Find<Image>("Background").color.r < 0.2f);

        TestGame.Do("click PICTURE", "wait 1");
        // Opening the picture view removes the main view.
        Assert.NotNull(GameObject.Find("CHOOSE PICTURE"));
        Assert.Null(GameObject.Find("Main"));
    }

    [Fact]
    public void ALockedAreaExplainsItsRequirementAndAnOpenOneFillsTheLevelSlots()
    {
        TestGame.Start();
        TestGame.Do("click PLAY", "wait 1");
        // Hard is locked with no stars earned, so it plays Error and states the 0/6 requirement.
        Assert.Contains("[sound] Error", TestGame.Do("click AreaHard", "wait 0.2"));
        Assert.Contains("MessageText: YOU NEED 0/6 STARS TO UNLOCK THIS!", TestGame.Screen());
        Assert.Contains("AreaName: LOCKED", Screen("click OK"));

        // With three and two stars saved for the first two levels, the slots after a restart show
        // gold and silver.
        PlayerPrefs.SetInt("SAVEGAMESTARS_0", 3);
        PlayerPrefs.SetInt("SAVEGAMESTARS_1", 2);
        Restart();
        TestGame.Do("click PLAY", "wait 1");
        string screen = TestGame.Screen();
        Assert.Contains("AreaName: EASY", screen);
        Assert.Contains("AreaStar2: StarSilver", screen);
        TestGame.Do("click AreaEasy", "wait 0.5");
        screen = TestGame.Screen();
        Assert.Contains("Number: 1", screen);
        Assert.Contains("Number: 2", screen);
        Assert.Contains("Star1: StarGold", screen);
        Assert.Contains("Star2: StarSilver", screen);
    }

    /// <summary>
    /// Runs the commands but returns the screen instead of their log.
    /// </summary>
    static string Screen(params string[] commands)
    {
        TestGame.Do(commands);
        return TestGame.Screen();
    }

    [Fact]
    public void LevelSlotsLoadOpenLevelsAndExplainLockedOnes()
    {
        TestGame.Start();
        TestGame.Do("click PLAY", "wait 1", "click AreaEasy", "wait 0.5");
        // Level 2 stays locked until level 1 is played. On the next page, whose next button is
        // locked, slot 1 asks for 45 stars.
        Assert.Contains("MessageText: PLAY LEVEL 1 UNLOCK THIS!", Screen("click Level2"));
        TestGame.Do("click OK", "click LevelsNext");
        Assert.Contains("[locked] LevelsNext", TestGame.Screen());
        Assert.Contains("MessageText: YOU NEED 45 STARS TO UNLOCK THIS!", Screen("click Level1"));
        TestGame.Do("click OK", "click LevelsPrevious");

        // An open slot plays Select and shows LOADING. Two seconds later _game runs with id "0",
        // the first slot's zero-based id.
        string output = TestGame.Do("click Level1", "wait 0.1");
        Assert.Contains("[sound] Select", output);
        Assert.Contains("LoadingText: LOADING", TestGame.Screen());
        TestGame.Do("wait 2");
        Assert.Equal("_game", Application.loadedLevelName);
        Assert.Equal("0", Level._LEVELID);
    }

    [Fact]
    public void WithAllStarsTheNewLevelsMessageShowsOnceAndMissingLevelsSaySo()
    {
        TestGame.Start(editor: true);
        TestGame.Do("key F2", "click PLAY", "wait 1");
        // After F2 fills the stars, the notice shows once and is gone after a restart, and a slot
        // past the existing levels says the level does not exist.
        Assert.Contains("MessageTitle: NEW LEVELS UNLOCKED", TestGame.Screen());
        TestGame.Do("click OK", "click AreaEasy", "wait 0.5", "click LevelsNext");
        Assert.Contains("MessageText: LEVEL DOES NOT EXIST", Screen("click Level1"));
        Restart(editor: true);
        Assert.DoesNotContain("NEW LEVELS", Screen("click PLAY", "wait 1"));
    }

    [Fact]
    public void TotalStarsShowEarnedAndMaximumWithTheBarAtTheirRatio()
    {
        TestGame.Start();
        PlayerPrefs.SetInt("SAVEGAMESTARS_0", 3);
        TestGame.Do("click PLAY", "wait 3");
        string screen = TestGame.Screen();
        Assert.Contains("StarsCurrent: 3", screen);
        Assert.Contains("StarsMax: 24", screen);
        // 3 of 24 stars gives 3 / 24 = 0.125 of the bar, compared to three decimals.
        Assert.Equal(0.125f, Find<Image>("StarsBar").fillAmount, 3);
    }

    [Fact]
    public void APassedAchievementPlaysItsUnlockOnceAndRecordsIt()
    {
        TestGame.Start(editor: true);
        // NEW! appears only after F2's statistics are saved and the menu restarts.
        Assert.DoesNotContain("NewRecord", TestGame.Screen());
        TestGame.Do("key F2");
        Restart();
        Assert.Contains("NewRecord: NEW!", TestGame.Screen());

        TestGame.Do("click ACHIEVEMENTS");
        // Back stays disabled while the unlocks play. Afterwards the first two achievements are
        // recorded as 1s in the string.
        Assert.False(Find<Button>("AchievementsBack").interactable);
        Assert.Contains("[sound] Unlock", TestGame.Do("wait 3"));
        Assert.Equal("1100000000", SaveGame.saveGame.GetAchievementString());
        Assert.True(Find<Button>("AchievementsBack").interactable);
        Assert.Contains("Name: STARS", TestGame.Screen());
        Assert.Contains("Name: LEVELS PLAYED", TestGame.Screen());

        TestGame.Do("click AchievementsNext", "wait 2");
        // Opening the next page records the third achievement, whose message reports 0 lives lost.
        Assert.Equal("1110000000", SaveGame.saveGame.GetAchievementString());
        Assert.Contains("Current: 0", TestGame.Screen());
        Assert.Contains("MessageText: LOSE A LIFE.\\nYOU HAVE: 0", Screen("click Achievement3"));

        // An empty saved string counts as ten zeros: the unlocks play again and are recorded.
        PlayerPrefs.SetString("Achievements", "");
        Restart();
        TestGame.Do("click ACHIEVEMENTS", "wait 3");
        Assert.Equal("1100000000", SaveGame.saveGame.GetAchievementString());
    }

    [Fact]
    public void HighScoresListTheExistingLevelsOfThePage()
    {
        TestGame.Start(editor: true);
        // F2 gives level 0 a score of 100, listed as LEVEL 1. The first page ends at LEVEL 4, and
        // the next page lists nothing.
        TestGame.Do("key F2", "click HIGHSCORES");
        string screen = TestGame.Screen();
        Assert.Contains("LevelName: LEVEL 1", screen);
        Assert.Contains("LevelScore: 100", screen);
        Assert.DoesNotContain("LEVEL 5", screen);
        Assert.DoesNotContain("LevelName", Screen("click HighScoresNext"));
        Assert.Contains("LevelName: LEVEL 4", Screen("click HighScoresPrevious"));
    }

    [Fact]
    public void TheSoundSettingSilencesEverythingAndIsKeptAcrossRestarts()
    {
        TestGame.Start();
        TestGame.Do("click SOUND");
        // Sound off suppresses every sound line, and the setting survives a restart until SOUND is
        // clicked again.
        Assert.Contains("SOUND: SoundOff", TestGame.Screen());
        Assert.DoesNotContain("[sound]", TestGame.Do("click PLAY", "wait 1", "click AreaHard", "wait 0.2"));
        Restart();
        Assert.Contains("SOUND: SoundOff", TestGame.Screen());
        Assert.Contains("[sound] Error", TestGame.Do("click SOUND", "click PLAY", "wait 1", "click AreaHard", "wait 0.2"));
    }

    [Fact]
    public void TurningTheHudSettingOnExplainsTheThreeTaps()
    {
        TestGame.Start();
        TestGame.Do("click HUD");
        Assert.Contains("MessageText: YOU CAN NOW TOGGLE THE HUD ON AND OFF BY TAPPING THE SCREEN THREE TIMES.", TestGame.Screen());
        Assert.Contains("HUD: HudOn", Screen("click OK"));
        Assert.Contains("HUD: HudOff", Screen("click HUD"));
        // After the setting is turned on and then off, the preference under _HUDKEYON still reads
        // 1.
        Assert.Equal(1, PlayerPrefs.GetInt(HUDToggle._HUDKEYON));
    }

    [Fact]
    public void WithTheHudSettingOnF5HidesTheHudInLevelsUntilTheSettingIsTurnedOff()
    {
        string[] toLevel = { "click PLAY", "wait 1", "click AreaEasy", "wait 0.5", "click Level1", "wait 3" };
        TestGame.Start(editor: true);
        TestGame.Do("click HUD", "click OK");
        TestGame.Do(toLevel);
        Assert.Contains("[text] Score: 0", TestGame.Screen());
        // Once the setting is on, F5 hides the score, and the score stays hidden in the next level
        // until the setting is turned off.
        TestGame.Do("key F5");
        Assert.DoesNotContain("Score:", TestGame.Screen());
        TestGame.Do("click EXIT", "click YES", "wait 2", "click Level1", "wait 3");
        Assert.DoesNotContain("Score:", TestGame.Screen());
        TestGame.Do("click EXIT", "click YES", "wait 2", "click BACK", "wait 1", "click HUD");
        TestGame.Do(toLevel);
        Assert.Contains("[text] Score: 0", TestGame.Screen());
    }

    [Fact]
    public void SaveDeletionNeedsTwoYesAnswersAndReloadsTheMenu()
    {
        TestGame.Start(editor: true);
        TestGame.Do("key F2", "click DELETE SAVE");
        Assert.Contains("MessageText: THIS WILL DELETE YOU SAVE FILE.\\nARE YOU SURE?", TestGame.Screen());
        // YES followed by NO cancels, so level 0 keeps F2's three stars.
        TestGame.Do("click YES", "wait 0.1", "click NO", "wait 0.1");
        Assert.DoesNotContain("Message", TestGame.Screen());
        Assert.Equal(3, SaveGame.saveGame.LoadLevelData("0").Stars);

        TestGame.Do("click DELETE SAVE", "click YES", "wait 0.1");
        Assert.Contains("ARE YOU REALLY SURE", TestGame.Screen());
        TestGame.Do("click YES", "wait 0.1");
        Assert.Contains("YOUR SAVE HAS BEEN DELETED.", TestGame.Screen());
        // After the second YES and the OK, the menu reloads with no stars and no score, showing
        // the Levels view.
        TestGame.Do("click OK", "wait 3");
        Assert.Equal(0, SaveGame.saveGame.LoadLevelData("0").Stars);
        Assert.Equal(0, SaveGame.saveGame.GetScore());
        Assert.NotNull(GameObject.Find("Levels"));
    }

    [Fact]
    public void APictureFromTheGalleryIsScaledDownAndShownInItsAspect()
    {
        string file = Path.Combine(Path.GetTempPath(), "gallery-picture.png");
        TestGame.Start();
        // A screenshot of the menu serves as the gallery picture for the next run.
        Application.CaptureScreenshot(file, 1);
        Restart(picture: file);
        TestGame.Do("click PICTURE", "wait 1", "click CHOOSE PICTURE", "wait 1.5");
        Image picture = Find<Image>("CustomPicture");
        // The picture is scaled to 128 by 76, and its shown width follows the aspect: 128 × 128 /
        // 76 ≈ 215.58.
        Assert.Equal(128, picture.sprite.texture.width);
        Assert.Equal(76, picture.sprite.texture.height);
        Assert.Equal(128f * 128f / 76f, picture.rectTransform.sizeDelta.x, 2);

        Restart();
        TestGame.Do("click PICTURE", "wait 1", "click CHOOSE PICTURE", "wait 1.5");
        // Without a picture, the view reports that it cannot load one. An editor run logs that the
        // gallery works only on Android.
        Assert.Contains("UNABLE TO LOAD THE PICTURE!", TestGame.Screen());

        Restart(editor: true);
        Assert.Contains("Can only perform image gallery code on android device.", TestGame.Do("click PICTURE", "wait 1", "click CHOOSE PICTURE"));
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        TestGame.Start();
        TestGame.Do("click QUIT");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void Keypad0WritesAScreenshotAndLogsItsPathASecondLater()
    {
        TestGame.Start(editor: true);
        // The file is written at once, but its path is only logged about a second later.
        Assert.DoesNotContain("Created a new screenshot", TestGame.Do("key Keypad0"));
        string[] files = Directory.GetFiles(Path.Combine(TestGame.SavePath, "Screenshots"));
        Assert.Single(files);
        Assert.Matches("screenshot0-.*\\.png$", files[0]);
        Assert.Contains("Created a new screenshot at " + files[0], TestGame.Do("wait 1.1"));
    }

    [Fact]
    public void TheStatsCheatRaisesTheStatisticsAndSavesThirtyLevels()
    {
        TestGame.Start(editor: true);
        TestGame.Do("key F2");
        // F2 sets the score to 999999 and 149 levels played, gives three stars to levels 0 to 29
        // and none to 30, and sets level 0's score to 100.
        Assert.Equal(999999, SaveGame.saveGame.GetScore());
        Assert.Equal(149, SaveGame.saveGame.GetTotalLevelsPlayed());
        Assert.Equal(3, SaveGame.saveGame.LoadLevelData("29").Stars);
        Assert.Equal(100, SaveGame.saveGame.LoadLevelData("0").Score);
        Assert.Equal(0, SaveGame.saveGame.LoadLevelData("30").Stars);
    }
}
