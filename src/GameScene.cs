/*
 * Build makes the scene in one pass: camera and HUD first, then the sound object, pool, controller
 * and menu, then prefabs, the game-over screen, the three helper stations, popups and the main
 * menu, and stores each object in the GameController, MainMenu or station field that reads it.
 * Program registers Build with Host under Name and loads it. Small helpers do the repeated work:
 * Make places a child, Text adds a label, Box adds a collider, Inactive hides an object, and
 * Button turns an object into a tappable box that runs an action through a UnityEvent. One
 * ShotPrefabs set is built once and handed to every station, so all three spawn the same shot
 * prefabs.
 */
using System.Reflection;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Builds "gameScene" in code, as the engine's scene file would: every object the scripts find by
/// tag or take in a field, with the components they get from them, and every prefab they spawn or
/// instantiate. Art is left blank; places and box sizes are only what lets taps, shots, gems and
/// the camera meet. Values the inspector would hold are in their plainest working form.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// The key under which Program registers this builder and then loads it.
    /// </summary>
    public const string Name = "gameScene";

    public static void Build()
    {
        // The camera looks along +z from z -10; 20 units of world fill the screen's height.
        GameObject cameraGO = new GameObject("MainCamera") { tag = "MainCamera" };
        // The bonus wheel and offline shop are also placed at x 0, y -1.25, so they sit at the
        // centre of the view.
        cameraGO.transform.position = new Vector3(0f, -1.25f, -10f);
        cameraGO.AddComponent<Camera>().orthographicSize = 10f;
        // HUD pieces are children of the camera, so their positions are relative to it: GemCount
        // at local (-4.2, 9.3, 5) lands at world (-4.2, 8.05, -5).
        Transform hud = cameraGO.transform;

        Material skyBox = new Material("Skybox");
        Material skyBoxPower = new Material("PowerModeSkybox");
        // The scene starts on the plain sky material; the power-mode one only goes to the
        // controller as skyBoxMat2.
        RenderSettings.skybox = skyBox;

        GameObject soundGO = new GameObject("SoundController") { tag = "SoundController" };
        SoundController sound = soundGO.AddComponent<SoundController>();
        // GetFields without binding flags returns only public fields, and the test matches only
        // fields of exact type AudioSource, so each such field gets its own source on this object
        // while private fields stay unset.
        foreach (FieldInfo field in typeof(SoundController).GetFields())
        {
            if (field.FieldType == typeof(AudioSource))
            {
                field.SetValue(sound, soundGO.AddComponent<AudioSource>());
            }
        }
        // An AudioSource array is not matched by the type test above, so its seven sources are
        // added here.
        sound.bonusWheelSounds = new AudioSource[7];
        for (int i = 0; i < sound.bonusWheelSounds.Length; i++)
        {
            sound.bonusWheelSounds[i] = soundGO.AddComponent<AudioSource>();
        }

        new GameObject("MainPool").AddComponent<SpawnPool>();

        GameObject controllerGO = new GameObject("GameController") { tag = "GameController" };
        GameController game = controllerGO.AddComponent<GameController>();
        controllerGO.AddComponent<AdScript>();
        MainMenu menu = new GameObject("MainMenu") { tag = "MainMenu" }.AddComponent<MainMenu>();

        // Prefabs spawned from the pool or instantiated.
        GameObject tapParticles = Particles("TapParticles", 1f);
        GameObject hitParticles = Particles("HitParticles", 1f);
        GameObject startParticles = Particles("StartParticles", 1f);

        // With size 0.96 and centre -0.42 the box spans from 0.9 below the pivot to 0.06 above it,
        // 0.8 to each side.
        GameObject block = Host.Prefab("Block");
        block.tag = "Block";
        // The box reaches 0.85 below the pivot, where the shots probe, and up to the pivot, where
        // the laser's tip lands.
        Box(block, 1.6f, 0.96f, 1f).center = new Vector3(0f, -0.42f, 0f);
        block.AddComponent<Block>().weightText = block.AddComponent<TextMeshPro>();

        GameObject gem = Host.Prefab("Gem");
        gem.tag = "Gem";
        // The gem's box is added switched off; its shadow is a hidden child 0.3 below and 0.1
        // behind it.
        Box(gem, 0.8f, 0.8f, 0.4f).enabled = false;
        gem.AddComponent<Gem>().shadow = Inactive(Make("GemShadow", gem.transform, 0f, -0.3f, 0.1f));

        GameObject damageNumber = Host.Prefab("DamageNumber");
        damageNumber.AddComponent<DamageIndicator>().tmPro = damageNumber.AddComponent<TextMeshPro>();

        GameObject warning = Host.Prefab("Warning");
        // The tag keeps this spelling; it has to match the tag the scripts look the warning up by.
        warning.tag = "WeightExklamation";
        warning.AddComponent<WeightExklamation>();
        warning.AddComponent<TextMeshPro>().text = "!";

        GameObject finger = Host.Prefab("TutorialFinger");
        finger.tag = "TutorialFinger";
        TutorialFinger fingerScript = finger.AddComponent<TutorialFinger>();
        fingerScript.tutorialFinger = Make("Finger", finger.transform, 0f, -0.5f, 0f);
        // Boxes on both sides keep taps on the block or button the finger points at.
        fingerScript.sideColliders = Make("SideBlockers", finger.transform, 0f, 0f, 0f);
        // Each blocker is 4 wide at x ±3.2, so it covers 1.2 to 5.2 on its side and leaves a
        // 2.4-wide open gap centred on the finger.
        Box(Make("SideBlockerLeft", fingerScript.sideColliders.transform, -3.2f, 0f, 0f), 4f, 30f, 0.2f);
        Box(Make("SideBlockerRight", fingerScript.sideColliders.transform, 3.2f, 0f, 0f), 4f, 30f, 0.2f);

        // The HUD rides on the camera: gem count, score, the power and weight gauges.
        TextMeshPro gemCount = Text("GemCount", hud, -4.2f, 9.3f, 5f, "0 x");
        gemCount.gameObject.tag = "GemCount";
        // With orthographic size 10 the camera shows local y from -10 to 10, so the score at y 12
        // starts above the top edge.
        GameObject scoreGO = Make("Score", hud, 0f, 12f, 5f);
        TextMeshPro clearBonus = Text("ClearBonus", hud, 0f, 4f, 5f, "");
        clearBonus.gameObject.SetActive(false);
        Transform leftSide = Make("LeftSide", hud, -5.625f, 0f, 5f).transform;
        Transform rightSide = Make("RightSide", hud, 5.625f, 0f, 5f).transform;
        // The power gauge sits 0.75 below its scale and is handed to the controller as
        // scaleIndicator, with its own particle system added below.
        GameObject tapPowerScale = Make("TapPowerScale", leftSide, -2f, -3f, 0f);
        Transform powerGauge = Make("PowerGauge", tapPowerScale.transform, 0f, -0.75f, 0f).transform;
        GameObject weightScale = Make("WeightScale", leftSide, -4f, 6.5f, 0f);
        // The weight arrow is placed 3.5 to the right of the weight scale and starts hidden; the
        // controller gets it as tutorialWeightArrow.
        GameObject weightArrow = Make("WeightArrow", weightScale.transform, 3.5f, 0f, 0f);
        weightArrow.AddComponent<SpriteRenderer>();
        weightArrow.SetActive(false);

        game.startUpgradePrice = 10;
        game.defaultUpgradePrice = 5;
        game.block = block;
        game.gemPrefab = gem;
        game.gemCountText = gemCount;
        game.scoreText = scoreGO.AddComponent<TextMeshPro>();
        game.scoreText.text = "0";
        game.clearBonusText = clearBonus;
        game.skyBoxMat = skyBox;
        game.skyBoxMat2 = skyBoxPower;
        game.bgColors = new[] { new Color(0.15f, 0.15f, 0.25f), new Color(0.25f, 0.3f, 0.5f), new Color(0.4f, 0.25f, 0.45f), new Color(0.2f, 0.45f, 0.4f), new Color(0.5f, 0.35f, 0.2f) };
        game.bonusGameColor = new[] { new Color(0.45f, 0.2f, 0.5f), new Color(0.2f, 0.3f, 0.55f) };
        // Thirteen thresholds rising in steps of 100, from 100 to 1300.
        game.weightLevelArray = new float[] { 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000, 1100, 1200, 1300 };
        game.weightParticles = Particles("WeightLevelParticles", 1f);
        game.damageIndicator = damageNumber;
        game.percentageText = Text("BlockCount", weightScale.transform, 1f, 0f, 0f, "0");
        // BlockCount and BlockLimit sit side by side, one unit apart, on the weight scale, so
        // together they read "0 / 7".
        game.percentageText2 = Text("BlockLimit", weightScale.transform, 2f, 0f, 0f, "/ 7");
        game.tutorialFinger = finger;
        game.tutorialWeightArrow = weightArrow;
        game.endTutorialBtn = Inactive(Button("EndTutorialButton", hud, 0f, -2f, 3f, game.EndTutorial, 5f, 1.5f));
        // Its parent is null, so z -4 is a world depth: nearer the camera (z -10) than the
        // stations at z 0 and their upgrade buttons at z -3.
        game.tutorialBlockCollider = Inactive(Box(Make("TutorialBlocker", null, 0f, 0f, -4f), 12f, 20f, 0.2f).gameObject);
        game.loadIndicator = Make("LoadIndicator", hud, 0f, 0f, 2f);
        // A negative speed turns the load indicator the opposite way to a positive one.
        game.loadIndicator.AddComponent<Rotate>().speed = -300f;
        game.loadIndicator.SetActive(false);
        game.weightExklamationGO = warning;
        game.weightExklSpawnPosT = Make("WarningSpot", hud, 0f, 3f, 4f).transform;
        game.tapParticles = tapParticles;
        game.powerModeParticles = new GameObject("PowerModeParticles").AddComponent<ParticleSystem>();
        game.scaleIndicator = powerGauge;
        game.scaleIndicatorParticles = powerGauge.gameObject.AddComponent<ParticleSystem>();

        // The game-over screen drops in on the camera.
        GameObject gameOverScreen = Make("GameOverScreen", hud, 0f, 20f, 0f);
        Transform gos = gameOverScreen.transform;
        game.gameOverScreen = gameOverScreen;
        game.newHighScoreText = Inactive(Text("NewHighScore", gos, 0f, 6f, 3f, "NEW HIGH SCORE!").gameObject);
        game.gameOverScoreText = Text("GameOverScore", gos, 0f, 5f, 3f, "0");
        game.gameOverBestText = Text("Best", gos, 0f, 4f, 3f, "BEST: 0");
        game.GOweightLevelLeft = Text("WeightLimit", gos, -3.3f, -1.5f, 3f, "7");
        game.GOweightLevelRight = Text("NextWeightLimit", gos, 3.3f, -1.5f, 3f, "8");
        game.weightIndicator = Make("WeightProgress", gos, -3.3f, -0.65f, 1f).transform;
        // The continue button is wired to GameController.GameOver, not to a restart method.
        Button("ContinueButton", gos, 0f, -3f, 3f, game.GameOver, 4f, 1.5f);
        Button("ShareButton", gos, -3.5f, -3f, 3f, game.ScreenShotShare, 1.5f, 1.5f);
        game.videoAdBtnContainer = Inactive(Make("VideoAd", gos, 0f, -5.5f, 3f));
        // The video-ad button lives inside a hidden container, so hiding the container hides the
        // button and the label made next.
        game.videoAdBtn = Button("VideoAdButton", game.videoAdBtnContainer.transform, 0f, 0f, 0f, game.WatchVideoAd, 3f, 1.4f);
        // The label sits 0.1 nearer the camera than its button so it is drawn in front of it.
        game.videoAdBtnText = Text("VideoAdText", game.videoAdBtn.transform, 0f, 0f, -0.1f, "");
        // The screen is hidden only after every child has been attached, so all of it starts
        // hidden together.
        gameOverScreen.SetActive(false);

        // Three helper stations below the piles; the tutorial's upgrade finger points at the first.
        var stations = new HelperBase[3];
        var shots = new ShotPrefabs(hitParticles);
        // Station 1 sits in the middle, station 2 to the left and station 3 to the right; the
        // menu's list below keeps the same order.
        float[] stationX = { 0f, -3.6f, 3.6f };
        for (int i = 0; i < stations.Length; i++)
        {
            stations[i] = Station(i + 1, stationX[i], shots);
        }
        game.helperBases = stations;
        menu.helperBases = new[] { stations[0].gameObject, stations[1].gameObject, stations[2].gameObject };

        game.bonusWheelGO = BonusWheelPrefab(startParticles);
        game.offlineScreenGO = OfflineScreenPrefab();
        game.offlinePopupGO = OfflinePopupPrefab();
        game.ratePopup = RatePopupPrefab();

        // The main menu, also on the camera.
        GameObject mainMenu = Make("Menu", hud, 0f, 0f, 5f);
        menu.mainMenu = mainMenu;
        menu.titleText = Make("Title", mainMenu.transform, 0f, 14f, 0f);
        // The title was placed at y 14, the second of these two heights.
        menu.titleTextYPos = new[] { 6f, 14f };
        menu.tapToPlayText = Text("TapToPlay", mainMenu.transform, 0f, -4.5f, 0f, "TAP TO PLAY");
        menu.startGameCollider = Button("PlayButton", mainMenu.transform, 0f, -3f, 0f, game.StartNewGame, 6f, 3f);
        menu.startGameParticles = startParticles;
        // The wheel and clock buttons show once the tutorial is done.
        menu.miniWheel = Inactive(Button("BonusWheelButton", mainMenu.transform, -3.5f, 3.5f, 0f, game.BonusWheelBtnPressed, 1.6f, 1.6f));
        // The wheel and clock scripts sit on the button objects themselves, and their parts are
        // children at the button's centre.
        MiniWheel miniWheel = menu.miniWheel.AddComponent<MiniWheel>();
        miniWheel.miniWheel1 = Make("WheelRing", menu.miniWheel.transform, 0f, 0f, 0f);
        miniWheel.miniWheel2 = Make("WheelHub", menu.miniWheel.transform, 0f, 0f, 0f);
        menu.exklamationGO = Inactive(Make("Sparkle", menu.miniWheel.transform, 0f, 0f, -0.1f));
        // The sparkle is a hidden child of the wheel button, so it only shows while the button
        // does.
        menu.exklamationGO.AddComponent<RotateSimple>().speed = 90f;
        menu.clockBtn = Inactive(Button("OfflineShopButton", mainMenu.transform, 3.5f, 3.5f, 0f, game.OfflineBtnPressed, 1.6f, 1.6f));
        ClockButton clock = menu.clockBtn.AddComponent<ClockButton>();
        clock.clockB1 = Make("MinuteHand", menu.clockBtn.transform, 0f, 0f, 0f).transform;
        clock.clockB2 = Make("HourHand", menu.clockBtn.transform, 0f, 0f, 0f).transform;
        // Four buttons stacked 1.2 apart on the right side, from y 2.4 down to y -1.2.
        menu.mainMenuBtns2 = new[]
        {
            Button("LeaderboardButton", rightSide, 1.5f, 2.4f, 0f, game.ShowLeaderboard, 1.2f, 1f),
            Button("AchievementsButton", rightSide, 1.5f, 1.2f, 0f, game.ShowAchievements, 1.2f, 1f),
            Button("RateButton", rightSide, 1.5f, 0f, 0f, game.RateBtn, 1.2f, 1f),
            Button("ShareMenuButton", rightSide, 1.5f, -1.2f, 0f, game.ScreenShotShare, 1.2f, 1f)
        };
        menu.settingsButton = Button("SettingsButton", leftSide, -1f, 8.3f, 0f, menu.ShowSettings, 1.2f, 1f);
        // The settings prefab needs both objects because its buttons call methods on the
        // controller and on the menu.
        menu.settingsGO = SettingsPrefab(game, menu);
        menu.weightScale = weightScale;
        menu.scoreText = scoreGO;
        menu.tapPowerScale = tapPowerScale;
    }

    /// <summary>The shot prefabs the stations spawn, one set shared by all three.</summary>
    private class ShotPrefabs
    {
        public readonly GameObject helper, helper2, rocket, rocket2, laser, starShot, sonic;
        public readonly GameObject[] redShots = new GameObject[12];

        public ShotPrefabs(GameObject hitParticles)
        {
            // One particles prefab is shared by every shot kind built here.
            GameObject particles = Particles("HelperParticles", 1f);
            helper = Ball("HelperShot", false, particles);
            helper2 = Ball("Helper2Shot", true, particles);
            rocket = RocketPrefab("RocketShot", particles);
            rocket2 = RocketPrefab("Rocket2Shot", particles);

            laser = Host.Prefab("LaserShot");
            // With scale y at 0 the beam starts with no length, and its tip child at local y 4.1
            // sits on the pivot until the scale grows.
            laser.transform.localScale = new Vector3(0.1f, 0f, 1f);
            // A centre of 2.05, half of 4.1, makes the trigger box run from the pivot to the tip.
            Box(laser, 0.4f, 4.1f, 1f, true).center = new Vector3(0f, 2.05f, 0f);
            Laser laserScript = laser.AddComponent<Laser>();
            // The beam is 4.1 long at scale 1, so the tip lands on the target.
            laserScript.hitChecker = Make("LaserTip", laser.transform, 0f, 4.1f, 0f).transform;
            laserScript.hitParticles = hitParticles;
            laserScript.helperParticles = particles;

            starShot = Host.Prefab("StarShot");
            StarShot star = starShot.AddComponent<StarShot>();
            star.starSprite = Make("Star", starShot.transform, 0f, 0f, 0f);
            star.trailGOs = new[] { Make("Trail", starShot.transform, 0f, 0f, 0f) };
            star.helperParticles = particles;
            star.particleColor = Color.white;

            sonic = Host.Prefab("SonicBoomShot");
            SonicBoom boom = sonic.AddComponent<SonicBoom>();
            boom.sonicSprite = Make("Ring", sonic.transform, 0f, 0f, 0f);
            boom.trailGOs = new[] { Make("Trail", sonic.transform, 0f, 0f, 0f) };
            boom.helperParticles = particles;
            boom.particleColor = Color.white;

            // The order of these names is what Station relies on: indices 0–2 are red shots, 3–5
            // short lasers, 6–8 ring shots and 9–11 double shots.
            string[] names = { "RedShot", "RedShot2", "RedShot3", "ShortLaser", "ShortLaser2", "ShortLaser3", "RingShot", "RingShot2", "RingShot3", "DoubleShot", "DoubleShot2", "DoubleShot3" };
            for (int i = 0; i < redShots.Length; i++)
            {
                redShots[i] = Host.Prefab(names[i]);
                RedShot red = redShots[i].AddComponent<RedShot>();
                red.trailGOs = new[] { Make("Trail", redShots[i].transform, 0f, 0f, 0f) };
                red.helperParticles = particles;
                red.particleColor = Color.red;
            }
        }
    }

    private static GameObject Ball(string name, bool heavy, GameObject particles)
    {
        GameObject ball = Host.Prefab(name);
        Box(ball, 0.5f, 0.5f, 0.5f, true);
        GameObject sprite = Make("Ball", ball.transform, 0f, 0f, 0f);
        // The shadow is offset slightly down and left and 5 units further from the camera than the
        // ball.
        GameObject shadow = Make("BallShadow", ball.transform, -0.06f, -0.12f, 5f);
        // The heavy flag picks the script: Helper2Shot gets Helper2 and HelperShot gets Helper,
        // with the same four fields filled either way.
        if (heavy)
        {
            Helper2 helper = ball.AddComponent<Helper2>();
            helper.ballSprite = sprite;
            helper.ballShadow = shadow;
            helper.helperParticles = particles;
            helper.particleColor = Color.white;
        }
        else
        {
            Helper helper = ball.AddComponent<Helper>();
            helper.ballSprite = sprite;
            helper.ballShadow = shadow;
            helper.helperParticles = particles;
            helper.particleColor = Color.white;
        }
        return ball;
    }

    private static GameObject RocketPrefab(string name, GameObject particles)
    {
        GameObject rocketGO = Host.Prefab(name);
        Box(rocketGO, 0.4f, 0.8f, 0.5f, true);
        Rocket rocket = rocketGO.AddComponent<Rocket>();
        // The thrust is a hidden child half a unit below the rocket.
        rocket.rocketThrust = Inactive(Make("Thrust", rocketGO.transform, 0f, -0.5f, 0f));
        rocket.helperParticles = particles;
        rocket.particleColors = new[] { new Color(1f, 0.6f, 0.1f), Color.red };
        return rocketGO;
    }

    private static HelperBase Station(int number, float x, ShotPrefabs shots)
    {
        // Stations have no parent, so y -8.2 is a world height; the view runs from y -11.25 to
        // 8.75, which puts them near the bottom edge.
        GameObject root = Make("Station" + number, null, x, -8.2f, 0f);
        HelperBase station = root.AddComponent<HelperBase>();
        station.helperNumber = number;
        station.helperBaseBG = Make("EmptyBase" + number, root.transform, 0f, 0f, 0f);
        station.helperBase = Inactive(Make("Base" + number, root.transform, 0f, 0f, 0f));
        station.upgradeBtn = Make("Upgrade" + number, root.transform, 1.1f, 0.12f, -3f);
        // Upgrade buttons use their own tag and UpgradeButton script instead of the shared Button
        // helper.
        station.upgradeBtn.tag = "UpgradeBtn";
        Box(station.upgradeBtn, 1.2f, 1.2f, 0.2f);
        // The event is bound to this station's UpgradePower, so each button upgrades only its own
        // station.
        station.upgradeBtn.AddComponent<UpgradeButton>().myUnityEvent = Event(station.UpgradePower);
        station.upgradeBtnSprite = station.upgradeBtn.AddComponent<SpriteRenderer>();
        station.upgradeBtn.SetActive(false);
        station.upgradePriceContainer = Make("PriceTag" + number, root.transform, -0.34f, -1f, -0.1f).transform;
        station.upgradeText = Text("Price" + number, station.upgradePriceContainer, 0f, 0f, 0f, "");
        station.gemSprite = Make("PriceGem" + number, station.upgradePriceContainer, 0.6f, 0f, 0f).AddComponent<SpriteRenderer>();
        station.upgradeStatusText = Text("Level" + number, root.transform, 0f, 0.9f, -0.1f, "");
        station.upgradeStatusText.gameObject.SetActive(false);
        station.nextIndicatorSprite = Make("NextIndicator" + number, root.transform, 0f, 0.25f, 0.12f).AddComponent<SpriteRenderer>();
        station.activeIndicatorSprite = Make("ActiveIndicator" + number, root.transform, 0f, 0.25f, 0.12f).AddComponent<SpriteRenderer>();
        station.gemSprites = new[] { new Sprite("GemGrey"), new Sprite("Gem") };
        station.upgradeBtnSprites = new[] { new Sprite("BuildButton"), new Sprite("UpgradeButton") };
        station.upgradeColors = new[] { new Color(0.5f, 0.5f, 0.5f), Color.white };
        // The length is read from maxLevel after the component is added, so it follows
        // HelperBase's own starting value; with integer division a maxLevel of 15 would give 16 /
        // 4 + 1 = 5 sprites.
        station.indicatorSprites = new Sprite[(station.maxLevel + 1) / 4 + 1];
        for (int i = 0; i < station.indicatorSprites.Length; i++)
        {
            station.indicatorSprites[i] = new Sprite("Indicator" + i);
        }
        // Each station gets its own two particle prefabs; only the shot prefabs are shared.
        station.upgradeParticles = Particles("UpgradeParticles", 1f);
        station.upgradeParticles2 = Particles("UpgradeBurst", 1f);
        station.helperGO = shots.helper;
        station.helper2GO = shots.helper2;
        station.rocketGO = shots.rocket;
        station.rocket2GO = shots.rocket2;
        station.laserGO = shots.laser;
        station.starShotGO = shots.starShot;
        station.sonicGO = shots.sonic;
        station.redShotGO = shots.redShots[0];
        station.redShotGO2 = shots.redShots[1];
        station.redShotGO3 = shots.redShots[2];
        station.shortLaserGO = shots.redShots[3];
        station.shortLaserGO2 = shots.redShots[4];
        station.shortLaserGO3 = shots.redShots[5];
        station.ringShot1 = shots.redShots[6];
        station.ringShot2 = shots.redShots[7];
        station.ringShot3 = shots.redShots[8];
        station.doubleShot1 = shots.redShots[9];
        station.doubleShot2 = shots.redShots[10];
        station.doubleShot3 = shots.redShots[11];
        return station;
    }

    private static GameObject BonusWheelPrefab(GameObject startParticles)
    {
        GameObject root = Host.Prefab("BonusWheel");
        // At z -6 the wheel is 4 units in front of the camera, nearer than the game objects at z
        // 0.
        root.transform.position = new Vector3(0f, -1.25f, -6f);
        Transform r = root.transform;
        BonusWheel wheel = root.AddComponent<BonusWheel>();
        // Inner multipliers and outer worths by 45-degree sector, from 0 degrees on.
        wheel.numberArray = new[] { 1, 2, 1, 3, 1, 2, 1, 5 };
        wheel.worthArray = new[] { 25, 1, 5, 3, 10, 3, 5, 1 };
        wheel.innerWheel = Make("InnerWheel", r, 0f, 0f, 0f);
        wheel.outerWheel = Make("OuterWheel", r, 0f, 0f, 0.1f);
        TextMeshPro[] labels = new TextMeshPro[8];
        for (int i = 0; i < labels.Length; i++)
        {
            float angle = i * 45f * Mathf.Deg2Rad;
            // Label i sits at radius 3, i × 45 degrees counter-clockwise from the top: label 0 at
            // (0, 3), label 2 at (-3, 0), label 4 at (0, -3).
            labels[i] = Text("Worth" + i, wheel.outerWheel.transform, -3f * (float)System.Math.Sin(angle), 3f * (float)System.Math.Cos(angle), 0f, "");
        }
        // The field names follow worthArray at the same index: 25, 1, 5, 3, 10, 3, 5, 1.
        wheel.text25 = labels[0];
        wheel.text1_1 = labels[1];
        wheel.text5_1 = labels[2];
        wheel.text3_1 = labels[3];
        wheel.text10 = labels[4];
        wheel.text3_2 = labels[5];
        wheel.text5_2 = labels[6];
        wheel.text1_2 = labels[7];
        wheel.spinButton = Inactive(Button("SpinButton", r, 0f, 0f, -0.5f, wheel.SpinButtonPressed, 2f, 2f));
        wheel.spinBtnBG1 = Make("SpinReady", wheel.spinButton.transform, 0f, 0f, 0f);
        wheel.spinBtnBG2 = Inactive(Make("NoSpins", wheel.spinButton.transform, 0f, 0f, 0f));
        // The stop button has the same place and size as the spin button, and both start hidden.
        wheel.stopButton = Inactive(Button("StopButton", r, 0f, 0f, -0.5f, wheel.StopButtonPressed, 2f, 2f));
        wheel.gemCountGO = Inactive(Make("WheelPrize", r, 0f, 3.5f, 2f));
        wheel.gemCountText = wheel.gemCountGO.AddComponent<TextMeshPro>();
        wheel.remainingSpinsText = Text("Spins", r, 0f, -3.5f, -0.5f, "");
        wheel.videoAdBtnContainer = Inactive(Make("WheelVideoAd", r, 3.3f, -5.5f, -0.5f));
        wheel.videoAdBtn = Button("WheelVideoAdButton", wheel.videoAdBtnContainer.transform, 0f, 0f, 0f, wheel.WatchVideoAd, 2f, 1.2f);
        wheel.backBtn = Inactive(Button("BackButton", r, 0f, -7f, -0.5f, wheel.BackBtnPressed, 3f, 1.2f));
        // The social buttons and the round lamps slide in from x -2 at the left.
        Transform side = Make("WheelSide", r, -4f, 0f, -0.5f).transform;
        wheel.instaBtn = Inactive(Button("InstagramButton", side, -2f, -3f, 0f, wheel.PressedInstaBtn, 1.2f, 1.2f));
        wheel.facebookBtn = Inactive(Button("FacebookButton", side, -2f, -4.5f, 0f, wheel.PressedFacebookBtn, 1.2f, 1.2f));
        wheel.roundsSpinBtn = Inactive(Make("RoundsForSpin", side, -2f, 4.5f, 0f));
        wheel.roundsForSpinLights = new GameObject[10];
        for (int i = 0; i < wheel.roundsForSpinLights.Length; i++)
        {
            // Lamp 1 sits at y 2 and each next lamp 0.4 lower, so lamp 10 is at y -1.6.
            wheel.roundsForSpinLights[i] = Inactive(Text("Lamp" + (i + 1), wheel.roundsSpinBtn.transform, 0f, 2f - 0.4f * i, 0f, "*").gameObject);
        }
        wheel.startGameParticles = startParticles;
        // This rain uses a lifetime of 1.5 instead of the 1 used by every other particles prefab
        // here.
        wheel.startGameParticles2 = Particles("SpinRain", 1.5f);
        return root;
    }

    private static GameObject OfflineScreenPrefab()
    {
        GameObject root = Host.Prefab("OfflineShop");
        root.transform.position = new Vector3(0f, -1.25f, -6f);
        Transform r = root.transform;
        OfflineScreen shop = root.AddComponent<OfflineScreen>();
        shop.upgradePrices = new[] { 100, 200, 300, 400, 500 };
        shop.upgradeStatusText = Text("OfflineGems", r, -1.5f, 2f, -0.5f, "");
        shop.upgradeStatusText2 = Text("NextOfflineGems", r, 1.5f, 2f, -0.5f, "");
        // Inactive returns the GameObject, so the label is fetched back with GetComponent.
        shop.upgradeStatusTextMax = Inactive(Text("MaxOfflineGems", r, 0f, 2f, -0.5f, "").gameObject).GetComponent<TextMeshPro>();
        shop.arrowGO = Make("OfflineArrow", r, 0f, 2f, -0.5f);
        // Both backgrounds sit 0.5 behind the shop's root; the first is named for when a purchase
        // is possible and the second for when it is not.
        shop.bgs = new[] { Make("CanBuy", r, 0f, 0f, 0.5f), Make("CannotBuy", r, 0f, 0f, 0.5f) };
        GameObject upgrade = Button("UpgradeOfflineButton", r, 0f, -1f, -0.5f, shop.UpgradeBtnPressed, 3f, 1.2f);
        shop.gemPrice = Text("OfflinePrice", upgrade.transform, 0f, 0f, -0.1f, "");
        Button("BackButton", r, 0f, -7f, -0.5f, shop.BackBtnPressed, 3f, 1.2f);
        return root;
    }

    private static GameObject OfflinePopupPrefab()
    {
        GameObject root = Host.Prefab("OfflinePopup");
        OfflinePopup popup = root.AddComponent<OfflinePopup>();
        // The popup's own root is the button, a 5 × 3 box, so a tap anywhere on it runs
        // PopupPressed.
        Button(root, popup.PopupPressed, 5f, 3f);
        popup.gemText = Text("OfflineGemsEarned", root.transform, 0f, 0f, -0.1f, "");
        // The collect particles get a bare ParticleSystem, without the HitParticles and
        // WaitAndDestroy scripts that Particles adds.
        popup.particles = Host.Prefab("CollectParticles");
        popup.particles.AddComponent<ParticleSystem>();
        return root;
    }

    private static GameObject RatePopupPrefab()
    {
        GameObject root = Host.Prefab("RatePopup");
        RatePopup popup = root.AddComponent<RatePopup>();
        Text("RateQuestion", root.transform, 0f, 1f, 0f, "ENJOYING THE GAME? RATE IT!");
        Button("RateYesButton", root.transform, -1.5f, -1f, 0f, popup.YesBtn, 2f, 1.2f);
        Button("RateNoButton", root.transform, 1.5f, -1f, 0f, popup.NoBtn, 2f, 1.2f);
        return root;
    }

    private static GameObject SettingsPrefab(GameController game, MainMenu menu)
    {
        GameObject root = Host.Prefab("Settings");
        Transform r = root.transform;
        // Lambdas are used because HideSettings takes a flag: Close passes false, while Replay
        // Tutorial passes true.
        Button("CloseButton", r, 0f, 7f, 0f, () => menu.HideSettings(false), 3f, 1.2f);
        Button("SoundButton", r, 0f, 5f, 0f, () => menu.SoundOnOff(), 3f, 1.2f);
        Button("ReplayTutorialButton", r, 0f, 3f, 0f, () =>
        {
            // The tutorial is reset before the settings are hidden.
            game.ResetTutorial();
            menu.HideSettings(true);
        }, 3f, 1.2f);
        Button("ResetButton", r, 0f, 1f, 0f, game.DeleteAllPlayerPrefs, 3f, 1.2f);
        Button("AddGemsButton", r, 0f, -1f, 0f, game.AddGems, 3f, 1.2f);
        Button("TwitterFollowButton", r, 0f, -3f, 0f, game.TwitterFollow, 3f, 1.2f);
        Button("DeveloperLikeButton", r, -2f, -5f, 0f, game.FacebookLikeTallera, 1.6f, 1.2f);
        Button("DeveloperFollowButton", r, 2f, -5f, 0f, game.TwitterTalleraFollow, 1.6f, 1.2f);
        return root;
    }

    private static GameObject Particles(string name, float lifetime)
    {
        GameObject root = Host.Prefab(name);
        // The particle system is stored on HitParticles, and the lifetime becomes WaitAndDestroy's
        // waitTime.
        root.AddComponent<HitParticles>().particles = root.AddComponent<ParticleSystem>();
        root.AddComponent<WaitAndDestroy>().waitTime = lifetime;
        return root;
    }

    private static GameObject Make(string name, Transform parent, float x, float y, float z)
    {
        GameObject go = new GameObject(name);
        // The parent is set before the local position, so the coordinates are taken relative to
        // the parent; a null parent makes them world coordinates.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    private static GameObject Inactive(GameObject go)
    {
        // It returns the same object, so hiding can be done inline where an object is made and
        // stored.
        go.SetActive(false);
        return go;
    }

    private static TextMeshPro Text(string name, Transform parent, float x, float y, float z, string text)
    {
        TextMeshPro tmp = Make(name, parent, x, y, z).AddComponent<TextMeshPro>();
        tmp.text = text;
        return tmp;
    }

    private static BoxCollider Box(GameObject go, float width, float height, float depth, bool trigger = false)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(width, height, depth);
        // Only the shot prefabs pass true; every tap box is built as a solid collider.
        box.isTrigger = trigger;
        return box;
    }

    private static UnityEvent Event(UnityAction action)
    {
        UnityEvent unityEvent = new UnityEvent();
        // Each call makes a fresh event holding one listener, so no two buttons share an event.
        unityEvent.AddListener(action);
        return unityEvent;
    }

    /// <summary>A box tagged "Button" whose TalleraButton calls the action when tapped.</summary>
    private static GameObject Button(string name, Transform parent, float x, float y, float z, UnityAction action, float width, float height)
    {
        GameObject go = Make(name, parent, x, y, z);
        Button(go, action, width, height);
        return go;
    }

    private static void Button(GameObject go, UnityAction action, float width, float height)
    {
        // The Button tag marks tap targets; upgrade buttons use "UpgradeBtn" instead.
        go.tag = "Button";
        // Every tap box is 0.2 deep, whatever its width and height.
        Box(go, width, height, 0.2f);
        go.AddComponent<TalleraButton>().myUnityEvent = Event(action);
    }
}
