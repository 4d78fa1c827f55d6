// What the level scenes do, as a player meets it through typed commands, then the rules
// behind it. Each test launches the game, then loads a location's level as the menu does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Drives whole levels through World's scripted commands (press, release, key, wait), and checks
/// the result by reading named UI objects or the live game singletons. Level sets up every test in
/// a fixed order: launch, hand out quests, mark tutorials seen, apply the test's own changes to the
/// player data, seed the random generator and only then load the scene. Place and Turret copy the
/// terrain's own prefabs a given distance ahead of the car. The HUD strings are parsed with fixed
/// formats, so a change to that wording breaks many tests at once. A test that calls Level more
/// than once starts each part from a fresh launch.
/// </summary>
public class LevelTests
{
    /// <summary>
    /// The live player data of the launched game; setup callbacks change it before the scene loads,
    /// and asserts read it afterwards.
    /// </summary>
    static PlayerData P { get { return DataManager.player; } }
    /// <summary>
    /// Reads the static instance on each use, so after a Resurrect or a new Level it gives the new
    /// car, not one held from before.
    /// </summary>
    static S_Car Car { get { return S_Car._instance; } }
    static S_GameHandler Handler { get { return S_GameHandler.instance; } }
    /// <summary>
    /// HUD distances are measured from this x: the tests expect ceil(car x - StartX) metres.
    /// </summary>
    static float StartX { get { return Example.LevelScene.Start.x; } }

    /// <summary>
    /// A panel counts as shown when its alpha is above half, so alpha 0.6 partway through a fade
    /// still counts as up; a missing group counts as hidden.
    /// </summary>
    static bool Up(string name)
    {
        CanvasGroup g = World.Find<CanvasGroup>(name);
        return g != null && g.alpha > 0.5f;
    }

    /// <summary>
    /// Gives null rather than throwing when no label of that name exists, so an assert can treat a
    /// missing label as a result.
    /// </summary>
    static string Text(string name)
    {
        Text t = World.Find<Text>(name);
        return t == null ? null : t.text;
    }

    // Every text of that name on the screen (enemy bars and pop-ups share theirs).
    static string[] Texts(string name)
    {
        // Searches every Text in the scene, because World.Find returns only one object.
        return Object.FindObjectsOfType<Text>().Where(t => t.name == name).Select(t => t.text).ToArray();
    }

    /// <summary>
    /// Takes the number before the first comma and drops the "Score: " prefix: "Score: 500,
    /// Distance: 12m" gives 500. int.Parse throws if the HUD's wording changes.
    /// </summary>
    static int Score { get { return int.Parse(Text("Score").Split(',')[0].Substring("Score: ".Length)); } }

    // The distance the HUD's score text tells, as "15m".
    static string Distance { get { return Text("Score").Split(' ').Last(); } }

    /// <summary>
    /// Takes what follows the first colon and drops the spaces and a trailing percent sign, so "HP
    /// : 65%" gives 65. The meter must show a whole number, or int.Parse throws.
    /// </summary>
    static int Percent(string meter) { return int.Parse(Text(meter).Split(':')[1].Trim().TrimEnd('%')); }

    /// <summary>
    /// Launches, lets the menu give the locations their quests, then loads the location's level
    /// as the mission panel's Start does; tutorials are marked seen unless asked for.
    /// </summary>
    static string Level(int level = 0, Action<PlayerData> setup = null, bool tutorials = false, string folder = null, bool online = false)
    {
        // Launch returns the save folder it used, and the folder is handed back so that a test can
        // relaunch from the same save and see what was written.
        folder = World.Launch(folder, online: online);
        // Quests are handed out before the setup runs, so a setup can overwrite a quest's
        // currentValue, targetValue or completed flag and the change sticks.
        DataManager.instance.UpdateQuests();
        P.LevelIndex = level;
        // A tip that shows slows time to 0.05, as the tutorial test checks, so tips are marked
        // seen to keep them out of the other tests.
        if (!tutorials) for (int i = 0; i < P.Tutorials.Length; i++) P.Tutorials[i] = true;
        if (setup != null) setup(P);
        // Seeding after the setup and just before the load makes the level's random choices repeat
        // from run to run.
        UnityEngine.Random.InitState(11);
        SceneManager.LoadScene(Example.Scenes.LevelNames[level]);
        // A short wait lets the scene finish starting before its name is checked and the test goes
        // on.
        World.Run("wait 0.1");
        Assert.Equal(Example.Scenes.LevelNames[level], SceneManager.GetActiveScene().name);
        return folder;
    }

    // A copy of one of the level's enemies (or its pickup) set up where the terrain would put one.
    static GameObject Place(Func<S_Terrain, GameObject> prefab, float ahead, float height, CollectibleType kind = CollectibleType.BonusMedium)
    {
        // The copy starts inactive, so none of its code runs before Setup places it; later asserts
        // on activeSelf show that Setup makes it active again.
        GameObject go = Object.Instantiate(prefab(S_Terrain.instance));
        go.SetActive(false);
        Vector3 at = new Vector3(Car.transform.position.x + ahead, height, 0f);
        S_Collectible pickup = go.GetComponent<S_Collectible>();
        // A pickup is told its kind. Anything else is placed through its S_EnemyReaper, found on
        // the root or on a child, and turned -90 degrees about y: ahead 12 and height 6 put it at
        // (car x + 12, 6, 0).
        if (pickup != null) pickup.Setup(at, kind);
        else (go.GetComponent<S_EnemyReaper>() ?? go.GetComponentInChildren<S_EnemyReaper>()).Setup(at, Quaternion.Euler(0, -90, 0));
        return go;
    }

    // Farther down the start segment, with room behind for an explosion's push.
    static void Further(float metres)
    {
        // The car is moved directly rather than driven there, and the wait lets the level run a
        // few frames at the new place.
        Car.transform.position += Vector3.right * metres;
        World.Run("wait 0.2");
    }

    /// <summary>
    /// Uses the terrain's groundEnemies[1] set on the ground at height 0, the turret every weapon
    /// test aims at.
    /// </summary>
    static GameObject Turret(float ahead) { return Place(t => t.groundEnemies[1], ahead, 0f); }

