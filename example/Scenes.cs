// The scenes, built as the engine's editor would hold them: the plainest objects that let the
// game's scripts run. Missing art and sound are blank placeholders named after their fields.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// These layer numbers become the character's masks below: 1 &lt;&lt; 8 is 256 for ground and 1
    /// &lt;&lt; 4 is 16 for water.
    /// </summary>
    const int GroundLayer = 8;
    const int WaterLayer = 4;

    public static void Register()
    {
        Engine.RegisterScene("Map", Map);
        Engine.RegisterScene("levelloader", LevelLoader);
        Engine.RegisterScene("level", Level);
        Engine.RegisterScene("OpenChest", Chest);
        // Registers "0" to "45", which is 46 scene names, all built by the same Layout.
        for (int level = 0; level <= 45; level++) Engine.RegisterScene(level.ToString(), Layout);
    }

    /// <summary>
    /// The parent is set before the position; a null parent leaves the object at the root.
    /// </summary>
    static GameObject Obj(string name, float x = 0, float y = 0, string tag = "Untagged", GameObject parent = null)
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.parent = parent?.transform;
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Adds the component and returns the object, so the calls can chain, as in
    /// Obj(...).With&lt;A&gt;().With&lt;B&gt;().
    /// </summary>
    static GameObject With<T>(this GameObject go) where T : Component, new()
    {
        go.AddComponent<T>();
        return go;
    }

    /// <summary>
    /// Deactivates the object and returns it, so it can end a chain.
    /// </summary>
    static GameObject Hidden(this GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static void Hide(params GameObject[] objects)
    {
        foreach (GameObject go in objects) go.SetActive(false);
    }

    /// <summary>
    /// Trigger makes an object named and tagged with the same tag, with a default-size box
    /// collider. Its default height of 1.5 matches the player's start height.
    /// </summary>
    static GameObject Trigger(string tag, float x, float y = 1.5f) => Obj(tag, x, y, tag).With<BoxCollider2D>();

    /// <summary>
    /// Gives each unset serialized AudioClip, Sprite, Text or GameObject field of the component a
    /// blank one named after the field.
    /// </summary>
    static T Fill<T>(T component) where T : Component
    {
        // Uses typeof(T), the static type. Private fields declared in base classes are not
        // returned.
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            // Private fields are skipped unless they carry [SerializeField]. Fields already set
            // are skipped too, so values assigned before Fill are kept. That is why Map and Level
            // set fields first and call Fill afterwards.
            if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField))) || f.GetValue(component) != null) continue;
            if (f.FieldType == typeof(AudioClip)) f.SetValue(component, new AudioClip { name = f.Name });
            else if (f.FieldType == typeof(Sprite)) f.SetValue(component, new Sprite { name = f.Name });
            else if (f.FieldType == typeof(Text)) f.SetValue(component, Obj(f.Name).AddComponent<Text>());
            else if (f.FieldType == typeof(GameObject)) f.SetValue(component, Obj(f.Name));
        }
        return component;
    }

    /// <summary>A row of shop objects; animator says whether each gets an Animator, and if it is on.</summary>
    static GameObject[] Row(string name, int count, bool active, bool? animator = null) =>
        Enumerable.Range(0, count).Select(i =>
        {
            GameObject go = Obj(name + i);
            go.SetActive(active);
            if (animator != null) go.AddComponent<Animator>().enabled = animator.Value;
            return go;
        }).ToArray();

    static AudioManager Sounds()
    {
        // The AudioSource is on the same object, because AudioManager.Play takes it with
        // GetComponent. Music plays from a separate object.
        AudioManager audio = Obj("AudioManager", tag: "AudioManager").With<AudioSource>().AddComponent<AudioManager>();
        audio.music = Obj("Music").AddComponent<AudioSource>();
        // Every unset clip becomes a blank clip named after its field, so a played sound prints
        // that field's name.
        return Fill(audio);
    }

    static StatsManager Stats()
    {
        StatsManager stats = Fill(Obj("StatsManager").AddComponent<StatsManager>());
        // The panel made by Fill starts hidden; StatsManager.ShowPanel turns it on.
        stats.panel.SetActive(false);
        return stats;
    }

    static void Map()
    {
        AudioManager audio = Sounds();
        Stats();
        GameObject menu = Obj("ScreensManager");
        ScreensManager screens = menu.AddComponent<ScreensManager>();
        menu.AddComponent<InAppPurchase>();
        // The screens and the audio manager share one music source.
        screens.music = audio.music;
        screens.AudioManagerObject = audio.gameObject;
        screens.MapCamera = Obj("MapCamera").With<MapCamera>();
        screens.noAds = Obj("noAds").With<Image>();
        // The four hero rows go with four heroPrices, and the three trail rows with three
        // trailPrices.
        screens.selectedSkins = Row("selectedSkin", 4, false);
        screens.ownedSkins = Row("ownedSkin", 4, true);
        screens.showAnimationOwnedSkin = Row("showAnimationOwnedSkin", 4, true, false);
        screens.remoweWhenownedSkins = Row("remoweWhenownedSkin", 4, true);
        screens.yesnoHero = Row("yesnoHero", 4, false, true);
        screens.heroPrices = new[] { 500, 1000, 2500, 5000 };
        screens.selectedTrails = Row("selectedTrail", 3, false);
        screens.ownedTrails = Row("ownedTrail", 3, true);
        screens.showAnimationOwnedTrail = Row("showAnimationOwnedTrail", 3, true, false);
        screens.remoweWhenownedTrail = Row("remoweWhenownedTrail", 3, true);
        screens.yesnoTrails = Row("yesnoTrail", 3, false, true);
        screens.trailPrices = new[] { 500, 1500, 3000 };
        // The rows and prices set above survive Fill. Every other unset GameObject field gets a
        // blank object, and the line below hides the panels among them.
        Fill(screens);
        Hide(screens.settings, screens.shop, screens.currencyshop, screens.mapTutorialPanel, screens.statistics,
            screens.popupLevelStars, screens.freeCrystalsPanel, screens.noAdsbought);

        MapWidthController width = Obj("MapWidthController").AddComponent<MapWidthController>();
        // screens.LevelMap exists only after Fill(screens) above, so this must come after it.
        width.mapUI = screens.LevelMap.transform;
        width.rewardScaler = Obj("RewardCanvas").AddComponent<CanvasScaler>();
        width.mapScaler = Obj("MapCanvas").AddComponent<CanvasScaler>();
        Obj("ShopScript").AddComponent<ShopScript>().heroesPrice = 1000;
        Obj("WorldAudioManager").AddComponent<WorldAudioManager>();
    }

    static void LevelLoader()
    {
        Fill(Obj("LevelSceneManager").AddComponent<LevelSceneManager>());
    }

    static void Level()
    {
        AudioManager audio = Sounds();
        Stats();
        // The ground is 200 wide and centred at x 50, so it spans x -50 to 150 with its top at y
        // 0.5. The water spans y -11 to -9.
        GameObject ground = Obj("Ground", 50, 0);
        ground.layer = GroundLayer;
        ground.AddComponent<BoxCollider2D>().size = new Vector2(200, 1);
        GameObject water = Obj("Water", 50, -10);
        water.layer = WaterLayer;
        water.AddComponent<BoxCollider2D>().size = new Vector2(200, 2);

        GameObject player = Obj("Player", 0, 1.5f, "Player")
            .With<Animator>().With<Rigidbody2D>().With<MeshRenderer>().With<BoxCollider2D>();
        // GroundCheck sits at y 0.5, on the ground's top, under a player whose default box reaches
        // down to y 1.
        Obj("GroundCheck", 0, 0.5f, parent: player);
        Obj("PlayersMagnet", 0, 1.5f, "PlayersMagnet", player);
        PlatformerCharacter2D character = player.AddComponent<PlatformerCharacter2D>();
        // The private layer masks are set by reflection, giving 256 for ground and 16 for water;
        // Physics2D.OverlapCapsule tests each object's layer against such a mask.
        typeof(PlatformerCharacter2D).GetField("m_WhatIsGround", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(character, (LayerMask)(1 << GroundLayer));
        typeof(PlatformerCharacter2D).GetField("m_WhatIsWatter", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(character, (LayerMask)(1 << WaterLayer));
        Platformer2DUserControl control = player.AddComponent<Platformer2DUserControl>();
        // The magnet starts disabled.
        player.AddComponent<Magnet>().enabled = false;
        control.ground = ground;
        control.safeSpawnPosition = Obj("Safespawn", 0, 1.5f, "Safespawn");
        control.shieldBubble = Obj("shieldBubble").With<Animator>();
        Fill(control);
        // These effects come from Fill as active blank objects, so they are hidden until the
        // scripts show them.
        Hide(control.waterbubles, control.shieldBubble, control.magnetElectricity, control.waterSplash, control.iceBreakParticle);

        ScoreManager score = Fill(Obj("ScoreManager", tag: "ScoreManager").With<AudioSource>().AddComponent<ScoreManager>());
        Hide(score.star1, score.star2, score.star3);
        Fill(Obj("PickupManager", tag: "PickupManager").With<AudioSource>().AddComponent<PickupManager>());

        LevelManager level = Obj("LevelManager", tag: "LevelManager").AddComponent<LevelManager>();
        level.scoreToGive = 10;
        level.audio = audio.gameObject;
        level.music = audio.music;
        level.thePlayer = player;
        level.scoreManager = score.gameObject;
        level.mainCamera = Obj("Main Camera").AddComponent<Camera>();
        level.levels = new[] { Obj("LevelPrefab") };
        level.powerupSelection = Obj("powerupSelection").With<AudioSource>().With<Animator>();

        // The background pieces come in twins, one piece's width apart; two triggers move them on.
        CameraBackgrounds backgrounds = Obj("Backgrounds").AddComponent<CameraBackgrounds>();
        string[] pieces = { "Background", "FrontBackground", "WaterBackground", "OverlayWaterBackground", "IceGround" };
        // Each piece gets twins 1 and 2 at x 0 and 40. The array holds Background1, Background2,
        // FrontBackground1 and so on, ten objects with each pair next to each other, as
        // CameraBackgrounds expects.
        backgrounds.backgrounds = pieces.SelectMany(piece => new[] { 1, 2 }.Select(twin =>
        {
            GameObject go = Obj(piece + twin, (twin - 1) * 40, 0).With<SpriteRenderer>();
            // Sets LevelManager's public field of the same name, such as Background1, to the same
            // object.
            typeof(LevelManager).GetField(piece + twin).SetValue(level, go);
            return go;
        })).ToArray();
        // One width for each pair, 40, equal to the spacing of the twins.
        backgrounds.widths = pieces.Select(piece => 40f).ToArray();
        foreach (string role in new[] { "Front", "Back" })
        {
            // The Front trigger is at x 30 and the Back trigger at x 70.
            MoveBackGround move = Trigger("BackgroundTrigger", role == "Front" ? 30 : 70).AddComponent<MoveBackGround>();
            move.myRole = role;
            move.backgrounds = backgrounds.gameObject;
        }
        Fill(level);
        // These objects come from Fill(level) above, so the line before must run first.
        Hide(level.Loader, level.goCounter, level.pausedMenu, level.deathMenu, level.levelCompleted, level.rewardVideo,
            level.snowParticle, level.rainParticle, level.enterWatterTriggerGround);

        GameManager manager = Obj("GameManager").AddComponent<GameManager>();
        // The GameManager gets the same objects that Fill gave the LevelManager, so both scripts
        // act on one menu set.
        manager.pauseButton = level.pauseButton;
        manager.pausedMenu = level.pausedMenu;
        manager.deathMenu = level.deathMenu;
        manager.levelCompleted = level.levelCompleted;
        manager.scoreManager = score.gameObject;
        manager.paralaxBackground = backgrounds.gameObject;
        manager.audioManager = audio.gameObject;
        manager.thePlayer = player;
    }

    /// <summary>A level's layout: one object for each tag the runner's trigger handler knows.</summary>
    static void Layout()
    {
        // The layout runs along x from 5 to 100 at the player's height of 1.5, except the water
        // triggers, which sit lower.
        Trigger("Diamond", 5).AddComponent<Crystals>();
        Trigger("Diamond", 10).AddComponent<Crystals>();
        Trigger("Diamond", 40).AddComponent<Crystals>();
        // A circle collider with the default radius of 0.5 makes a 1 by 1 box in the overlap test.
        GameObject stamina = Obj("StaminaPickup", 12, 1.5f, "StaminaPickup").With<CircleCollider2D>();
        Obj("StaminaSprite", parent: stamina).With<SpriteRenderer>();
        stamina.AddComponent<StaminaPickUp>().particlesystem = Obj("StaminaParticles", parent: stamina);
        Trigger("Magnet", 15).AddComponent<MagnetPickup>();
        Trigger("Shield", 20);
        Trigger("Enemy", 25);
        Trigger("EnemyJump", 30).With<Animator>().AddComponent<BouncePad>();
        Trigger("JumpSpring", 35).With<Animator>().AddComponent<JumpPad>();
        Trigger("SpeedUp", 45);
        Trigger("SlowDown", 50);
        Trigger("WaterEntrance", 55);
        // These water triggers are below the ground, which has its top at y 0.5.
        Trigger("WatterWorld", 56, -5);
        Trigger("WaterGround", 57, -9);
        // The checkpoint's particles start hidden until EnableParticleSystem turns them on.
        Trigger("SpawnCheckPoint", 65).AddComponent<SpawnCheckPoint>().particle = Obj("CheckPointParticles", 65, 1.5f).Hidden();
        // A second Safespawn, further on than the one the Level scene makes at x 0.
        Obj("Safespawn", 70, 1.5f, "Safespawn");
        Trigger("Jelly", 75);
        GameObject barricade = Trigger("Barricade", 80).With<Animator>();
        barricade.AddComponent<Barricade>().barricade = Obj("BarricadeBoards", 80, 1.5f).With<Animator>();
        Trigger("EndLevel", 100);
    }

    static void Chest()
    {
        OpenChest chest = Obj("OpenChest").With<AudioSource>().AddComponent<OpenChest>();
        chest.rewardChest = Obj("rewardChest").With<Animator>();
        chest.rewardCrystals = Obj("rewardCrystals").With<Animator>().Hidden();
        chest.rewardPowerUp = Obj("rewardPowerUp").With<Animator>().With<Image>().Hidden();
        // Each text object is a child of its reward, so it is hidden along with it. The two lines
        // after point at the same Text components.
        chest.textrewardCrystals = Obj("textrewardCrystals", parent: chest.rewardCrystals).With<Text>();
        chest.textrewardPowerUp = Obj("textrewardPowerUp", parent: chest.rewardPowerUp).With<Text>();
        chest.textRewardCrystal = chest.textrewardCrystals.GetComponent<Text>();
        chest.textRewardShard = chest.textrewardPowerUp.GetComponent<Text>();
        // Fill runs after the fields set above, so those are kept; the two objects it creates here
        // are hidden next.
        Fill(chest);
        Hide(chest.doubleReward, chest.backgroundFade);
    }
}
