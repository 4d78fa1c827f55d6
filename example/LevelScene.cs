// The host's part: the five level scenes as the planet locations name them. Art is a blank placeholder.
using UnityEngine;
using UnityEngine.UI;
using B = Example.Build;

namespace Example
{
    /// <summary>
    /// Assembles a whole level scene in code: collision rules, car, camera, sky, HUD, menus, start
    /// and end points, effect prefabs, terrain, tutorial triggers and camp. Almost every reference
    /// is wired straight into an S_GameHandler field, so that handler is the hub that reaches the
    /// HUD and menus built here.
    /// </summary>
    public static class LevelScene
    {
        /// <summary>
        /// Layer numbers used below for the collision rules and the handler's masks. PlayerLayer
        /// and Weakpoint are taken from Car, so this class and the car always agree on those two
        /// layers.
        /// </summary>
        public const int Sensor = 2, PlayerLayer = Car.Layer, EnemyLayer = 9, Ground = 10, Shots = 11, Pickups = 12, Weakpoint = Car.WeakpointLayer;
        /// <summary>
        /// Spawn point shared by the car, the handler's start point, the camp flag, the tutorial
        /// triggers and the end ramp. For level 0 the ramp sits at x = -190 + 2000 = 1810.
        /// </summary>
        public static readonly Vector3 Start = new Vector3(-190f, 0.52f, 0f);

        // One row a level: chances of flying enemies, ground enemies, barriers, pickups; boss name and hit points; start hour; metres to the end ramp.
        static readonly (float fly, float ground, float barrier, float bonus, string boss, float bossHp, float hour, float end)[] Levels =
        {
            (0.3f, 0.3f, 0.3f, 0.5f, "Reaper Scout Carrier", 10f, 12f, 2000f),
            (0.4f, 0.4f, 0.4f, 0.5f, "Reaper Harvester", 15f, 16f, 2500f),
            (0.5f, 0.5f, 0.4f, 0.4f, "Reaper Dreadnought", 20f, 19f, 3000f),
            (0.5f, 0.5f, 0.5f, 0.4f, "Reaper Overseer", 25f, 5f, 3500f),
            (0.6f, 0.6f, 0.5f, 0.3f, "Reaper Mothership", 40f, 22f, 4000f),
        };