    // Where the terrain's segments lie, rearmost first.
    static float[] Segments()
    {
        // The segments are the children of the terrain's first child. Inactive ones are skipped
        // and the x positions are sorted, so a recycled segment shows as the whole list shifting
        // by 100: {-200..200} becomes {-100..300}.
        Transform segments = S_Terrain.instance.transform.GetChild(0);
        return Enumerable.Range(0, segments.childCount).Select(i => segments.GetChild(i))
            .Where(s => s.gameObject.activeSelf).Select(s => s.localPosition.x).OrderBy(x => x).ToArray();
    }

    // The run ends from the pause menu: Quit, then End run.
    static void EndRun() { World.Run("press Pause", "wait 0.5", "press Quit", "wait 1", "press EndRun"); }

    // ---- As a player meets them ----

    [Fact]
    public void RunStartShowsTheQuestsWeaponIconsFillsThePoolsAndMayAskForAnAd()
    {
        Level(0, p =>
        {
            // Slot 5 picks the primary weapon and slot 7 the secondary, as the two icon asserts
            // show. The third quest is already complete, so its panel must stay hidden.
            p.equippedItems[5] = 2;
            p.equippedItems[7] = 3;
            p.Quests[0][0].currentValue = 300;
            p.Quests[0][1].currentValue = 4;
            p.Quests[0][2].completed = true;
            DataManager.instance.triesSinceLastInterstitial = 3;
        });
        World.Run("wait 1.5");
        Assert.True(Up("Quest0") && Up("Quest1") && Up("Meters") && Up("LeftButtons") && Up("RightButtons"));
        Assert.False(Up("Quest2"));
        // The distance quest's saved 300 shows as 0 because it counts only the current run, while
        // the kill quest's saved 4 carries over; the Quests_ rule test covers both.
        Assert.Equal("0 / 500", Text("QuestValue0"));
        Assert.Equal("4 / 10", Text("QuestValue1"));
        Assert.Equal("+150xp", Text("QuestReward1"));
        Assert.Equal("Weapon2", World.Find<Image>("PrimaryIcon").sprite.name);
        Assert.Equal("Weapon3", World.Find<Image>("SecondaryIcon").sprite.name);
        Assert.Equal("MISSILES : 1", Text("Primary"));
        Assert.Equal("MISSILES : 3", Text("Secondary"));
        // The pool of enemy bars holds 20 from the start, the same number that Pools_ fills when
        // it asks for every bar.
        Assert.Equal(20, World.Find<Transform>("HPBars").childCount);
        // The fourth run since the last request always asks for an interstitial.
        Assert.Contains(DataManager.interstitialPlacement, Advertisement.LoadRequests);
        Assert.Equal(0, DataManager.instance.triesSinceLastInterstitial);
    }

    [Fact]
    public void DrivingCountsMetresIntoTheScoreTextAndTheDistanceQuest()
    {
        Level();
        World.Run("press Accelerate", "wait 4", "release Accelerate");
        // The HUD rounds the distance up, so 63.2 m past the start shows as 64m.
        int metres = Mathf.CeilToInt(Car.transform.position.x - StartX);
        Assert.InRange(metres, 50, 100);
        Assert.Equal("Score: 0, Distance: " + metres + "m", Text("Score"));
        Assert.Equal(metres + " / 500", Text("QuestValue0"));
        // The distance quest stores the same whole metres that the HUD shows.
        Assert.Equal(metres, P.Quests[0][0].currentValue);
    }

    [Fact]
    public void JetpackLiftsTheCarDrainsItsMeterAndRechargesAfterACooldown()
    {
        Level();
        // Half a second of Jump must lift the car above 1.5 and leave 40 to 70% of the meter. Two
        // seconds after the release the meter has still not refilled, and two more bring it to
        // 100% with the car back below 1.
        World.Run("press Jump", "wait 0.5");
        Assert.True(Car.transform.position.y > 1.5f);
        Assert.InRange(Percent("Jetpack"), 40, 70);
        World.Run("release Jump", "wait 2");
        Assert.InRange(Percent("Jetpack"), 40, 70);
        World.Run("wait 2");
        Assert.Equal("JETPACK : 100%", Text("Jetpack"));
        Assert.True(Car.transform.position.y < 1f);
    }

    [Fact]
    public void AJetpackJumpWithABackFlipPaysAirTimeAndFlipBonuses()
    {
        // Slot 6 is set to 3 for this jump. Holding W and then Decelerate in the air is what gives
        // the back flip the asserts look for.
        Level(0, p => p.equippedItems[6] = 3);
        World.Run("key W down", "wait 1.9", "key W up", "press Decelerate", "wait 3.6", "release Decelerate");
        List<int> counted = new List<int>();
        // Reads the Bonuses text every frame, for at most 200 frames, and keeps up to 20 readings
        // of the back flip figure while it counts up; the last reading must reach 200.
        for (int i = 0; i < 200 && counted.Count < 20; i++)
        {
            World.Run("wait 0");
            Match flip = Regex.Match(Text("Bonuses"), @"\+(\d+) Back Flip");
            if (flip.Success) counted.Add(int.Parse(flip.Groups[1].Value));
        }
        Assert.Equal(200, counted.Last());
        // Once counting is done, the pop-up holds exactly two lines: the air time figure, then
        // +200 Back Flip.
        Assert.Matches(@"^\+\d+ Air Time\n\+200 Back Flip$", Text("Bonuses"));
        World.Run("wait 2.5");
        Assert.True(Score > 200);
        // After 2.5 s the pop-up has faded almost out and its bonuses are in the score, so the
        // score passes 200.
        Assert.True(World.Find<Text>("Bonuses").color.a < 0.05f);
        // The pop-up counts up to the bonus, never down.
        Assert.Equal(counted.OrderBy(v => v), counted);
    }

    [Fact]
    public void TerrainRecyclesTheRearSegmentAheadAndTheBossWaitsOnTheSecond()
    {
        Level();
        // At the start there are five segments 100 apart, centred on 0.
        Assert.Equal(new float[] { -200, -100, 0, 100, 200 }, Segments());
        S_EnemyReaper[] enemies = Object.FindObjectsOfType<S_EnemyReaper>();
        S_EnemyReaper boss = enemies.Single(e => e.bossName == "Reaper Scout Carrier");
        // The last argument is xUnit's precision: the boss's x must round to 30.0 at one decimal
        // place.
        Assert.Equal(30f, boss.transform.position.x, 1);
        Assert.Contains(enemies, e => e != boss && e.transform.position.x > -100f);
        // Set down 305 m along the road: past 300 m the rearmost segment goes 100 m ahead.
        Car.transform.position = new Vector3(StartX + 305f, 1f, 0f);
        World.Run("wait 0.2");
        // The segment that stood at -200 now stands at 300.
        Assert.Equal(new float[] { -100, 0, 100, 200, 300 }, Segments());
    }

