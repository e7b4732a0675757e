/*
 * Checks the game rules through the real static entry points: new bests for stars and for score
 * are tracked apart, numbers and times are capped, palettes fall back to palette 99 and then to
 * white, and levels unlock by stars. Tests that touch saves or files first call TestGame.Start,
 * which resets statics and copies resources into a fresh temp folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on: the saved bests, the number formats, the palette and statreqs
/// files.
/// </summary>
public class RuleTests
{
    [Fact]
    public void SaveLevelDataKeepsTheBestStarsAndTheBestScoreApart()
    {
        TestGame.Start();
        Level._LEVELID = "5";
        LevelData first = SaveGame.saveGame.SaveLevelData(2, 500);
        // Nothing is saved for level 5 yet, so the first result sets a best on both counts.
        Assert.True(first.HighscoreStars && first.HighscoreScore);

        LevelData moreStars = SaveGame.saveGame.SaveLevelData(3, 100);
        Assert.True(moreStars.HighscoreStars);
        Assert.False(moreStars.HighscoreScore);
        // The returned data carries this run's score, not the stored best.
        Assert.Equal(100, moreStars.Score);

        LevelData tie = SaveGame.saveGame.SaveLevelData(3, 500);
        // Matching a stored best is not a new best.
        Assert.False(tie.HighscoreStars || tie.HighscoreScore);

        LevelData saved = SaveGame.saveGame.LoadLevelData("5");
        Assert.Equal(3, saved.Stars);
        // The stored bests come from different runs: the stars from the second save and the score
        // from the first.
        Assert.Equal(500, saved.Score);
        Assert.Equal(0, SaveGame.saveGame.LoadLevelData("6").Stars);
    }

    [Fact]
    public void ValuesAndTimesAreFormattedAndCappedAboveTheirMaximum()
    {
        Assert.Equal(1234567.ToString("N0"), SaveGame.FormatValueCheck(1234567, 999999999));
        Assert.Equal("999+", SaveGame.FormatValueCheck(1000, 999));
        // 90061 seconds is 25 h 1 min 1 s, so hours do not wrap at 24.
        Assert.Equal("25:01:01", SaveGame.FormatTimeValueCheck(90061));
        Assert.Equal("00:00:59", SaveGame.FormatTimeValueCheck(59));
        // 3,600,000 seconds is 1000 hours, which is past 999:59:59, so the value is capped with a
        // plus.
        Assert.Equal("999:59:59+", SaveGame.FormatTimeValueCheck(1000 * 3600));
    }

    [Fact]
    public void APaletteFileIsReadAsSixteenOpaqueColoursAndAMissingOneFallsBackTo99()
    {
        TestGame.Start();
        // Only the first entry is all numbers; the test expects an unreadable component to read as
        // 0, with alpha always 1.
        string text = "[(0.5)(1)(0)]" + string.Concat(System.Linq.Enumerable.Repeat("[(0)(0)(x)]", 15));
        File.WriteAllText(Path.Combine(TestGame.DataPath, "Resources", "LevelPalettes", "palette_7.txt"), text);
        Color[] colors = ColorPaletteCreator.LoadColors(7);
        Assert.Equal(16, colors.Length);
        Assert.Equal(new Color(0.5f, 1, 0, 1), colors[0]);
        Assert.Equal(new Color(0, 0, 0, 1), colors[15]);

        StringWriter log = new StringWriter();
        TextWriter old = System.Console.Out;
        // The "not found" error goes to the console, so it is captured here and the old writer is
        // put back before asserting.
        System.Console.SetOut(log);
        Color[] fallback = ColorPaletteCreator.LoadColors(8);
        System.Console.SetOut(old);
        Assert.Contains("[error] Palette LevelPalettes/palette_8 was not found", log.ToString());
        Assert.Equal(ColorPaletteCreator.LoadColors(99), fallback);

        // Without palette 99 too, every colour is white.
        File.Delete(Path.Combine(TestGame.DataPath, "Resources", "LevelPalettes", "palette_99.txt"));
        Assert.Equal(Enumerable.Repeat(Color.white, 16), ColorPaletteCreator.LoadColors(8));
    }

    [Fact]
    public void LevelsUnlockByThePreviousLevelsStarOrByTheStatreqsStars()
    {
        TestGame.Start();
        Assert.True(StatRequirement.HasLevelStatReqBeenPassed(0));
        Assert.False(StatRequirement.HasLevelStatReqBeenPassed(1));
        Assert.Equal(45, StatRequirement.GetStatReqAmount(15));
        Assert.Equal(0, StatRequirement.GetStatReqAmount(30));
        Assert.False(StatRequirement.HasLevelStatReqBeenPassed(30));

        // Three stars on levels 0 to 14 make 45, exactly what level 15 asks.
        for (int i = 0; i < 15; i++) PlayerPrefs.SetInt("SAVEGAMESTARS_" + i, 3);
        Assert.True(StatRequirement.HasLevelStatReqBeenPassed(1));
        Assert.True(StatRequirement.HasLevelStatReqBeenPassed(15));
        // Level 15 itself has no stars, so this does not open level 16.
        Assert.False(StatRequirement.HasLevelStatReqBeenPassed(16));
    }
}