        /// <summary>
        /// Builds one level from its row in Levels. Out-of-range levels are clamped rather than
        /// rejected. The car is built before the camera so the follow component gets a real target.
        /// The Tutorial call near the end reuses the menu scene's tutorial pop-ups, so both scenes
        /// share one set of tutorial indexes.
        /// </summary>
        public static void Build(int level)
        {
            // Clamping means level -1 builds row 0 and level 7 builds row 4 (the Mothership row),
            // so no index can fall outside the table.
            var row = Levels[Mathf.Clamp(level, 0, Levels.Length - 1)];
            // IgnoreLayerCollision changes the physics engine's global matrix, not just this
            // scene. Objects on Shots never touch the player or weakpoint layers, and weakpoints
            // never touch the sensor layer. Repeating the calls on each build changes nothing.
            Physics.IgnoreLayerCollision(Shots, PlayerLayer);
            Physics.IgnoreLayerCollision(Shots, Weakpoint);
            Physics.IgnoreLayerCollision(Weakpoint, Sensor);
            B.Add<S_Timekeeper>("Timekeeper");

            // The car, the camera and the sky
            S_Car car = Car.Build(null, Start);
            // The MainCamera tag is what Unity's Camera.main looks up, so code that uses
            // Camera.main finds this camera.
            Camera cam = B.Add<Camera>("MainCamera");
            cam.tag = "MainCamera";
            cam.gameObject.AddComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>();
            S_CameraFollow follow = cam.gameObject.AddComponent<S_CameraFollow>();
            follow.targetToFollow = car;
            follow.cameraOffset = new Vector3(6f, 4f, -30f);
            follow.cameraRotation = new Vector3(5f, 0f, 0f);
            follow.rigidness = 3f;
            // The row's start hour becomes the sun's start time, so each level opens at a
            // different time of day (12, 16, 19, 5 or 22).
            Sky(row.hour);

            // The handler and its HUD
            S_GameHandler gh = B.Add<S_GameHandler>("GameHandler");
            Transform ui = B.Ui("HUD", null);
            ui.gameObject.AddComponent<Canvas>();
            // The fade screen gets its own FadeCanvas under the HUD instead of sitting directly on
            // it. It is the only HUD fader here created with the extra true argument.
            gh.fadeScreen = B.Fade("FadeScreen", B.Ui("FadeCanvas", ui, false), true);
            gh.overlay = B.Fade("Overlay", ui);
            gh.scoreText = B.Text("Score", ui);
            gh.bonusesText = B.Text("Bonuses", ui);
            // The speed meter component sits on the Speed text object itself.
            B.Text("Speed", ui).gameObject.AddComponent<S_SpeedMeter>();
            Text fps = B.Text("FPS", ui);
            // S_FPS is handed the very Text it sits on.
            fps.gameObject.AddComponent<S_FPS>().text = fps;
            gh.ingameUI = ui.gameObject;
            // The four meters and the boss bar are all parented under this one Meters fader, not
            // directly under the HUD.
            gh.bars = B.Fade("Meters", ui);
            gh.primaryMeter = Meter("Primary", gh.bars.transform, "", "");
            gh.secondaryMeter = Meter("Secondary", gh.bars.transform, "", "");
            // Only the jetpack and hitpoint meters get a prefix and a percent suffix; the two
            // weapon meters get empty strings.
            gh.jetpackMeter = Meter("Jetpack", gh.bars.transform, "JETPACK : ", "%");
            gh.hitpointsMeter = Meter("Hitpoints", gh.bars.transform, "HP : ", "%");
            S_GUIFadeInOut boss = B.Fade("BossBar", gh.bars.transform);
            gh.bossBar = boss.gameObject.AddComponent<S_BossHPBar>();
            gh.bossBar.holder = boss;
            gh.bossBar.bossName = B.Text("BossName", boss.transform);
            gh.bossBar.barRT = B.Image("BossHP", boss.transform).GetComponent<RectTransform>();

            // The hold buttons reach the car through its instance, so a resurrected car answers them too.
            gh.leftButtons = B.Fade("LeftButtons", ui);
            Transform left = gh.leftButtons.transform;
            // Each lambda reads S_Car._instance only when the button is pressed or released, not
            // when the scene is built.
            B.Hold("Decelerate", left, () => S_Car._instance.DeceleratePressed(), () => S_Car._instance.DecelerateReleased());
            B.Hold("Accelerate", left, () => S_Car._instance.AcceleratePressed(), () => S_Car._instance.AccelerateReleased());
            RectTransform pauseButton = B.Ui("Pause", left);
            S_ButtonMultipleTarget pause = pauseButton.gameObject.AddComponent<S_ButtonMultipleTarget>();
            // Both the button's own Image and the separate icon are given as target graphics of
            // the multi-target button.
            pause.targetGraphics = new Graphic[] { pauseButton.gameObject.AddComponent<Image>(), B.Image("PauseIcon", pauseButton) };
            // The pause button and the pause menu's Resume button both call gh.PauseGame.
            pause.onClick.AddListener(gh.PauseGame);
            gh.rightButtons = B.Fade("RightButtons", ui);
            Transform right = gh.rightButtons.transform;
            B.Hold("Jump", right, () => S_Car._instance.JumpPressed(), () => S_Car._instance.JumpReleased());
            B.Hold("Weapons", right, () => S_Car._instance.WeaponsPressed(), () => S_Car._instance.WeaponsReleased());
            B.Hold("Bombs", right, () => S_Car._instance.BombsPressed(), () => S_Car._instance.BombsReleased());
            gh.primaryImage = B.Image("PrimaryIcon", right);
            gh.secondaryImage = B.Image("SecondaryIcon", right);
            // One blank sprite per entry of Car.Weapons, so the weapon images line up index for
            // index with that array.
            gh.weaponImages = Sprites("Weapon", Car.Weapons.Length);
            // Nine quest icons, matching the quest types 0 to 8 that the menu scene's quest tables
            // use.
            gh.questIcons = Sprites("QuestIcon", 9);

            Transform quests = B.Ui("Quests", ui);
            // Three in-game quest displays, matching the three quests each location defines in the
            // menu scene.
            gh.quests = new S_IngameQuestDisplay[3];
            for (int i = 0; i < 3; i++)
            {
                S_IngameQuestDisplay q = B.Fade("Quest" + i, quests).gameObject.AddComponent<S_IngameQuestDisplay>();
                q.anim = q.gameObject.AddComponent<Animator>();
                q.icon = B.Image("Icon", q.transform);
                q.bar = B.Image("Bar", q.transform);
                q.value = B.Text("QuestValue" + i, q.transform);
                q.bonus = B.Text("QuestReward" + i, q.transform);
                // Every display starts with index -1 before any quest is assigned to it.
                q.index = -1;
                gh.quests[i] = q;
            }
            // The level-beaten message is created inactive, so it stays hidden until something
            // turns it on.
            B.Text("LevelBeaten", quests, "Mission accomplished! The next location is open.").gameObject.SetActive(false);
            gh.hpCanvas = B.Ui("HPBars", ui);
            gh.ingameTutorial = MenuScene.Tutorial(ui).gameObject;
            // The panel is read back from the tutorial root with GetComponent, since
            // MenuScene.Tutorial returns only the S_TutorialCanvas.
            gh.tutorialPanel = gh.ingameTutorial.GetComponent<S_TutorialCanvas>();

            // The menus: pause, quit, restart and death, each with its quest bars
            gh.pauseMenu = B.Fade("PauseMenu", ui);
            Transform m = gh.pauseMenu.transform;
            gh.pauseMenuScore = B.Text("PauseScore", m);
            gh.pauseMenuDistance = B.Text("PauseDistance", m);
            gh.pauseMenuTime = B.Text("PauseTime", m);
            // Each of the four menus gets its own set of three quest bars from Radials, so every
            // menu shows the same three quests.
            gh.pauseProgressBar = Radials("PauseQuest", m);
            B.Button("Resume", m, gh.PauseGame);
            B.Button("Restart", m, gh.Restart);
            B.Button("Quit", m, gh.Quit);
            gh.quitMenu = B.Fade("QuitMenu", ui);
            m = gh.quitMenu.transform;
            gh.quitMenuScore = B.Text("QuitScore", m);
            gh.quitMenuDistance = B.Text("QuitDistance", m);
            gh.quitProgressBar = Radials("QuitQuest", m);
            B.Button("QuitToMenu", m, gh.QuitToMainMenu);
            B.Button("EndRun", m, gh.DieFromMenu);
            B.Button("BackFromQuit", m, gh.ReturnToPauseFromQuit);
            gh.restartMenu = B.Fade("RestartMenu", ui);
            m = gh.restartMenu.transform;
            gh.restartMenuScore = B.Text("RestartScore", m);
            gh.restartMenuDistance = B.Text("RestartDistance", m);
            gh.restartProgressBar = Radials("RestartQuest", m);
            B.Button("ConfirmRestart", m, gh.RestartLevel);
            B.Button("BackFromRestart", m, gh.ReturnToPauseFromRestart);
            gh.deathMenu = B.Fade("DeathMenu", ui);
            m = gh.deathMenu.transform;
            gh.deathMenuScore = B.Text("DeathScore", m);
            gh.deathMenuDistance = B.Text("DeathDistance", m);
            gh.deathMenuEnemies = B.Text("DeathKills", m);
            gh.deathBestScore = B.Text("BestScore", m);
            gh.deathBestDistance = B.Text("BestDistance", m);
            gh.deathProgressBar = Radials("DeathQuest", m);
            // The chained assignment stores the XP bar in the handler and keeps a local alias for
            // wiring its children.
            S_XPBar xp = gh.deathXpBar = B.Ui("XPBar", m).gameObject.AddComponent<S_XPBar>();
            xp.levelText = B.Text("PlayerLevel", xp.transform);
            xp.xpText = B.Text("PlayerXP", xp.transform);
            xp.lootboxesText = B.Text("PlayerLootboxes", xp.transform);
            xp.bar = B.Image("XPFill", xp.transform);
            B.Button("Resurrect", m, gh.Resurrect);
            B.Button("Retry", m, gh.RestartLevel);
            B.Button("MainMenu", m, gh.QuitToMainMenu);

            // The level: start and end points, masks, pools' prefabs
            gh.startPoint = B.Node("StartPoint").transform;
            gh.startPoint.position = Start;
            // A tall box trigger at Start plus the row's distance along x. Level 4's ramp sits
            // 4000 m from the spawn.
            gh.endPoint = Trigger("EndRamp", Start + Vector3.right * row.end, new Vector3(4f, 60f, 20f)).transform;
            gh.endPoint.gameObject.AddComponent<S_EndPoint>();
            // friendlyMask holds only the enemy layer bit (1 << 9 = 512). enemyMask holds the
            // player's layer bit plus the ground bit (1 << 10 = 1024).
            gh.friendlyMask = 1 << EnemyLayer;
            gh.enemyMask = (1 << PlayerLayer) | (1 << Ground);
            gh.bulletHitEffect = B.Particles("BulletHit", null);
            gh.rocketPrefab = Rocket();
            gh.explosionPrefabs = new GameObject[5];
            // Prefab i is named from ExplosionType i, so the array is meant to be indexed by that
            // enum's value from 0 to 4.
            for (int i = 0; i < 5; i++) gh.explosionPrefabs[i] = Vfx("Explosion" + (ExplosionType)i);
            gh.pickupParticle = Vfx("PickupBurst");
            gh.HPBarPrefab = HPBar();
            // Hands the row's four chances, plus the boss name and hit points, to the terrain
            // builder.
            Enemies.Terrain(row.fly, row.ground, row.barrier, row.bonus, row.boss, row.bossHp);

            // Tutorial triggers, the base camp's flag and antenna, the cinematic keys
            int[] tips = { 1, 2, 3 };
            // Tutorial triggers 1, 2 and 3 sit 2, 42 and 82 m past the start (x = -188, -148,
            // -108). Indexes 1 to 3 match the menu's tutorial texts about accelerating, jumping
            // and the first enemy.
            for (int i = 0; i < tips.Length; i++)
                Trigger("TutorialTrigger" + tips[i], Start + Vector3.right * (2f + 40f * i), new Vector3(4f, 60f, 20f)).AddComponent<S_LevelTrigger>().tutorialIndex = tips[i];
            Camp();
            S_CinematicManager cine = B.Add<S_CinematicManager>("Cinematic");
            cine.anim = cine.gameObject.AddComponent<Animator>();
            // The cinematic animator is created disabled, so it plays nothing until it is enabled.
            cine.anim.enabled = false;
        }