    [Fact]
    public void TheMachineGunLaserAndRocketsShootDownATurretAhead()
    {
        // The start of the Primary meter for weapons 0, 1 and 2 in turn.
        string[] meters = { "ROUNDS : ", "LASER : ", "MISSILES : " };
        for (int weapon = 0; weapon < 3; weapon++)
        {
            // Copies the loop variable for the setup lambda, which Level runs.
            int w = weapon;
            Level(0, p => p.equippedItems[5] = w);
            GameObject turret = Turret(12f);
            // Only the laser shows a percentage with two decimals before it fires.
            if (w == 1) Assert.Equal("LASER : 100.00%", Text("Primary"));
            World.Run("press Weapons", "wait 3", "release Weapons");
            // The message names the weapon when the assert fails.
            Assert.False(turret.activeSelf, Example.Car.Weapons[w]);
            // One turret kill is worth 100.
            Assert.Equal(100, Score);
            Assert.StartsWith(meters[w], Text("Primary"));
            // The laser's sound loop must stop once the button is released.
            if (w == 1) Assert.False(S_AudioManager.instance.laserLoop.isPlaying);
        }
    }

    [Fact]
    public void HomingRocketsRollingBombsTheAutoTurretAndTheScanner()
    {
        // Homing rockets climb, then find a sentinel in the air.
        Level(0, p => p.equippedItems[7] = 3);
        // The terrain's enemies[0] is the air drone that these tests place, here 12 ahead and 6
        // up.
        GameObject drone = Place(t => t.enemies[0], 12f, 6f);
        World.Run("press Bombs", "wait 3", "release Bombs");
        Assert.False(drone.GetComponent<S_EnemyReaper>().GetAlive());
        Assert.Equal(100, Score);
        // Slot 7 set to 3 starts with three missiles, as the run-start test shows, and firing
        // leaves none.
        Assert.Equal("MISSILES : 0", Text("Secondary"));

        // Rolling bombs roll into a turret; the auto turret fires by itself.
        foreach (int weapon in new[] { 4, 5 })
        {
            Level(0, p => p.equippedItems[7] = weapon);
            GameObject turret = Turret(10f);
            if (weapon == 4) World.Run("press Bombs", "wait 3", "release Bombs");
            else
            {
                // Weapon 4 fires from the Bombs button; weapon 5 starts with 30 rounds and needs
                // no button, so this part only waits.
                Assert.Equal("ROUNDS : 30", Text("Secondary"));
                World.Run("wait 3");
            }
            Assert.False(turret.activeSelf, Example.Car.Weapons[weapon]);
            Assert.Equal(100, Score);
        }

        // The scanner only turns its dish.
        Level(0, p => p.equippedItems[7] = 6);
        Transform dish = World.Find<Transform>("Dish");
        Quaternion before = dish.rotation;
        GameObject spared = Turret(10f);
        World.Run("press Bombs", "wait 1", "release Bombs");
        Assert.Equal("SCANNER", Text("Secondary"));
        // The scanner moves its dish but leaves the turret in front of it standing.
        Assert.NotEqual(before, dish.rotation);
        Assert.True(spared.activeSelf);
    }

    [Fact]
    public void EnemiesAlertShootAndDieForScoreKillsAMultikillAndTheKillQuest()
    {
        Level();
        // Moves on first, so the turret 20 ahead has five seconds to notice the car and fire, and
        // HP drops below 100%.
        Further(60f);
        GameObject turret = Turret(20f);
        World.Run("wait 5");
        Assert.True(Percent("Hitpoints") < 100);
        GameObject drone = Place(t => t.enemies[0], 14f, 7f);
        World.Run("press Weapons", "wait 2", "release Weapons");
        Assert.False(turret.activeSelf);
        Assert.False(drone.activeSelf);
        Assert.Contains("+300 Double Kill", Text("Bonuses"));
        Assert.Equal("2 / 10", Text("QuestValue1"));
        Assert.Equal(2, P.TotalKills);
        World.Run("wait 2.5");
        // Both kills fall inside the chain window, so the score is 100 + 100 + 300 = 500 once the
        // bonus is paid.
        Assert.Equal(500, Score);

        // A drone with no bomb delay drops its bomb at once, retreats and leaves.
        Level();
        // The delay is changed on the terrain's prefab before Place copies it, so the copy carries
        // it.
        S_Terrain.instance.enemies[0].GetComponent<S_EnemyReaperDrone>().bombDelay = 0f;
        drone = Place(t => t.enemies[0], 14f, 7f);
        World.Run("wait 7");
        Assert.False(drone.activeSelf);
        // The drone leaves unharmed, so nothing is scored.
        Assert.Equal(0, Score);

        // A bomber retreats for the whole of retreatingDuration after each bombing run, also
        // with no bomb delay.
        Level();
        // As with the drone, the delay goes on the prefab before the copy is made.
        S_Terrain.instance.enemies[1].GetComponent<S_EnemyReaperBomber>().bombDelay = 0f;
        S_EnemyReaper bomber = Place(t => t.enemies[1], 15f, 8f).GetComponent<S_EnemyReaper>();
        // Samples every 0.1 s for 17 s, writing R while the bomber retreats and - otherwise.
        string states = "";
        for (int i = 0; i < 170; i++)
        {
            World.Run("wait 0.1");
            states += bomber.state == EnemyState.Retreating ? "R" : "-";
        }
        MatchCollection retreats = Regex.Matches(states, "R+");
        Assert.Equal(2, retreats.Count);
        // Exactly two retreats, each 39 to 41 samples long: about 4 s, with one sample of slack
        // either way.
        Assert.All(retreats, run => Assert.InRange(run.Length, 39, 41));

        // A shot mine barrier goes whole and scores its mine once.
        Level();
        GameObject barrier = Place(t => t.barriers[0], 15f, 0f);
        World.Run("press Weapons", "wait 1.5", "release Weapons", "wait 2.5");
        Assert.False(barrier.activeSelf);
        // Its two mines go up together: 50 each and a double kill.
        Assert.Equal(400, Score);
        // Driving on through where the barrier stood must add no score and no kills.
        World.Run("press Accelerate", "wait 3");
        Assert.Equal(400, Score);
        Assert.Equal(2, P.TotalKills);
    }

