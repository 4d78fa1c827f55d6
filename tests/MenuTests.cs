// What scene 0 does, as a player meets it through typed commands, then the rules
// behind it. Each test launches the game on a save folder of its own.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Scene 0's menu tests. Each fact drives the game with World.Run commands such as "press", "wait",
/// "slide", "mouse" and "key", then checks what is on screen and in the player data. Waits are in
/// seconds and are sized to let fades and camera moves finish before an assertion reads their
/// result.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// A getter rather than a stored field, so after World.Launch reloads the profile it reads the
    /// new DataManager.player instead of the one from before the relaunch.
    /// </summary>
    static PlayerData P { get { return DataManager.player; } }

    // On the screen: active and mostly faded in.
    static bool Up(string name)
    {
        // A name that finds nothing counts as not up, so NotUp also passes for destroyed objects.
        // A group fading at exactly 0.5 alpha also counts as not up.
        CanvasGroup g = World.Find<CanvasGroup>(name);
        return g != null && g.alpha > 0.5f;
    }

    /// <summary>
    /// Stops at the first name that fails, and the message says which one.
    /// </summary>
    static void IsUp(params string[] names) { foreach (string n in names) Assert.True(Up(n), n + " is not up"); }

    static void NotUp(params string[] names) { foreach (string n in names) Assert.False(Up(n), n + " is up"); }

    /// <summary>
    /// Only asks whether the object can be found and ignores alpha, so a faded-out group still
    /// counts as shown; use Up where visibility matters.
    /// </summary>
    static bool Shown(string name) { return World.Find<Transform>(name) != null; }

    // A text as the player reads it, without its colour tags.
    static string TextOf(string name)
    {
        Text t = World.Find<Text>(name);
        // Drops every tag between angle brackets, so "<color=red>3</color> / 10" reads "3 / 10". A
        // missing text gives null, which then fails Reads.
        return t == null ? null : Regex.Replace(t.text, "<[^>]*>", "");
    }

    // Pairs of a text's name and what it reads.
    static void Reads(params string[] pairs) { for (int i = 0; i < pairs.Length; i += 2) Assert.Equal(pairs[i + 1], TextOf(pairs[i])); }

    /// <summary>
    /// A name with no Button throws from the null result instead of failing with the name as the
    /// message; the same holds for CannotPress.
    /// </summary>
    static void CanPress(params string[] names) { foreach (string n in names) Assert.True(World.Find<Button>(n).interactable, n); }

    static void CannotPress(params string[] names) { foreach (string n in names) Assert.False(World.Find<Button>(n).interactable, n); }

    static float Mixer(string parameter)
    {
        // GetFloat returns false for a parameter the mixer does not expose, so the assert fails
        // the test instead of returning the default 0.
        Assert.True(S_AudioManager.instance.mixer.GetFloat(parameter, out float value));
        return value;
    }

    // A save left by an earlier start: fresh progress with the edit.
    static string Saved(Action<PlayerData> edit)
    {
        // Builds the save by a real first launch on a new folder. The edit runs after
        // UpdateQuests, so the quest values it sets are the ones that get saved.
        string folder = World.Launch();
        DataManager.instance.UpdateQuests();
        edit(P);
        DataManager.Save();
        return folder;
    }

    static void ToMainMenu(string folder)
    {
        World.Launch(folder);
        // About 5 s covers the splash and the title fade-in (see SplashThenTitleThenMainMenu); 1.2
        // s lets the title fade out and the main menu fade in.
        World.Run("wait 5", "press StartGameButton", "wait 1.2");
    }

    static string ToMissions(string folder = null, string button = "NewGame")
    {
        // With no folder this is a fresh profile, which shows NewGame. Profiles that show
        // ContinueOrNew need button "Continue" instead, because NewGame there opens the wipe
        // prompt.
        folder = folder ?? World.NewSaveFolder();
        ToMainMenu(folder);
        World.Run("press " + button, "wait 2");
        return folder;
    }

    // Back in scene 0 as a level leaves the game: in game, with the run's progress.
    static void ReturnFromLevel(Action<PlayerData> edit, bool victory = false)
    {
        // The edit lands before the reload, so scene 0 starts from the run's progress. Music is
        // stopped first so tests can see the menu bring it back.
        edit(P);
        S_AudioManager.instance.StopMusicMenu();
        // With inGame set, scene 0 skips the splash and title. returnedFromVictory decides whether
        // the mission panel moves on to the next location.
        DataManager.instance.inGame = true;
        DataManager.instance.returnedFromVictory = victory;
        SceneManager.LoadScene(0);
        World.Run("wait 1.5");
    }

    // Location 2 beaten with its objectives done, its daily objective done hours ago.
    static Action<PlayerData> DailyDone(double hours)
    {
        // Used with hours 0, the tests expect a countdown starting at 19:59, so a daily comes back
        // 20 hours after the last one. At 21 hours it is due again.
        return p =>
        {
            p.XP = 50;
            p.Tutorials[0] = true;
            p.LevelIndex = 2;
            // Inclusive bound: locations 0, 1 and 2 are all beaten, matching LevelIndex 2.
            for (int i = 0; i <= 2; i++) p.LevelsBeaten[i] = true;
            foreach (S_Quest q in p.Quests[2]) q.completed = true;
            p.DailyQuestsCompletedAt[2] = DateTime.Now.AddHours(-hours);
        };
    }

    /// <summary>
    /// Counts every owned flag across all part types, so each part a lootbox newly unlocks raises
    /// it by one.
    /// </summary>
    static int Owned() { return P.Upgrades.Sum(u => u.Count(owned => owned)); }

    static int Rarity(string itemName)
    {
        S_PrefabManager pm = S_PrefabManager.instance;
        // Walks part types 0 through Flags inclusive and every index in each, and returns the
        // first part whose itemName matches.
        for (int t = 0; t <= (int)PartType.Flags; t++)
            for (int i = 0; i < pm.GetUpgradesLen((PartType)t); i++)
            {
                S_ItemStats s = pm.GetPart((PartType)t, i).GetComponent<S_ItemStats>();
                if (s.itemName == itemName) return (int)s.rarity;
            }
        // A reward name that matches no part fails the test loudly instead of adding 0 to the
        // expected bonus.
        throw new ArgumentException("no part named " + itemName);
    }

    [Fact]
    public void SplashThenTitleThenMainMenu()
    {
        World.Launch();
        // Timeline: the fader is up at launch, the studio splash by 2 s, and the game logo and
        // start button by 5 s. The cross-promo stays hidden because this launch is not given
        // promo: true.
        IsUp("Fader");
        World.Run("wait 2");
        IsUp("SplashBackground", "StudioLogo");
        NotUp("StartGameButton");
        World.Run("wait 3");
        NotUp("Fader", "StudioLogo");
        IsUp("GameLogo", "StartGameButton");
        NotUp("PromoHolder");
        World.Run("press StartGameButton", "wait 1.2");
        NotUp("GameLogo", "StartGameButton");
        IsUp("Settings");
    }

    [Fact]
    public void MainMenuOffersNewGameToAFreshProfileAndContinueToAUsedOne()
    {
        string folder = World.NewSaveFolder();
        ToMainMenu(folder);
        IsUp("NewGame");
        NotUp("ContinueOrNew");
        // These entries are present whichever profile is loaded; only the NewGame / ContinueOrNew
        // pair depends on the save.
        foreach (string item in new[] { "Settings", "Leaderboards", "Achievements", "Credits", "Quit" }) Assert.True(Up(item));
        // 40 XP is enough for the next start to treat the profile as used.
        P.XP = 40;
        DataManager.Save();

        ToMainMenu(folder);
        IsUp("ContinueOrNew");
        Assert.True(Shown("Continue"));
        NotUp("NewGame");
    }

    [Fact]
    public void NewGameOnAUsedProfileAsksThenReturnKeepsAndProceedWipes()
    {
        string folder = Saved(p => { p.Level = 3; p.XP = 200; });
        ToMainMenu(folder);
        World.Run("press NewGame", "wait 1");
        IsUp("NewGamePrompt");
        NotUp("MissionName");
        // Return leaves the profile untouched, checked through P.Level still being 3.
        World.Run("press Return", "wait 1.2");
        NotUp("NewGamePrompt");
        IsUp("ContinueOrNew");
        Assert.Equal(3, P.Level);

        // Proceed resets level to 1 and XP to 0 and opens the mission panel. The relaunch shows
        // that the reset was also written to disk.
        World.Run("press NewGame", "wait 1", "press Proceed", "wait 2");
        NotUp("NewGamePrompt");
        IsUp("MissionName");
        Assert.Equal(1, P.Level);
        Assert.Equal(0, P.XP);
        World.Launch(folder);
        Assert.Equal(1, P.Level);
    }

    [Fact]
    public void ContinueWelcomesBackAtTheSavedLocation()
    {
        // The first location's objectives are done and its daily one is hours away: the first
        // location with open objectives is the second.
        string folder = Saved(p =>
        {
            // The saved LevelIndex is 1, and the panel also opens on the second location by the
            // rule in the comment above.
            p.Level = 2; p.XP = 10; p.LevelIndex = 1; p.LevelsBeaten[0] = true; p.Tutorials[0] = true;
            foreach (S_Quest q in p.Quests[0]) q.completed = true;
            p.DailyQuestsCompletedAt[0] = DateTime.Now;
        });
        ToMissions(folder, "Continue");
        Reads("MissionName", "Kepler Dunes");
        IsUp("TutorialPanel");
        string welcome = TextOf("Tutorial14");
        Assert.Contains("objectives", welcome);
        // The welcome-back text names the location it opens on.
        Assert.EndsWith("at Kepler Dunes", welcome);
        World.Run("press GotIt", "wait 1");
        NotUp("TutorialPanel");

        // With the mission panel's tutorial still unseen, the welcome back waits behind it.
        ToMissions(Saved(p => { p.Level = 2; p.XP = 10; }), "Continue");
        Assert.True(Shown("Tutorial0"));
        Assert.False(Shown("Tutorial14"));
        // 1.8 s covers closing one tutorial and opening the queued one; P.Tutorials[0] is set as
        // the first closes.
        World.Run("press GotIt", "wait 1.8");
        Assert.True(P.Tutorials[0]);
        Assert.True(Shown("Tutorial14"));
        IsUp("TutorialPanel");
    }

    [Fact]
    public void MissionPanelShowsTheLocationItsProgressAndLocks()
    {
        // Score 1234 and distance 567 make "Best score: 1234, traveled 567m". currentValue 3 on
        // quest 1 shows as "3 / 10".
        string folder = Saved(p => { p.XP = 50; p.Tutorials[0] = true; p.Scores[0] = 1234; p.Distances[0] = 567; p.Quests[0][1].currentValue = 3; });
        ToMissions(folder, "Continue");
        Reads("MissionName", "Proxima Alpha");
        Assert.StartsWith("A dusty outpost moon", TextOf("MissionDescription"));
        Reads("MissionMeta", "Best score: 1234, traveled 567m", "QuestText0", "Travel 500 meters in one patrol.", "QuestProgress1", "3 / 10");
        IsUp("Hint");
        Assert.False(Shown("LootboxBadge"));
        // At the first location Previous is disabled, and Start is enabled because this location
        // is playable.
        CannotPress("Previous");
        CanPress("Next", "Start");

        World.Run("press Next", "wait 1");
        // A location that is neither beaten nor current shows the unknown texts, no hint, and a
        // disabled Start.
        Reads("MissionName", "Kepler Dunes", "MissionDescription", "Status unknown", "MissionMeta", "Location not explored");
        Assert.False(Shown("Hint"));
        CannotPress("Start");
        CanPress("Previous");
        World.Run("press Previous", "wait 1");
        Reads("MissionName", "Proxima Alpha");
        CanPress("Start");
    }

    [Fact]
    public void DailyCountdownTurnsIntoTheDailyObjectiveWhileThePanelIsOpen()
    {
        // The last location's objectives are done too, but it is not beaten: no daily there.
        string folder = Saved(p => { DailyDone(0)(p); foreach (S_Quest q in p.Quests[4]) q.completed = true; });
        ToMissions(folder, "Continue");
        Reads("MissionName", "Glacier Nine");
        Assert.False(P.Quests[4][0].daily);
        // Completed just now leaves a countdown just under 20 hours, and no objective row is drawn
        // in its place.
        Assert.StartsWith("New daily objective in 19:59:", TextOf("DailyCountdown"));
        Assert.False(Shown("Quest0"));

        // Moving the completion time 21 hours back makes the daily due. The 1.1 s wait lets the
        // open panel refresh without reopening it.
        P.DailyQuestsCompletedAt[2] = DateTime.Now.AddHours(-21);
        World.Run("wait 1.1");
        Assert.False(Shown("DailyCountdown"));
        Reads("QuestText0", "Destroy 20 enemies in one patrol.", "QuestProgress0", "0 / 20");
        // The new daily is quest 0 of location 2, now marked active.
        Assert.True(P.Quests[2][0].active);
    }

    [Fact]
    public void StartCoversTheScreenThenLoadsTheLocationsLevel()
    {
        // LevelIndex 1 with location 0 beaten makes the second location current and playable.
        string folder = Saved(p => { p.XP = 50; p.Tutorials[0] = true; p.LevelIndex = 1; p.LevelsBeaten[0] = true; });
        ToMissions(folder, "Continue");
        // At 2.3 s the menu scene is still loaded under the fader. By 2.7 s the level has loaded:
        // location index 1 loads scene "Level2".
        World.Run("press Start", "wait 2.3");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        NotUp("MissionName");
        IsUp("Fader");
        World.Run("wait 0.4");
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void GarageListsOwnedPartsEquipsThemAndGoesBack()
    {
        // One owned part each in slots 0, 9 and 10, which the garage shows as Tires, Fumes and
        // Flags; the test reads equippedItems at the same indices.
        string folder = Saved(p => { p.Tutorials[0] = true; p.Upgrades[0][2] = true; p.Upgrades[9][3] = true; p.Upgrades[10][5] = true; });
        ToMissions(folder);
        World.Run("press Garage", "wait 2.5");
        Assert.True(Shown("GarageCamera"));
        Assert.False(Shown("MainCamera"));
        CanPress("Tires", "Fumes", "Flags");
        // Suspension gets no owned part in the edit, and its button stays disabled.
        CannotPress("Suspension");
        string torque = TextOf("TorqueMeter");
        // A meter's sliding panel sits right of zero when it shows some value.
        Assert.True(World.Find<S_CarMeter>("TorqueMeter").slidingPanel.localPosition.x > 0f);

        World.Run("press Flags", "wait 0.6");
        // List entries are numbered by position, not part index: Flag1 equips part 5, and no Flag2
        // exists because only one flag was added.
        Assert.True(Shown("Flag1"));
        Assert.False(Shown("Flag2"));
        World.Run("press Flag1");
        Assert.Equal(5, P.equippedItems[10]);

        World.Run("press Tires", "wait 0.6");
        Reads("ListTitle", "T I R E S", "PartName0", "Street Tires", "PartName1", "Spiked Treads");
        Assert.False(Shown("Part2"));
        // The equipped part's button is disabled. Equipping part 2 through Part1 moves the
        // disabled state to Part1.
        CannotPress("Part0");
        World.Run("press Part1");
        Assert.Equal(2, P.equippedItems[0]);
        CanPress("Part0");
        CannotPress("Part1");
        // Equipping new tires changes the torque reading that was taken before.
        Assert.NotEqual(torque, TextOf("TorqueMeter"));

        World.Run("press Fumes", "wait 0.6");
        Reads("ListTitle", "F U M E S", "FumeName1", "Solar Red");
        World.Run("press Fume1");
        Assert.Equal(3, P.equippedItems[9]);

        // Dragging turns the garage camera: five pixels a degree.
        Transform cam = World.Find<Transform>("GarageCamera");
        float yaw = cam.eulerAngles.y;
        // Only the 50 px moved while DragCamera is held counts: 50 / 5 = 10 degrees of yaw. The
        // move after release changes nothing.
        World.Run("mouse 0 0", "press DragCamera", "mouse 50 0", "release DragCamera", "mouse 100 0");
        // Mathf.Repeat wraps the expected yaw into 0..360, the range eulerAngles reports.
        Assert.Equal(Mathf.Repeat(yaw + 10f, 360f), cam.eulerAngles.y, 1);
        // With the script's own range the pitch turns on both sides of level.
        S_RotateCamera orbit = cam.GetComponent<S_RotateCamera>(), own = new GameObject().AddComponent<S_RotateCamera>();
        // The garage camera's range is replaced by a new component's default range, so the pitch
        // limits come from the script itself rather than the scene.
        orbit.minXRotation = own.minXRotation;
        orbit.maxXRotation = own.maxXRotation;
        cam.rotation = Quaternion.Euler(-10f, yaw, 0f);
        World.Run("press DragCamera", "mouse 100 50", "release DragCamera");
        // Starting at -10 degrees pitch, 50 px up turns another 10 degrees to -20, which
        // eulerAngles reports as 340.
        Assert.Equal(340f, cam.eulerAngles.x, 1);

        World.Run("press GarageBack", "wait 2.5");
        Assert.False(Shown("GarageCanvas"));
        Assert.True(Shown("MainCamera"));
        IsUp("MissionName");
        World.Launch(folder);
        // Equipped parts are written to disk by the time the garage is left, since a fresh launch
        // reads them back.
        Assert.Equal(new[] { 2, 3, 5 }, new[] { P.equippedItems[0], P.equippedItems[9], P.equippedItems[10] });
    }

    [Fact]
    public void LootboxesOpenFourPartsCountDownAndLeaveToTheGarage()
    {
        string folder = Saved(p => { p.Tutorials[0] = true; p.Lootboxes = 2; });
        ToMissions(folder);
        World.Run("press Garage", "wait 2.5");
        Reads("LootboxesRemaining", "2 LOOTBOXES REMAINING");
        // Both weapon groups are owned under the primary weapons' entry, as the garage reads them.
        Assert.True(DataManager.instance.UnlockUpgrade(PartType.SecondaryWeapons, 4));
        Assert.True(P.Upgrades[(int)PartType.PrimaryWeapons][4]);
        int owned = Owned();
        // One press opens a box: the count drops from 2 to 1 and four rewards appear.
        World.Run("press OpenLootbox", "wait 2.5");
        Reads("LootboxesRemaining", "1 LOOTBOX REMAINING");
        for (int i = 0; i < 4; i++)
        {
            Assert.True(Shown("Reward" + i));
            Assert.False(string.IsNullOrEmpty(TextOf("RewardName" + i)));
        }
        // A part not owned yet is unlocked; one owned already shows its duplicate badge.
        int duplicates = Enumerable.Range(0, 4).Count(i => Up("Duplicate" + i));
        // Four rewards minus the duplicates gives the number of new parts, so a part that is
        // unlocked always adds exactly one to Owned.
        Assert.Equal(4 - duplicates, Owned() - owned);

        // After these presses the first box's rewards are cleared and the second box is spent.
        // Once none remain, OpenLootbox is hidden.
        World.Run("wait 3.5", "press OpenLootbox", "wait 1");
        Assert.False(Shown("Reward0"));
        World.Run("press OpenLootbox", "wait 6");
        Assert.Equal(0, P.Lootboxes);
        Reads("LootboxesRemaining", "0 LOOTBOXES REMAINING");
        Assert.False(Shown("OpenLootbox"));
        int ownedAfterSecond = Owned();
        World.Run("press GoToGarage", "wait 2.5");
        Assert.True(Shown("GarageCanvas"));
        Assert.False(Shown("LootboxScene"));

        // The lootbox count and every unlock are saved without any explicit save step in the test.
        World.Launch(folder);
        Assert.Equal(0, P.Lootboxes);
        Assert.Equal(ownedAfterSecond, Owned());
    }

    [Fact]
    public void AReadyRewardedVideoGivesTwoLootboxes()
    {
        string folder = Saved(p => { p.Tutorials[0] = true; p.Lootboxes = 1; });
        ToMissions(folder);
        // Spends the only box so the video offer is the way to get more.
        World.Run("press Garage", "wait 2.5", "press OpenLootbox", "wait 6");
        // With no rewarded ad ready, the button is disabled and pressing it grants nothing.
        CannotPress("WatchVideo");
        World.Run("press WatchVideo");
        Assert.Equal(0, P.Lootboxes);

        // Readying DataManager.rewardedPlacement enables the button. Watching it raises the count
        // from 0 to 2 and brings OpenLootbox back.
        Advertisement.MakeReady(DataManager.rewardedPlacement);
        CanPress("WatchVideo");
        World.Run("press WatchVideo", "wait 0.5");
        Assert.Equal(2, P.Lootboxes);
        Reads("LootboxesRemaining", "2 LOOTBOXES REMAINING");
        Assert.True(Shown("OpenLootbox"));
        World.Launch(folder);
        Assert.Equal(2, P.Lootboxes);
    }

    [Fact]
    public void SettingsTabsToggleVideoOptionsSetVolumesAndSaveOnClose()
    {
        string folder = World.NewSaveFolder();
        ToMainMenu(folder);
        World.Run("press Settings", "wait 1");
        IsUp("SettingsTitle");
        NotUp("Credits");

        World.Run("press VideoTab", "wait 1");
        CannotPress("VideoTab");
        CanPress("AudioTab");
        // A fresh profile starts at Optimal resolution with shadows and ambient occlusion off;
        // each press toggles one option.
        Reads("ResolutionText", "Resolution: Optimal", "ShadowsText", "Shadows: Off", "AmbientOcclusionText", "Ambient Occlusion: Off");
        World.Run("press Resolution", "press Shadows", "press AmbientOcclusion");
        Reads("ResolutionText", "Resolution: Maximum", "ShadowsText", "Shadows: On", "AmbientOcclusionText", "Ambient Occlusion: On");
        // With shadows and ambient occlusion on, the quality level reads 1 and post-processing on
        // the main camera is enabled.
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.True(World.Find<PostProcessingBehaviour>("MainCamera").enabled);

        World.Run("press AudioTab", "wait 1");
        NotUp("Resolution");
        IsUp("MusicGroup");
        // Slider values 0..1 show as whole percentages: 0.25 gives "25%".
        World.Run("slide MusicVolume 0.25", "slide EngineVolume 0.5", "slide EffectsVolume 0.1");
        Reads("MusicVolumeText", "Music Volume: 25%", "EngineVolumeText", "Engine Volume: 50%", "EffectsVolumeText", "Effects Volume: 10%");

        World.Run("press ProfileTab", "wait 1");
        NotUp("MusicGroup");
        IsUp("DeleteProgress");
        // Closing settings saves, so the relaunch reads the new volumes and toggles back. A
        // Maximum resolution is stored as ResolutionOptimized false.
        World.Run("press CloseSettings", "wait 1.2");
        NotUp("SettingsTitle", "DeleteProgress");
        IsUp("Settings");

        World.Launch(folder);
        Assert.Equal(new[] { 0.25f, 0.5f, 0.1f }, new[] { P.MusicVolume, P.EngineVolume, P.EffectsVolume });
        Assert.False(P.ResolutionOptimized);
        Assert.True(P.Shadows);
        Assert.True(World.Find<PostProcessingBehaviour>("MainCamera").enabled);
    }

    [Fact]
    public void DeleteProgressCancelKeepsConfirmWipesSavesToTheCloudAndReloads()
    {
        string folder = Saved(p => { p.Level = 4; p.XP = 10; });
        ToMainMenu(folder);
        World.Run("press Settings", "wait 1", "press ProfileTab", "wait 1", "press DeleteProgress", "wait 1");
        IsUp("DeleteWindow");
        World.Run("press CancelDelete", "wait 1");
        NotUp("DeleteWindow");
        Assert.Equal(4, P.Level);

        // A cloud save only happens when signed in, so sign-in is allowed first.
        PlayGamesPlatform.Instance.AcceptsSignIn = true;
        // Confirming wipes the profile to level 1 and uploads it under DataManager.cloudSaveName.
        // The uploaded JSON is checked for the reset level.
        World.Run("press SignIn", "press DeleteProgress", "wait 1", "press ConfirmDelete", "wait 1");
        IsUp("Fader");
        Assert.Equal(1, P.Level);
        string cloud = Encoding.UTF8.GetString(PlayGamesPlatform.Instance.SavedGames[DataManager.cloudSaveName]);
        Assert.Contains("\"playerLevel\":1,", cloud);

        // Scene 0 again from the splash, with a fresh profile.
        World.Run("wait 1.5");
        NotUp("SettingsTitle");
        World.Run("wait 5", "press StartGameButton", "wait 1.2");
        IsUp("NewGame");
        NotUp("ContinueOrNew");
        World.Launch(folder);
        Assert.Equal(1, P.Level);
    }

    [Fact]
    public void RatePromptAfterALevelOpensTheStore()
    {
        string folder = World.Launch();
        // 120 kills on return from a level is enough to raise the rate prompt in place of the
        // mission panel.
        ReturnFromLevel(p => p.TotalKills = 120);
        IsUp("RatePrompt", "Rate", "Later", "Never");
        NotUp("MissionName");
        // Rate opens one store link, closes the prompt and saves Rated, which stops later prompts
        // (see HarmlessMistakesChangeNothing).
        World.Run("press Rate", "wait 1.5");
        Assert.Equal(new[] { "market://details?id=com.example.app" }, Application.OpenedUrls);
        NotUp("RatePrompt");
        IsUp("MissionName");
        World.Launch(folder);
        Assert.True(P.Rated);
    }

    [Fact]
    public void CrossPromoShowsAtLaunchClosesItselfAndFollowsItsLink()
    {
        // The promo appears by 5 s after a promo: true launch, and ClosePromo hides it.
        string folder = World.Launch(promo: true);
        World.Run("wait 5");
        IsUp("PromoHolder");
        World.Run("press ClosePromo", "wait 1");
        NotUp("PromoHolder");

        World.Launch(folder, promo: true);
        World.Run("wait 5");
        IsUp("PromoHolder");
        // Left alone, it closes by itself within ten more seconds.
        World.Run("wait 10");
        NotUp("PromoHolder");

        World.Launch(folder, promo: true);
        // Following the link opens exactly one URL and closes the promo.
        World.Run("wait 5", "press Promo", "wait 1");
        Assert.Equal(new[] { "https://example.com/games/star-courier" }, Application.OpenedUrls);
        NotUp("PromoHolder");

        // A followed link is not offered again: the next promo in the list is.
        World.Launch(folder, promo: true);
        World.Run("wait 5", "press Promo");
        Assert.Equal(new[] { "https://example.com/games/moon-miner" }, Application.OpenedUrls);
    }

    [Fact]
    public void LeaderboardsAndAchievementsOpenOnlyWhenSignedIn()
    {
        ToMainMenu(World.NewSaveFolder());
        PlayGamesPlatform gpg = PlayGamesPlatform.Instance;
        // Without sign-in accepted, none of these opens anything and the user stays signed out.
        World.Run("press Leaderboards", "press Achievements", "press Settings", "wait 1", "press ProfileTab", "wait 1", "press SignIn");
        Assert.False(gpg.localUser.authenticated);
        Assert.Equal(new[] { 0, 0 }, new[] { gpg.LeaderboardUIShown, gpg.AchievementsUIShown });

        // A sign-in that succeeds, asked for by the leaderboards' button.
        gpg.AcceptsSignIn = true;
        // Leaderboards asks for a sign-in that now succeeds; each UI then opens exactly once.
        World.Run("press CloseSettings", "wait 1.2", "press Leaderboards", "press Achievements");
        Assert.True(gpg.localUser.authenticated);
        Assert.Equal(new[] { 1, 1 }, new[] { gpg.LeaderboardUIShown, gpg.AchievementsUIShown });
    }

    [Fact]
    public void CreditsReplaceTheMainMenuUntilClosed()
    {
        ToMainMenu(World.NewSaveFolder());
        World.Run("press Credits", "wait 1");
        IsUp("CreditsText");
        // Credits take the main menu's place, so Settings is hidden until CloseCredits.
        NotUp("Settings");
        World.Run("press CloseCredits", "wait 1.2");
        NotUp("CreditsText");
        IsUp("Settings");
    }

    [Fact]
    public void QuitAsksTheGameToQuit()
    {
        ToMainMenu(World.NewSaveFolder());
        Assert.False(Application.QuitRequested);
        World.Run("press Quit");
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void HoldingEscapeTwoSecondsGivesTenLootboxesOnceInADebugBuild()
    {
        string folder = World.NewSaveFolder();
        ToMainMenu(folder);
        // Outside a debug build, even a 5 s hold grants nothing.
        World.Run("key Escape down", "wait 5", "key Escape up");
        Assert.Equal(0, P.Lootboxes);
        Debug.isDebugBuild = true;
        // A 1.5 s hold is under the two seconds needed.
        World.Run("key Escape down", "wait 1.5", "key Escape up");
        Assert.Equal(0, P.Lootboxes);
        World.Run("key Escape down", "wait 5", "key Escape up");
        // A 5 s hold spans two 2-second intervals but gives ten once, not twenty. The relaunch
        // shows the boxes were saved.
        Assert.Equal(10, P.Lootboxes);
        World.Launch(folder);
        Assert.Equal(10, P.Lootboxes);
    }

    [Fact]
    public void ReturnFromALevelShowsLootboxesFirstAndAfterAVictoryMovesOn()
    {
        World.Launch();
        // Unopened lootboxes take the player straight to the lootbox screen with its tutorial,
        // skipping the title. Menu music is playing again.
        ReturnFromLevel(p => p.Lootboxes = 2);
        Assert.True(World.Find<AudioSource>("menuMusic").isPlaying);
        NotUp("StartGameButton", "MissionName");
        Reads("LootboxesRemaining", "2 LOOTBOXES REMAINING");
        Assert.True(Shown("Tutorial7"));

        // After a victory with location 0 beaten, the panel first shows the beaten location with
        // both arrows locked and Tutorial9 open.
        ReturnFromLevel(p => { p.Lootboxes = 0; p.Tutorials[7] = true; p.LevelsBeaten[0] = true; }, victory: true);
        Reads("MissionName", "Proxima Alpha");
        CannotPress("Previous", "Next");
        Assert.True(Shown("Tutorial9"));
        // After 1.2 s it moves on to Kepler Dunes and saves LevelIndex 1.
        World.Run("wait 1.2");
        Reads("MissionName", "Kepler Dunes");
        Assert.Equal(1, P.LevelIndex);
        CanPress("Previous", "Start");
    }

    [Fact]
    public void TutorialsShowOnceOneAtATimeAndAreSeenOnClose()
    {
        ToMissions();
        IsUp("TutorialPanel");
        Assert.True(Shown("Tutorial0"));
        // The garage's tutorial waits until the open one closes.
        World.Run("press Garage", "wait 2.5", "press GarageBack", "wait 2.5");
        Assert.True(Shown("Tutorial0"));
        Assert.False(Shown("Tutorial8"));
        World.Run("press GotIt", "wait 1.8");
        Assert.True(P.Tutorials[0]);
        IsUp("TutorialPanel");
        Assert.True(Shown("Tutorial8"));
        World.Run("press GotIt", "wait 1");
        Assert.True(P.Tutorials[8]);
        NotUp("TutorialPanel");

        // Both tutorials are now seen, so the panel opens with no tutorial.
        World.Run("press Back", "wait 1.2", "press NewGame", "wait 2");
        IsUp("MissionName");
        NotUp("TutorialPanel");
    }

    [Fact]
    public void PlanetTurnsUntilALocationIsPickedThenFacesIt()
    {
        World.Launch();
        Transform planet = World.Find<S_Planet>("Planet").transform;
        S_PlanetLocation proxima = World.Find<S_PlanetLocation>("ProximaAlpha"), kepler = World.Find<S_PlanetLocation>("KeplerDunes");
        Quaternion start = planet.rotation;
        World.Run("wait 5", "press StartGameButton", "wait 1");
        // Before a location is picked the planet keeps turning: more than 20 degrees from launch
        // to the main menu.
        Assert.True(Quaternion.Angle(start, planet.rotation) > 20f);

        // Picked: the planet stops and brings the location round to the camera (at -z), its beacon on.
        World.Run("press NewGame", "wait 6");
        // z below -4.9 means the location faces the camera. Only the picked location's beacon
        // emits.
        Assert.True(proxima.transform.position.z < -4.9f);
        Assert.True(proxima.emitter.emission.enabled);
        Assert.False(kepler.emitter.emission.enabled);
        World.Run("press Next", "wait 6");
        Assert.True(kepler.transform.position.z < -4.9f);
        Assert.True(kepler.emitter.emission.enabled);
        Assert.False(proxima.emitter.emission.enabled);

        World.Run("press Back", "wait 1");
        Quaternion left = planet.rotation;
        World.Run("wait 1");
        // After Back the planet turns again, more than 3 degrees in one second.
        Assert.True(Quaternion.Angle(left, planet.rotation) > 3f);
    }

    [Fact]
    public void SavedVolumesReachTheMixerAndMusicFadesIn()
    {
        // Mixer levels in dB: log2(1 + volume) of -80..0.
        string folder = Saved(p => { p.MusicVolume = 0.3f; p.EngineVolume = 0.5f; p.EffectsVolume = 0.2f; });
        World.Launch(folder);
        World.Run("wait 1");
        AudioSource music = World.Find<AudioSource>("menuMusic");
        // Engine 0.5: log2(1.5) = 0.585, and -80 + 80 × 0.585 = -33.2 dB. Effects 0.2: log2(1.2) =
        // 0.263, giving -58.96 dB.
        Assert.Equal(-33.20f, Mixer("Engine"), 1);
        Assert.Equal(-58.96f, Mixer("Effects"), 1);
        // Music does not start in the first second after launch.
        Assert.False(music.isPlaying);

        World.Run("wait 2.6");
        Assert.True(music.isPlaying);
        // By 3.6 s the music plays but is still fading in, somewhere between -70 and -55 dB. A
        // second later it settles at the saved 0.3: log2(1.3) = 0.379, giving -49.72 dB.
        Assert.InRange(Mixer("Music"), -70f, -55f);
        World.Run("wait 1");
        Assert.Equal(-49.72f, Mixer("Music"), 1);

        World.Run("wait 1", "press StartGameButton", "wait 1", "press Settings", "wait 1", "press AudioTab", "wait 1", "slide MusicVolume 0.8");
        // The slider applies at once: 0.8 gives log2(1.8) = 0.848, so -12.16 dB.
        Assert.Equal(-12.16f, Mixer("Music"), 1);
    }

    [Fact]
    public void ProgressSurvivesRestarts()
    {
        string folder = World.Launch();
        string file = Path.Combine(folder, DataManager.playerFileName);
        World.Run("wait 5");
        // The first launch writes the player file within 5 s with no action from the player.
        Assert.True(File.Exists(file));
        P.Level = 3;
        P.XP = 120;
        P.LevelsBeaten[0] = true;
        P.LevelIndex = 1;
        P.Lootboxes = 1;
        P.Tutorials[0] = true;
        P.TimeSpan = TimeSpan.FromMinutes(42);
        DataManager.Save();

        // A start saves again on its way to the title; the next one still has it all.
        ToMainMenu(folder);
        ToMissions(folder, "Continue");
        // LevelIndex 1 with location 0 beaten reopens on Kepler Dunes after two restarts, with the
        // lootbox badge showing 1.
        Reads("MissionName", "Kepler Dunes");
        Assert.StartsWith("Endless dunes", TextOf("MissionDescription"));
        Reads("LootboxCount", "1");
        Assert.Equal(3, P.Level);
        Assert.Equal(120, P.XP);
        Assert.Equal(TimeSpan.FromMinutes(42), P.TimeSpan);
    }

    [Fact]
    public void RateLaterAsksAgainAt100Then300KillsAndNeverStopsIt()
    {
        World.Launch();
        // With ShowRateTries at 0 the prompt shows on this return. Later raises the threshold to
        // 100 kills.
        ReturnFromLevel(p => p.ShowRateTries = 0);
        IsUp("RatePrompt");
        World.Run("press Later", "wait 1.5");
        Assert.Equal(100, P.ShowRateTries);
        NotUp("RatePrompt");
        IsUp("MissionName");

        // The prompt returns when TotalKills reaches the threshold, not before: 99 does not raise
        // it, 100 does. The next Later moves the threshold to 300.
        ReturnFromLevel(p => p.TotalKills = 99);
        NotUp("RatePrompt");
        ReturnFromLevel(p => p.TotalKills = 100);
        IsUp("RatePrompt");
        World.Run("press Later", "wait 1.5");
        Assert.Equal(300, P.ShowRateTries);

        ReturnFromLevel(p => p.TotalKills = 300);
        IsUp("RatePrompt");
        // Never stops the prompt for good; even 100000 kills do not bring it back, and no store
        // link was ever opened.
        World.Run("press Never", "wait 1.5");
        IsUp("MissionName");
        ReturnFromLevel(p => p.TotalKills = 100000);
        NotUp("RatePrompt");
        IsUp("MissionName");
        Assert.Empty(Application.OpenedUrls);
    }

    [Fact]
    public void DuplicateLootboxPartsPay100Plus100PerRarityInBonusXp()
    {
        string folder = Saved(p =>
        {
            p.Tutorials[0] = true;
            p.Lootboxes = 1;
            // Owning every part makes each lootbox reward a duplicate.
            foreach (bool[] u in p.Upgrades) for (int i = 0; i < u.Length; i++) u[i] = true;
        });
        ToMissions(folder);
        World.Run("press Garage", "wait 2.5");
        // A fixed seed makes the four rewards the same on every run.
        UnityEngine.Random.InitState(1);
        World.Run("press OpenLootbox", "wait 2.5");
        int expected = 0;
        for (int i = 0; i < 4; i++)
        {
            Assert.True(Up("Duplicate" + i));
            // Each duplicate pays 100 plus 100 per rarity step: rarity 0 gives 100, rarity 2 gives
            // 300.
            expected += 100 + 100 * Rarity(TextOf("RewardName" + i));
        }
        // More than 400 means at least one reward above the lowest rarity, so the rarity term is
        // exercised.
        Assert.True(expected > 400, "this box should hold rarer parts too");
        Assert.Equal(expected, P.BonusXp);
        World.Launch(folder);
        Assert.Equal(expected, P.BonusXp);
    }

    [Fact]
    public void LootboxBadgeCountsToNineThenShowsNinePlus()
    {
        World.Launch();
        // Set before reaching the panel, so the badge is drawn from it.
        P.Lootboxes = 9;
        World.Run("wait 5", "press StartGameButton", "wait 1.2", "press NewGame", "wait 2");
        Reads("LootboxCount", "9");
        P.Lootboxes = 10;
        // Reopening the panel redraws the badge. Counts above nine show as "9+".
        World.Run("press Back", "wait 1.2", "press NewGame", "wait 2");
        Reads("LootboxCount", "9+");
    }

    [Fact]
    public void HarmlessMistakesChangeNothing()
    {
        // Previous at the first location.
        ToMissions(Saved(p => p.Tutorials[0] = true));
        // Previous at the first location leaves LevelIndex at 0 and the panel unchanged.
        World.Run("press Previous", "wait 0.5");
        Assert.Equal(0, P.LevelIndex);
        Reads("MissionName", "Proxima Alpha");

        // A second tap on the garage's back button while it is leaving: one way out, not two.
        World.Run("press Garage", "wait 2.5", "press GarageBack", "wait 1.5", "press GarageBack", "wait 2.2");
        Assert.False(Shown("GarageCanvas"));
        NotUp("Fader");
        Assert.Equal(1f, World.Find<CanvasGroup>("MissionName").alpha);

        // A rate prompt already answered is not asked again.
        ReturnFromLevel(p => { p.Rated = true; p.ShowRateTries = 0; p.TotalKills = 500; });
        NotUp("RatePrompt");
        IsUp("MissionName");
    }
}