        /// <summary>
        /// Returns n blank sprites named name plus index, e.g. Weapon0, Weapon1.
        /// </summary>
        static Sprite[] Sprites(string name, int n)
        {
            Sprite[] s = new Sprite[n];
            for (int i = 0; i < n; i++) s[i] = B.Blank(name + i);
            return s;
        }

        /// <summary>
        /// Builds one HUD meter with a text child named after the meter and a fill child named name
        /// + "Fill". Its slide length is 100, half the garage meters' 200.
        /// </summary>
        static S_CarMeter Meter(string name, Transform parent, string prefix, string sufix)
        {
            S_CarMeter meter = B.Ui(name + "Meter", parent).gameObject.AddComponent<S_CarMeter>();
            meter.text = B.Text(name, meter.transform);
            meter.slidingPanel = B.Image(name + "Fill", meter.transform).transform;
            meter.slideLength = 100f;
            meter.prefix = prefix;
            meter.sufix = sufix;
            return meter;
        }

        // Three quest bars: child 0 the fill, child 1 the quest icon, child 2 the percentage.
        static S_RadialProgressBar[] Radials(string name, Transform parent)
        {
            // Each bar animates over one second in linear mode and shows a percent suffix. The
            // icon child is created but not kept in any field.
            S_RadialProgressBar[] bars = new S_RadialProgressBar[3];
            for (int i = 0; i < 3; i++)
            {
                S_RadialProgressBar b = B.Ui(name + i, parent, false).gameObject.AddComponent<S_RadialProgressBar>();
                b.fill = B.Image("Fill", b.transform);
                B.Image("Icon", b.transform);
                b.progressText = B.Text(name + i + "Progress", b.transform);
                b.sufix = "%";
                b.time = 1f;
                b.linear = true;
                bars[i] = b;
            }
            return bars;
        }