    [Fact]
    public void APickupHealsScoresAndCountsTowardItsQuest()
    {
        Level();
        // A hit of 35 from full leaves 65%, and one frame lets the HUD show it.
        Car.Damage(35);
        World.Run("wait 0");
        Assert.Equal("HP : 65%", Text("Hitpoints"));
        GameObject pickup = Place(t => t.collectiblePrefab, 10f, 1.5f);
        World.Run("press Accelerate", "wait 1.5", "release Accelerate");
        Assert.False(pickup.activeSelf);
        // A BonusMedium is worth 500 and heals 10, taking 65% to 75%.
        Assert.Equal(500, Score);
        Assert.Contains("+500", Texts("Popup"));
        Assert.Equal(75, Percent("Hitpoints"));
        Assert.Equal("1 / 5", Text("QuestValue2"));
        Assert.Equal(1, P.TotalPowerCharges);

        // The small one, the one the terrain spawns most: 250 points and 5 healing.
        GameObject small = Place(t => t.collectiblePrefab, 10f, 1.5f, CollectibleType.BonusSmall);
        World.Run("press Accelerate", "wait 1.5", "release Accelerate", "wait 2.5");
        Assert.False(small.activeSelf);
        Assert.Equal(750, Score);
        // 500 + 250 = 750 points, and 75 + 5 = 80%.
        Assert.Equal(80, Percent("Hitpoints"));
        Assert.Equal("2 / 5", Text("QuestValue2"));
    }

    [Fact]
    public void FinishingTheLastQuestBeatsTheLevelAndSavesIt()
    {
        string folder = Level(0, p =>
        {
            // A target of 40, with the other two quests already done, leaves one quest that four
            // seconds of driving finishes.
            p.Quests[0][0].targetValue = 40;
            p.Quests[0][1].completed = true;
            p.Quests[0][2].completed = true;
        });
        World.Run("press Accelerate", "wait 4", "release Accelerate");
        // Progress stops at the target: 40 / 40 even though the car went farther.
        Assert.Equal("40 / 40", Text("QuestValue0"));
        Assert.Equal("Mission accomplished! The next location is open.", Text("LevelBeaten"));
        Assert.True(DataManager.instance.returnedFromVictory);
        // Relaunching from the same folder reloads the save, which shows the win and the quest
        // were written to it.
        World.Launch(folder);
        Assert.True(P.LevelsBeaten[0]);
        Assert.True(P.Quests[0][0].completed);
    }

    [Fact]
    public void PauseStopsTheRunAndShowsItsProgressUntilResumed()
    {
        Level();
        World.Run("press Accelerate", "wait 2.5", "release Accelerate", "press Pause", "wait 1");
        Assert.True(Up("PauseMenu"));
        Assert.False(Up("LeftButtons"));
        Assert.Equal("0", Text("PauseScore"));
        Assert.Equal(Distance, Text("PauseDistance"));
        // The run time is shown in whole seconds, so about two and a half seconds of play shows as
        // 00:02.
        Assert.Equal("00:02", Text("PauseTime"));
        float x = Car.transform.position.x;
        World.Run("wait 1");
        // While paused the car does not move at all, so the positions compare exactly.
        Assert.Equal(x, Car.transform.position.x);
        World.Run("press Resume", "wait 1");
        Assert.False(Up("PauseMenu"));
        Assert.True(Up("LeftButtons"));
        Assert.True(Car.transform.position.x > x);
        // Escape opens the pause menu just as the button does.
        World.Run("key Escape down", "key Escape up", "wait 1");
        Assert.True(Up("PauseMenu"));

        // Pause pressed while the HUD fades after a death leaves the run over.
        World.Run("press Resume", "wait 1");
        Car.Damage(Mathf.Infinity);
        // A pause pressed 0.1 s after the killing hit must not bring up the pause menu: the run
        // stays lost and the death menu shows.
        World.Run("wait 0.1", "press Pause", "wait 3");
        Assert.Equal(GameFlow.Lost, Handler.state);
        Assert.True(Up("DeathMenu"));
        Assert.False(Up("LeftButtons"));
        Assert.False(Up("PauseMenu"));
    }

    [Fact]
    public void RestartAsksThenReloadsTheLevelFromTheStart()
    {
        Level();
        World.Run("press Accelerate", "wait 2", "release Accelerate", "press Pause", "wait 0.5");
        string metres = Distance;
        Assert.Equal(metres, Text("PauseDistance"));
        World.Run("press Restart", "wait 1");
        Assert.True(Up("RestartMenu"));
        Assert.Equal("0", Text("RestartScore"));
        string restartShows = Text("RestartDistance");
        World.Run("press BackFromRestart", "wait 1");
        Assert.True(Up("PauseMenu"));
        Assert.False(Up("RestartMenu"));
        // Confirming reloads Level1 at time scale 1, with score and distance reset and the car
        // back at the start.
        World.Run("press Restart", "wait 1", "press ConfirmRestart", "wait 2.5");
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Score: 0, Distance: 0m", Text("Score"));
        Assert.Equal(StartX, Car.transform.position.x, 1);
        World.Run("wait 1.5");
        Assert.True(Up("LeftButtons"));
        // The abandoned run's metres are not added to the player's total.
        Assert.Equal(0, P.TotalDistanceTraveled);
        Assert.EndsWith("m", restartShows);
    }

