// The host's part: scene 0, the menu (title, main menu, missions on the planet, garage, lootboxes, settings).
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using B = Example.Build;

namespace Example
{
    /// <summary>
    /// Assembles the menu scene in code: audio and save singletons, the rotating planet with its
    /// five locations, garage, lootbox room, and every menu panel, all wired into one S_GUIManager.
    /// The location tables below are read by index, so their entry counts must stay equal.
    /// </summary>
    public static class MenuScene
    {
        /// <summary>
        /// Index i here matches LocationTexts[i], Quests[i], Dailies[i] and Scenes.LevelNames[i].
        /// The name with its spaces removed also becomes the location's GameObject name.
        /// </summary>
        static readonly string[] LocationNames = { "Proxima Alpha", "Kepler Dunes", "Glacier Nine", "Crimson Reach", "Void Citadel" };
        static readonly string[] LocationTexts =
        {
            "A dusty outpost moon. Raiders were sighted near the old mines.",
            "Endless dunes where sentinel drones sweep the skies.",
            "A frozen world; turrets guard the ice bridges.",
            "Red canyons sown with mines, under bomber cover.",
            "The enemy stronghold at the edge of the system.",
        };
        // Quests by location: type, target, XP reward, accumulative (0/1); all start active.
        static readonly int[][][] Quests =
        {
            new[] { new[] { 0, 500, 100, 0 }, new[] { 3, 10, 150, 1 }, new[] { 2, 5, 100, 0 } },
            new[] { new[] { 6, 5, 150, 1 }, new[] { 0, 1000, 150, 0 }, new[] { 1, 3000, 150, 0 } },
            new[] { new[] { 5, 5, 200, 1 }, new[] { 4, 10, 200, 1 }, new[] { 0, 1500, 200, 0 } },
            new[] { new[] { 7, 3, 250, 1 }, new[] { 4, 15, 250, 1 }, new[] { 1, 5000, 250, 0 } },
            new[] { new[] { 8, 1, 400, 0 }, new[] { 3, 50, 300, 1 }, new[] { 0, 3000, 300, 0 } },
        };
        // Daily quests by location (none where empty).
        static readonly int[][][] Dailies =
        {
            new[] { new[] { 0, 1000, 100, 0 }, new[] { 1, 2000, 100, 0 } }, new int[0][],
            new[] { new[] { 3, 20, 150, 0 } }, new int[0][], new[] { new[] { 1, 10000, 300, 0 } },
        };
        /// <summary>
        /// The text at index i is the tutorial with index i (15 entries, 0 to 14). Index 14 is the
        /// exception: its GotIt button passes -1.
        /// </summary>
        static readonly string[] Tutorials =
        {
            "Pick a location with Previous and Next. Start sends you on patrol; the Garage fits your car.",
            "Hold Accelerate to drive.",
            "Hold Jump to fire the jetpack over gaps and mines.",
            "An enemy ahead! Tap Fire to use your frontal weapon.",
            "A sentinel spotted you! Tap Anti-air to shoot it down.",
            "Energy container: it repairs your car and counts toward objectives.",
            "Patrol over. Distance, kills and objectives earn XP; every new level gives a lootbox.",
            "Tap the lootbox to open it. Parts you already own pay bonus XP instead.",
            "New parts wait in the Garage. Better parts raise the stat bars.",
            "Proxima Alpha secured! Kepler Dunes is open.",
            "Kepler Dunes secured! Glacier Nine is open.",
            "Glacier Nine secured! Crimson Reach is open.",
            "Crimson Reach secured! The Void Citadel is open.",
            "The Void Citadel has fallen. The system is safe, patroller.",
            "Welcome back!",
        };
        /// <summary>
        /// One garage button per group; a button's index is the value passed to ShowGarageSubmenu.
        /// </summary>
        static readonly string[] GarageGroups = { "Tires", "Suspension", "Chasis", "Cockpit", "Engine", "Frontal", "Jetpack", "AntiAir", "Props", "Fumes", "Flags" };
        /// <summary>
        /// Six labels for the six garage stat meters, used as each meter's prefix and object name.
        /// </summary>
        static readonly string[] Meters = { "Mass", "Armor", "Jetpack", "Speed", "Torque", "Handling" };