        /// <summary>
        /// Makes a trigger-only box at the given position, tagged "Trigger". Unity throws if that
        /// tag is not defined in the project's tag list.
        /// </summary>
        static GameObject Trigger(string name, Vector3 at, Vector3 size)
        {
            BoxCollider box = B.Add<BoxCollider>(name);
            box.isTrigger = true;
            box.size = size;
            box.transform.position = at;
            box.gameObject.tag = "Trigger";
            return box.gameObject;
        }

        /// <summary>
        /// Sets up the day cycle from the given start hour. A full day lasts 240 s, dawn and dusk
        /// share one set of colors, and the sun travels 600 across and 400 up.
        /// </summary>
        static void Sky(float hour)
        {
            S_Sun sun = B.Add<S_Sun>("Sun");
            sun.gameObject.AddComponent<MeshFilter>();
            sun.gameObject.AddComponent<MeshRenderer>().sharedMaterial = B.Material("Sun");
            sun.backgroundSky = B.Add<SpriteRenderer>("Sky");
            sun.directionalLight = B.Add<Light>("DirectionalLight");
            sun.daytimeColor = new Color(0.5f, 0.7f, 1f);
            sun.nighttimeColor = new Color(0.02f, 0.02f, 0.1f);
            sun.dawnColor = sun.duskColor = new Color(1f, 0.5f, 0.3f);
            sun.daytimeLightColor = sun.daytimeAmbientColor = sun.daytimeSunColor = Color.white;
            sun.nighttimeLightColor = sun.nighttimeAmbientColor = sun.nighttimeSunColor = new Color(0.2f, 0.2f, 0.4f);
            sun.dawnLightColor = sun.duskLightColor = sun.dawnAmbientColor = sun.duskAmbientColor = sun.dawnSunColor = sun.duskSunColor = new Color(1f, 0.6f, 0.4f);
            sun.startTime = hour;
            sun.dayDurationInSeconds = 240f;
            sun.xAxisTravel = 600f;
            sun.yAxisTravel = 400f;
            // The background renderer is pushed out to z = 500 and raised to y = 40.
            B.Renderer("Background", null).gameObject.AddComponent<S_Background>().transform.position = new Vector3(0f, 40f, 500f);
        }