    [Fact]
    public void QuitGoesBackToPauseEndsTheRunOrLeavesForTheMenu()
    {
        Level();
        World.Run("press Accelerate", "wait 2", "release Accelerate", "press Pause", "wait 0.5", "press Quit", "wait 1");
        string metres = Distance;
        Assert.True(Up("QuitMenu"));
        Assert.Equal("0", Text("QuitScore"));
        string quitShows = Text("QuitDistance");
        World.Run("press BackFromQuit", "wait 1");
        Assert.True(Up("PauseMenu"));
        Assert.False(Up("QuitMenu"));
        World.Run("press Quit", "wait 1", "press EndRun", "wait 3");
        // End run kills the car, and the death menu follows.
        Assert.True(Car.GetDead());
        Assert.True(Up("DeathMenu"));
        // Signed out and no ad ready: nothing reported, nothing shown.
        Assert.Empty(PlayGamesPlatform.Instance.ReportedScores);
        Assert.Empty(Advertisement.ShownPlacements);
        Assert.Equal(metres, Text("DeathDistance"));
        // The ended run's distance is added to the total, unlike a restart or a quit to the menu.
        Assert.Equal(metres, P.TotalDistanceTraveled + "m");

        Level();
        World.Run("press Accelerate", "wait 1", "release Accelerate", "press Pause", "wait 0.5", "press Quit", "wait 1", "press QuitToMenu", "wait 2.5");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        // Leaving for the menu adds nothing to the total distance.
        Assert.Equal(0, P.TotalDistanceTraveled);
        Assert.EndsWith("m", quitShows);
    }

    [Fact]
    public void DeathCountsXpLevelsUpKeepsBestsReportsSavesAndShowsAReadyAd()
    {
        // Signed in, with ads that arrive when asked for.
        string folder = Level(0, p =>
        {
            p.XP = 980;
            p.BonusXp = 40;
            DataManager.instance.triesSinceLastInterstitial = 3;
        }, online: true);
        // A medium pickup 6 ahead, collected while driving, gives the run its 500 points.
        Place(t => t.collectiblePrefab, 6f, 1.5f);
        World.Run("press Accelerate", "wait 2", "release Accelerate");
        EndRun();
        World.Run("wait 3");
        Assert.True(Car.GetDead());
        Assert.True(Up("DeathMenu"));
        // The count ended within its start clip, so no count loop was left playing.
        Assert.False(S_AudioManager.instance.countPointsLevelLoop.isPlaying);
        int metres = P.Distances[0];
        Assert.InRange(metres, 10, 40);
        Assert.Equal("500", Text("DeathScore"));
        Assert.Equal(metres + "m", Text("DeathDistance"));
        Assert.Equal("0", Text("DeathKills"));
        Assert.Equal("500", Text("BestScore"));
        Assert.Equal(metres + "m", Text("BestDistance"));
        // 980 + metres + 500 / 10 + the 40 bonus XP from duplicate parts passes 1000: level 2 and
        // a lootbox; the bonus XP is paid out.
        Assert.Equal("2", Text("PlayerLevel"));
        // The next level needs 2000 XP.
        Assert.Equal(P.XP + " / 2000", Text("PlayerXP"));
        // With 25 m the XP is 980 + 25 + 50 + 40 - 1000 = 95; the lower bound allows one metre
        // less, in case the XP count rounds the metres down.
        Assert.InRange(P.XP, 980 + metres - 1 + 50 + 40 - 1000, 980 + metres + 50 + 40 - 1000);
        Assert.Equal(0, P.BonusXp);
        Assert.Equal("1", Text("PlayerLootboxes"));
        // Signed in, the run reports its distance and its score to the two leaderboards.
        Assert.Contains(new KeyValuePair<string, long>(GPGSIds.leaderboard_max_distance_traveled, metres), PlayGamesPlatform.Instance.ReportedScores);
        Assert.Contains(new KeyValuePair<string, long>(GPGSIds.leaderboard_lv_1, 500), PlayGamesPlatform.Instance.ReportedScores);
        Assert.Contains(DataManager.interstitialPlacement, Advertisement.ShownPlacements);

        // A relaunch from the saved folder must find the new level, the lootbox, the bests and the
        // total distance.
        World.Launch(folder);
        Assert.Equal(2, P.Level);
        Assert.Equal(1, P.Lootboxes);
        Assert.Equal(500, P.Scores[0]);
        Assert.Equal(metres, P.Distances[0]);
        Assert.Equal(metres, P.TotalDistanceTraveled);

        // A longer count loops its sound after the start clip, then plays the end.
        Level(0, p => p.BonusXp = 3000);
        EndRun();
        // 3000 bonus XP makes the count long enough that its loop is still playing 3.5 s after the
        // run ends; 1.7 s later the end clip has taken over.
        World.Run("wait 3.5");
        Assert.True(S_AudioManager.instance.countPointsLevelLoop.isPlaying);
        World.Run("wait 1.7");
        Assert.False(S_AudioManager.instance.countPointsLevelLoop.isPlaying);
        Assert.True(S_AudioManager.instance.countPointsLevelEnd.isPlaying);
    }

    [Fact]
    public void ResurrectPutsANewCarOnTheRoadThatTheHudDrives()
    {
        Level();
        World.Run("press Accelerate", "wait 1", "release Accelerate");
        EndRun();
        World.Run("wait 2.5");
        // Keeps the dead car so the NotSame assert can show that Car now points to a new one.
        S_Car dead = Car;
        Assert.True(dead.GetDead());
        World.Run("press Resurrect", "wait 1");
        Assert.False(Up("DeathMenu"));
        Assert.True(Up("LeftButtons"));
        Assert.NotSame(dead, Car);
        float x = Car.transform.position.x;
        World.Run("press Accelerate", "wait 3", "release Accelerate");
        Assert.False(Car.GetDead());
        Assert.True(Car.transform.position.x > x + 20);
        // The score text measures from the level's start, not from where the car came back.
        Assert.Equal("Score: 0, Distance: " + Mathf.CeilToInt(Car.transform.position.x - StartX) + "m", Text("Score"));
        // The terrain moves on ahead of the new car.
        Car.transform.position = new Vector3(StartX + 305f, 1f, 0f);
        World.Run("wait 0.2");
        Assert.Equal(new float[] { -100, 0, 100, 200, 300 }, Segments());
    }

