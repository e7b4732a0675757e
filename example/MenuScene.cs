/*
 * Builds the menu scene in Build, starting with the save, sound and screenshot objects. It then
 * adds the main canvas, whose panels CanvasMainManager switches between, followed by the
 * achievements and high score panels and the overlays. CanvasMainManager is added early so button
 * lambdas can capture it, and Kit.Set fills its panel fields once the panels exist. AddArea,
 * Achievements and HighScores share a pattern: make buttons with no listener, make the manager
 * that takes them as fields, then bind the buttons to its methods. AddSoundManager and AddOverlays
 * are public because GameScene reuses them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 0 "_main", the menu, composed as the engine would load it: the objects, components and
/// field values the menu's jobs use, with the buttons wired to the scripts' public methods.
/// </summary>
public static class MenuScene
{
    public static void Build()
    {
        Kit.Add<SaveGame>(Kit.Obj("SaveGame"));
        AddSoundManager(Kit.Obj("SoundManager"));
        Kit.Add<ScreenshotManager>(Kit.Obj("ScreenshotManager"));

        Sprite gray = Kit.Sprite("StarGray"), bronze = Kit.Sprite("StarBronze"), silver = Kit.Sprite("StarSilver"), gold = Kit.Sprite("StarGold");

        Transform canvas = Kit.Obj("Canvas (Main)").transform;
        canvas.gameObject.AddComponent<Canvas>();
        Image background = Kit.Image("Background", canvas);
        // The background's ColorAnimator gets a single dark gray colour.
        Kit.Add<ColorAnimator>(background.gameObject, new { animType = "Image", listColors = new[] { new Color(0.12f, 0.12f, 0.12f) } });
        GameObject backgroundMenu = Kit.Obj("BackgroundMenu", canvas, active: false);
        // The component is created here but filled later by Kit.Set, so the button lambdas below
        // already hold a reference to it.
        CanvasMainManager cmm = Kit.Add<CanvasMainManager>(canvas.gameObject);

        // The main menu.
        Transform main = Kit.Obj("Main", canvas).transform;
        Image logo = Kit.Image("Logo", main, Kit.Sprite("Logo0"));
        // TextureAtlas cycles through three logo sprites and loops. The Image starts on a separate
        // Logo0 sprite, not the list's first entry.
        Kit.Add<TextureAtlas>(logo.gameObject, new { listSprites = new[] { Kit.Sprite("Logo0"), Kit.Sprite("Logo1"), Kit.Sprite("Logo2") }, loops = true });
        GameObject tapText = Kit.Obj("Title", main);
        Kit.Text("TitleText", tapText.transform, "CHOOSE A MODE");
        Kit.Add<TextEffects>(tapText, new { autoPlay = true, durationPulsation = 32767f });
        // Each menu move passes 0.25 to CanvasMainManager. The lambdas call cmm only when clicked,
        // so its fields are set by then.
        Kit.Button("PLAY", main, () => cmm.ToArea(0.25f));
        Kit.Button("PICTURE", main, () => cmm.ToPictureSelection(0.25f));
        // These buttons get their listeners in Achievements and HighScores at the end of Build.
        Button achievementsButton = Kit.Button("ACHIEVEMENTS", main, null);
        // The NEW! text becomes AchievementManager's objNewIndicator.
        GameObject newIndicator = Kit.Text("NewRecord", achievementsButton.transform, "NEW!").gameObject;
        Button highScoresButton = Kit.Button("HIGHSCORES", main, null);
        Button sound = Kit.Button("SOUND", main, null);
        Kit.Add<AudioToggle>(sound.gameObject, new { spriteOn = Kit.Sprite("SoundOn"), spriteOff = Kit.Sprite("SoundOff"), imageAudio = sound.GetComponent<Image>() });
        // The listener is bound only after AudioToggle exists on the button, since GetComponent
        // has to find it. HUD follows the same order.
        sound.onClick.AddListener(sound.GetComponent<AudioToggle>().ToggleAudio);
        Button hud = Kit.Button("HUD", main, null);
        Kit.Add<HUDToggle>(hud.gameObject, new { spriteOn = Kit.Sprite("HudOn"), spriteOff = Kit.Sprite("HudOff"), imageHud = hud.GetComponent<Image>() });
        hud.onClick.AddListener(hud.GetComponent<HUDToggle>().ToggleHUD);
        // The lambda reads SaveGame.saveGame at click time rather than while building.
        Kit.Button("DELETE SAVE", main, () => SaveGame.saveGame.StartDataDeletion());
        Button quit = Kit.Button("QUIT", main, null);
        // Kit.Add returns the component, so QuitGame is bound in the same statement.
        quit.onClick.AddListener(Kit.Add<ApplicationAccess>(quit.gameObject).QuitGame);

        // Areas and levels.
        GameObject selectionBase = Kit.Obj("SelectionBase", canvas, active: false);
        Kit.Button("BACK", selectionBase.transform, () => cmm.ToMain(0.25f));
        GameObject levelsView = Kit.Obj("Levels", canvas, active: false);
        List<Level> slots = new List<Level>();
        // Four level slots with levelID 0 to 3. Each slot's button loads through the Level
        // component on itself.
        for (int i = 0; i < 4; i++)
        {
            Button slotButton = Kit.Button("Level" + (i + 1), levelsView.transform, null);
            Transform stars = Kit.Obj("Stars", slotButton.transform).transform;
            Level slot = Kit.Add<Level>(slotButton.gameObject, new
            {
                levelID = i,
                textID = Kit.Text("Number", slotButton.transform),
                starImages = new[] { Kit.Image("Star1", stars), Kit.Image("Star2", stars), Kit.Image("Star3", stars) },
                imageLocked = Kit.Image("Lock", slotButton.transform, Kit.Sprite("Lock")),
            });
            slotButton.onClick.AddListener(slot.LoadLevel);
            slots.Add(slot);
        }
        // Previous and next are made before LevelManager because they are its fields, and they are
        // bound to it afterwards.
        Button levelsPrevious = Kit.Button("LevelsPrevious", levelsView.transform, null);
        Button levelsNext = Kit.Button("LevelsNext", levelsView.transform, null);
        Kit.Button("AREAS", levelsView.transform, () => cmm.ToArea(0.25f));
        LevelManager levelManager = Kit.Add<LevelManager>(selectionBase, new
        {
            levels = slots,
            spriteStarGray = gray, spriteStarBronze = bronze, spriteStarSilver = silver, spriteStarGold = gold,
            btnNext = levelsNext, btnPrevious = levelsPrevious,
        });
        levelsPrevious.onClick.AddListener(levelManager.DecrementLevelIndex);
        levelsNext.onClick.AddListener(levelManager.IncrementLevelIndex);

        GameObject areas = Kit.Obj("Areas", canvas, active: false);
        Sprite locked = Kit.Sprite("AreaLocked");
        // The areas object lists itself for disabling when a level is chosen, and the enable list
        // is empty.
        Kit.Add<AreaManager>(areas, new { spriteLocked = locked, listObjectsDisableToLevel = new[] { areas }, listObjectsEnableToLevel = new GameObject[0] });
        // Easy requires 0 stars and hard requires 6, through each area's StatRequirement.
        AddArea(areas.transform, "AreaEasy", 0, "easy", 0, levelsView, cmm, gray, bronze, silver, gold);
        AddArea(areas.transform, "AreaHard", 1, "hard", 6, levelsView, cmm, gray, bronze, silver, gold);

        // Total stars, shown with the areas.
        GameObject starsProgress = Kit.Obj("StarsProgress", canvas, active: false);
        Image bar = Kit.Image("StarsBar", starsProgress.transform);
        GameObject indicator = Kit.Obj("StarsIndicator", bar.transform);
        indicator.AddComponent<RectTransform>();
        // The bar refreshes when enabled, animated at speed 4, and TotalStars gets it as
        // progressBar.
        ProgressBar progressBar = Kit.Add<ProgressBar>(bar.gameObject, new { setOnEnable = true, setAnimated = true, speedAnimation = 4f, progressIndicator = Kit.Add<ProgressIndicator>(indicator) });
        Kit.Add<TotalStars>(starsProgress, new
        {
            textCurrentStars = Kit.Text("StarsCurrent", starsProgress.transform),
            textMaxStars = Kit.Text("StarsMax", starsProgress.transform),
            progressBar = progressBar,
        });

        // The picture from the gallery.
        GameObject pictureSelection = Kit.Obj("PictureSelection", canvas, active: false);
        // PictureFinderMobile starts from a 2x2 texture named CustomPicture.
        Kit.Add<PictureFinderMobile>(pictureSelection, new { textureBase = new Texture2D(2, 2) { name = "CustomPicture" } });
        Image picture = Kit.Image("CustomPicture", pictureSelection.transform);
        picture.rectTransform.sizeDelta = new Vector2(128, 128);
        Kit.Add<ImageAspectResize>(picture.gameObject);
        Button choose = Kit.Button("CHOOSE PICTURE", pictureSelection.transform, null);
        // The chosen picture goes into the 128x128 image, which ImageAspectResize also handles.
        choose.onClick.AddListener(Kit.Add<CustomPictureButton>(choose.gameObject, new { imageCustomPicture = picture }).StartPictureSelection);

        // Runs once every panel it names has been created.
        Kit.Set(cmm, new
        {
            imageBackground = background,
            objectMain = main.gameObject,
            objectSelectionBase = selectionBase,
            objectAreas = areas,
            objectLevels = levelsView,
            objectPictureSelection = pictureSelection,
            objectStarsProgress = starsProgress,
            objectBackgroundMenu = backgroundMenu,
        });

        Achievements(canvas, achievementsButton, newIndicator, gold);
        HighScores(canvas, highScoresButton);

        AddOverlays();
    }

    static void AddArea(Transform parent, string name, int id, string areaName, int starsNeeded, GameObject levelsView, CanvasMainManager cmm, Sprite gray, Sprite bronze, Sprite silver, Sprite gold)
    {
        Button button = Kit.Button(name, parent, null);
        Transform stars = Kit.Obj("Stars", button.transform).transform;
        // Each area has four star images, one more than a level slot's three.
        Image[] starImages = new Image[4];
        for (int i = 0; i < 4; i++) starImages[i] = Kit.Image("AreaStar" + (i + 1), stars);
        // The level entries the area hands to the level slots; kept inactive, as data.
        Transform templates = Kit.Obj("LevelData", button.transform, active: false).transform;
        Level[] levels = new Level[4];
        // Names and sprites continue across areas. Id 0 gives Level1 to Level4 with LevelPicture0
        // to 3, and id 1 gives Level5 to Level8 with LevelPicture4 to 7. Every entry has
        // movesSilver 20 and movesBronze 40.
        for (int i = 0; i < 4; i++) levels[i] = Kit.Add<Level>(Kit.Obj("Level" + (id * 4 + i + 1), templates), new { levelSprite = Kit.Sprite("LevelPicture" + (id * 4 + i)), movesSilver = 20, movesBronze = 40 });
        // StatRequirement is added before Area so that the GetComponent call in Area's fields
        // finds it.
        Kit.Add<StatRequirement>(button.gameObject, new { statType = "Stars", requiredStatAmount = starsNeeded });
        Area area = Kit.Add<Area>(button.gameObject, new
        {
            id = id,
            levels = levels,
            starImages = starImages,
            starGray = gray, starBronze = bronze, starSilver = silver, starGold = gold,
            spriteBackground = Kit.Sprite("Area" + id),
            imageArea = button.GetComponent<Image>(),
            textAreaName = Kit.Text("AreaName", button.transform),
            areaName = areaName,
            statRequirement = button.GetComponent<StatRequirement>(),
            levelObject = levelsView,
        });
        // Clicking passes this area to ToLevels, which also has the level view as levelObject.
        button.onClick.AddListener(() => cmm.ToLevels(area));
    }

    static void Achievements(Transform canvas, Button open, GameObject newIndicator, Sprite star)
    {
        GameObject root = Kit.Obj("Achievements", canvas);
        GameObject graphics = Kit.Obj("AchievementsPanel", root.transform);
        List<Achievement> achievements = new List<Achievement>();
        // Each group of four values is ID, stat type, required amount and description. There are
        // two achievements per page, with IDs 0 to 3.
        object[][] pages =
        {
            new object[] { 0, "Stars", 3, "EARN 3 STARS.", 1, "LevelsPlayed", 1, "FINISH A LEVEL." },
            new object[] { 2, "Jumps", 10, "JUMP 10 TIMES.", 3, "Deaths", 1, "LOSE A LIFE." },
        };
        List<GameObject> pageObjects = new List<GameObject>();
        foreach (object[] entries in pages)
        {
            // Only the first page starts active, because pageObjects.Count is 0 just for it.
            GameObject page = Kit.Obj("Page" + (pageObjects.Count + 1), graphics.transform, active: pageObjects.Count == 0);
            pageObjects.Add(page);
            // e takes the values 0 and 4, one per achievement on the page.
            for (int e = 0; e < entries.Length; e += 4)
            {
                Button button = Kit.Button("Achievement" + entries[e], page.transform, null);
                Achievement achievement = Kit.Add<Achievement>(button.gameObject, new
                {
                    ID = (int)entries[e],
                    achievementDescription = (string)entries[e + 3],
                    imgStar = Kit.Image("Star", button.transform, star),
                    objLock = Kit.Image("Lock", button.transform, Kit.Sprite("Lock")).gameObject,
                    imgProgress = Kit.Image("Progress", button.transform, Kit.Sprite("Bar")),
                    textName = Kit.Text("Name", button.transform),
                    textCurrent = Kit.Text("Current", button.transform),
                    textNeeded = Kit.Text("Needed", button.transform),
                });
                // For example, the group at e = 0 on the first page sets statType Stars and
                // requiredStatAmount 3.
                Kit.Set(achievement.GetComponent<StatRequirement>(), new { statType = (string)entries[e + 1], requiredStatAmount = (int)entries[e + 2] });
                button.onClick.AddListener(achievement.ViewAchievement);
                achievements.Add(achievement);
            }
        }
        Button previous = Kit.Button("AchievementsPrevious", graphics.transform, null);
        Button next = Kit.Button("AchievementsNext", graphics.transform, null);
        // Back only hides the graphics panel, leaving the achievements root in place.
        Button back = Kit.Button("AchievementsBack", graphics.transform, () => graphics.SetActive(false));
        AchievementManager manager = Kit.Add<AchievementManager>(root, new
        {
            objGraphics = graphics,
            achievements = achievements,
            arrayPages = pageObjects,
            btnPrevious = previous, btnNext = next, btnBack = back,
            objNewIndicator = newIndicator,
        });
        previous.onClick.AddListener(manager.DecrementPages);
        next.onClick.AddListener(manager.IncrementPages);
        // UnityEvent runs listeners in the order they were added, so the panel is shown before
        // InitAchievements runs.
        open.onClick.AddListener(() => graphics.SetActive(true));
        open.onClick.AddListener(manager.InitAchievements);
    }

    static void HighScores(Transform canvas, Button open)
    {
        GameObject panel = Kit.Obj("HighScores", canvas, active: false);
        // The number of rows comes from HighScoreUIManager.uiPerPage, and the rows get Ids 0 to
        // that count minus one.
        HighScoreUI[] rows = new HighScoreUI[HighScoreUIManager.uiPerPage];
        for (int i = 0; i < rows.Length; i++)
        {
            GameObject row = Kit.Obj("HighScore" + (i + 1), panel.transform);
            rows[i] = Kit.Add<HighScoreUI>(row, new { Id = i, textLevelName = Kit.Text("LevelName", row.transform), textLevelScore = Kit.Text("LevelScore", row.transform) });
        }
        Button previous = Kit.Button("HighScoresPrevious", panel.transform, null);
        Button next = Kit.Button("HighScoresNext", panel.transform, null);
        Kit.Button("HighScoresBack", panel.transform, () => panel.SetActive(false));
        HighScoreUIManager manager = Kit.Add<HighScoreUIManager>(panel, new { btnPrevious = previous, btnNext = next, hsuis = rows });
        previous.onClick.AddListener(manager.DecrementIndex);
        next.onClick.AddListener(manager.IncrementIndex);
        open.onClick.AddListener(() => panel.SetActive(true));
        // Shown first, then the page index is reset, in listener order.
        open.onClick.AddListener(manager.ResetPageIndex);
    }

    // The sound list: 0 button, 1 decline, 2 select, 3 error, 4 unlock, 5 game over, 8 pixel,
    // 9 and 10 an enemy's death.
    public static void AddSoundManager(GameObject go)
    {
        // One AudioSource prefab is shared for SoundManager to play its clips through.
        GameObject audioPrefab = Kit.Prefab(Kit.Obj("AudioObject"));
        audioPrefab.AddComponent<AudioSource>();
        string[] names = { "Button", "Decline", "Select", "Error", "Unlock", "GameOver", "Music", "Boost", "Pixel", "EnemyDeath", "EnemyExplosion" };
        List<AudioClip> clips = new List<AudioClip>();
        // Each clip's index matches its position in names. For example, Pixel is 8 and Music is 6.
        // Each clip lasts Kit.Clip's default of 0.5 seconds.
        foreach (string name in names) clips.Add(Kit.Clip(name));
        Kit.Add<SoundManager>(go, new { audioPrefab = audioPrefab, listAudio = clips });
    }

    // Outside "Canvas (Main)": the loading screen (fading out on arrival), the blockade image and
    // the message box with OK, YES and NO.
    public static void AddOverlays()
    {
        Transform loading = Kit.Obj("Canvas (Loading)").transform;
        loading.gameObject.AddComponent<Canvas>();
        // The loading image and text start inactive and are handed to LoadingManager with fade
        // type FadeOut.
        Kit.Add<LoadingManager>(loading.gameObject, new
        {
            fadeType = "FadeOut",
            listImages = new[] { Kit.Image("LoadingImage", loading, Kit.Sprite("Loading"), false) },
            listText = new[] { Kit.Text("LoadingText", loading, "LOADING", false) },
        });
        // The blockade is an Image at the scene root, with its Image component disabled from the
        // start.
        Kit.Image("UIBlockade", null).enabled = false;
        Transform canvas = Kit.Obj("Canvas (Messagebox)").transform;
        canvas.gameObject.AddComponent<Canvas>();
        GameObject panel = Kit.Obj("MessageboxPanel", canvas);
        // The box is added before Kit.Set because the buttons created inside that call bind to its
        // methods.
        Messagebox box = canvas.gameObject.AddComponent<Messagebox>();
        Kit.Set(box, new
        {
            messageboxBaseObject = panel,
            btnOk = Kit.Button("OK", panel.transform, box.MessageAccept),
            btnYes = Kit.Button("YES", panel.transform, box.MessageAccept),
            btnNo = Kit.Button("NO", panel.transform, box.MessageDecline),
            textTitle = Kit.Text("MessageTitle", panel.transform),
            textBase = Kit.Text("MessageText", panel.transform),
        });
    }
}