        // The base camp at the start: a flag that waves.
        static void Camp()
        {
            // The flag is placed 6 m behind, 3 m above and 4 m beside the spawn point.
            S_Flag flag = B.Renderer("CampFlag", null).gameObject.AddComponent<S_Flag>();
            flag.transform.position = Start + new Vector3(-6f, 3f, 4f);
            // A unit quad built by hand: four corners of a 1 by 1 square and two triangles (0,1,2)
            // and (2,1,3) that share the 1–2 edge.
            flag.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up, new Vector3(1f, 0f, 0f), new Vector3(1f, 1f, 0f) }, triangles = new[] { 0, 1, 2, 2, 1, 3 } };
        }

        /// <summary>
        /// Builds a one-second effect holding a single particle child, then turns it into a prefab
        /// through B.Prefab.
        /// </summary>
        static GameObject Vfx(string name)
        {
            S_VFX v = B.Add<S_VFX>(name);
            v.duration = 1f;
            B.Particles("Particles", v.transform);
            return B.Prefab(v.gameObject);
        }

        // Rocket: its meshes follow BombType; only the rolling bomb has a body that rolls on the ground.
        static GameObject Rocket()
        {
            S_Rocket r = B.Add<S_Rocket>("Rocket");
            // Gravity is off, so the rocket's rigidbody does not fall.
            r.gameObject.AddComponent<Rigidbody>().useGravity = false;
            r.particle = B.Particles("Smoke", r.transform);
            r.friendlyTrail = B.Add<TrailRenderer>("FriendlyTrail", r.transform);
            r.enemyTrail = B.Add<TrailRenderer>("EnemyTrail", r.transform);
            r.meshes = new GameObject[4];
            // Mesh i is named after BombType i, which ties the four slots to that enum's values 0
            // to 3.
            for (int i = 0; i < 4; i++) r.meshes[i] = B.Renderer(((BombType)i).ToString(), r.transform).gameObject;
            // Slot 3 is the one given the sphere collider, radius 0.3.
            r.meshes[3].AddComponent<SphereCollider>().radius = 0.3f;
            return B.Prefab(r.gameObject);
        }

        // Enemy bar and bonus pop-up: its hide clip ends by turning it off.
        static GameObject HPBar()
        {
            S_EnemyHPDisplay d = B.Ui("HPBar", null).gameObject.AddComponent<S_EnemyHPDisplay>();
            // The animation event fires TurnOff at time 1 of the Active state's clip.
            d.gameObject.AddComponent<Animator>().AddEvent("Active", false, 1f, "TurnOff");
            d.bar = B.Image("Bar", B.Ui("BarHolder", d.transform));
            d.scoreText = B.Text("Popup", d.transform);
            return B.Prefab(d.gameObject);
        }
    }
}