    [Fact]
    public void TutorialTriggersShowTipsAndTheEndRampBrakesTheCar()
    {
        // Passing true leaves the tips unseen, so the first tip shows at once and slows time to
        // 0.05.
        Level(0, null, true);
        Assert.NotNull(World.Find<Text>("Tutorial1"));
        Assert.Equal(0.05f, Time.timeScale, 3);
        World.Run("wait 1");
        Assert.True(Up("TutorialPanel"));
        World.Run("press Accelerate", "wait 4");
        // After four seconds of driving Tutorials[1] is set and the Tutorial2 tip is up, again at
        // 0.05.
        Assert.True(P.Tutorials[1]);
        Assert.NotNull(World.Find<Text>("Tutorial2"));
        Assert.Equal(0.05f, Time.timeScale, 3);
        // GotIt closes the tip, sets Tutorials[2] and brings the time scale back to 1.
        World.Run("press GotIt", "wait 1");
        Assert.True(P.Tutorials[2]);
        Assert.Equal(1f, Time.timeScale);

        // Each tip is asked for once by each of the car's colliders. Driving on in slow motion
        // into the next tip's trigger, that tip follows the open one.
        Level(0, null, true);
        World.Run("press Accelerate", "wait 45");
        Assert.NotNull(World.Find<Text>("Tutorial2"));
        World.Run("press GotIt", "wait 1.2");
        Assert.NotNull(World.Find<Text>("Tutorial3"));

        // Set down 60 m before the end ramp: driving on, the ramp's brake holds the car.
        Level();
        Transform ramp = Handler.endPoint;
        Car.transform.position = new Vector3(ramp.position.x - 60f, 1f, 0f);
        World.Run("wait 1", "press Accelerate", "wait 5");
        Assert.True(Car.transform.position.x > ramp.position.x - 2f);
        // Under 2 km/h with Accelerate still held shows that the ramp is holding the car.
        Assert.True(Car.HorizontalSpeed < 2f);
    }

    [Fact]
    public void PropsTheRadarTheShieldAndThePowerCell()
    {
        // Prop 1 in slot 8 is the radar, whose line ends exactly on the turret; the car reaches 18
        // km/h in four seconds.
        Level(0, p => p.equippedItems[8] = 1);
        GameObject turret = Turret(25f);
        World.Run("press Accelerate", "wait 4");
        LineRenderer line = Car.GetComponentsInChildren<LineRenderer>().Single();
        Assert.Equal(turret.transform.position, line.GetPosition(1));
        Assert.Equal("Speed 18km/h", Text("Speed"));

        // Two turrets fire together: the shield takes one rocket, the other hits.
        Level(0, p => p.equippedItems[8] = 2);
        Turret(15f);
        Turret(17f);
        World.Run("wait 3");
        // Of the two rockets, one is absorbed and the other costs 1%.
        Assert.Equal("HP : 99%", Text("Hitpoints"));
        Assert.False(Car.shieldSystem.isPlaying);

        Level(0, p => p.equippedItems[8] = 0);
        World.Run("press Accelerate", "wait 4");
        // With prop 0, the power cell, the same four seconds reach 20 km/h.
        Assert.Equal("Speed 20km/h", Text("Speed"));
    }

    [Fact]
    public void HudMetersSpeedEnemyBarsPopupsAndTheBossBar()
    {
        // A debug build shows the frame rate.
        Level(0, p => Debug.isDebugBuild = true);
        // Setting Debug.isDebugBuild in the setup makes the FPS label appear, which is read at the
        // end of this part. A hit of 25 reads 75% after one frame.
        Car.Damage(25);
        World.Run("wait 0");
        Assert.Equal("HP : 75%", Text("Hitpoints"));
        GameObject turret = Turret(10f);
        World.Run("wait 0.2");
        // Picks, from all the pooled bars, the one whose target is this turret.
        S_EnemyHPDisplay bar = Object.FindObjectsOfType<S_EnemyHPDisplay>().Single(d => d.target != null && d.target.gameObject == turret);
        World.Run("press Weapons", "wait 0.5");
        Assert.InRange(Percent("Primary"), 20, 29);
        // Partway through the firing the bar has shrunk, but not to nothing.
        Assert.InRange(bar.bar.transform.localScale.x, 0.01f, 0.99f);
        World.Run("wait 0.8", "release Weapons");
        Assert.False(turret.activeSelf);
        Assert.Contains("+100", Texts("Popup"));

        Place(t => t.bossPrefab, 20f, 8f);
        World.Run("wait 1");
        Assert.True(Up("BossBar"));
        Assert.Equal("Reaper Scout Carrier", Text("BossName"));
        World.Run("press Weapons", "wait 0.4", "release Weapons");
        Assert.InRange(World.Find<Transform>("BossHP").localScale.x, 0.01f, 0.99f);

        World.Run("press Accelerate", "wait 2");
        Assert.Equal("Speed " + Mathf.RoundToInt(Car.HorizontalSpeed) + "km/h", Text("Speed"));
        Assert.InRange(Car.HorizontalSpeed, 5f, 25f);
        // The FPS label must read 58 to 60.
        Assert.InRange(int.Parse(Text("FPS").Substring("FPS: ".Length)), 58, 60);

        // Each boss in turn brings the bar up, and its death takes it away.
        Level();
        // Two bosses in turn, each killed at once with infinite damage.
        for (int i = 0; i < 2; i++)
        {
            S_EnemyReaper boss = Place(t => t.bossPrefab, 20f, 8f).GetComponent<S_EnemyReaper>();
            World.Run("wait 1.5");
            Assert.True(Up("BossBar"));
            boss.Damage(Mathf.Infinity);
            World.Run("wait 1.5");
            Assert.False(Up("BossBar"));
        }
    }

