/*
 * Plays the level scene from the menu through host commands and checks the game after each stretch
 * of play. Most tests begin with Play, which can first rewrite the chosen level's text file, and
 * then chain Steps (one input followed by half a second) and plain waits. Results are read in
 * three ways: the log string that TestGame.Do returns, the printed screen from TestGame.Screen,
 * and scene objects found by name. Player positions are matched against the exact text that At
 * builds, so (-8, 0.75) recurs as the start and respawn check. Saved preferences and static flags
 * are read once the runs end.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 14 to 24, the level scene, played from the menu through the example's commands; then the
/// rules they rest on. Level 0 is walked, level 1 holds the hazards, level 2 the switches, the
/// flow block and the platform, level 3 the switched hazards and the following enemy.
/// </summary>
public class LevelSceneTests
{
    // Starts a run and opens the menu's level slot (1 to 4), its level text changed by edit; the
    // editor's F2 opens every level.
    static string Play(int slot, bool editor = true, System.Func<string, string> edit = null)
    {
        // The edit runs after Start and before the level opens, so the load reads the rewritten
        // text. Slots count from 1 and files from 0, so slot 2 rewrites level_1.txt.
        TestGame.Start(editor);
        if (edit != null) File.WriteAllText(LevelFile(slot - 1), edit(File.ReadAllText(LevelFile(slot - 1))));
        // Beyond slot 1, F2 first unlocks the levels, and OK dismisses the message shown after
        // PLAY, which is the new-levels notice checked in MenuSceneTests.
        if (slot > 1) TestGame.Do("key F2", "click PLAY", "wait 1", "click OK");
        else TestGame.Do("click PLAY", "wait 1");
        // The 3.5 second wait covers loading. The returned log carries the load messages, such as
        // the palette fallback.
        return TestGame.Do("click AreaEasy", "wait 1", "click Level" + slot, "wait 3.5");
    }

    // One block a step: a key or a touch for a frame, then the step's time.
    static string Steps(string input, int count)
    {
        // Alternates the input with half-second waits. For example, a count of 3 gives six
        // commands and 1.5 seconds of play, so each move finishes before the next input.
        return TestGame.Do(Enumerable.Range(0, count).SelectMany(i => new[] { input, "wait 0.5" }).ToArray());
    }

    static string At(float x, float y, float z = 0)
    {
        // Screen checks use Contains with this text, so it must match the printed player line
        // exactly.
        return "[player] " + new Vector3(x, y, z);
    }

    static Color[] Palette(int id)
    {
        return ColorPaletteCreator.LoadColors(id);
    }

    static string LevelFile(int id)
    {
        // Level files are named level_<id>.txt under Resources/Levels, and id 0 is the menu's
        // first slot.
        return Path.Combine(TestGame.DataPath, "Resources", "Levels", "level_" + id + ".txt");
    }

    [Fact]
    public void TheChosenLevelIsBuiltUnderLevelAndColouredByItsPaletteOrPalette99()
    {
        // Slot 2 is level_1, which has no palette_1, so the colours below come from palette 99.
        string log = Play(2);
        Assert.Contains("[error] Palette LevelPalettes/palette_1 was not found. Falling back to base colors...", log);
        Assert.Contains("Loaded Palette LevelPalettes/palette_99.", log);

        Transform level = GameObject.Find("Level").transform, switches = GameObject.Find("Switch_Parent").transform;
        Assert.Equal(level, switches.parent);
        // Each bracket is one tile. Switch_Parent is itself a child of Level, so it is subtracted
        // and its own children are added back.
        Assert.Equal(File.ReadAllText(LevelFile(1)).Count(c => c == '['), level.childCount - 1 + switches.childCount);
        Assert.Equal(1, Object.FindObjectOfType<Player>().ScoreMax);

        Color[] palette = Palette(99);
        ColorIndex block = GameObject.Find("Block").GetComponent<ColorIndex>();
        // Blocks take the palette entry named by their ColorIndex, while the player, pixel and
        // enemy use the fixed entries 12, 13 and 14.
        Assert.Equal(palette[block.ColorID], block.renderer.sharedMaterial.color);
        Assert.Equal(palette[12], GameObject.Find("Player").renderer.sharedMaterial.color);
        Assert.Equal(palette[13], GameObject.Find("Pixel").renderer.sharedMaterial.color);
        Assert.Equal(palette[14], GameObject.Find("Enemy").renderer.sharedMaterial.GetColor("_TintColor"));
        Color beam = GameObject.Find("Laser").renderer.sharedMaterial.GetColor("_TintColor");
        // Only the beam's RGB is compared, because its tint alpha differs from the palette's.
        Assert.Equal(palette[14], new Color(beam.r, beam.g, beam.b));
        Assert.Equal(palette[13].ClampKeepColorHigh(1f), GameObject.Find("MultiplierBar").GetComponent<Image>().color);
        Assert.Equal(palette[15], GameObject.Find("HUDBackground").GetComponent<Image>().color);
    }

    [Fact]
    public void ThePlayerWalksInThenStepsClimbsFallsAndWrapsByTouchesOnThePhone()
    {
        // With the editor off the run behaves as on the phone, so touches drive the player.
        Play(1, editor: false);
        Assert.Contains(At(-8, 0.75f), TestGame.Screen());
        // The middle third and the upper screen do not step.
        TestGame.Do("touch 400 50", "wait 0.5", "touch 700 300", "wait 0.5");
        Assert.Contains(At(-8, 0.75f), TestGame.Screen());

        // Lower-right touches step right: three steps from -8 reach -5 on a raised block (y 1.75),
        // and the fourth drops to -4 at y 0.75.
        Steps("touch 700 50", 3);
        Assert.Contains(At(-5, 1.75f), TestGame.Screen());
        Steps("touch 700 50", 1);
        Assert.Contains(At(-4, 0.75f), TestGame.Screen());
        // Lower-left touches step left through -5, -6, -7, -8 and -9, and the sixth wraps past the
        // edge to 9.
        Steps("touch 100 50", 6);
        Assert.Contains(At(9, 0.75f), TestGame.Screen());

        PlayerMovement movement = Object.FindObjectOfType<PlayerMovement>();
        // Moves counts the ten steps (3 + 1 + 6) but not the two ignored touches.
        Assert.Equal(10, movement.Moves);
        Assert.Equal(2, movement.Jumps);
    }

    [Fact]
    public void PixelPointsAndPixelsScoreByTheMultiplierAndThePowerUpPulsesForItsClip()
    {
        Play(1);
        // Two steps collect pixel points: 100 score, a fifth of the bar, and the second star turns
        // gold.
        Steps("key RightArrow", 2);
        string screen = TestGame.Screen();
        Assert.Contains("Score: 100", screen);
        Assert.Contains("MultiplierBar: Bar fill 0.20", screen);
        Assert.Contains("Star2: StarGold", screen);
        Assert.Contains("Star3: StarGray", screen);

        // The fifth step takes the power-up, which sets x4 and starts the player's colour pulse.
        Assert.Contains("[sound] PowerUp", Steps("key RightArrow", 3));
        Assert.Contains("MultiplierText: x4", TestGame.Screen());
        ColorPulse pulse = GameObject.Find("Player").GetComponent<ColorPulse>();
        Assert.True(pulse.IsActive);

        Steps("key RightArrow", 3);
        // A 100-point pickup under x4 adds +400.
        Assert.Contains("ScoreAdd: +400", TestGame.Screen());
        Assert.Contains("[sound] Pixel", Steps("key RightArrow", 2));
        Assert.Contains("Score: 4500", TestGame.Screen());
        // Four more seconds end the pulse with PowerUpStop.
        Assert.Contains("[sound] PowerUpStop", TestGame.Do("wait 4"));
        Assert.False(pulse.IsActive);
    }

    [Fact]
    public void BombSpikesAndAnAirBlockEachCostALifeAndTheLastStartsTheGameOver()
    {
        Play(2);
        // The first step right hits the bomb, so one of three lives is lost and the player
        // respawns at (-8, 0.75).
        string log = TestGame.Do("key RightArrow", "wait 3");
        Assert.Contains("[sound] Explosion", log);
        Assert.Contains("[sound] Death", log);
        string screen = TestGame.Screen();
        Assert.Contains("Life2: Life", screen);
        Assert.DoesNotContain("Life3", screen);
        Assert.Contains(At(-8, 0.75f), screen);

        // Three steps left reach the spikes. The extra two seconds let the death finish before the
        // lives are read.
        Assert.Contains("[sound] Death", Steps("key LeftArrow", 3) + TestGame.Do("wait 2"));
        Assert.DoesNotContain("Life2", TestGame.Screen());

        // The air block takes the last life, and the six seconds cover the game over, which parks
        // the player at (999, 999, 999).
        log = Steps("key RightArrow", 2) + TestGame.Do("wait 6");
        Assert.Contains("[sound] GameOver", log);
        screen = TestGame.Screen();
        Assert.Contains("StageText: STAGE 2", screen);
        Assert.DoesNotContain("Life1", screen);
        Assert.Contains(At(999, 999, 999), screen);

        // The air block lands on the nearest block below it, however its column is listed.
        Play(2, edit: text => "[(B)(-1)(1)(-6)(-3)(0)(0)(0)(0)]" + text);
        TestGame.Do("key RightArrow", "wait 3");
        Steps("key RightArrow", 2);
        TestGame.Do("wait 0.5");
        Assert.Equal(new Vector3(-6, 1, 0), GameObject.Find("AirBlock").transform.position);
    }

    [Fact]
    public void ThePatrollingEnemyAndTheTimedLaserKillToo()
    {
        Play(2);
        // Two steps left meet the patrolling enemy, which costs the first life.
        Assert.Contains("[sound] Death", Steps("key LeftArrow", 2) + TestGame.Do("wait 3"));
        Assert.DoesNotContain("Life3", TestGame.Screen());

        // Past the spent bomb and under the air block without stopping, onto the laser's row.
        TestGame.Do("key RightArrow", "wait 3");
        // Forty presses with no waits keep the player moving without pausing, and the game over
        // follows within eight seconds.
        TestGame.Do(Enumerable.Repeat("key RightArrow", 40).ToArray());
        Assert.Contains("[sound] GameOver", TestGame.Do("wait 8"));

        // A patrol whose waypoint lies past the grid's edge turns back there.
        Play(2, edit: text => text + "[(E)(-1)(-1)(9)(6)(0)(0)(0)(0)]");
        // The appended enemy is the only one at height 6, which is how it is picked out.
        Transform edge = Object.FindObjectsOfType<EnemyMovement>().Single(e => e.transform.position.y == 6).transform;
        TestGame.Do("wait 6");
        Assert.True(edge.position.x < 10);
    }

    [Fact]
    public void TheFollowerKillsUnlessThePowerUpMakesItFleeAndDieAndThePowerUpComesBack()
    {
        // Slot 4 is level 3: a power-up lies two steps left, with the follower beyond it.
        Play(4);
        Assert.Contains("[sound] PowerUp", Steps("key LeftArrow", 2));
        // Once the power-up ends, the follower kills again within two more steps.
        Assert.Contains("[sound] PowerUpStop", TestGame.Do("wait 7"));
        Assert.Contains("[sound] Death", Steps("key LeftArrow", 2));

        TestGame.Do("wait 2");
        Assert.Contains("[sound] PowerUp", Steps("key LeftArrow", 2));
        Steps("key LeftArrow", 3);
        // Under the power-up the follower flees to x 5, and one more step catches it for the 5000
        // score.
        Assert.Equal(5f, GameObject.Find("EnemyFollow").transform.position.x);
        string log = Steps("key LeftArrow", 1);
        Assert.Contains("[sound] EnemyDeath", log);
        Assert.Null(GameObject.Find("EnemyFollow"));
        Assert.Contains("Score: 5000", TestGame.Screen());
    }

    [Fact]
    public void SwitchesTurnOnAndToggleTheirTargetsWhileUnswitchedTargetsRunOnTimers()
    {
        Play(3);
        Color[] palette = Palette(99);
        // Switch Light uses palette entry 14 while unswitched and entry 13 once stepped on.
        Renderer light = GameObject.Find("Switch Light").renderer;
        Assert.Equal(palette[14], light.sharedMaterial.color);

        // The timed gate on the left is shut, opens on its own, and shuts on the player.
        Steps("key LeftArrow", 1);
        // The shut gate blocks the first step, so the player stays at -8.
        Assert.Contains(At(-8, 0.75f), TestGame.Screen());
        // After 1.5 seconds the timer has opened the gate, so the step reaches -9 and the closing
        // gate then kills.
        TestGame.Do("wait 1.5");
        Steps("key LeftArrow", 1);
        Assert.Contains(At(-9, 0.75f), TestGame.Screen());
        Assert.Contains("[sound] Death", TestGame.Do("wait 2"));

        TestGame.Do("wait 2");
        // After the respawn, the first step right lands on the switch, which clears the way to -6
        // and then -2.
        Assert.Contains("[sound] Switch", Steps("key RightArrow", 1));
        Assert.Equal(palette[13], light.sharedMaterial.color);
        Steps("key RightArrow", 1);
        Assert.Contains(At(-6, 0.75f), TestGame.Screen());
        Steps("key RightArrow", 4);
        Assert.Contains(At(-2, 0.75f), TestGame.Screen());
        Assert.Equal(2, Switch.SwitchesActivated);
    }

    [Fact]
    public void AFlowBlockBoostsFourBlocksWithATrailAndKillsAgainstAWall()
    {
        Play(3);
        // Seven steps reach the flow block, which boosts the player to x 3 and parents a trail
        // clone to it.
        Assert.Contains("[sound] BoostPlayer", Steps("key RightArrow", 7));
        Assert.Contains(At(3, 0.75f), TestGame.Screen());
        Assert.Equal(GameObject.Find("Player").transform, GameObject.Find("Trail(Clone)").transform.parent);

        // Level 3: the third switch turns a flow block to point at a wall.
        Play(4);
        // In level 3 a switch on the route turns the flow block toward a wall, so the boost ends
        // in a death.
        string log = Steps("key RightArrow", 9);
        Assert.Contains("[sound] BoostPlayer", log);
        Assert.Contains("[sound] Death", log);

        // A switched flow block pointing up turns to point down.
        Play(4, edit: text => text.Replace("(F)(2)(-1)(0)(1)(0)(0)(0)(90)", "(F)(2)(-1)(0)(1)(0)(0)(0)(0)"));
        Steps("key RightArrow", 6);
        Assert.Equal(new Vector3(0, 0, 180), GameObject.Find("FlowBlock").transform.eulerAngles);
    }

    [Fact]
    public void AMovingPlatformCarriesThePlayerAndCrushesItInItsPath()
    {
        Play(3);
        // Seven steps reach the pit, 1.5 seconds lets the platform arrive, and the next step lands
        // on it at x 4.
        Steps("key RightArrow", 7);
        TestGame.Do("wait 1.5");
        Steps("key RightArrow", 1);
        Assert.Contains(At(4, 0.75f), TestGame.Screen());
        // Two seconds of riding carry the player to x 8 without any input.
        TestGame.Do("wait 2");
        Assert.Contains(At(8, 0.75f), TestGame.Screen());
        // Control is back: the step off lands on the last switch, which lights the fireworks.
        Assert.Contains("[sound] Switch", Steps("key RightArrow", 1));
        TestGame.Do("wait 2");
        Assert.NotNull(GameObject.Find("Firework(Clone)"));

        // Stepping back left drops the player to y -0.25 in the platform's path, and the death
        // comes within four seconds.
        Steps("key LeftArrow", 1);
        Assert.Contains(At(8, -0.25f), TestGame.Screen());
        Assert.Contains("[sound] Death", TestGame.Do("wait 4"));
    }

    [Fact]
    public void TheLastPixelFinishesSavesAndOffersRetryAndTheNextLevel()
    {
        Play(1);
        // Twelve steps collect every pixel and finish with three stars and 8500, saved under the
        // level-0 keys.
        Steps("key RightArrow", 12);
        string screen = TestGame.Screen();
        Assert.Contains("FinishStars: 3", screen);
        // N0 uses the current culture's group separator, the same way the finish screen prints the
        // score.
        Assert.Contains("FinishScore: " + 8500.ToString("N0"), screen);
        Assert.Contains("NewRecord: NEW RECORD!", screen);
        Assert.Equal(3, PlayerPrefs.GetInt("SAVEGAMESTARS_0"));
        Assert.Equal(8500, PlayerPrefs.GetInt("SAVEGAMESCORE_0"));
        Assert.Equal(new[] { 1, 12, 2, 2, 2 }, new[] { "TotalLevelsPlayed", "Moves", "TotalJumps", "Diamonds", "TotalPixels" }.Select(PlayerPrefs.GetInt));

        TestGame.Do("click RETRY", "wait 3.5");
        screen = TestGame.Screen();
        Assert.Contains("Score: 0", screen);
        Assert.DoesNotContain("FinishStars", screen);
        Steps("key RightArrow", 12);
        // Matching the saved 8500 does not beat it, so no new record appears.
        Assert.DoesNotContain("NewRecord", TestGame.Screen());

        // NEXT loads level 1, recognised by its missing palette.
        Assert.Contains("palette_1 was not found", TestGame.Do("click NEXT", "wait 3.5"));
        Assert.Contains(At(-8, 0.75f), TestGame.Screen());
    }

    [Fact]
    public void PauseStopsTimeAndExitAsksBeforeReturningToTheMenu()
    {
        Play(1);
        // With the time scale at zero, the next step does not move the player.
        TestGame.Do("click PAUSE");
        Assert.Equal(0f, Time.timeScale);
        Steps("key RightArrow", 1);
        Assert.Contains("PauseText: PAUSED", TestGame.Screen());
        Assert.Contains(At(-8, 0.75f), TestGame.Screen());
        TestGame.Do("click RESUME");
        Steps("key RightArrow", 1);
        // After RESUME the step works again, from -8 to -7.
        Assert.Contains(At(-7, 0.75f), TestGame.Screen());

        TestGame.Do("click EXIT");
        Assert.Contains("MessageText: END CURRENT GAME?", TestGame.Screen());
        // NO keeps the game going, while YES returns to _main, where the level slots show.
        TestGame.Do("click NO");
        Steps("key RightArrow", 1);
        Assert.Contains(At(-6, 0.75f), TestGame.Screen());
        TestGame.Do("click EXIT", "click YES", "wait 2");
        Assert.Equal("_main", Application.loadedLevelName);
        Assert.Contains("Number: 1", TestGame.Screen());
    }

    [Fact]
    public void TheEditorWritesTheLiveLevelAndAPaletteBackToTheirFiles()
    {
        Play(1);
        string before = File.ReadAllText(LevelFile(0));
        // LevelToText writes the running level over level_0.txt.
        Assert.Contains("Saved level to", TestGame.Do("call LevelCreation LevelToText"));
        // The same tiles in the same order; only the spinning power-up's rotation differs.
        string rotations = @"\(([^()]*)\)\(([^()]*)\)\(([^()]*)\)\]";
        // The pattern drops the last three fields before each closing bracket, so [(a)(b)(c)(d)]
        // compares as [(a)].
        Assert.Equal(Regex.Replace(before, rotations, "]"), Regex.Replace(File.ReadAllText(LevelFile(0)), rotations, "]"));

        // The first read falls back because palette_1 is absent. ArrayToText then writes those
        // colours as palette_1, which the second read loads.
        Assert.Contains("palette_1 was not found", TestGame.Do("call Palette TextToArray"));
        Assert.Contains("Saved level to", TestGame.Do("call Palette ArrayToText"));
        Assert.Contains("Loaded Palette LevelPalettes/palette_1.", TestGame.Do("call Palette TextToArray"));
        Assert.Equal(Palette(99), Palette(1));

        // A target listed before its switch is still written with the switch's id.
        string gate = "[(G)(0)(5)(-6)(1)(0)(0)(0)(0)]", lever = "[(W)(0)(-1)(-7)(1)(0)(0)(0)(0)]";
        // Replace swaps the adjacent lever and gate entries, so the gate comes first.
        Play(3, edit: text => text.Replace(lever + gate, gate + lever));
        TestGame.Do("call LevelCreation LevelToText");
        Assert.Contains(gate + lever, File.ReadAllText(LevelFile(2)));

        // Where numbers take a decimal comma, the files are still read and written with points.
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        // de-DE uses decimal commas. The finally block restores the previous culture even if an
        // assertion fails.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            // "-3.0" must still read as -3 under that culture.
            Play(1, edit: text => text.Replace("(U)(-1)(-1)(-3)", "(U)(-1)(-1)(-3.0)"));
            Assert.Equal(-3f, GameObject.Find("PowerUp").transform.position.x);
            Assert.Equal(new Color(0.6f, 0.6f, 0.65f, 1), Palette(99)[0]);
            TestGame.Do("wait 0.3", "call LevelCreation LevelToText", "call Palette TextToArray", "call Palette ArrayToText");
            Assert.DoesNotContain(",", File.ReadAllText(LevelFile(0)) + File.ReadAllText(Path.Combine(TestGame.DataPath, "Resources", "LevelPalettes", "palette_1.txt")));
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void AmbientAnimationsRunWhereTheySit()
    {
        // Starts at the menu without opening a level, to watch the logo and the title.
        TestGame.Start();
        Image logo = GameObject.Find("Logo").GetComponent<Image>();
        Text title = GameObject.Find("TitleText").GetComponent<Text>();
        string sprite = logo.sprite.name;
        float alpha = title.color.a;
        // Within 1.5 seconds the logo's sprite and the title's alpha have both changed.
        TestGame.Do("wait 1.5");
        Assert.NotEqual(sprite, logo.sprite.name);
        Assert.NotEqual(alpha, title.color.a);

        Play(3);
        Material flow = GameObject.Find("FlowBlock").renderer.sharedMaterial;
        Vector2 offset = flow.mainTextureOffset;
        // The flow block's texture offset scrolls, and below, the power-up's rotation changes
        // within 0.1 seconds.
        TestGame.Do("wait 0.3");
        Assert.NotEqual(offset, flow.mainTextureOffset);

        Play(1);
        Transform powerUp = GameObject.Find("PowerUp").transform;
        Quaternion turn = powerUp.rotation;
        TestGame.Do("wait 0.1");
        Assert.NotEqual(turn, powerUp.rotation);
    }

    // Rules the jobs rest on.

    [Fact]
    public void EachBracketBecomesATileAndSwitchesPairWithTheTargetOfTheirId()
    {
        // A line break after the last bracket ends the text.
        Play(3, edit: text => text + "\n");
        // The switches come back in child order, and each must hold the target that shares its id.
        Switch[] switches = GameObject.Find("Switch_Parent").GetComponentsInChildren<Switch>();
        Assert.Equal(new[] { "Gate", "ClearBlocks", "Fireworks" }, switches.Select(s => s.SwitchTarget.name));
        Assert.Equal(new Vector3(-6, 1, 0), switches[0].SwitchTarget.transform.position);
        // The second gate, at (-9, 1), is the timed one, and no switch targets it.
        Gate timed = GameObject.Find("Switch_Parent").GetComponentsInChildren<Gate>()[1];
        Assert.Equal(new Vector3(-9, 1, 0), timed.transform.position);
        Assert.DoesNotContain(switches, s => s.SwitchTarget == timed);
        Assert.Equal(new Vector3(0, 0, 270), GameObject.Find("FlowBlock").transform.eulerAngles);
        Assert.Equal(5, GameObject.Find("Gate").GetComponent<ColorIndex>().ColorID);
    }

    [Fact]
    public void ThePlayerWrapsAtTheSidesAndFallsToItsDeathThroughAnEmptyColumn()
    {
        Play(1);
        // Two steps left from -8 wrap to 9, and one step right wraps back to -9.
        Steps("key LeftArrow", 2);
        Assert.Contains(At(9, 0.75f), TestGame.Screen());
        Steps("key RightArrow", 1);
        Assert.Contains(At(-9, 0.75f), TestGame.Screen());

        // Level 2: a step into the platform's pit while the platform is away, on the last life;
        // the player stays parked for the game over.
        Play(3);
        // Each Space press costs a life, so two presses leave only the last life before the pit.
        TestGame.Do("key Space", "wait 2", "key Space", "wait 2");
        Steps("key RightArrow", 7);
        // Half a second lets the platform move away, so the next step falls through the empty
        // column.
        TestGame.Do("wait 0.5");
        Assert.Contains("[sound] Death", Steps("key RightArrow", 1) + TestGame.Do("wait 1"));
        Assert.DoesNotContain("Life1", TestGame.Screen());
        TestGame.Do("wait 3");
        Assert.Contains(At(999, 999, 999), TestGame.Screen());
    }

    [Fact]
    public void TheFinishGivesOneStarWithoutPixelPointsAndTheMenuShowsIt()
    {
        Play(1);
        // Nine steps left finish without pixel points: one star and no diamonds.
        Steps("key LeftArrow", 9);
        Assert.Contains("FinishStars: 1", TestGame.Screen());
        Assert.Equal(1, PlayerPrefs.GetInt("SAVEGAMESTARS_0"));
        Assert.Equal(0, PlayerPrefs.GetInt("Diamonds"));

        TestGame.Do("click MENU", "wait 2");
        Assert.Contains("Star1: StarBronze", TestGame.Screen());
    }

    [Fact]
    public void LivesCountDownToGameOverAndThenDeathsStop()
    {
        Play(1);
        LivesUI lives = LivesUI.FindLivesUI();
        // One Space press leaves 2 lives, and three leave 0 along with the game over and the stage
        // text.
        TestGame.Do("key Space", "wait 2");
        Assert.Equal(2, lives.Lives);
        TestGame.Do("key Space", "wait 2", "key Space", "wait 6");
        Assert.Equal(0, lives.Lives);
        Assert.True(GameOver.IsGameOver);
        Assert.Contains("StageText: STAGE 1", TestGame.Screen());
        // After the game over, a further Space plays no death.
        Assert.DoesNotContain("[sound] Death", TestGame.Do("key Space", "wait 0.5"));
        // Each death counts in the statistics that the Deaths achievement reads.
        Assert.Equal(3, SaveGame.saveGame.GetTotalDeaths());
    }
}