        /// <summary>
        /// Adds a Text to the fader's own GameObject. Faders created here start with shown false
        /// unless told otherwise.
        /// </summary>
        static S_GUIFadeInOut Faded(string name, Transform p, string text, bool shown = false)
        {
            S_GUIFadeInOut f = B.Fade(name, p, shown);
            f.gameObject.AddComponent<Text>().text = text;
            return f;
        }

        static S_Quest Quest(int[] q)
        {
            // Reads exactly four entries, so a shorter row throws. Only a 1 in slot 3 means
            // accumulative; any other value means not accumulative.
            return new S_Quest { type = (QuestType)q[0], targetValue = q[1], XPReward = q[2], accumulative = q[3] == 1, active = true };
        }

        static S_Quest[] QuestList(int[][] list)
        {
            S_Quest[] a = new S_Quest[list.Length];
            for (int i = 0; i < a.Length; i++) a[i] = Quest(list[i]);
            return a;
        }

        /// <summary>
        /// Every camera built here gets a field of view of 70 and post-processing, and is untagged
        /// unless a tag is given.
        /// </summary>
        static Camera Cam(string name, Transform parent, bool active, string tag = "Untagged")
        {
            Camera c = B.Add<Camera>(name, parent, active);
            c.gameObject.tag = tag;
            c.fieldOfView = 70f;
            c.gameObject.AddComponent<PostProcessingBehaviour>();
            return c;
        }

        // Rows of a garage list: RectTransforms stacked down the content.
        static Button Row(string name, Transform content, int i, Vector2 size)
        {
            Button b = B.Button(name, content, null);
            RectTransform rt = b.GetComponent<RectTransform>();
            // Rows stack downward with a 10 px gap: with size.y 80, row 2 sits at y = -(80 + 10) *
            // 2 = -180.
            rt.anchoredPosition = new Vector2(0f, -(size.y + 10f) * i);
            rt.sizeDelta = size;
            return b;
        }

        /// <summary>
        /// Builds list → Viewport → Content with a Content width of 450. Callers reach Content by
        /// GetChild(0).GetChild(0), so Viewport must stay the list's first child and Content the
        /// Viewport's first child.
        /// </summary>
        static Transform List(string name, Transform parent)
        {
            Transform list = B.Ui(name, parent, false);
            RectTransform content = B.Ui("Content", B.Ui("Viewport", list));
            content.sizeDelta = new Vector2(450f, 0f);
            return list;
        }

        // The tutorial pop-ups: a panel and one text a tutorial index, each with its GotIt button.
        public static S_TutorialCanvas Tutorial(Transform parent)
        {
            S_TutorialCanvas tc = B.Add<S_TutorialCanvas>("Tutorial", parent);
            tc.tutorialPanel = B.Fade("TutorialPanel", tc.transform);
            tc.tutorialTexts = B.Ui("Texts", tc.tutorialPanel.transform);
            for (int i = 0; i < Tutorials.Length; i++)
            {
                // The copy into index is needed because the lambda would otherwise capture the
                // loop variable i and see its final value on every button.
                int index = i == 14 ? -1 : i;
                Text t = B.Text("Tutorial" + i, tc.tutorialTexts, Tutorials[i]);
                t.gameObject.SetActive(false);
                // The button calls S_TutorialCanvas.instance when clicked, not tc, so it acts on
                // whichever canvas is the instance at that moment.
                B.Button("GotIt", t.transform, () => S_TutorialCanvas.instance.HideTutorial(index));
            }
            return tc;
        }

        // Runs the lootbox's opening clip: the rewards are out while the animator's Open is set.
        public class OpenClip : MonoBehaviour
        {
            public Animator animator;
            public GameObject[] rewards;