    [Fact]
    public void SceneryFollowsTheCarRocksPayCinematicKeysAndTheMultiTargetButton()
    {
        // Index 2 in LevelNames is the level these rocks come from.
        Level(2);
        // A turret shot down beside the rocks ahead breaks them for a bonus.
        S_Rocks rocks = Object.FindObjectsOfType<S_Rocks>().Where(r => r.transform.position.x > StartX).OrderBy(r => r.transform.position.x).First();
        // The turret is placed at the rocks' x, so its death breaks them.
        GameObject turret = Turret(rocks.transform.position.x - Car.transform.position.x);
        World.Run("press Weapons", "wait 2", "release Weapons");
        Assert.False(turret.activeSelf);
        Assert.False(rocks.staticMesh.activeSelf);
        Assert.True(rocks.destructibleMesh.activeSelf);
        // 100 for the turret and 10 for the rocks.
        Assert.Equal(110, Score);

        Camera cam = World.Find<Camera>("MainCamera");
        Color sky = World.Find<SpriteRenderer>("Sky").color;
        Vector3 flag = World.Find<S_Flag>("CampFlag").verts[3];
        Quaternion antenna = World.Find<Transform>("AntennaMesh").rotation;
        World.Run("press Accelerate", "wait 3");
        Assert.InRange(cam.transform.position.x, Car.transform.position.x - 10f, Car.transform.position.x + 6f);
        Assert.True(cam.fieldOfView > 20f);
        Assert.NotEqual(sky, World.Find<SpriteRenderer>("Sky").color);
        // The sky is tinted to the fog colour as the car drives.
        Assert.Equal(RenderSettings.fogColor, World.Find<SpriteRenderer>("Sky").color);
        // The background moves behind the car, ending up between the start and the camera.
        Assert.InRange(World.Find<Transform>("Background").position.x, StartX, cam.transform.position.x);
        Assert.NotEqual(flag, World.Find<S_Flag>("CampFlag").verts[3]);
        Assert.Equal(4, Object.FindObjectsOfType<S_TireTrack>().Length);

        // Number keys set the time scale, 5 to 0.5 and 0 to 1; after Backspace no camera named
        // MainCamera is found.
        World.Run("key Alpha5 down", "key Alpha5 up");
        Assert.Equal(0.5f, Time.timeScale);
        World.Run("key Alpha0 down", "key Alpha0 up");
        Assert.Equal(1f, Time.timeScale);
        World.Run("key Backspace down", "key Backspace up");
        Assert.Null(World.Find<Camera>("MainCamera"));

        // The antenna's flag trails its spring as the car drives; a multi-target button tints
        // all its graphics when pressed.
        Assert.NotEqual(antenna, World.Find<Transform>("AntennaMesh").rotation);
        S_ButtonMultipleTarget button = Object.FindObjectOfType<S_ButtonMultipleTarget>();
        Assert.True(button != null, "no multi-target button in the level");
        World.Run("press " + button.name);
        // The pressed tint is found on each graphic's CanvasRenderer, not in its own color.
        Assert.All(button.targetGraphics, g => Assert.Equal(button.colors.pressedColor, g.canvasRenderer.GetColor()));
    }

    // ---- The rules ----

    [Fact]
    public void Multikills_ChainWithinThreeSecondsFor300Then600Then1000()
    {
        Level();
        Handler.EnemyDead(100, EnemyType.Turret);
        World.Run("wait 3.2");
        Handler.EnemyDead(100, EnemyType.Turret);
        World.Run("wait 0.5");
        // Kills 3.2 s apart fall outside the window and give no bonus.
        Assert.Equal("", Text("Bonuses"));
        // The next four kills come a second apart, and together with the one before they form a
        // chain of five.
        for (int i = 0; i < 4; i++)
        {
            World.Run("wait 1");
            Handler.EnemyDead(100, EnemyType.Turret);
        }
        World.Run("wait 0.3");
        Assert.Equal("+300 Double Kill\n+600 Tripple Kill\n+1000 Multi Kill", Text("Bonuses"));
        World.Run("wait 2.5");
        // A chain of five pays only Double, Tripple and Multi: 6 * 100 + 1900 = 2500, with nothing
        // for the fifth kill.
        Assert.Equal(6 * 100 + 300 + 600 + 1000, Score);
        Assert.Equal("6 / 10", Text("QuestValue1"));
    }

    [Fact]
    public void Explosions_HitWithinTheirRadiusAndPushLessFartherOut()
    {
        Level();
        Vector3 origin = new Vector3(Car.transform.position.x + 40f, 12f, 0f);
        S_EnemyReaper[] drones = new[] { 2f, 4f, 7f }.Select(d =>
        {
            GameObject go = Place(t => t.enemies[0], 40f + d, 12f);
            return go.GetComponent<S_EnemyReaper>();
        }).ToArray();
        // Medium: radius 6 around a point 1.57 above the origin; the push is (6 - d) * 200 a mass.
        Handler.Explosion(origin, Vector3.up, 0.5f, ExplosionType.Medium, true);
        World.Run("wait 0.05");
        // Drones 2, 4 and 7 along: the first two are inside the radius and lose half their hit
        // points, while the third is untouched.
        Assert.Equal(new[] { 0.5f, 0.5f, 1f }, drones.Select(d => d.GetHPRatio()));
        float near = drones[0].GetComponent<Rigidbody>().velocity.x, mid = drones[1].GetComponent<Rigidbody>().velocity.x;
        Assert.True(mid > 0f);
        // The nearer drone is pushed twice as fast as the middle one, to two decimal places.
        Assert.Equal(2f, near / mid, 2);
        Assert.Equal(Vector3.zero, drones[2].GetComponent<Rigidbody>().velocity);

        // An enemy blast near the car damages it; a friendly one does not.
        Handler.Explosion(Car.transform.position, Vector3.up, 10f, ExplosionType.Small, true);
        // The last argument true leaves the car at full; false costs it 10, which shows after one
        // frame.
        Assert.Equal("HP : 100%", Text("Hitpoints"));
        Handler.Explosion(Car.transform.position, Vector3.up, 10f, ExplosionType.Small, false);
        World.Run("wait 0");
        Assert.Equal("HP : 90%", Text("Hitpoints"));
    }

    [Fact]
    public void Quests_AccumulativeAddToSavedProgressPerRunTakeTheRunsValueBothCapped()
    {
        Level(0, p => { p.Quests[0][0].currentValue = 300; p.Quests[0][1].currentValue = 8; });
        Handler.UpdateQuest(QuestType.Kills, 1, 1);
        // Kills adds to the saved 8, giving 9.
        Assert.Equal("9 / 10", Text("QuestValue1"));
        Handler.UpdateQuest(QuestType.Distance, 120, 20);
        // Distance replaces the saved 300 with the run's 120 rather than adding to it.
        Assert.Equal("120 / 500", Text("QuestValue0"));
        Assert.Equal(120, P.Quests[0][0].currentValue);
        Handler.UpdateQuest(QuestType.Kills, 2, 5);
        // The second kill update would pass 10, and progress stops at the target.
        Assert.Equal(10, P.Quests[0][1].currentValue);
        Assert.True(P.Quests[0][1].completed);
        Assert.Equal("10 / 10", Text("QuestValue1"));
        Handler.UpdateQuest(QuestType.Distance, 900, 1);
        // 900 is cut to the 500 target, and the quest completes.
        Assert.Equal(500, P.Quests[0][0].currentValue);
        Assert.True(P.Quests[0][0].completed);
        // A completed quest takes no more progress.
        Handler.UpdateQuest(QuestType.Kills, 1, 1);
        Assert.Equal(10, P.Quests[0][1].currentValue);
    }

