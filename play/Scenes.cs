// The host's scenes, built in code out of the game's own components, as Unity would load them from scene files.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Build;

/// <summary>
/// Builds each scene the game can load out of its own components, and registers a builder for it
/// under the scene's name. Scene makes a root object named after the loaded scene, keeps it
/// inactive while a builder adds objects and wires components together, then activates it so
/// everything wakes at once, as after a scene load. The two sk levels share helpers for the player,
/// HUD, pickups, enemies, barrels and animation templates, each returning the objects that later
/// steps wire into controllers, generators and triggers. Prefabs and styles go under inactive
/// holders so they do not run as part of the scene.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Used both as keys in Register and as load targets elsewhere in the scenes.
    /// </summary>
    public const string Endless = "Endless", Prototype = "Prototype", Test = "Test";

    /// <summary>Registers every scene for Application.LoadLevel.</summary>
    public static void Register()
    {
        // Each entry builds its scene afresh when called, so loading a scene again makes new
        // objects; calling Register twice just overwrites the entries.
        Engine.Scenes["Main Menu"] = () => Scene(MainMenu);
        Engine.Scenes["Tutorial"] = () => Scene(Tutorial);
        Engine.Scenes["Beginner's Bay"] = () => Scene(BeginnersBay);
        Engine.Scenes[Endless] = () => Scene(EndlessLevel);
        Engine.Scenes[Prototype] = () => Scene(PrototypeLevel);
        Engine.Scenes[Test] = () => Scene(TestLevel);
    }

    /// <summary>Builds under an inactive root, then wakes everything at once, as a scene load does.</summary>
    static void Scene(Action<Transform> build)
    {
        // The root takes Engine.LoadedScene's name, which Program.Dump compares against to keep
        // only this scene's sprites.
        GameObject root = new GameObject(Engine.LoadedScene);
        // Inactive while building, so no component wakes on a half-wired object; the single
        // SetActive(true) afterwards starts them all with every field already set.
        root.SetActive(false);
        build(root.transform);
        root.SetActive(true);
    }

    static GameObject Holder(Transform root, string name)
    {
        // Children of an inactive holder stay inactive after the root activates, so the prefabs
        // and styles kept there never wake themselves.
        GameObject holder = Go(name, root);
        holder.SetActive(false);
        return holder;
    }

    static void MainMenu(Transform root)
    {
        // The menu camera also carries the tk2dCamera, the empty High Score text and, at the end,
        // skMainMenuController.
        GameObject camera = Camera(root, 0, 0).gameObject;
        Add<tk2dCamera>(camera);
        Text(camera.transform, "High Score", "");
        skLoadLevel loader = Loader(root, "Loader", "Beginner's Bay", true);
        skLoadLevel endless = Loader(root, "Endless Loader", Endless, true);

        // Each flyout comes as a desktop copy at index 0 and a mobile copy at index 1, in the
        // order the flyout and mobileFlyout fields below take them.
        GameObject[] levelSelect = { Flyout(root, "Level Select"), Flyout(root, "Level Select Mobile") };
        foreach (GameObject f in levelSelect) Button(f.transform, "Endless Button", endless.gameObject, "LoadLevel");
        GameObject play = Go("Play Button", root);
        // Play's item targets the Beginner's Bay loader, and skPlayLevelController on the same
        // object is given both level-select flyouts.
        Add<tk2dUIItem>(play, i => i.sendMessageTarget = loader.gameObject);
        Add<skPlayLevelController>(play, p => { p.flyout = levelSelect[0].transform; p.mobileFlyout = levelSelect[1].transform; });

        GameObject[] settings = { Flyout(root, "Settings"), Flyout(root, "Settings Mobile") };
        // Both settings flyouts get the same volume sliders, Clear Data item, link and secret
        // button, the last set to 5 times and the Test scene.
        foreach (GameObject f in settings)
        {
            Sliders(f.transform);
            Add<skClearData>(Item(f.transform, "Clear Data").gameObject);
            Add<UriLauncher>(Go("Link", f.transform), u => u.uri = "https://example.org/");
            Add<testSecretButton>(Go("Secret Button", f.transform), s => { s.times = 5; s.level = Test; });
        }
        Add<nlFlyoutButton>(Item(root, "Settings Button").gameObject, b => { b.flyout = settings[0].transform; b.mobileFlyout = settings[1].transform; });
        // All four flyouts, level select first and then settings, are handed over as one list.
        Add<skMainMenuController>(camera, m => m.flyouts = levelSelect.Concat(settings).ToList());
        Music(root);
    }

    static void Sliders(Transform flyout)
    {
        Add<nlVolumeSlider>(Go("Music Slider", flyout), s => s.volumeType = nlVolumeSlider.VolumeType.Music);
        Add<nlVolumeSlider>(Go("Sound Slider", flyout), s => s.volumeType = nlVolumeSlider.VolumeType.Sound);
    }

    static void Tutorial(Transform root)
    {
        Camera(root, 0, 0);
        // Off until AdMob.showInterstitial turns it on.
        Add<Camera>(Go("Interstitial Camera", root, 0, 0, "InterstitialCamera")).gameObject.SetActive(false);
        Add<skSelectTutorial>(Go("Tutorial Selector", root));
        // The tutorial loader returns to Main Menu on its own, with loadAutomatically set and a
        // delay of 3.
        skLoadLevel loader = Loader(root, "Loader", "Main Menu");
        loader.loadAutomatically = true;
        loader.delayTime = 3;
        // Six cards, all tagged Tutorial: the first five carry a tip and continue early, the sixth
        // is the advertisement card with a Close Ad item wired to the loader and a framed sprite
        // whose skDpiHandler is given that close button.
        for (int i = 1; i <= 6; i++)
        {
            GameObject card = Go("Tutorial " + i, root, 0, 0, "Tutorial");
            Text(card.transform, "Card Text", i < 6 ? "TIP " + i + ": HOLD JUMP TO JUMP HIGHER" : "ADVERTISEMENT");
            if (i < 6) continue;
            tk2dUIItem close = Item(card.transform, "Close Ad");
            Add<skCloseAd>(close.gameObject, c => c.sceneLoader = loader);
            GameObject frame = Go("Ad Frame", card.transform);
            Add<tk2dSlicedSprite>(frame, s => { s.Collection = Art; s.SetSprite("frame"); });
            Add<skDpiHandler>(frame, d => d.button = close);
        }
        Add<skLoading>(Go("Loading", root));
        // Found by name, so it relies on the Loading object made on the line above.
        Text(root.Find("Loading"), "Loading Text", "LOADING...");
    }

    /// <summary>The player of both sk levels, tagged Player.</summary>
    static GameObject Player(Transform root, float x, float y, tk2dUIProgressBar fuelBar)
    {
        // The player object holds movement, input, animation and fuel components, while its sprite
        // sits on a Body child that skPlayerAnimator gets as rotationTarget.
        GameObject player = Go("Player", root, x, y, "Player");
        Add<CharacterController>(player, c => { c.height = 1; c.radius = 0.4f; });
        GameObject body = Go("Body", player.transform);
        tk2dSpriteAnimator animator = Animated(body, "player");
        Add<skPlayerController>(player, p => p.bounceClip = Clip("bounce"));
        Add<skPlayerInputManager>(player);
        Add<skPlayerAnimator>(player, a => { a.rotationTarget = body.transform; a.spriteAnimator = animator; });
        // The Light is a child of the player and is handed, with the HUD's fuel bar, to
        // skPlayerFuelManager.
        Light light = Add<Light>(Go("Light", player.transform));
        Add<skPlayerFuelManager>(player, f =>
        {
            f.targetLight = light;
            f.fuelBar = fuelBar;
            f.addFuel = new Color(0, 1, 0);
            f.hitFuel = new Color(1, 0, 0);
            f.bonusClip = Clip("fuel bonus");
            f.penaltyClip = Clip("fuel penalty");
        });
        // The level camera starts at the player's position; skCameraController follows the player
        // with a (3, 1) offset and an eye 10 units back on z.
        GameObject camera = Camera(root, x, y).gameObject;
        Add<skCameraController>(camera, c => { c.target = player.transform; c.targetOffset = new Vector3(3, 1, 0); c.eyeOffset = new Vector3(0, 0, -10); });
        return player;
    }

    /// <summary>The counters both sk levels show: fuel, lives, coins, score and distance.</summary>
    static tk2dUIProgressBar Counters(Transform hud, int lives)
    {
        // Fuel, lives and coins go under the upper-left anchor; score and multiplier under the
        // upper-right one.
        Transform left = Go("Anchor (UpperLeft)", hud).transform;
        GameObject fill = Go("Fuel Fill", left);
        Add<tk2dClippedSprite>(fill, s => { s.Collection = Art; s.SetSprite("bar"); });
        // The fill is created first so its clipped sprite can be given to the bar, then it is
        // moved under the bar once the bar exists.
        tk2dUIProgressBar bar = Add<tk2dUIProgressBar>(Go("Fuel Bar", left), b => b.clippedSpriteBar = fill.GetComponent<tk2dClippedSprite>());
        fill.transform.parent = bar.transform;
        GameObject lifeCounter = Text(left, "Lives", "").gameObject;
        Add<skLifeCounter>(lifeCounter, l =>
        {
            l.startLifeCount = lives;
            // The One Up text is a child of the lives text, 0.5 above it, with green and red
            // colours and clips for gains and losses.
            l.oneUpLabel = Text(lifeCounter.transform, "One Up", "", 0, 0.5f);
            l.positiveOneUpColor = new Color(0, 1, 0);
            l.negativeOneUpColor = new Color(1, 0, 0);
            l.bonusClip = Clip("one up");
            l.lossClip = Clip("one down");
        });
        Add<skCoinCounter>(Text(left, "Coins", "").gameObject);
        Transform right = Go("Anchor (UpperRight)", hud).transform;
        // The score and multiplier texts start at "0" and "1X" and are placed beside, not under,
        // the Score object.
        Add<skScoreCounter>(Go("Score", right), s => { s.scoreLabel = Text(right, "Score Label", "0"); s.modifierLabel = Text(right, "Multiplier", "1X"); });
        GameObject distance = Go("Distance Manager", hud);
        // skPedometer sits on the object holding the distance, score and high-score texts, all
        // empty at first.
        foreach (string name in new[] { "Distance Counter", "Score Counter", "High Score Counter" }) Text(distance.transform, name, "");
        Add<skPedometer>(distance);
        return bar;
    }

    static GameObject JumpButton(Transform hud, tk2dUIItem input)
    {
        GameObject button = Item(hud, "Jump Button").gameObject;
        // Both children show the button sprite and become the toggle's on and off states.
        GameObject on = Go("Jump Up", button.transform), off = Go("Jump Down", button.transform);
        Sprite(on, "button");
        Sprite(off, "button");
        Add<tk2dUIToggleButton>(button, t => { t.onStateGO = on; t.offStateGO = off; });
        // The jump button's skJumpButton is wired to the separate Player Input Handler item, with
        // a display time of 5 and a fade time of 1.
        Add<skJumpButton>(button, j => { j.playerInputHandler = input; j.displayTime = 5; j.fadeTime = 1; j.buttonColor = Color.white; });
        return button;
    }

    /// <summary>The levels' HUD, with every child skHudController looks up by name.</summary>
    static tk2dUIProgressBar Hud(Transform root, int lives)
    {
        GameObject hud = Go("HUD", root);
        Add<tk2dCamera>(hud);
        tk2dUIProgressBar bar = Counters(hud.transform, lives);
        JumpButton(hud.transform, Item(hud.transform, "Player Input Handler"));
        // One exit loader serves both the pause menu's Exit Button and the game-over Menu Button,
        // each sending LoadLevel to it.
        skLoadLevel exit = Loader(hud.transform, "Exit Loader", "Main Menu");
        GameObject pause = Go("Pause Menu", hud.transform);
        Item(pause.transform, "Resume Button");
        Button(pause.transform, "Exit Button", exit.gameObject, "LoadLevel");
        Button(Go("Game Over Menu", hud.transform).transform, "Menu Button", exit.gameObject, "LoadLevel");
        GameObject mobilePause = Item(hud.transform, "Mobile Pause Button").gameObject;
        // The mobile pause button has Up and Down state children plus a toggle child switching
        // between Pause Icon and Play Icon.
        Add<tk2dUIUpDownButton>(mobilePause, u => { u.upStateGO = Go("Up", mobilePause.transform); u.downStateGO = Go("Down", mobilePause.transform); });
        GameObject toggle = Go("Pause Toggle", mobilePause.transform);
        Add<tk2dUIToggleButton>(toggle, t => { t.onStateGO = Go("Pause Icon", toggle.transform); t.offStateGO = Go("Play Icon", toggle.transform); });
        Item(hud.transform, "Pause Button");
        GameObject flyout = Flyout(hud.transform, "Pause Flyout"), mobileFlyout = Flyout(hud.transform, "Mobile Pause Flyout");
        Sliders(flyout.transform);
        Sliders(mobileFlyout.transform);
        // Both pause flyouts are switched off only after their sliders are added, and
        // skHudController gets them as its flyout backgrounds.
        flyout.SetActive(false);
        mobileFlyout.SetActive(false);
        Add<nlFlyoutButton>(Item(pause.transform, "Settings Button").gameObject, b => { b.flyout = flyout.transform; b.mobileFlyout = mobileFlyout.transform; });
        Add<skHudController>(hud, h => { h.flyoutBackground = flyout; h.mobileFlyoutBackground = mobileFlyout; });
        Add<skStatsCollector>(Go("Stats Collector", hud.transform));
        return bar;
    }

    static GameObject Pickup(Transform parent, string name, string sprite, float x, float y, tk2dSprite template, string tag = "Untagged")
    {
        GameObject g = Go(name, parent, x, y, tag);
        // A 0.6 square trigger with an animated sprite; given a template, skSyncedAnimator is
        // pointed at it, while prefabs pass null and get none.
        Box(g, 0.6f, 0.6f, true);
        Animated(g, sprite);
        if (template != null) Add<skSyncedAnimator>(g, s => s.template = template);
        return g;
    }

    static GameObject Enemy(Transform parent, string name, float x, float y, tk2dSprite template)
    {
        // Tagged Enemy, with a solid 1 by 1 box, unlike the trigger boxes of pickups and barrels.
        GameObject g = Go(name, parent, x, y, "Enemy");
        Box(g, 1, 1, false);
        Animated(g, "enemy");
        if (template != null) Add<skSyncedAnimator>(g, s => s.template = template);
        Add<skBounceEnemy>(g);
        return g;
    }

    static GameObject Barrel(Transform parent, string name, float x, float y, Vector3 up)
    {
        GameObject g = Go(name, parent, x, y);
        // Setting transform.up turns the barrel so its up axis points along up; (1, 1, 0) tilts it
        // 45 degrees toward +x.
        g.transform.up = up;
        Box(g, 1.2f, 1.2f, true);
        Sprite(g, "barrel");
        Add<skBarrel>(g);
        return g;
    }

    static tk2dSprite Template(Transform parent, string name, string sprite)
    {
        // Parked at y -1000, out of the play area, with its animator playing automatically from
        // the start.
        GameObject g = Go(name, parent, 0, -1000);
        Animated(g, sprite, true);
        return g.GetComponent<tk2dSprite>();
    }

    static void EndlessLevel(Transform root)
    {
        // The endless level starts with 3 lives.
        tk2dUIProgressBar bar = Hud(root, 3);
        // The player starts on the opening stretch (-10 to 10), away from the pickups made at the origin.
        GameObject player = Player(root, -8, 1, bar);
        Music(root);
        // Prefabs and the style go under the inactive holder; templates stay under an active
        // object so their animators run.
        Transform prefabs = Holder(root, "Prefabs").transform, templates = Go("Templates", root).transform;
        nlStyle style = Style(prefabs);
        GameObject terrain = Go("Terrain Prefab", prefabs, 0, 0, "Floor");
        // The terrain prefab gets only the style, no edges.
        Add<nlTerrain>(terrain, t => t.style = style);
        tk2dSprite coin = Template(templates, "Coin Template", "coin"), positive = Template(templates, "Positive Fuel Template", "fuel"),
            negative = Template(templates, "Negative Fuel Template", "spark"), enemy = Template(templates, "Enemy Template", "enemy");
        GameObject coinPrefab = Pickup(prefabs, "Coin Prefab", "coin", 0, 0, null, "Coin");
        Add<skCoin>(coinPrefab, c => c.collectClip = Clip("coin"));
        GameObject positivePrefab = Pickup(prefabs, "Positive Fuel Prefab", "fuel", 0, 0, null);
        // Positive and negative fuel differ only in sprite and a bonus of +2 or -2.
        Add<skFuelSource>(positivePrefab, f => f.collectFuelBonus = 2);
        GameObject negativePrefab = Pickup(prefabs, "Negative Fuel Prefab", "spark", 0, 0, null);
        Add<skFuelSource>(negativePrefab, f => f.collectFuelBonus = -2);
        GameObject enemyPrefab = Enemy(prefabs, "Enemy Prefab", 0, 0.5f, null);
        GameObject barrelPrefab = Barrel(prefabs, "Barrel Prefab", 0, 0, Vector3.up);
        Add<skLevelGenerator>(Go("Level Generator Prefab", root), g =>
        {
            g.player = player.transform;
            g.terrainPrefab = terrain.GetComponent<nlTerrain>();
            g.coinPrefab = coinPrefab.transform;
            g.coinTemplate = coin;
            g.positiveFuelPrefab = positivePrefab.transform;
            g.positiveFuelTemplate = positive;
            g.negativeFuelPrefab = negativePrefab.transform;
            g.negativeFuelTemplate = negative;
            g.enemyPrefab = enemyPrefab.transform;
            g.enemyTemplate = enemy;
            g.barrelPrefab = barrelPrefab.transform;
            // No adornments, given as an empty array rather than left unset.
            g.adornmentPrefabs = new Transform[0];
        });
    }

    /// <summary>
    /// Defaults to a trigger 1 wide and 6 high.
    /// </summary>
    static void Trigger(GameObject g, float w = 1, float h = 6) { Box(g, w, h, true); }

    static void BeginnersBay(Transform root)
    {
        // The tutorial level starts with 99 lives.
        tk2dUIProgressBar bar = Hud(root, 99);
        Player(root, 0, 1, bar);
        skMusicManager music = Music(root);
        Transform holder = Holder(root, "Styles").transform, templates = Go("Templates", root).transform;
        nlStyle style = Style(holder);
        // Three ground pieces with gaps from x 30 to 34 and 55 to 62; the third rises from y 0 to
        // 1 between x 75 and 85.
        Terrain(root, "Ground 1", style, new Vector2(-10, 0), new Vector2(30, 0));
        Terrain(root, "Ground 2", style, new Vector2(34, 0), new Vector2(55, 0));
        Terrain(root, "Ground 3", style, new Vector2(62, 0), new Vector2(75, 0), new Vector2(85, 1), new Vector2(140, 1));

        // Waypoints at x 2, 36 and 64, one on each ground piece.
        Add<skWaypoint>(Go("Waypoint 1", root, 2, 2), w => Trigger(w.gameObject));
        Add<skWaypoint>(Go("Waypoint 2", root, 36, 2), w => Trigger(w.gameObject));
        Add<skWaypoint>(Go("Waypoint 3", root, 64, 2), w => Trigger(w.gameObject));
        string[] hints = { "PRESS JUMP TO JUMP", "HOLD JUMP TO JUMP HIGHER", "JUMP ON ENEMIES", "PRESS JUMP IN A BARREL TO FIRE" };
        float[] hintX = { 6, 24, 40, 52.5f };
        for (int i = 0; i < hints.Length; i++)
        {
            // E.g. "PRESS JUMP TO JUMP", 18 letters, gets a trigger 6.5 wide; the barrel hint, 30
            // letters, gets 9.5, reaching from 47.75 to 57.25, past the one-use barrel at 55.6.
            GameObject hint = Go("Hint " + (i + 1), root, hintX[i], 2);
            // Long enough for the text to type out at running speed (a letter each 0.05 s at 5 units a second); the
            // barrel hint's reaches past the barrel.
            Trigger(hint, 2 + hints[i].Length * 0.25f);
            Text(hint.transform, "Hint Text", hints[i]);
            Add<skTutorialText>(hint, t => { t.fadeOut = true; t.fadeTime = 1; });
        }
        // At x 22 it flashes the HUD's jump button 3 times, 0.2 s on and 0.2 s apart. The path
        // "HUD/Jump Button" is found only because Hud built it earlier in this method.
        Add<skFlash>(Go("Jump Pulse", root, 22, 2), f =>
        {
            Trigger(f.gameObject);
            f.flashTime = 0.2f;
            f.timeBetweenFlashes = 0.2f;
            f.numFlashes = 3;
            f.flashColor = Color.white;
            f.flashItem = root.Find("HUD/Jump Button").GetComponent<skJumpButton>();
        });

        tk2dSprite coin = Template(templates, "Coin Template", "coin"), enemy = Template(templates, "Enemy Template", "enemy");
        GameObject reset = Go("Reset Group", root);
        // Coins, the enemy and the one-use barrel go under the Reset Group with a 0.3 s delay; the
        // later barrels sit directly under the root.
        Add<skReset>(reset, r => r.delayTime = 0.3f);
        for (int i = 0; i < 5; i++)
            Add<skCoin>(Pickup(reset.transform, "Coin " + (i + 1), "coin", 10 + i, 1, coin, "Coin"), c => c.collectClip = Clip("coin"));
        Enemy(reset.transform, "Enemy", 45, 0.5f, enemy);
        Add<skOneUseBarrel>(Barrel(reset.transform, "One Use Barrel", 55.6f, 1, new Vector3(1, 1, 0)));
        Add<skTwistBarrel>(Barrel(root, "Twist Barrel", 80, 1.6f, Vector3.up));
        // At x 95 it runs between y 2.2 and 5, at speed 2 with force 4.
        Add<skMovingBarrel>(Barrel(root, "Moving Barrel", 95, 2.2f, new Vector3(1, 1, 0)),
            m => { m.startPoint = new Vector3(95, 2.2f); m.endPoint = new Vector3(95, 5); m.speed = 2; m.force = 4; });
        Add<skAutoShootBarrel>(Barrel(root, "Auto Barrel", 105, 2.2f, new Vector3(1, 1, 0)), a => a.timeBeforeBlast = 1);

        // The music stopper at x 110 gets this level's music manager; the end trigger at x 130
        // both sets "beginnersBay.Complete" and loads Main Menu.
        Add<skMusicStopper>(Go("Music Stopper", root, 110, 3), s => { Trigger(s.gameObject); s.manager = music; });
        GameObject end = Go("Level End", root, 130, 3);
        Trigger(end);
        Add<skSetComplete>(end, s => s.completeString = "beginnersBay.Complete");
        Add<skLoadLevel>(end, l => l.LevelToLoad = "Main Menu");
    }

    static void PrototypeLevel(Transform root)
    {
        // A fixed camera at (10, 3) with no controller; the ground has gaps from x 20 to 38 and 60
        // to 64.
        Camera(root, 10, 3);
        nlStyle style = Style(Holder(root, "Styles").transform);
        Terrain(root, "Ground 1", style, new Vector2(-10, 0), new Vector2(20, 0));
        Terrain(root, "Ground 2", style, new Vector2(38, 0), new Vector2(60, 0));
        Terrain(root, "Ground 3", style, new Vector2(64, 0), new Vector2(80, 0));

        // The player's sprite and nl components sit on the player object itself, not on a Body
        // child as in the sk levels.
        GameObject player = Go("Player", root, 0, 1, "Player");
        Add<CharacterController>(player, c => { c.height = 1; c.radius = 0.4f; });
        Animated(player, "player");
        Add<nlPlayerController>(player);
        Add<nlInputManager>(player);
        Add<nlPlayerAnimator>(player);

        GameObject pauseMenu = Go("Pause Menu", root);
        Item(pauseMenu.transform, "Resume Button");
        GameObject pause = Item(root, "Pause Button").gameObject;
        Add<tk2dUIToggleButton>(pause);
        Add<skTogglePauseMenu>(pause, p => p.pauseMenu = pauseMenu.transform);

        // A solid 1 by 2 wall at x -6, behind the player's start.
        Box(Go("Wall", root, -6, 1), 1, 2, false);
        Mook(root, "Mook", 14, false);
        Mook(root, "Mook 2", 70, true);

        // The two AudioSource children are named Coins and Ambience, the same names the sound
        // effects below use as playGroup.
        GameObject sounds = Go("Sound Effects", root);
        Add<abSoundEffectManager>(sounds);
        Add<AudioSource>(Go("Coins", sounds.transform));
        Add<AudioSource>(Go("Ambience", sounds.transform));
        Add<abSoundEffectPoint>(Go("Ambience Point", root), p => p.soundEffect = new abSoundEffect { playGroup = "Ambience", clip = Clip("waves", 4) });
        Add<nlCoinCounter>(Text(root, "Coin Counter", "0").gameObject);
        tk2dSprite template = Template(root, "Coin Template", "coin");
        for (int i = 0; i < 3; i++)
            Add<nlCoin>(Pickup(root, "Coin " + (i + 1), "coin", 4 + i, 1, template, "Coin"),
                c => c.collectSound = new abSoundEffect { playGroup = "Coins", clip = Clip("coin") });

        GameObject barrel = Go("Barrel", root, 19.5f, 1);
        barrel.transform.up = new Vector3(1, 1, 0);
        Trigger(barrel, 1.2f, 1.2f);
        Sprite(barrel, "barrel");
        Add<nlBarrel>(barrel);

        GameObject platform = Go("Platform", root, 26, -0.25f);
        Box(platform, 3, 0.5f, false);
        Sprite(platform, "platform");
        Add<nlMovingPlatform>(platform);
        // The platform starts at x 26, inside the first gap, and is given a second point at x 34
        // at the same height, speed 2 and force 4.
        Add<nlPathMovement>(platform, p => { p.pos2 = new Vector2(34, -0.25f); p.speed = 2; p.force = 4; });

        // The exit pit lies in the second gap, 4 wide around x 62 and 8 below the ground, and
        // names Main Menu as its level.
        GameObject pit = Go("Exit Pit", root, 62, -8);
        Trigger(pit, 4, 2);
        Add<nlExitPit>(pit, e => e.levelName = "Main Menu");
    }

    static void Mook(Transform root, string name, float x, bool right)
    {
        // The CharacterController and nlGroundMook are on the mook itself; its trigger box, sprite
        // and nlEnemy with stompBounds 0.3 sit on a Body child.
        GameObject mook = Go(name, root, x, 1);
        Add<CharacterController>(mook, c => { c.height = 1; c.radius = 0.4f; });
        Add<nlGroundMook>(mook, m => { m.runSpeed = 2; m.isRight = right; });
        GameObject body = Go(name + " Body", mook.transform);
        Trigger(body, 0.9f, 1);
        Animated(body, "mook");
        Add<nlEnemy>(body, e => e.stompBounds = 0.3f);
    }

    static void TestLevel(Transform root)
    {
        Camera(root, 0, 0);
        Add<testFramerate>(Go("Framerate", root));
        // The four frame sprites are parked at y -1000; their MeshFilters go to testBloomSwitch,
        // which takes the first as its template, and to each coin's testSwitchMesh.
        Transform frames = Go("Mesh Frames", root, 0, -1000).transform;
        MeshFilter[] meshes = new[] { "coin", "fuel", "spark", "coin (glow)" }
            .Select((s, i) => Sprite(Go("Frame " + (i + 1), frames), s).GetComponent<MeshFilter>()).ToArray();
        Add<testBloomSwitch>(Go("Bloom Switch", root), b => b.template = meshes[0]);
        // The coins and "Animated Sprite" play one clip of three frames.
        Action<tk2dSpriteAnimator> threeFrames = a => { a.clips[0].frames = new[] { "coin", "fuel", "spark" }; a.clips[0].fps = 4; };
        for (int i = 0; i < 3; i++)
        {
            GameObject coin = Go("Coin " + (i + 1), root, i, 0, "Coin");
            threeFrames(Animated(coin, "coin", true));
            // Each coin's testSwitchMesh starts disabled.
            Add<testSwitchMesh>(coin, s => { s.frames = meshes; s.enabled = false; });
        }
        GameObject animated = Go("Animated Sprite", root, 0, 2);
        threeFrames(Animated(animated, "coin", true));
        // The glow sprite sits at the same spot as Animated Sprite and takes its tk2dSprite as
        // baseSprite.
        Add<skGlowSprite>(Go("Glow Sprite", root, 0, 2), g => { Sprite(g.gameObject, "coin (glow)"); g.baseSprite = animated.GetComponent<tk2dSprite>(); });
        GameObject label = Text(root, "Override Label", "DESKTOP").gameObject;
        // The label reads DESKTOP; the overrides set its text to PHONE for the Mobile class, and
        // for the Tablet class to TABLET with a localScale of half.
        Add<MobileOverrideComponent>(label, m => m.Overrides = new List<MobileOverride>
        {
            new MobileOverride { classification = MobileDetector.DeviceSizeType.Mobile, ComponentType = "tk2dTextMesh", Property = "text", Value = "PHONE" },
            new MobileOverride { classification = MobileDetector.DeviceSizeType.Tablet, ComponentType = "tk2dTextMesh", Property = "text", Value = "TABLET" },
            new MobileOverride { classification = MobileDetector.DeviceSizeType.Tablet, ComponentType = "Transform", Property = "localScale", Value = "0.5,0.5,1" },
        });
        // The debug page is added only when the platform is Android.
        if (Application.platform == RuntimePlatform.Android) Add<nlDebugPage>(Go("Debug Page", root));
    }
}