            void Update()
            {
                bool open = animator.GetBool("Open");
                // SetActive is called only on a reward whose state differs from Open, so steady
                // frames make no calls.
                foreach (GameObject r in rewards) if (r.activeSelf != open) r.SetActive(open);
            }
        }

        /// <summary>
        /// Builds the menu scene. promoList is stored on DataManager as the cross-promo list URL.
        /// </summary>
        public static void Build(string promoList)
        {
            // Singletons: save, audio, parts, time
            B.Add<DataManager>("DataManager").crossPromoListUrl = promoList;
            S_AudioManager audio = B.Add<S_AudioManager>("AudioManager");
            audio.mixer = new AudioMixer();
            // Fills S_AudioManager's public fields by reflection. Each AudioSource field gets one
            // source named after the field, with the last argument true only when the name
            // contains Loop or Music. Each AudioSource[] field gets four sources named field+0 to
            // field+3. Fields of other types are left as they are.
            foreach (FieldInfo f in typeof(S_AudioManager).GetFields())
            {
                if (f.FieldType == typeof(AudioSource)) f.SetValue(audio, B.Audio(f.Name, audio.transform, 1f, f.Name.Contains("Loop") || f.Name.Contains("Music")));
                if (f.FieldType != typeof(AudioSource[])) continue;
                AudioSource[] a = new AudioSource[4];
                for (int i = 0; i < a.Length; i++) a[i] = B.Audio(f.Name + i, audio.transform);
                f.SetValue(audio, a);
            }
            Parts.Build();
            B.Add<S_Timekeeper>("Timekeeper");

            // Planet with its five locations
            GameObject guiRoot = B.Node("GUI");
            guiRoot.AddComponent<Canvas>();
            S_GUIManager gui = guiRoot.AddComponent<S_GUIManager>();
            gui.mainCamera = Cam("MainCamera", null, true, "MainCamera");
            gui.mainCamera.transform.position = new Vector3(0f, 0f, -15f);
            gui.planet = B.Add<S_Planet>("Planet");
            gui.planet.rotationSpeed = 5f;
            gui.planet.rotationAxis = Vector3.up;
            gui.planet.targets = new Transform[5];
            for (int i = 0; i < 5; i++)
            {
                S_PlanetLocation loc = B.Add<S_PlanetLocation>(LocationNames[i].Replace(" ", ""), gui.planet.transform);
                // Pitch steps -40, -20, 0, 20, 40 and yaw steps 72° around a radius of 5. For
                // example, i = 2 has pitch 0 and yaw 144, which puts it at about (2.94, 0, -4.05).
                loc.transform.localPosition = Quaternion.Euler(20f * i - 40f, 72f * i, 0f) * new Vector3(0f, 0f, 5f);
                loc.index = i;
                loc.locationName = LocationNames[i];
                loc.description = LocationTexts[i];
                loc.level = Scenes.LevelNames[i];
                loc.emitter = B.Particles("Beacon", loc.transform);
                loc.quests = QuestList(Quests[i]);
                loc.dailyQuests = QuestList(Dailies[i]);
                B.Renderer("Marker", loc.transform).gameObject.AddComponent<S_LookAtCamera>();
                gui.planet.targets[i] = loc.transform;
            }
            gui.planetOutline = B.Renderer("Outline", gui.planet.transform).transform;
            gui.planetOutline.gameObject.AddComponent<S_FixedRotation>();

            // Garage: its camera, the garaged car, the fumes showcase
            Transform garage = B.Node("Garage").transform;
            // The garage sits 100 below the planet and the lootbox room 200 below, so the three
            // sets stay apart.
            garage.position = new Vector3(0f, -100f, 0f);
            gui.garageCamera = Cam("GarageCamera", garage, false);
            gui.garageCamera.transform.localPosition = new Vector3(0f, 2f, -8f);
            gui.garageCamera.transform.localRotation = Quaternion.Euler(14f, 0f, 0f);
            S_RotateCamera orbit = gui.garageCamera.gameObject.AddComponent<S_RotateCamera>();
            orbit.minXRotation = 5f;
            orbit.maxXRotation = 45f;
            gui.garagedCar = Car.Build(garage, garage.position);
            // A kinematic body keeps physics from moving the showcase car.
            gui.garagedCar.GetComponent<Rigidbody>().isKinematic = true;
            gui.garageCombustionShowcase = B.Particles("CombustionShowcase", garage);

            // Lootbox scene: camera, the box with its four rewards, its canvas
            gui.lootboxScene = B.Node("LootboxScene", null, false);
            Transform ls = gui.lootboxScene.transform;
            ls.position = new Vector3(0f, -200f, 0f);
            gui.lootboxCamera = Cam("LootboxCamera", ls, true);
            gui.lootboxAnim = B.Add<Animator>("Lootbox", ls);
            S_AnimationParticleEmit emit = gui.lootboxAnim.gameObject.AddComponent<S_AnimationParticleEmit>();
            emit.systems = new[] { B.Particles("Burst", ls), B.Particles("Sparks", ls), B.Particles("Glow", ls) };
            // OpenClip shares the lootbox's own Animator and the same four reward objects as
            // gui.lootboxRewards.
            OpenClip clip = gui.lootboxAnim.gameObject.AddComponent<OpenClip>();
            clip.animator = gui.lootboxAnim;
            clip.rewards = new GameObject[4];
            gui.lootboxRewards = new Transform[4];
            for (int i = 0; i < 4; i++)
            {
                // Rewards start inactive; OpenClip shows them while Open is set.
                Transform r = B.Node("Reward" + i, gui.lootboxAnim.transform, false).transform;
                r.gameObject.AddComponent<TrailRenderer>();
                Transform box = B.Node("Box", r).transform;
                B.Node("Holder", box).AddComponent<S_ConstantRotate>();
                B.Renderer("ShineMesh", B.Node("Shine", box).transform);
                B.Particles("Sparkle", r);
                B.Renderer("Glow", r);
                gui.lootboxRewards[i] = r;
                clip.rewards[i] = r.gameObject;
            }
            Transform lc = B.Ui("LootboxCanvas", ls);
            gui.lootboxesRemainingText = B.Text("LootboxesRemaining", lc);
            // The open button and the no-lootbox panel are separate objects. The panel starts
            // inactive and holds the video and garage buttons.
            gui.lootboxAvailableButton = B.Button("OpenLootbox", lc, gui.OpenLootBox).gameObject;
            gui.lootboxUnavailableButton = B.Ui("NoLootboxes", lc, false).gameObject;
            B.Text("NoLootboxesText", gui.lootboxUnavailableButton.transform, "No lootboxes left. Level up or watch a video for two more.");
            B.Button("WatchVideo", gui.lootboxUnavailableButton.transform, gui.WatchVideoAd);
            B.Button("GoToGarage", gui.lootboxUnavailableButton.transform, gui.HideLootboxMenu);
            gui.lootboxRewardNames = new Text[4];
            gui.lootboxRewardDuplicate = new S_GUIFadeInOut[4];
            for (int i = 0; i < 4; i++)
            {
                gui.lootboxRewardNames[i] = B.Text("RewardName" + i, lc);
                gui.lootboxRewardDuplicate[i] = Faded("Duplicate" + i, lc, "Duplicate: bonus XP");
            }
            // Index i here matches ItemRarity i, as do the two material arrays below.
            gui.rarityColors = new[] { Parts.Rgb(0x9A9A9A), Parts.Rgb(0x2E8BFF), Parts.Rgb(0xB040FF), Parts.Rgb(0xFF8A3E) };
            gui.rarityGlowMaterials = new Material[4];
            gui.rarityGlowboxMaterials = new Material[4];
            for (int i = 0; i < 4; i++)
            {
                // The material name uses the ItemRarity enum name, such as "Glow" followed by the
                // rarity's name.
                gui.rarityGlowMaterials[i] = B.Material("Glow" + (ItemRarity)i);
                gui.rarityGlowboxMaterials[i] = B.Material("Glowbox" + (ItemRarity)i);
            }

            // Splash: fader, splash background, studio logo; then the title and its start button
            Transform g = guiRoot.transform;
            gui.welcomeCanvas = B.Ui("Welcome", g);
            B.Fade("Fader", gui.welcomeCanvas, true);
            B.Fade("SplashBackground", gui.welcomeCanvas);
            Faded("StudioLogo", gui.welcomeCanvas, "Placeholder Studio presents");
            gui.gameLogo = Faded("GameLogo", g, "(game logo)");
            gui.startGameButton = B.FadeButton("StartGameButton", g, gui.EnterMainMenu);

            // Main menu: item 0 New game (fresh profile), item 1 Continue + New game, then the rest
            S_GUIFadeInOut used = B.Fade("ContinueOrNew", g);
            B.Button("Continue", used.transform, gui.Continue);
            B.Button("NewGame", used.transform, gui.NewGame);
            gui.mainMenuItems = new[]
            {
                B.FadeButton("NewGame", g, gui.NewGame), used, B.FadeButton("Settings", g, gui.ShowSettings),
                B.FadeButton("Leaderboards", g, gui.ShowLeaderboards), B.FadeButton("Achievements", g, gui.ShowAchievements),
                B.FadeButton("Credits", g, gui.ShowCredits), B.FadeButton("Quit", g, gui.QuitGame),
            };
            gui.newGamePrompt = Faded("NewGamePrompt", g, "A new game deletes your progress. Proceed?");
            B.Button("Proceed", gui.newGamePrompt.transform, gui.NewGameProceed);
            B.Button("Return", gui.newGamePrompt.transform, gui.NewGameReturn);

            // Settings: tabs (video, audio, profile), their items, the delete window
            S_GUIFadeInOut tabs = B.Fade("SettingsTabs", g);
            gui.settingsMenuButtons = new Button[3];
            string[] tabNames = { "VideoTab", "AudioTab", "ProfileTab" };
            for (int i = 0; i < 3; i++)
            {
                int tab = i;
                // tab is a per-iteration copy so each tab button passes its own index (0 video, 1
                // audio, 2 profile).
                gui.settingsMenuButtons[i] = B.Button(tabNames[i], tabs.transform, () => gui.ShowSettingsTab(tab));
            }
            // The settings menu fades the title, the tab row and the close button as one group.
            gui.settingsMenuItems = new[] { Faded("SettingsTitle", g, "S E T T I N G S"), tabs, B.FadeButton("CloseSettings", g, gui.HideSettings) };
            S_GUIFadeInOut res = B.FadeButton("Resolution", g, gui.ToggleResolution), shadows = B.FadeButton("Shadows", g, gui.ToggleShadows), ao = B.FadeButton("AmbientOcclusion", g, gui.ToggleAO);
            gui.videoSettingsItems = new[] { res, shadows, ao };
            gui.videoResolutionText = B.Text("ResolutionText", res.transform);
            gui.videoShadowsText = B.Text("ShadowsText", shadows.transform);
            gui.videoAOText = B.Text("AmbientOcclusionText", ao.transform);
            // Each audio group holds a volume text and a slider whose change handler is the
            // matching UpdateVolume method on gui.
            S_GUIFadeInOut music = B.Fade("MusicGroup", g), engine = B.Fade("EngineGroup", g), effects = B.Fade("EffectsGroup", g);
            gui.audioSettingsItems = new[] { music, engine, effects };
            gui.audioMusicVolumeText = B.Text("MusicVolumeText", music.transform);
            gui.audioMusicSlider = B.Slider("MusicVolume", music.transform, gui.UpdateMusicVolume);
            gui.audioEngineVolumeText = B.Text("EngineVolumeText", engine.transform);
            gui.audioEngineSlider = B.Slider("EngineVolume", engine.transform, gui.UpdateEngineVolume);
            gui.audioEffectsVolumeText = B.Text("EffectsVolumeText", effects.transform);
            gui.audioEffectsSlider = B.Slider("EffectsVolume", effects.transform, gui.UpdateEffectsVolume);
            gui.profileSettingsItems = new[] { B.FadeButton("DeleteProgress", g, gui.DeleteProgress), B.FadeButton("SignIn", g, gui.AuthenticateGPG) };
            gui.profileDeleteWindow = Faded("DeleteWindow", g, "Delete all progress? This can't be undone.");
            B.Button("ConfirmDelete", gui.profileDeleteWindow.transform, gui.DeleteSave);
            B.Button("CancelDelete", gui.profileDeleteWindow.transform, gui.CloseDelete);

            // Credits and the rate prompt
            gui.creditsHolder = Faded("CreditsText", g, "Credits: design, code and art by the patrol team. Thanks for playing!");
            B.Button("CloseCredits", gui.creditsHolder.transform, gui.HideCredits);
            gui.rateUsMenu = B.Ui("RateUs", g);
            Faded("RatePrompt", gui.rateUsMenu, "Enjoying your patrols? Please rate the game!");
            B.FadeButton("Rate", gui.rateUsMenu, gui.RateGame);
            B.FadeButton("Later", gui.rateUsMenu, gui.RateGameLater);
            B.FadeButton("Never", gui.rateUsMenu, gui.RateNever);

            // Mission panel: name, description, meta, quests, navigation, start, back, garage, hint (last)
            gui.missionInfo = B.Ui("MissionInfo", g);
            Transform mi = gui.missionInfo;
            gui.missionName = Faded("MissionName", mi, "").transform;
            gui.missionDescription = Faded("MissionDescription", mi, "").transform;
            gui.missionMeta = Faded("MissionMeta", mi, "").transform;
            Transform quests = B.Fade("Quests", mi).transform;
            gui.missionQuests = new S_GUIFadeInOut[3];
            // Three mission quest slots, shown from the start, matching three quests per location.
            for (int i = 0; i < 3; i++)
            {
                S_GUIFadeInOut q = B.Fade("Quest" + i, quests, true);
                B.Text("QuestText" + i, q.transform);
                Transform bar = B.Ui("QuestBar" + i, q.transform);
                B.Image("Fill", bar);
                B.Image("Icon", bar);
                B.Text("QuestProgress" + i, q.transform);
                gui.missionQuests[i] = q;
            }
            gui.dailyQuestCountdown = B.Ui("DailyCountdown", quests, false).gameObject.AddComponent<S_DailyQuestCountdown>();
            // The countdown's Text sits on the countdown's own object. Its text is built from the
            // prefix, then the parts joined by ":", with no suffix.
            gui.dailyQuestCountdown.text = gui.dailyQuestCountdown.gameObject.AddComponent<Text>();
            gui.dailyQuestCountdown.prefix = "New daily objective in ";
            gui.dailyQuestCountdown.infix = ":";
            gui.dailyQuestCountdown.sufix = "";
            gui.missionSprites = new Sprite[9];
            // Sprite i is named after QuestType i, covering the nine types 0 to 8 used in Quests
            // and Dailies.
            for (int i = 0; i < 9; i++) gui.missionSprites[i] = B.Blank(((QuestType)i).ToString());
            Transform nav = B.Fade("Navigation", mi).transform;
            gui.previousMissionButton = B.Button("Previous", nav, gui.PreviousMission);
            gui.nextMissionButton = B.Button("Next", nav, gui.NextMission);
            gui.startMissionButton = B.FadeButton("Start", mi, gui.StartLevel);
            gui.returnToMainButton = B.FadeButton("Back", mi, gui.BackToMainMenu);
            S_GUIFadeInOut garageButton = B.FadeButton("Garage", mi, gui.OpenGarage);
            // The lootbox badge on the garage button starts inactive.
            gui.missionLootboxNotification = B.Ui("LootboxBadge", garageButton.transform, false).gameObject;
            gui.misslionLootboxNotificationText = B.Text("LootboxCount", gui.missionLootboxNotification.transform);
            Faded("Hint", mi, "Complete every objective here to unlock the next location.");

            // Garage canvas: stat meters, group buttons, the sub canvas with its lists, the special text
            gui.garageCanvas = B.Add<Canvas>("GarageCanvas", g, false);
            Transform gc = gui.garageCanvas.transform;
            gui.garageBars = new S_CarMeter[6];
            // Garage meters slide 200 units, twice the HUD meters' 100.
            for (int i = 0; i < 6; i++)
            {
                S_CarMeter m = B.Ui(Meters[i] + "Meter", gc).gameObject.AddComponent<S_CarMeter>();
                m.text = m.gameObject.AddComponent<Text>();
                m.prefix = Meters[i] + ": ";
                m.slidingPanel = B.Ui("Bar", m.transform);
                m.slideLength = 200f;
                gui.garageBars[i] = m;
            }
            gui.garageButtons = new Button[GarageGroups.Length];
            for (int i = 0; i < GarageGroups.Length; i++)
            {
                // group is copied per iteration so each button opens its own submenu.
                int group = i;
                gui.garageButtons[i] = B.Button(GarageGroups[i], gc, () => gui.ShowGarageSubmenu(group));
            }
            B.Button("GarageBack", gc, gui.HideGarageMenu);
            // Pressing and releasing the drag area call the orbit camera's MouseDown and MouseUp.
            B.Hold("DragCamera", gc, orbit.MouseDown, orbit.MouseUp);
            gui.garageSpecial = B.Ui("Special", gc, false).gameObject;
            gui.garageSpecialText = B.Text("SpecialText", gui.garageSpecial.transform);
            gui.garageSubCanvas = B.Fade("GarageList", gc);
            Transform sub = gui.garageSubCanvas.transform;
            B.Image("ListBackground", sub);
            B.Text("ListTitle", sub);
            gui.garageSubCanvasNormalList = List("NormalList", sub);
            // The part rows go into the normal list's Content, reached through the Viewport as
            // List lays it out.
            gui.garageSubCanvasList = gui.garageSubCanvasNormalList.GetChild(0).GetChild(0);
            // One 400×80 text row per Parts.Weapons entry; row i sits at y = -90 * i.
            for (int i = 0; i < Parts.Weapons; i++) B.Text("PartName" + i, Row("Part" + i, gui.garageSubCanvasList, i, new Vector2(400f, 80f)).transform);
            gui.garageSubCanvasFlagList = List("FlagList", sub);
            for (int i = 0; i < Parts.Flags; i++)
            {
                // Flag rows are 90×60, so row i sits at y = -70 * i.
                Button row = Row("Flag" + i, gui.garageSubCanvasFlagList.GetChild(0).GetChild(0), i, new Vector2(90f, 60f));
                B.Image("Frame", row.transform);
                B.Image("Picture", row.transform);
            }
            gui.garageSubCanvasFumesList = List("FumesList", sub);
            for (int i = 0; i < Parts.Fumes; i++)
            {
                Button row = Row("Fume" + i, gui.garageSubCanvasFumesList.GetChild(0).GetChild(0), i, new Vector2(450f, 80f));
                // Each fume row holds ten image segments plus its name text.
                for (int k = 0; k < 10; k++) B.Image("Segment" + k, row.transform);
                B.Text("FumeName" + i, row.transform);
            }
            gui.garageSubCanvasStickerList = List("StickerList", sub);

            // Tutorials and the cross-promo
            gui.tutorial = Tutorial(g);
            gui.cpsCanvas = B.Ui("CrossPromo", g, false).gameObject;
            gui.cpsHolder = B.Fade("PromoHolder", gui.cpsCanvas.transform);
            // The promo image is the Image on the promo button itself. The close fill is an Image
            // under the close button.
            gui.cpsImage = B.Button("Promo", gui.cpsHolder.transform, gui.GoToCPS).GetComponent<Image>();
            gui.cpsCloseFill = B.Image("CloseFill", B.Button("ClosePromo", gui.cpsHolder.transform, gui.HideCPS).transform);
        }
    }
}