    [Fact]
    public void RequiredQuests_EveryShownQuestBeatsTheLevelButABeatenLevelNeedsNone()
    {
        Level();
        Handler.UpdateQuest(QuestType.Distance, 500, 500);
        Handler.UpdateQuest(QuestType.Kills, 10, 10);
        // Two of the three shown quests are not enough to beat the level.
        Assert.False(P.LevelsBeaten[0]);
        Assert.Null(World.Find<Text>("LevelBeaten"));
        Handler.UpdateQuest(QuestType.Collectibles, 5, 5);
        Assert.True(P.LevelsBeaten[0]);
        Assert.NotNull(World.Find<Text>("LevelBeaten"));
        Assert.True(DataManager.instance.returnedFromVictory);

        // A level already beaten shows no message and sets no victory flag, even when all its
        // quests complete.
        Level(0, p => p.LevelsBeaten[0] = true);
        Handler.UpdateQuest(QuestType.Distance, 500, 500);
        Handler.UpdateQuest(QuestType.Kills, 10, 10);
        Handler.UpdateQuest(QuestType.Collectibles, 5, 5);
        Assert.True(P.Quests[0].All(q => q.completed));
        Assert.Null(World.Find<Text>("LevelBeaten"));
        Assert.False(DataManager.instance.returnedFromVictory);
    }

    [Fact]
    public void Shield_AbsorbsOneWholeHitThenIsDownForTenSeconds()
    {
        Level(0, p => p.equippedItems[8] = 2);
        // A hit of 1000 on a fresh shield is taken whole and drops the shield.
        Car.Damage(1000);
        Assert.False(Car.GetDead());
        Assert.False(Car.shieldSystem.isPlaying);
        Car.Damage(30);
        World.Run("wait 9.5");
        // 9.5 s after the shield went down it is still down and a hit of 30 went through; by 10.2
        // s it is back.
        Assert.Equal("HP : 70%", Text("Hitpoints"));
        Assert.False(Car.shieldSystem.isPlaying);
        World.Run("wait 0.7");
        Assert.True(Car.shieldSystem.isPlaying);
        Car.Damage(1000);
        Assert.False(Car.GetDead());
        // At 70 HP with the shield spent, 70 damage kills.
        Car.Damage(70);
        Assert.True(Car.GetDead());
    }

    [Fact]
    public void Pools_RocketsAndBarsRunOutQuietlyWhenAllAreBusy()
    {
        Level();
        Vector3 high = Car.transform.position + Vector3.up * 80f;
        // 25 rockets, launched 80 up and a metre apart, are all distinct and none is null, so the
        // pool holds 25; the 26th request gets null.
        S_Rocket[] rockets = Enumerable.Range(0, 25).Select(i => Handler.LaunchMissile(high + Vector3.right * i, Vector3.zero, false, true, BombType.Red, ExplosionType.Tiny)).ToArray();
        Assert.DoesNotContain(null, rockets);
        Assert.Equal(25, rockets.Distinct().Count());
        Assert.Null(Handler.LaunchMissile(high, Vector3.zero, false, true, BombType.Red, ExplosionType.Tiny));

        S_EnemyReaper turret = Turret(20f).GetComponent<S_EnemyReaper>();
        for (int i = 0; i < 20; i++) Handler.ShowBar(turret);
        // Twenty ShowBar calls fill the bar pool.
        Assert.Equal(20, Object.FindObjectsOfType<S_EnemyHPDisplay>().Length);
        Handler.ShowBonusText("+777", high);
        World.Run("wait 0");
        // The +777 pop-up asked for after that never appears, and nothing throws.
        Assert.DoesNotContain("+777", Texts("Popup"));
    }

    [Fact]
    public void AirTime_PaysTenTimesItsSquareOnlyPastTwoSeconds()
    {
        Level();
        foreach (float height in new[] { 10f, 40f })
        {
            Car.transform.position = new Vector3(Car.transform.position.x, height, 0f);
            float longest = 0f;
            // Reads AirTime every frame, for at most 300 frames, until it has risen and fallen
            // back to 0 on landing.
            for (int i = 0; i < 300 && (longest == 0f || Car.AirTime > 0f); i++)
            {
                World.Run("wait 0");
                longest = Mathf.Max(longest, Car.AirTime);
            }
            World.Run("wait 2.5");
            // 2.5 s in the air pays round(2.5 * 2.5 * 10) = 63, while 1.8 s pays 0.
            int expected = longest > 2f ? Mathf.RoundToInt(longest * longest * 10) : 0;
            // The drop from 10 stays under two seconds and the drop from 40 goes over, so only the
            // second pays.
            Assert.Equal(height > 20f, expected > 0);
            // The whole score is compared, which works because the first drop added 0.
            Assert.Equal(expected, Score);
        }
    }

    [Fact]
    public void Flips_EachTurnPastHalfCountsOnceOnLanding()
    {
        Level();
        // Nose up 700 degrees: two back flips; then nose down 530: one front flip.
        foreach (float turn in new[] { 700f, -530f })
        {
            // Each turn starts 40 up, high enough to finish in the air.
            Car.transform.position = new Vector3(Car.transform.position.x, 40f, 0f);
            Rigidbody rb = Car.GetComponent<Rigidbody>();
            // Turns 10 degrees a frame about world z, on top of a 90 degree yaw, and zeroes the
            // spin so that only the angle set here counts.
            for (float a = 0f; Mathf.Abs(a) < Mathf.Abs(turn); a += Mathf.Sign(turn) * 10f)
            {
                Car.transform.rotation = Quaternion.AngleAxis(a + Mathf.Sign(turn) * 10f, Vector3.forward) * Quaternion.Euler(0f, 90f, 0f);
                rb.angularVelocity = Vector3.zero;
                World.Run("wait 0");
            }
            World.Run("wait 3");
            // 700 is one whole turn plus 340, past half a turn, so two back flips at 200 each; 530
            // is 360 plus 170, short of half, so one front flip.
            Assert.Contains(turn > 0 ? "+400 Back Flip" : "+200 Front Flip", Text("Bonuses"));
            World.Run("wait 2");
        }
    }
}
