/*
 * Builds the level scene in Build, creating objects in the order their scripts start: camera, save
 * and sound objects, materials, the level builder with its tile list, HUD, player, entry, end
 * panels and overlays. Each private helper builds one tile's object, and T passes it through
 * Kit.Prefab before LevelCreation receives it. Materials are made once in Build and shared by
 * several tiles and by MaterialSetSpecial. Solid and harmful pieces stay on layer 0, which
 * BlocksMask selects. Pickups, switches, flow blocks, enemies and the platform link go on layer 9,
 * outside it. Buttons call methods on the GameActions instance made here.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 1 "_game", the level scene, composed as the engine would load it: the camera, the level
/// builder with its tile prefabs, the player, the entry, the HUD and the panels, with the buttons
/// wired to the scripts' public methods. Component order is start order: the level is built before
/// the HUD and the player start, since they read what it builds.
/// </summary>
public static class GameScene
{
    // Layers: blocks and hazards on 0, the player on 8, the triggers walked through on 9.
    const int PlayerLayer = 8, PassLayer = 9;
    /// <summary>
    /// BlocksMask is 1, the bit for layer 0 alone, and PlayerMask is 1 &lt;&lt; 8 = 256. The
    /// laser's maskLaser ORs them to 257, so that mask covers blocks and the player but nothing on
    /// layer 9.
    /// </summary>
    const int BlocksMask = 1, PlayerMask = 1 << PlayerLayer;

    public static void Build()
    {
        // The grid runs from x -10 to 10 and y -4 to 8: half a width of 10 at the 800x480 aspect.
        GameObject camera = Kit.Obj("Main Camera", null, 0, 2, -10, "MainCamera");
        // Orthographic size is half the visible height. Six either side of the camera's y of 2
        // gives -4 to 8, and at 800x480 the half width is 6 × 800 / 480 = 10.
        camera.AddComponent<Camera>().orthographicSize = 6f;
        camera.AddComponent<CameraManager>();
        // SaveGame and the sound list are made the same way as in MenuScene.Build, through the
        // shared AddSoundManager.
        Kit.Add<SaveGame>(Kit.Obj("SaveGame"));
        MenuScene.AddSoundManager(Kit.Obj("SoundManager"));
        // The editor's palette tool, set to level 1's palette, which has no file yet.
        Kit.Add<ColorPaletteCreator>(Kit.Obj("Palette"), new { index = 1 });

        // The materials passed with true get a white _TintColor from Kit.Mat. Front is reused by
        // blocks, pickups, spikes, the gate, clear blocks, air blocks, the laser light and the
        // platform.
        Material front = Kit.Mat("BlockFront"), back = Kit.Mat("BlockBack"), pixelEffect = Kit.Mat("PixelEffect", true), enemy = Kit.Mat("Enemy", true);
        Material switchOff = Kit.Mat("SwitchOff"), switchOn = Kit.Mat("SwitchOn"), pressureOff = Kit.Mat("PressureOff"), pressureOn = Kit.Mat("PressureOn");
        Material platformOff = Kit.Mat("PlatformOff"), platformOn = Kit.Mat("PlatformOn"), flowOff = Kit.Mat("FlowOff"), flowOn = Kit.Mat("FlowOn");
        Material enemyDeath = Kit.Mat("EnemyDeath", true), playerDeath = Kit.Mat("PlayerDeath", true), trail = Kit.Mat("Trail", true), bomb = Kit.Mat("Bomb");
        GameObject materials = Kit.Obj("Materials");
        // MaterialSetSpecial takes the on and off pairs and the effect materials that the tile
        // helpers below also receive, so the set and the tiles hold the same material instances.
        Kit.Add<MaterialSetSpecial>(materials, new
        {
            materialSwitchOff = switchOff, materialSwitchOn = switchOn, materialPlatformOff = platformOff, materialPlatformOn = platformOn,
            materialFlowOff = flowOff, materialFlowOn = flowOn, materialSwitchPressureOff = pressureOff, materialSwitchPressureOn = pressureOn,
            materialEnemyDeathEffect = enemyDeath, materialPlayerDeathEffect = playerDeath, materialPlayerTrail = trail, materialBomb = bomb,
        });
        // The flow blocks' arrows step along their material.
        Kit.Add<MaterialEffect>(materials, new { materialEffectType = "Offset", material = flowOn, speed = 0.25f, offsetY = true });

        Transform canvas = Kit.Obj("Canvas (Main)").transform;
        canvas.gameObject.AddComponent<Canvas>();
        // Backgrounds must exist under the canvas before LevelCreation is added, since
        // LevelCreation takes it as objParentBackgrounds.
        GameObject backgrounds = Kit.Obj("Backgrounds", canvas);
        Kit.Image("HUDBackground", backgrounds.transform);
        // Each tile entry pairs a character with a prefab. For example, D maps to the Spikes
        // prefab and E to the horizontal enemy.
        Kit.Add<LevelCreation>(Kit.Obj("LevelCreation"), new
        {
            matBaseFront = front, matBaseBack = back, matPixelParticleEffect = pixelEffect, matEnemy = enemy,
            objParentBackgrounds = backgrounds,
            listTiles = new[]
            {
                T("B", Tile("Block", front, "Block")),
                T("P", Pickup("Pixel", front)),
                T("S", Pickup("PixelPoint", front)),
                T("U", PowerUp(front)),
                T("D", Spikes(front)),
                T("W", Switch(switchOff, switchOn, pressureOff, pressureOn), true),
                T("G", Gate(front), true),
                T("C", ClearBlocks(front), true),
                T("F", Flow(flowOff, flowOn), true),
                T("A", AirBlock(front)),
                T("X", Bomb(bomb), true),
                T("L", Laser(front), true),
                T("M", MovingPlatform(front, platformOff, platformOn), true),
                T("E", Enemy("Enemy", "Horizontal", enemy, enemyDeath)),
                T("H", Enemy("EnemyFollow", "Follow", enemy, enemyDeath)),
                T("K", Fireworks(), true),
            },
        });

        // The HUD, after the level so that UIColoring finds its colours, before the player so
        // that the player's star count is the last one ScoreUI shows.
        Sprite bar = Kit.Sprite("Bar");
        GameObject stars = Kit.Obj("Stars", canvas);
        GameObject indicator = Kit.Image("StarsIndicator", stars.transform).gameObject;
        indicator.AddComponent<RectTransform>();
        // ScoreUI receives three star images and four star sprites, gray to gold. Its progress
        // image uses the same Bar sprite as the multiplier bar.
        Kit.Add<ScoreUI>(stars, new
        {
            imgStarOne = Kit.Image("Star1", stars.transform), imgStarTwo = Kit.Image("Star2", stars.transform), imgStarThree = Kit.Image("Star3", stars.transform),
            imageProgress = Kit.Image("StarsBar", stars.transform, bar), progressIndicator = Kit.Add<ProgressIndicator>(indicator),
            spriteStarGray = Kit.Sprite("StarGray"), spriteStarBronze = Kit.Sprite("StarBronze"), spriteStarSilver = Kit.Sprite("StarSilver"), spriteStarGold = Kit.Sprite("StarGold"),
        });
        GameObject points = Kit.Obj("Points", canvas);
        Kit.Add<ScorePointsUI>(points, new { textScore = Kit.Text("Score", points.transform), textScoreAdd = Kit.Text("ScoreAdd", points.transform) });
        GameObject multiplier = Kit.Obj("Multiplier", canvas);
        Image multiplierBar = Kit.Image("MultiplierBar", multiplier.transform, bar);
        // The multiplier bar carries both UIColoring and, through ScoreMultiplier's progressMulti
        // field, the role of progress image.
        Kit.Add<UIColoring>(multiplierBar.gameObject, new { colorID = 13 });
        Sprite multiOn = Kit.Sprite("MultiplierOn");
        // One image each for multipliers 2, 3 and 4, all showing the MultiplierOn sprite.
        Kit.Add<ScoreMultiplier>(multiplier, new
        {
            progressMulti = multiplierBar, textMulti = Kit.Text("MultiplierText", multiplier.transform),
            imagesMultiOn = new[] { Kit.Image("Multiplier2", multiplier.transform, multiOn), Kit.Image("Multiplier3", multiplier.transform, multiOn), Kit.Image("Multiplier4", multiplier.transform, multiOn) },
        });
        GameObject lives = Kit.Obj("Lives", canvas);
        Sprite life = Kit.Sprite("Life");
        // maxLives of 3 matches the three images in imagesLives.
        Kit.Add<LivesUI>(lives, new
        {
            imagesLives = new[] { Kit.Image("Life1", lives.transform, life), Kit.Image("Life2", lives.transform, life), Kit.Image("Life3", lives.transform, life) },
            spriteLife = life, spriteDamaged = Kit.Sprite("LifeDamaged"), maxLives = 3,
        });

        // The player: half a block, standing 0.25 below its row's centre.
        GameObject player = Tile("Player", Kit.Mat("Player"), "Player", false, PlayerLayer);
        // A y of 0.75 minus the collider's half size of 0.25 puts the player's base at 0.5. That
        // is the top of a unit block centred on y 0, like the entry blocks.
        player.transform.position = new Vector3(-8, 0.75f, 0);
        player.collider.size = Vector3.one * 0.5f;
        Part("PlayerFace", player, Kit.Mat("PlayerFace"));
        // The AudioSource goes onto the object that Kit.Prefab returns, which Player takes as
        // audioPrefab.
        GameObject audio = Kit.Prefab(Kit.Obj("PlayerAudio"));
        audio.AddComponent<AudioSource>();
        // clipPowerup lasts 6.1 seconds, about 269,000 samples at 44100 Hz. The other clips use
        // Kit.Clip's default of 0.5 seconds, or 22,050 samples.
        Kit.Add<Player>(player, new
        {
            clipDeath = Kit.Clip("Death"), clipBoost = Kit.Clip("BoostPlayer"), clipCollection = Kit.Clip("Collect"), clipJump = Kit.Clip("Jump"),
            clipPowerup = Kit.Clip("PowerUp", 6.1f), clipPowerupCollect = Kit.Clip("PowerUpCollect"), clipPowerupStop = Kit.Clip("PowerUpStop"),
            deathEffectPrefab = Effect("PlayerDeathEffect", playerDeath), collectionPrefab = Effect("CollectionEffect", pixelEffect), audioPrefab = audio,
        });
        GameObject trailPrefab = Kit.Prefab(Kit.Obj("Trail"));
        trailPrefab.AddComponent<TrailRenderer>().sharedMaterial = trail;
        // BlocksMask covers only layer 0, which holds blocks, spikes, gates, air blocks, bombs,
        // lasers and platforms. Pickups, switches, flow blocks and enemies on layer 9 fall outside
        // it.
        Kit.Add<PlayerMovement>(player, new { trailPrefab = trailPrefab, mask = BlocksMask });
        Kit.Add<ColorPulse>(player);

        // The entry: the player is set down on the ledge behind the level and steps left, then
        // twice towards the camera onto the floor at x -8.
        GameObject entry = Kit.Obj("LevelEntry");
        // EntryStart at (-7, 1, 2) is one row above the first entry block at (-7, 0, 2).
        Kit.Add<LevelEntry>(entry, new { entryStart = Kit.Obj("EntryStart", entry.transform, -7, 1, 2).transform });
        foreach (Vector3 p in new[] { new Vector3(-7, 0, 2), new Vector3(-8, 0, 2), new Vector3(-8, 0, 1) })
        {
            // Each entry block is a back-material child with its own collider. The last one, at z
            // 1, is one step from the player's z of 0.
            Part("Entry Block", entry, back, p.x, p.y, p.z).AddComponent<Collider>();
        }

        Kit.Add<Finish>(Kit.Obj("Finish"));
        // The game over panel starts hidden, and GameOver gets it together with its stage text.
        GameObject gameOverPanel = Kit.Obj("GameOverPanel", canvas, active: false);
        Kit.Add<GameOver>(Kit.Obj("GameOver"), new { objGameOver = gameOverPanel, textStage = Kit.Text("StageText", gameOverPanel.transform) });

        // The pause and finish panels start hidden, while the exit panel holding PAUSE and EXIT is
        // shown from the start.
        GameObject pause = Kit.Obj("PausePanel", canvas, active: false);
        GameObject exit = Kit.Obj("ExitPanel", canvas);
        GameObject finish = Kit.Obj("FinishPanel", canvas, active: false);
        // listHUD lists the four HUD roots built above: stars, points, multiplier and lives.
        GameActions actions = Kit.Add<GameActions>(Kit.Obj("GameActions"), new
        {
            pauseContainer = pause, exitContainer = exit, finishContainer = finish,
            listHUD = new[] { stars, points, multiplier, lives },
        });
        Kit.Text("PauseText", pause.transform, "PAUSED");
        // RESUME and PAUSE both call DoPauseGame. The buttons bind to the actions instance, so
        // they can only be made after it exists.
        Kit.Button("RESUME", pause.transform, actions.DoPauseGame);
        Kit.Button("PAUSE", exit.transform, actions.DoPauseGame);
        Kit.Button("EXIT", exit.transform, actions.ShowExit);
        Kit.Add<FinishUI>(finish, new
        {
            textStars = Kit.Text("FinishStars", finish.transform), textScore = Kit.Text("FinishScore", finish.transform),
            textNewRecord = Kit.Text("NewRecord", finish.transform),
        });
        // The finish panel's three buttons go to the next level, a reload or the main menu.
        Kit.Button("NEXT", finish.transform, actions.LoadNextLevel);
        Kit.Button("RETRY", finish.transform, actions.ReloadLevel);
        Kit.Button("MENU", finish.transform, actions.ReturnToMain);

        // Adds the same loading, blockade and message box overlays as the menu, last in the scene.
        MenuScene.AddOverlays();
    }

    // One entry of LevelCreation's tile list; the prefab is kept out of the scene.
    static object T(string character, GameObject prefab, bool hasID = false)
    {
        // hasID is passed true for the switch, gate, clear blocks, flow block, bomb, laser, moving
        // platform and fireworks entries, and false for the rest.
        return new { tilePrefab = Kit.Prefab(prefab), tileCharacter = character, hasID = hasID };
    }

    // An object with a unit-cube collider (a block of the grid) and a renderer.
    static GameObject Tile(string name, Material material, string tag = null, bool trigger = false, int layer = 0)
    {
        // With a null material no renderer is added. The switch, bomb, laser and enemy-free roots
        // rely on children for what is seen.
        GameObject go = Kit.Obj(name, tag: tag);
        go.layer = layer;
        // The trigger flag decides whether the collider is solid or only detects overlap.
        go.AddComponent<Collider>().isTrigger = trigger;
        if (material != null) go.AddComponent<MeshRenderer>().sharedMaterial = material;
        return go;
    }

    // A child with a renderer.
    static GameObject Part(string name, GameObject parent, Material material, float x = 0, float y = 0, float z = 0)
    {
        // Kit.Obj sets localPosition after parenting, so x, y and z are offsets from the parent.
        GameObject go = Kit.Obj(name, parent.transform, x, y, z);
        go.AddComponent<MeshRenderer>().sharedMaterial = material;
        return go;
    }

    // A particle effect prefab; its renderer carries the material the scripts tint.
    static GameObject Effect(string name, Material material)
    {
        GameObject go = Kit.Obj(name);
        go.AddComponent<ParticleSystem>();
        go.AddComponent<MeshRenderer>().sharedMaterial = material;
        // Returns the prefab rather than the scene object, so each call yields a separate prefab
        // for one script field.
        return Kit.Prefab(go);
    }

    // Half a block, so that it is taken in its own cell only.
    static GameObject Pickup(string name, Material material)
    {
        // The pickup is tagged with its own name and is a trigger on PassLayer. Its 0.5 size gives
        // extents of -0.25 to 0.25 around the cell centre.
        GameObject go = Tile(name, material, name, true, PassLayer);
        go.collider.size = Vector3.one * 0.5f;
        return go;
    }

    static GameObject PowerUp(Material material)
    {
        GameObject go = Pickup("PowerUp", material);
        // MovementAnimation rotates it about y with a value of 2.
        Kit.Add<MovementAnimation>(go, new { movementType = "Rotate", y = 2f });
        return go;
    }

    static GameObject Spikes(Material material)
    {
        // Spikes are a trigger tagged Damage but stay on layer 0, unlike pickups, so they fall
        // under BlocksMask.
        GameObject go = Tile("Spikes", material, "Damage", true);
        go.AddComponent<DamageCheck>();
        return go;
    }

    static GameObject Switch(Material off, Material on, Material pressureOff, Material pressureOn)
    {
        // The root has no renderer. The light at 0.25 above centre and the plate at -0.4 below
        // start with the off materials.
        GameObject go = Tile("Switch", null, null, true, PassLayer);
        go.AddComponent<AudioSource>().clip = Kit.Clip("Switch");
        Kit.Add<Switch>(go, new
        {
            switchIndicator = Part("Switch Light", go, off, 0, 0.25f), pressureIndicator = Part("Switch Plate", go, pressureOff, 0, -0.4f),
            matOff = off, matOn = on, matPressureOff = pressureOff, matPressureOn = pressureOn,
        });
        return go;
    }

    // A door that rises when open; shut, it blocks the row and kills whoever it closes on.
    static GameObject Gate(Material material)
    {
        // The root has no collider. The door's solid collider and the damage child's trigger are
        // handed to Gate separately.
        GameObject go = Kit.Obj("Gate");
        GameObject door = Part("Gate Door", go, material);
        GameObject harm = Kit.Obj("Gate Damage", go.transform, tag: "Damage");
        Collider harmCollider = harm.AddComponent<Collider>();
        harmCollider.isTrigger = true;
        // A size of 0.9 leaves 0.05 inside each face of the unit cell, so a body resting against
        // the gate from outside stays out of the trigger.
        harmCollider.size = Vector3.one * 0.9f;
        harm.AddComponent<DamageCheck>();
        Kit.Add<Gate>(go, new { objGate = door, colliderGateBlock = door.AddComponent<Collider>(), colliderGateDamage = harmCollider });
        return go;
    }

    // A bridge of three blocks, solid and shown only while switched on.
    static GameObject ClearBlocks(Material material)
    {
        GameObject go = Kit.Obj("ClearBlocks");
        // Three blocks at local x 0, 1 and 2, each tagged Block with a solid collider.
        for (int i = 0; i < 3; i++)
        {
            GameObject block = Part("Clear", go, material, i);
            block.tag = "Block";
            block.AddComponent<Collider>();
        }
        go.AddComponent<ClearBlocks>();
        return go;
    }

    static GameObject Flow(Material off, Material on)
    {
        // The flow block starts with the on material, which is the one the MaterialEffect in Build
        // scrolls.
        GameObject go = Tile("FlowBlock", on, "Flow", true, PassLayer);
        Kit.Add<FlowBlock>(go, new { matOn = on, matOff = off });
        return go;
    }

    static GameObject AirBlock(Material material)
    {
        GameObject go = Tile("AirBlock", material, "Block");
        go.AddComponent<AudioSource>();
        Kit.Add<AirBlock>(go, new { clipDrop = Kit.Clip("Drop") });
        return go;
    }

    static GameObject Bomb(Material material)
    {
        GameObject go = Tile("Bomb", null, null, true);
        go.AddComponent<AudioSource>().clip = Kit.Clip("Explosion");
        GameObject core = Part("Bomb Core", go, material);
        // The core is a quarter-size pulsing child. The explosion effect reuses the bomb material.
        core.transform.localScale = Vector3.one * 0.25f;
        core.AddComponent<ColorPulse>();
        Kit.Add<Bomb>(go, new { objBomb = core, explosionPrefab = Effect("ExplosionEffect", material), objParticle = Kit.Obj("Bomb Sparks", go.transform).AddComponent<ParticleSystem>() });
        return go;
    }

    // Fires to the left; its beam is the line renderer on the laser itself, which the palette tints.
    static GameObject Laser(Material material)
    {
        GameObject go = Tile("Laser", null, "Block");
        LineRenderer line = go.AddComponent<LineRenderer>();
        line.sharedMaterial = Kit.Mat("LaserBeam", true);
        go.AddComponent<AudioSource>().clip = Kit.Clip("Laser");
        GameObject light = Part("Laser Light", go, material);
        // The light has two material slots, front and LaserLight, and its renderer goes to Laser
        // as rendererLaserLight.
        light.renderer.sharedMaterials = new[] { material, Kit.Mat("LaserLight") };
        GameObject hit = Effect("LaserHitEffect", Kit.Mat("LaserHit", true));
        hit.AddComponent<AudioSource>().clip = Kit.Clip("LaserHit", 3f);
        // mask is BlocksMask (1), while maskLaser is 257, which adds the player's layer.
        Kit.Add<Laser>(go, new { lineRenderer = line, rendererLaserLight = light.renderer, objLaserParticlesPrefab = hit, mask = BlocksMask, maskLaser = BlocksMask | PlayerMask });
        return go;
    }

    // Moves four blocks right and back; the link above the platform takes a rider on.
    static GameObject MovingPlatform(Material material, Material off, Material on)
    {
        GameObject go = Kit.Obj("MovingPlatform");
        GameObject platform = Part("Platform", go, material);
        platform.tag = "Platform";
        platform.AddComponent<Collider>();
        // The second slot starts with the off material. Its renderer becomes rendererIndicator,
        // switched between matOff and matOn.
        platform.renderer.sharedMaterials = new[] { material, off };
        // The link sits one unit above the platform as a trigger on PassLayer, and
        // MovingPlatformLink gets the platform's script.
        GameObject link = Kit.Obj("Platform Link", platform.transform, 0, 1, 0);
        link.layer = PassLayer;
        link.AddComponent<Collider>().isTrigger = true;
        MovingPlatform code = Kit.Add<MovingPlatform>(go, new { rendererIndicator = platform.renderer, objectPlatform = platform, matOff = off, matOn = on, mask = PlayerMask });
        Kit.Add<MovingPlatformLink>(link, new { platformCode = code });
        return go;
    }

    static GameObject Enemy(string name, string type, Material material, Material death)
    {
        GameObject go = Tile(name, material, null, true, PassLayer);
        // The eye at z -0.5 sits on the face toward the camera at z -10.
        Kit.Add<ColorIndex>(Part("Enemy Eye", go, Kit.Mat("EnemyEye"), 0, 0, -0.5f), new { colorId = 14 });
        Kit.Add<Enemy>(go, new { deathEffect = Effect("EnemyDeathEffect", death) });
        // enemyType is Horizontal for E and Follow for H. Both use BlocksMask.
        Kit.Add<EnemyMovement>(go, new { enemyType = type, mask = BlocksMask });
        return go;
    }

    static GameObject Fireworks()
    {
        GameObject go = Kit.Obj("Fireworks");
        // Fireworks has no collider or renderer of its own, only the effect prefab.
        Kit.Add<Fireworks>(go, new { prefabFireworks = Effect("Firework", Kit.Mat("Firework", true)) });
        return go;
    }
}
