/*
 * Runs one play session of a level. At start it pools rockets, explosion effects and floating
 * health bars, and it lays out the level's open quests in three slots. Each frame it tracks
 * distance, kills, score and bonuses, and it feeds those counters into the saved quests. It also
 * drives the pause, quit, restart and death menus. Other scripts reach the single instance through
 * the static field to report enemy deaths, pickups, bullets, lasers and explosions. The state
 * field gates most of this: events count only while InGame, Escape toggles InGame and Paused,
 * dying switches to Lost and saves records, and restarting or quitting sets CrossFading so the
 * scene-loading coroutines start only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// InGame is normal play, and only then are kills, pickups and distance counted. PauseGame sets
/// Paused, where time scale is 0. Die sets Lost. RestartIE and QuitIE set CrossFading while the
/// screen fades before a scene load, and in that state neither can be started again.
/// </summary>
public enum GameFlow { InGame, Paused, CrossFading, Lost }

public class S_GameHandler : MonoBehaviour {
    /// <summary>
    /// The first component to run Awake claims this field. Any later copy destroys its whole
    /// GameObject, not just the component.
    /// </summary>
    public static S_GameHandler instance;

    [Header("GUI Setup")]
    [Tooltip("Fade out screen")] public S_GUIFadeInOut fadeScreen;
    [Tooltip("Dark background to make UI elements stand out")] public S_GUIFadeInOut overlay;
    [Tooltip("Score Text")] public Text scoreText;
    public GameObject ingameUI;
    public GameObject ingameTutorial;

    [Header("Meter Bars")]
    [Tooltip("Bars that indicate missiles, rockets and jetpacks")] public S_GUIFadeInOut bars;
    public S_CarMeter primaryMeter;
    public S_CarMeter secondaryMeter;
    public S_CarMeter jetpackMeter;
    public S_CarMeter hitpointsMeter;
    public S_BossHPBar bossBar;

    [Header("Buttons")]
    [Tooltip("Holders for buttons on the left and right")] public S_GUIFadeInOut leftButtons;
    public S_GUIFadeInOut rightButtons;
    public Image primaryImage;
    public Image secondaryImage;
    public Sprite[] weaponImages;

    [Header("Quests")]
    [Tooltip("Quest displays")] public S_IngameQuestDisplay[] quests;
    /// <summary>
    /// Indexed by the integer value of a quest's type, both for the HUD slots and for the icons on
    /// the menu rings.
    /// </summary>
    public Sprite[] questIcons;
    /// <summary>
    /// The number of quests still to complete before this level counts as beaten. Start sets it to
    /// zero when the level was already beaten, so completions in that run never unlock it again.
    /// QuestComplete decrements it.
    /// </summary>
    private int requiredQuests;
    
    /// <summary>
    /// Declared length is the number of quests shown this run, from zero to three. The four menus
    /// walk it to refill their rings.
    /// </summary>
    private int[] activeQuests;

    [Header("Bonuses")]
    public Text bonusesText;
    /// <summary>
    /// Each bonus array is indexed by the integer value of BonusType and sized 7 in Start. target
    /// is the amount earned in the current streak, current is the value on screen during the
    /// count-up, startValues is where the count-up began, and bonusesTimer is the count-up time
    /// left.
    /// </summary>
    private float[] targetBonuses;
    private float[] currentBonuses;
    private float[] startValuesBonuses;
    private float[] bonusesTimer;
    private const float bonusTimerLifetime = 0.25f;
    /// <summary>
    /// Seconds the bonus text stays on screen. Every UpdateBonuses call sets it back to 2, and it
    /// only counts down once no count-up is running. At 0.5 or less the bonuses are added to the
    /// score and the text fades out.
    /// </summary>
    private float bonusDisplayTime;

    [Header("Pause Menu")]
    [Tooltip("Pause menu setup")] public S_GUIFadeInOut pauseMenu;
    public Text pauseMenuScore;
    public Text pauseMenuDistance;
    public Text pauseMenuTime;
    /// <summary>
    /// The ring arrays of all four menus are used slot by slot in parallel with quests, so element
    /// k of each belongs to quest slot k.
    /// </summary>
    public S_RadialProgressBar[] pauseProgressBar;

    [Header("Quit Menu")]
    [Tooltip("Quit menu setup")] public S_GUIFadeInOut quitMenu;
    public Text quitMenuScore;
    public Text quitMenuDistance;
    public S_RadialProgressBar[] quitProgressBar;

    [Header("Restart Menu")]
    [Tooltip("Restart Menu Setup")] public S_GUIFadeInOut restartMenu;
    public Text restartMenuScore;
    public Text restartMenuDistance;
    public S_RadialProgressBar[] restartProgressBar;

    [Header("Death Menu")]
    [Tooltip("Death Menu Setup")] public S_GUIFadeInOut deathMenu;
    public Text deathMenuScore;
    public Text deathMenuDistance;
    public Text deathMenuEnemies;
    public S_RadialProgressBar[] deathProgressBar;
    public Text deathBestScore;
    public Text deathBestDistance;
    public S_XPBar deathXpBar;

    [Header("Tutorial Setup")]
    public S_TutorialCanvas tutorialPanel;

    [Header("Level setup")]
    [Tooltip("Starting ramp")] public Transform startPoint;
    [Tooltip("End ramp")] public Transform endPoint;
    public Transform hpCanvas;
    /// <summary>
    /// Read by almost every public method. See GameFlow for who sets each value.
    /// </summary>
    public GameFlow state;

    /// <summary>
    /// Seconds spent InGame after driving started. The pause menu shows it as minutes:seconds.
    /// </summary>
    float timer;
    bool startedDriving, startedJumping;

    /// <summary>
    /// Whole meters reached, found by rounding up and never lowered during a run. Quests, the score
    /// line and the death records use this value.
    /// </summary>
    int distanceTraveledCeiled;
    /// <summary>
    /// distanceTraveled is the length of the car's offset from the start point projected onto the
    /// world x axis. totalLevelDistance is the same measure between the two ramps.
    /// </summary>
    float distanceTraveled, totalLevelDistance;
    /// <summary>
    /// Per-run counters. The scene reload on restart starts them again from zero.
    /// </summary>
    int scoreFromEnemies, scoreFromBonus, collectiblesPickedUp, reaperTurretsDestroyed, reaperBombersDestroyed, reaperBombsDestroyed, reaperFightersDestroyed, reaperDronesDestroyed, questRewardBonus, enemiesKilled;

    Color transparentWhite = new Color(1, 1, 1, 0);

    /// <summary>
    /// A cache shared by ShootRay and ShootBullet. ShootRay looks the reaper up again only when the
    /// collider it hits changes.
    /// </summary>
    Collider lastHitCollider;
    S_EnemyReaper lastHitReaper;

    public ParticleSystem bulletHitEffect;
    /// <summary>
    /// friendlyMask is used for shots and blasts whose friendly flag is true, and enemyMask for the
    /// rest.
    /// </summary>
    public LayerMask friendlyMask, enemyMask;
    /// <summary>
    /// Pool of ten effect instances per explosion prefab, stored in blocks ordered by prefab.
    /// </summary>
    GameObject[] explosions;

    [Tooltip("PoolManager")] public GameObject rocketPrefab;
    public GameObject[] explosionPrefabs;
    /// <summary>
    /// Pool of 25 rockets handed out by LaunchMissile.
    /// </summary>
    GameObject[] rockets;
    public GameObject pickupParticle;
    GameObject pickupParticleSystem;
    public GameObject HPBarPrefab;
    /// <summary>
    /// Pool of 20 overlay objects, shared by enemy health bars and floating bonus text.
    /// </summary>
    GameObject[] hpBars;

    /// <summary>
    /// Kills in the current streak. Each kill sets the 3 second window in
    /// timeSinceLastEnemyDestroyed, and Update clears the counter when that window runs out.
    /// </summary>
    int multikillCounter;
    float timeSinceLastEnemyDestroyed;

    /// <summary>
    /// True when the level was already beaten before this run started.
    /// </summary>
    bool nextLevelUnlocked;

    /// <summary>
    /// One flag per quest slot, so RearrangeQuests shifts the other slots only once for each empty
    /// slot, however often it is called.
    /// </summary>
    bool[] accountedForMovement;

    /// <summary>
    /// Set when Start asked for an interstitial, so that DieIE shows it after the death menu.
    /// </summary>
    bool interstitialRequested;

    void Awake() {
        // Only the first instance is kept. Every other copy is destroyed.
        if (!instance) instance = this;
        else Destroy(gameObject);
    }

    /// <summary>
    /// Ignored outside InGame. Distance and the timer in Update wait for startedDriving.
    /// </summary>
    public void StartDriving() {
        if (state == GameFlow.InGame) {
            startedDriving = true;
            S_TutorialCanvas.instance.HideTutorial(1);
        }
    }

    public void StartJumping() {
        if (state == GameFlow.InGame) {
            startedJumping = true;
            S_TutorialCanvas.instance.HideTutorial(2);
        }
    }
    
	void Start () {
        // The chance of requesting an ad grows by 0.33 with each run since the last one. One try
        // gives 33%, three give 99%, and from four tries on the product is over 1, so the request
        // always happens. A request resets the counter to zero.
        DataManager.instance.triesSinceLastInterstitial++;
        
        
        if (Random.value < 0.33f * DataManager.instance.triesSinceLastInterstitial) {
            DataManager.instance.triesSinceLastInterstitial = 0;
            DataManager.instance.RequestInterstitial();
            interstitialRequested = true;
        }
        
        // With no panel assigned, the existing singleton is used. With a panel assigned and no
        // singleton yet, the assigned panel gets Setup.
        if (tutorialPanel == null) {
            tutorialPanel = S_TutorialCanvas.instance;
        }
        else if (S_TutorialCanvas.instance == null) {
            tutorialPanel.Setup();
        }

        S_Car._instance.UnmuteEngine();
        
        S_AudioManager.instance.PlayMusicLoop1();

        // Seven entries, one per BonusType value. DisplayBonuses walks all of them.
        targetBonuses = new float[7];
        currentBonuses = new float[7];
        bonusesTimer = new float[7];
        startValuesBonuses = new float[7];

        // Measured only along x, so a height difference between the ramps adds nothing.
        totalLevelDistance = Vector3.Project(startPoint.position - endPoint.position, Vector3.right).magnitude;

        // The parent of the fade screen is switched on first so the fade-out can be seen.
        fadeScreen.transform.parent.gameObject.SetActive(true);
        fadeScreen.FadeOut();
        scoreFromEnemies = 0;
        UpdateScoreAndDistanceText();

        DataManager.instance.inGame = true;
        StartGame();

        // The meters and buttons appear one second in, after the fade has begun.
        bars.FadeInWithDelay(1);
        leftButtons.FadeInWithDelay(1);
        rightButtons.FadeInWithDelay(1);

        // Must exist before the RearrangeQuests call at the end of Start.
        accountedForMovement = new bool[3];

        //Instantiate explosions
        explosions = new GameObject[10 * explosionPrefabs.Length];

        // Prefab j fills indices j*10 to j*10+9. For example prefab 2 uses 20 to 29. Explosion
        // looks up its block as the integer value of ExplosionType times 10, so explosionPrefabs
        // must follow the ExplosionType order.
        for (int j = 0; j < explosionPrefabs.Length; j++) {
            for (int i = 0; i < 10; i++) {
                explosions[j * 10 + i] = Instantiate(explosionPrefabs[j], Vector3.zero, Quaternion.identity);
                explosions[j * 10 + i].SetActive(false);
            }
        }

        //Instantiate rockets for pools
        rockets = new GameObject[25];

        for (int i = 0; i < 25; i++) {
            rockets[i] = Instantiate(rocketPrefab, Vector3.zero, Quaternion.identity);
            rockets[i].SetActive(false);
        }

        //Instantiate HP Bars
        hpBars = new GameObject[20];

        // Each bar is parented under hpCanvas with its scale reset to one, then hidden until
        // ShowBar or ShowBonusText takes it.
        for (int i = 0; i < hpBars.Length; i++) {
            hpBars[i] = Instantiate(HPBarPrefab, hpCanvas.transform.position, hpCanvas.transform.rotation);
            hpBars[i].transform.SetParent(hpCanvas.transform);
            hpBars[i].transform.localScale = Vector3.one;
            hpBars[i].SetActive(false);
        }

        pickupParticleSystem = Instantiate(pickupParticle, transform.position, Quaternion.Euler(-90, 0, 0));

        int l = DataManager.player.LevelIndex;

        nextLevelUnlocked = false;

        // The length check comes first, so a level index past the array counts as not beaten
        // rather than throwing.
        if (l < DataManager.player.LevelsBeaten.Length && DataManager.player.LevelsBeaten[l]) {
            nextLevelUnlocked = true;
        }

        int shownQuests = 0;

        // Each active, incomplete quest of the level takes the next free slot in order, and
        // shownQuests counts the slots filled. The slot arrays are used elsewhere as three
        // entries, so at most three quests are expected to qualify.
        for (int i = 0; i < DataManager.player.Quests[l].Length; i++) {
            if (DataManager.player.QuestActive(l, i) && !DataManager.player.QuestComplete(l, i)) {
                int cValue = DataManager.player.Quests[l][i].currentValue;

                // Only accumulative quests carry saved progress into the run. With 40 of 100
                // saved, an accumulative quest opens at 0.4 and "40 / 100", while a
                // non-accumulative one opens at 0 and "0 / 100".
                if (!DataManager.player.QuestAcummulative(l, i)) {
                    cValue = 0;
                }

                int tValue = DataManager.player.Quests[l][i].targetValue;

                // The fill ratio is clamped to 0..1 and the text caps the current value at the
                // target, so saved progress above the target shows as full.
                quests[shownQuests].SetUp(i, Mathf.Clamp01((float) cValue / tValue), Mathf.Min(cValue, tValue) + " / " + tValue, questIcons[(int)DataManager.player.Quests[l][i].type], "+" + DataManager.player.Quests[l][i].XPReward + "xp");

                // In every menu, child 1 of the slot's ring gets the quest's icon, and the ring
                // stores the level quest index.
                pauseProgressBar[shownQuests].gameObject.SetActive(true);
                pauseProgressBar[shownQuests].transform.GetChild(1).GetComponent<Image>().sprite = questIcons[(int)DataManager.player.Quests[l][i].type];
                pauseProgressBar[shownQuests].index = i;

                quitProgressBar[shownQuests].gameObject.SetActive(true);
                quitProgressBar[shownQuests].transform.GetChild(1).GetComponent<Image>().sprite = questIcons[(int)DataManager.player.Quests[l][i].type];
                quitProgressBar[shownQuests].index = i;

                restartProgressBar[shownQuests].gameObject.SetActive(true);
                restartProgressBar[shownQuests].transform.GetChild(1).GetComponent<Image>().sprite = questIcons[(int)DataManager.player.Quests[l][i].type];
                restartProgressBar[shownQuests].index = i;

                deathProgressBar[shownQuests].gameObject.SetActive(true);
                deathProgressBar[shownQuests].transform.GetChild(1).GetComponent<Image>().sprite = questIcons[(int)DataManager.player.Quests[l][i].type];
                deathProgressBar[shownQuests].index = i;

                shownQuests++;
            }
        }

        // Unused slots up to three stay visible with children 1 and 2 hidden, so each menu keeps
        // three rings.
        for (int i = shownQuests; i < 3; i++) {
            pauseProgressBar[i].gameObject.SetActive(true);
            pauseProgressBar[i].transform.GetChild(1).gameObject.SetActive(false);
            pauseProgressBar[i].transform.GetChild(2).gameObject.SetActive(false);

            quitProgressBar[i].gameObject.SetActive(true);
            quitProgressBar[i].transform.GetChild(1).gameObject.SetActive(false);
            quitProgressBar[i].transform.GetChild(2).gameObject.SetActive(false);

            restartProgressBar[i].gameObject.SetActive(true);
            restartProgressBar[i].transform.GetChild(1).gameObject.SetActive(false);
            restartProgressBar[i].transform.GetChild(2).gameObject.SetActive(false);

            deathProgressBar[i].gameObject.SetActive(true);
            deathProgressBar[i].transform.GetChild(1).gameObject.SetActive(false);
            deathProgressBar[i].transform.GetChild(2).gameObject.SetActive(false);
        }

        // When the level is not yet beaten, every shown quest must be completed in this run to
        // beat it.
        if (nextLevelUnlocked)
            requiredQuests = 0;
        else
            requiredQuests = shownQuests;

        // activeQuests[k] holds the level quest index shown in slot k. The menus read it to refill
        // their bars in slot order. Slots are filled from 0 upward, so the set-up slots are
        // exactly the first shownQuests entries.
        activeQuests = new int[shownQuests];

        if (quests[0].setUp)
            activeQuests[0] = quests[0].index;
        if (quests[1].setUp)
            activeQuests[1] = quests[1].index;
        if (quests[2].setUp)
            activeQuests[2] = quests[2].index;

        // A time of zero moves the slots at once, before the player sees them.
        RearrangeQuests(0);

    }

    /// <summary>
    /// For each slot that is not set up, the set-up slots are slid 100 units toward it. An empty
    /// slot 0 moves slots 1 and 2 left, an empty slot 1 moves 0 right and 2 left, and an empty slot
    /// 2 moves 0 and 1 right. With only slot 0 filled, slots 1 and 2 are both empty, so slot 0
    /// moves right twice, 200 units in all.
    /// </summary>
    public void RearrangeQuests(float lerpTime) {
        if (!quests[0].setUp && !accountedForMovement[0]) {
            if (quests[1].setUp) {
                quests[1].GetComponent<S_GUIFadeInOut>().Translate(Vector2.left * 100, lerpTime);
            }
            if (quests[2].setUp) {
                quests[2].GetComponent<S_GUIFadeInOut>().Translate(Vector2.left * 100, lerpTime);
            }
            accountedForMovement[0] = true;
        }

        if (!quests[1].setUp && !accountedForMovement[1]) {
            if (quests[0].setUp) {
                quests[0].GetComponent<S_GUIFadeInOut>().Translate(Vector2.right * 100, lerpTime);
            }
            if (quests[2].setUp) {
                quests[2].GetComponent<S_GUIFadeInOut>().Translate(Vector2.left * 100, lerpTime);
            }
            accountedForMovement[1] = true;
        }

        if (!quests[2].setUp && !accountedForMovement[2]) {
            if (quests[0].setUp) {
                quests[0].GetComponent<S_GUIFadeInOut>().Translate(Vector2.right * 100, lerpTime);
            }
            if (quests[1].setUp) {
                quests[1].GetComponent<S_GUIFadeInOut>().Translate(Vector2.right * 100, lerpTime);
            }
            accountedForMovement[2] = true;
        }
    }

    /// <summary>
    /// Called from Start once the level is running. It sets InGame and the weapon icons.
    /// </summary>
    public void StartGame() {
        state = GameFlow.InGame;
        // The primary and secondary weapon slots of equippedItems choose the weapon icons. Their
        // values index weaponImages.
        primaryImage.sprite = weaponImages[DataManager.player.equippedItems[(int)PartType.PrimaryWeapons]];
        secondaryImage.sprite = weaponImages[DataManager.player.equippedItems[(int)PartType.SecondaryWeapons]];
    }

    /// <summary>
    /// Acts only from InGame or Paused, so further calls while Lost or CrossFading do nothing.
    /// HideTutorial gets -1 here.
    /// </summary>
    public void Die() {
        if (state == GameFlow.InGame || state == GameFlow.Paused) {
            state = GameFlow.Lost;
            StartCoroutine(DieIE());
            S_TutorialCanvas.instance.HideTutorial(-1);
        }
    }

    IEnumerator DieIE() {
        // The HUD is hidden first, then XP and records are settled while the player watches.
        leftButtons.FadeOut();
        rightButtons.FadeOut();
        bars.FadeOut();
        for (int i = 0; i < 3; i++) {
            quests[i].Hide();
        }

        // Level, XP and lootboxes are read before CalculateXP runs, so the XP bar can count up
        // from the old values.
        int currentPlayerLevel = DataManager.player.Level;
        int startingXp = DataManager.player.XP;
        int startingLootboxes = DataManager.player.Lootboxes;

        // The run's distance, both score parts and the XP won from quests go in. The returned
        // array is passed on as it is to the XP bar.
        int[] xps = 
            DataManager.instance.CalculateXP(0, distanceTraveled, scoreFromEnemies, scoreFromBonus, questRewardBonus);

        deathXpBar.StartCounting(xps, currentPlayerLevel, startingXp, startingLootboxes);

        // The best distance for each level only ever rises.
        if (distanceTraveledCeiled > DataManager.player.Distances[DataManager.player.LevelIndex]) {
            DataManager.player.Distances[DataManager.player.LevelIndex] = distanceTraveledCeiled;
        }

        // Every run's whole meters add to the lifetime total, which goes to the distance
        // leaderboard when the player is signed in.
        DataManager.player.TotalDistanceTraveled += distanceTraveledCeiled;

        if (Social.Active.localUser.authenticated) {
            // The result callback does nothing, so a failed report is not retried.
            GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(DataManager.player.TotalDistanceTraveled, GPGSIds.leaderboard_max_distance_traveled, (bool success) => { return; });
        }

        // A new best score for the level is always stored. Only level indices 0 to 4 have a
        // leaderboard, so a higher index is saved locally only.
        if (scoreFromBonus + scoreFromEnemies > DataManager.player.Scores[DataManager.player.LevelIndex]) {
            DataManager.player.Scores[DataManager.player.LevelIndex] = scoreFromEnemies + scoreFromBonus;

            if (Social.Active.localUser.authenticated) {
                switch (DataManager.player.LevelIndex) {
                    case 0:
                        GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(DataManager.player.Scores[DataManager.player.LevelIndex], GPGSIds.leaderboard_lv_1, (bool success) => { return; });
                        break;
                    case 1:
                        GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(DataManager.player.Scores[DataManager.player.LevelIndex], GPGSIds.leaderboard_lv_2, (bool success) => { return; });
                        break;
                    case 2:
                        GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(DataManager.player.Scores[DataManager.player.LevelIndex], GPGSIds.leaderboard_lv_3, (bool success) => { return; });
                        break;
                    case 3:
                        GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(DataManager.player.Scores[DataManager.player.LevelIndex], GPGSIds.leaderboard_lv_4, (bool success) => { return; });
                        break;
                    case 4:
                        GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(DataManager.player.Scores[DataManager.player.LevelIndex], GPGSIds.leaderboard_lv_5, (bool success) => { return; });
                        break;
                }
            }
        }

        // Saving happens before the waits, so records are kept even if the scene changes during
        // them.
        DataManager.Save();
        // WaitForSeconds runs on scaled time. The death menu shows after 2 seconds and any
        // requested ad 0.5 seconds after that.
        yield return new WaitForSeconds(2);

        ShowDeathMenu();

        yield return new WaitForSeconds(0.5f);

        if (interstitialRequested) {
            DataManager.instance.ShowInterstitial();
        }
    }

    /// <summary>
    /// Setting CrossFading first blocks RestartLevel and QuitToMainMenu from starting a second
    /// coroutine. Time scale and fixed step go back to 1 and 0.02 so the 2 second wait runs in real
    /// seconds, even from pause or tutorial slow motion. After that, memory is collected, the music
    /// stops and the active scene reloads by name.
    /// </summary>
    IEnumerator RestartIE() {
        S_AudioManager.instance.StopCountPoints();
        state = GameFlow.CrossFading;
        HideRestartMenu();
        fadeScreen.FadeIn();
        if (S_TutorialCanvas.instance.Active())
            S_TutorialCanvas.instance.HideTutorial(-1);
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
        yield return new WaitForSeconds(2);
        System.GC.Collect();
        S_AudioManager.instance.StopMusicLoop1();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Follows the same steps as RestartIE but loads build index 0. Unlike RestartIE, it does not
    /// close an open tutorial.
    /// </summary>
    IEnumerator QuitIE() {
        S_AudioManager.instance.StopCountPoints();
        state = GameFlow.CrossFading;
        HideQuitMenu();
        fadeScreen.FadeIn();
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
        yield return new WaitForSeconds(2);
        System.GC.Collect();
        S_AudioManager.instance.StopMusicLoop1();
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Toggles pause: InGame pauses and Paused resumes; any other state stays as it is. Resuming
    /// while a tutorial is open goes back to the 0.05 slow motion the tutorial uses instead of
    /// full speed.
    /// </summary>
    public void PauseGame() {
        // The slide sound plays on every call, even when the state is neither InGame nor Paused
        // and nothing else happens.
        S_AudioManager.instance.PlayMenuSlide();
        if (state == GameFlow.InGame) {
            S_Car._instance.MuteEngine();
            state = GameFlow.Paused;
            // A time scale of 0 freezes physics and scaled timers. Update still runs, so Escape
            // can resume play.
            Time.timeScale = 0;
            HideIngameGUI();
            ShowPauseMenu();
        }
        else if (state == GameFlow.Paused) {
            S_Car._instance.UnmuteEngine();
            state = GameFlow.InGame;
            if (S_TutorialCanvas.instance.Active()) {
                // This branch leaves fixedDeltaTime as it was.
                Time.timeScale = 0.05f;
            }
            else {
                Time.timeScale = 1;
                Time.fixedDeltaTime = 0.02f;
            }
            ShowIngameGUI();
            HidePauseMenu();
        }
    }

    /// <summary>
    /// Counts only while InGame. The lifetime kill total goes up before the achievement checks.
    /// </summary>
    public void EnemyDead(float amount, EnemyType type) {
        if (state == GameFlow.InGame) {
            DataManager.player.TotalKills++;

            if (Social.Active.localUser.authenticated) {
                // Each achievement is unlocked only when the total equals its number exactly: 50,
                // 100, 200, 500 or 1000. A kill made while signed out at that count does not
                // unlock it here.
                if (DataManager.player.TotalKills == 50) {
                    GooglePlayGames.PlayGamesPlatform.Instance.UnlockAchievement(GPGSIds.achievement_getting_started, null);
                }
                else if (DataManager.player.TotalKills == 100) {
                    GooglePlayGames.PlayGamesPlatform.Instance.UnlockAchievement(GPGSIds.achievement_beginner, null);
                }
                else if (DataManager.player.TotalKills == 200) {
                    GooglePlayGames.PlayGamesPlatform.Instance.UnlockAchievement(GPGSIds.achievement_killer, null);
                }
                else if (DataManager.player.TotalKills == 500) {
                    GooglePlayGames.PlayGamesPlatform.Instance.UnlockAchievement(GPGSIds.achievement_slayer, null);
                }
                else if (DataManager.player.TotalKills == 1000) {
                    GooglePlayGames.PlayGamesPlatform.Instance.UnlockAchievement(GPGSIds.achievement_annihilator, null);
                }
            }

            // Kills within the 3 second window build a streak. The second kill adds 300 as
            // DoubleKill, the third 600, and the fourth 1000. A fifth kill or later adds no bonus
            // but still restarts the window. For example, three kills two seconds apart show 300
            // Double Kill and then 600 Tripple Kill.
            multikillCounter++;
                if (multikillCounter == 2) {
                    UpdateBonuses(BonusType.DoubleKill, 300);
                }
                else if (multikillCounter == 3) {
                    UpdateBonuses(BonusType.TrippleKill, 600);
                }
                else if (multikillCounter == 4) {
                    UpdateBonuses(BonusType.MultiKill, 1000);
                }

                timeSinceLastEnemyDestroyed = 3.0f;

            // scoreFromEnemies is raised before UpdateScore, so Score quests read the new total.
            enemiesKilled++;
            scoreFromEnemies += Mathf.RoundToInt(amount);
            UpdateScore(Mathf.RoundToInt(amount));
            // Every kill advances Kills quests by 1 with the running count. The switch then
            // advances the quest for that enemy type, and other enemy types only count toward
            // Kills.
            UpdateQuest(QuestType.Kills, enemiesKilled, 1);

            switch (type) {
                case EnemyType.Mine:
                    reaperBombsDestroyed++;
                    UpdateQuest(QuestType.Bombs, reaperBombsDestroyed, 1);
                    break;
                case EnemyType.Turret:
                    reaperTurretsDestroyed++;
                    UpdateQuest(QuestType.Turrets, reaperTurretsDestroyed, 1);
                    break;
                case EnemyType.Drone:
                    reaperDronesDestroyed++;
                    UpdateQuest(QuestType.Drones, reaperDronesDestroyed, 1);
                    break;
                case EnemyType.Fighter:
                    reaperFightersDestroyed++;
                    UpdateQuest(QuestType.Fighters, reaperFightersDestroyed, 1);
                    break;
                case EnemyType.Bomber:
                    reaperBombersDestroyed++;
                    UpdateQuest(QuestType.Bombers, reaperBombersDestroyed, 1);
                    break;
            }
        }
    }

    /// <summary>
    /// Adds straight to the score. It does not go through the bonus display that UpdateBonuses
    /// feeds.
    /// </summary>
    public void BonusPickedUp(float amount) {
        if (state == GameFlow.InGame) {
            scoreFromBonus += Mathf.RoundToInt(amount);
            UpdateScore(Mathf.RoundToInt(amount));
        }
    }

    /// <summary>
    /// Refreshes the text, then updates Score quests. Accumulative ones add delta; the others take
    /// the current total.
    /// </summary>
    public void UpdateScore(int delta) {
        UpdateScoreAndDistanceText();
        UpdateQuest(QuestType.Score, scoreFromEnemies + scoreFromBonus, delta);
        
    }

    public void UpdateScoreAndDistanceText() {
        scoreText.text = "Score: " + (scoreFromEnemies + scoreFromBonus).ToString() + ", Distance: " + distanceTraveledCeiled + "m";
    }

    /// <summary>
    /// AirTime replaces its target, because Update reports it every frame as airtime squared times
    /// 10. For example, 3 seconds gives 90. The other bonuses add up. Each call restarts the 0.25
    /// second count-up from the value now on screen, so a second DoubleKill of 300 counts up from
    /// 300 to 600.
    /// </summary>
    public void UpdateBonuses(BonusType type, float value) {
        bonusesTimer[(int)type] = bonusTimerLifetime;
        if (type == BonusType.AirTime) {
            targetBonuses[(int)type] = value;
        }
        else {
            targetBonuses[(int)type] += value;
        }
        startValuesBonuses[(int)type] = currentBonuses[(int)type];
        bonusDisplayTime = 2f;
    }

    /// <summary>
    /// Called once per frame from Update.
    /// </summary>
    void DisplayBonuses() {
        bool currentlyRunningTimers = false;

        string[] s = new string[7];

        // The count-up eases from the start value to the target. From 0 to 300 with 0.1 seconds
        // left, the fraction is 1 - 0.1/0.25 = 0.6, so 180 is shown. When the timer expires, the
        // value snaps to the target.
        for (int i = 0; i < bonusesTimer.Length; i++) {
            if (bonusesTimer[i] > 0) {
                currentlyRunningTimers = true;
                bonusesTimer[i] -= Time.deltaTime;
                
                if (bonusesTimer[i] <= 0)  {
                    bonusesTimer[i] = 0;
                    currentBonuses[i] = targetBonuses[i];
                }
                else {
                    currentBonuses[i] = Mathf.Lerp(startValuesBonuses[i], targetBonuses[i], 1f - bonusesTimer[i] / bonusTimerLifetime);
                }
            }
            // Only bonuses with a positive value get a line, in BonusType order.
            if (currentBonuses[i] > 0) {
                switch ((BonusType)i) {
                    case BonusType.AirTime:
                        s[i] = string.Format("+{0} Air Time", Mathf.RoundToInt(currentBonuses[i]));
                        break;
                    case BonusType.BackFlip:
                        s[i] = string.Format("+{0} Back Flip", Mathf.RoundToInt(currentBonuses[i]));
                        break;
                    case BonusType.FrontFlip:
                        s[i] = string.Format("+{0} Front Flip", Mathf.RoundToInt(currentBonuses[i]));
                        break;
                    case BonusType.DoubleKill:
                        s[i] = string.Format("+{0} Double Kill", Mathf.RoundToInt(currentBonuses[i]));
                        break;
                    case BonusType.TrippleKill:
                        s[i] = string.Format("+{0} Tripple Kill", Mathf.RoundToInt(currentBonuses[i]));
                        break;
                    case BonusType.MultiKill:
                        s[i] = string.Format("+{0} Multi Kill", Mathf.RoundToInt(currentBonuses[i]));
                        break;
                }
            }
        }
       
        // While any count-up runs, the text is rebuilt at full opacity and the display time does
        // not fall. Its 2 seconds count only after every count-up ends. While airtime stays above
        // 2, UpdateBonuses runs every frame, so nothing is added to the score until it ends.
        if (bonusDisplayTime > 0) {
            if (currentlyRunningTimers) {
                string final = string.Empty;

                for (int i = 0; i < s.Length; i++) {
                    if (currentBonuses[i] > 0) {
                        if (final != string.Empty)
                            final += "\n";
                        final += s[i];
                    }
                }

                bonusesText.text = final;

                bonusesText.color = Color.white;
            }
            else {
                bonusDisplayTime -= Time.deltaTime;

                // At 0.5 seconds left, each positive target is added to scoreFromBonus and the
                // score, then every bonus array is cleared. Later frames find zero targets and add
                // nothing. Alpha is the time left times 2: 0.5 gives opaque and 0.25 gives half.
                if (bonusDisplayTime <= 0.5f) {
                    for (int i = 0; i < startValuesBonuses.Length; i++) {
                        if (targetBonuses[i] > 0) {
                            scoreFromBonus += Mathf.RoundToInt(targetBonuses[i]);
                            UpdateScore(Mathf.RoundToInt(targetBonuses[i]));
                        }
                        startValuesBonuses[i] = currentBonuses[i] = targetBonuses[i] = 0;
                    }
                    bonusesText.color = Color.Lerp(transparentWhite, Color.white, bonusDisplayTime * 2);
                }
            }
        }
    }

    /// <summary>
    /// Runs in every state, so Escape and the bonus display work while paused.
    /// </summary>
    public void Update() {
        if (!S_Car._instance.GetDead()) {
            primaryMeter.SetTextAndRatio(S_Car._instance.PrimaryString, S_Car._instance.PrimaryRatio);

            secondaryMeter.SetTextAndRatio(S_Car._instance.SecondaryString, S_Car._instance.SecondaryRatio);

            // The jetpack meter gets the inverse of the charge as a whole percent plus the raw
            // charge. A charge of 0.3 shows 70. Hitpoints round up, so a percent of 0.754 gives
            // 24.6, shown as 25.
            jetpackMeter.SetValue(Mathf.RoundToInt(Mathf.Clamp01(1 - S_Car._instance.JetPackCharge / 1) * 100), 
                S_Car._instance.JetPackCharge);

            hitpointsMeter.SetValue(Mathf.CeilToInt(Mathf.Clamp01(1 - S_Car._instance.HitPointsPercent) * 100), S_Car._instance.HitPointsPercent);

            // Airtime is reported only past 2 seconds, so the smallest bonus is just over 40.
            if (S_Car._instance.AirTime > 2) {
                UpdateBonuses(BonusType.AirTime, S_Car._instance.AirTime * S_Car._instance.AirTime * 10);
            }
        }

        // Escape works only from InGame or Paused.
        if (state == GameFlow.InGame || state == GameFlow.Paused) {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                PauseGame();
            }
        }

        // Distance is measured only after StartDriving, while the car is alive and the state is
        // InGame.
        if (startedDriving && !S_Car._instance.GetDead()) {
            if (state == GameFlow.InGame) {
                timer += Time.deltaTime;

                distanceTraveled = Vector3.Project(S_Car._instance.transform.position - startPoint.position, Vector3.right).magnitude;

                // Only whole meters gained are passed on. At 12 with a raw distance of 14.2, the
                // value rounds up to 15, so Distance quests get a delta of 3 and the text is
                // refreshed.
                if (Mathf.CeilToInt(distanceTraveled) > distanceTraveledCeiled) {
                    int incrementAmount = Mathf.CeilToInt(distanceTraveled) - distanceTraveledCeiled;
                    distanceTraveledCeiled += incrementAmount;
                    UpdateQuest(QuestType.Distance, distanceTraveledCeiled, incrementAmount);
                    UpdateScoreAndDistanceText();
                }
            }
        }

        // When the 3 second window since the last kill runs out, the streak starts over.
        if (timeSinceLastEnemyDestroyed > 0) {
            timeSinceLastEnemyDestroyed -= Time.deltaTime;
            if (timeSinceLastEnemyDestroyed <= 0) {
                timeSinceLastEnemyDestroyed = 0;
                multikillCounter = 0;
            }
        }

        DisplayBonuses();


    }

    /// <summary>
    /// Every active, incomplete quest of the given type on the current level is updated. An
    /// accumulative quest adds delta, and a non-accumulative one takes value, both capped at the
    /// target. A Kills quest at 98/100 with delta 1 becomes 99. A Distance target of 500 given 620
    /// becomes 500 and completes.
    /// </summary>
    public void UpdateQuest(QuestType type, int value, int delta) {
        int levelIndex = DataManager.player.LevelIndex;

        for (int i = 0; i < DataManager.player.Quests[levelIndex].Length; i++) {
            if (DataManager.player.QuestActive(levelIndex, i) && !DataManager.player.QuestComplete(levelIndex, i) && DataManager.player.Quests[levelIndex][i].type == type) {
                int tValue = DataManager.player.Quests[levelIndex][i].targetValue;
                if (DataManager.player.QuestAcummulative(levelIndex, i)) {
                    DataManager.player.Quests[levelIndex][i].currentValue = Mathf.Min(tValue, DataManager.player.Quests[levelIndex][i].currentValue + delta);
                }
                else {
                    DataManager.player.Quests[levelIndex][i].currentValue = Mathf.Min(tValue, value);
                }
                if (DataManager.player.Quests[levelIndex][i].currentValue >= DataManager.player.Quests[levelIndex][i].targetValue) {
                    QuestComplete(i);
                }

                // Only the slot showing this quest is refreshed. The ratio is not clamped here
                // because the stored value is already capped.
                for (int j = 0; j < 3; j++) {
                    if (quests[j].index == i) {
                        quests[j].UpdateInfo((float)DataManager.player.Quests[levelIndex][i].currentValue / tValue,
                            Mathf.Min(DataManager.player.Quests[levelIndex][i].currentValue, tValue) + " / " + tValue);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The completed flag makes later reports for the same quest do nothing. Its XP reward goes
    /// into questRewardBonus, which DieIE passes to CalculateXP.
    /// </summary>
    public void QuestComplete(int questIndex) {
        int levelIndex = DataManager.player.LevelIndex;

        if (!DataManager.player.Quests[levelIndex][questIndex].completed) {
            S_AudioManager.instance.PlayQuestComplete();

            DataManager.player.Quests[levelIndex][questIndex].completed = true;

            questRewardBonus += DataManager.player.Quests[levelIndex][questIndex].XPReward;

            // The matching slot plays its end effect and its ring is set full in all four menus.
            for (int i = 0; i < 3; i++) {
                if (quests[i].index == questIndex) {
                    quests[i].TriggerEnd();
                    pauseProgressBar[i].FillValue(1);
                    quitProgressBar[i].FillValue(1);
                    restartProgressBar[i].FillValue(1);
                    deathProgressBar[i].FillValue(1);
                    break;
                }
            }

            // The local completion time is saved with the level, then the data is saved at once.
            DataManager.player.DailyQuestsCompletedAt[levelIndex] = System.DateTime.Now;
            DataManager.Save();

            requiredQuests--;

            // When the last required quest finishes and the level was not beaten at start, the
            // level is marked beaten, child 3 of the slot parent is shown, and returnedFromVictory
            // is set. Because nextLevelUnlocked was checked, a level beaten earlier never gets
            // here again.
            if (requiredQuests <= 0 && !nextLevelUnlocked) {
                S_AudioManager.instance.PlayLevelComplete();
                DataManager.player.LevelsBeaten[levelIndex] = true;
                quests[0].transform.parent.GetChild(3).gameObject.SetActive(true);
                DataManager.Save();
                DataManager.instance.returnedFromVictory = true;
            }

            // On level index 4 this runs for any completion once requiredQuests is at or below
            // zero. That includes every completion when the level was already beaten at start.
            if (requiredQuests <= 0 && levelIndex == 4) {
                GooglePlayGames.PlayGamesPlatform.Instance.UnlockAchievement(GPGSIds.achievement_conqueror, null);
            }
        }
    }

    /// <summary>
    /// A new car is placed one unit above the old one's position, turned 90 degrees about y, and
    /// the old car is destroyed. The camera follows the new car and play returns to InGame. Score,
    /// distance and quest counters carry over.
    /// </summary>
    public void Resurrect() {
        Vector3 pos = S_Car._instance.transform.position + Vector3.up;
        Destroy(S_Car._instance.gameObject);
        GameObject car = Instantiate(S_PrefabManager.instance.carPrefab, pos, Quaternion.Euler(0, 90, 0));
        deathMenu.gameObject.SetActive(false);
        bars.FadeIn();
        overlay.FadeOut();
        FindObjectOfType<S_CameraFollow>().targetToFollow = car.GetComponent<S_Car>();
        state = GameFlow.InGame;
        leftButtons.FadeIn();
        rightButtons.FadeIn();
    }

    /// <summary>
    /// Only set-up quest slots come back. HideIngameGUI fades all three.
    /// </summary>
    void ShowIngameGUI() {
        bars.FadeIn();
        overlay.FadeOut();
        leftButtons.FadeIn();
        rightButtons.FadeIn();
        for (int i = 0; i < 3; i++) {
            if (quests[i].setUp) {
                quests[i].Show();
            }
        }
    }

    void HideIngameGUI() {
        bars.FadeOut();
        overlay.FadeIn();
        leftButtons.FadeOut();
        rightButtons.FadeOut();
        for (int i = 0; i < 3; i++) {
            quests[i].GetComponent<S_GUIFadeInOut>().FadeOut();
        }
    }

    /// <summary>
    /// The child search includes inactive objects and the menu root's own component. Each one is
    /// switched on and faded in 0.1 seconds after the one before, from 0.5 seconds, so the fourth
    /// starts at 0.8.
    /// </summary>
    void ShowPauseMenu() {
        pauseMenu.FadeIn();
        UpdatePauseMenu();
        S_GUIFadeInOut[] s = pauseMenu.GetComponentsInChildren<S_GUIFadeInOut>(true);
        for (int i = 0; i < s.Length; i++) {
            s[i].gameObject.SetActive(true);
            s[i].FadeInWithDelay(i * 0.1f + 0.5f);
        }
    }

    /// <summary>
    /// Rings are filled in activeQuests order with the clamped ratio. A timer of 125.7 seconds
    /// shows as "02:05".
    /// </summary>
    void UpdatePauseMenu() {
        int levelIndex = DataManager.player.LevelIndex;

        int index = 0;

        for (int i = 0; i < activeQuests.Length; i++) {
            int tValue = DataManager.player.Quests[levelIndex][activeQuests[i]].targetValue;
            pauseProgressBar[index++].FillValue(Mathf.Clamp01((float)DataManager.player.Quests[levelIndex][activeQuests[i]].currentValue / tValue), 0.75f);
        }

        pauseMenuScore.text = (scoreFromEnemies + scoreFromBonus).ToString();
        pauseMenuDistance.text = distanceTraveledCeiled + "m";

        // Minutes and seconds are each floored and padded to two digits.
        string minutes = Mathf.Floor(timer / 60).ToString("00");
        string seconds = Mathf.Floor(timer % 60).ToString("00");
        pauseMenuTime.text = minutes + ":" + seconds;
    }

    void HidePauseMenu() {
        pauseMenu.FadeOut();
        S_GUIFadeInOut[] s = pauseMenu.GetComponentsInChildren<S_GUIFadeInOut>(true);
        for (int i = 0; i < s.Length; i++) {
            s[i].FadeOut();
        }
    }

    /// <summary>
    /// Shows the raw distance rounded down, while the pause menu shows the rounded-up value. At
    /// 14.2 the quit menu reads 14m and the pause menu 15m.
    /// </summary>
    void ShowQuitMenu() {
        quitMenu.FadeIn();
        quitMenuScore.text = (scoreFromEnemies + scoreFromBonus).ToString();
        quitMenuDistance.text = Mathf.FloorToInt(distanceTraveled).ToString() + "m";

        int levelIndex = DataManager.player.LevelIndex;

        int index = 0;

        for (int i = 0; i < activeQuests.Length; i++) {
            int tValue = DataManager.player.Quests[levelIndex][activeQuests[i]].targetValue;
            quitProgressBar[index++].FillValue(Mathf.Clamp01((float)DataManager.player.Quests[levelIndex][activeQuests[i]].currentValue / tValue), 0.75f);
        }

        S_GUIFadeInOut[] s = quitMenu.GetComponentsInChildren<S_GUIFadeInOut>(true);
        for (int i = 0; i < s.Length; i++) {
            s[i].gameObject.SetActive(true);
            s[i].FadeInWithDelay(i * 0.1f + 0.5f);
        }
    }

    void HideQuitMenu() {
        quitMenu.FadeOut();
        S_GUIFadeInOut[] s = quitMenu.GetComponentsInChildren<S_GUIFadeInOut>(true);
        for (int i = 0; i < s.Length; i++) {
            s[i].FadeOut();
        }
    }

    /// <summary>
    /// Fills and shows the restart prompt the same way the quit prompt is built.
    /// </summary>
    void ShowRestartMenu() {
        restartMenu.FadeIn();
        restartMenuScore.text = (scoreFromEnemies + scoreFromBonus).ToString();
        restartMenuDistance.text = Mathf.FloorToInt(distanceTraveled).ToString() + "m";

        int levelIndex = DataManager.player.LevelIndex;

        int index = 0;

        for (int i = 0; i < activeQuests.Length; i++) {
            int tValue = DataManager.player.Quests[levelIndex][activeQuests[i]].targetValue;
            restartProgressBar[index++].FillValue(Mathf.Clamp01((float)DataManager.player.Quests[levelIndex][activeQuests[i]].currentValue / tValue), 0.75f);
        }

        S_GUIFadeInOut[] s = restartMenu.GetComponentsInChildren<S_GUIFadeInOut>(true);
        for (int i = 0; i < s.Length; i++) {
            s[i].gameObject.SetActive(true);
            s[i].FadeInWithDelay(i * 0.1f + 0.5f);
        }
    }

    void HideRestartMenu() {
        restartMenu.FadeOut();
        S_GUIFadeInOut[] s = restartMenu.GetComponentsInChildren<S_GUIFadeInOut>(true);
        for (int i = 0; i < s.Length; i++) {
            s[i].FadeOut();
        }
    }

    /// <summary>
    /// Called from DieIE after the records are stored, so the best values shown include this run.
    /// It ends by opening tutorial 6.
    /// </summary>
    public void ShowDeathMenu() {
        overlay.FadeIn();
        deathMenu.FadeIn();

        int levelIndex = DataManager.player.LevelIndex;

        int index = 0;

        for (int i = 0; i < activeQuests.Length; i++) {
            int tValue = DataManager.player.Quests[levelIndex][activeQuests[i]].targetValue;
            deathProgressBar[index++].FillValue(Mathf.Clamp01((float)DataManager.player.Quests[levelIndex][activeQuests[i]].currentValue / tValue), 0.75f);
        }

        deathMenuScore.text = (scoreFromEnemies + scoreFromBonus).ToString();
        deathMenuDistance.text = Mathf.FloorToInt(distanceTraveledCeiled).ToString() + "m";
        deathMenuEnemies.text = enemiesKilled.ToString();

        deathBestDistance.text = DataManager.player.Distances[DataManager.player.LevelIndex].ToString() + "m";
        deathBestScore.text = DataManager.player.Scores[DataManager.player.LevelIndex].ToString();

        S_TutorialCanvas.instance.ShowTutorial(6);
    }

    /// <summary>
    /// Only swaps the pause menu for the restart prompt. RestartLevel does the reload.
    /// </summary>
    public void Restart() {
        HidePauseMenu();
        ShowRestartMenu();
    }

    public void Quit() {
        S_AudioManager.instance.PlayMenuSlide();
        HidePauseMenu();
        ShowQuitMenu();
    }

    /// <summary>
    /// The CrossFading check stops a second tap from starting another reload.
    /// </summary>
    public void RestartLevel() {
        if (state != GameFlow.CrossFading) {
            S_AudioManager.instance.PlayMenuSlide();
            StartCoroutine(RestartIE());
        }
    }

    /// <summary>
    /// The quit prompt's give-up path. State is set to InGame, then the car takes infinite damage,
    /// and a second hit follows if it is still not dead. Time scale and fixed step return to normal
    /// so the death sequence runs at full speed.
    /// </summary>
    public void DieFromMenu() {
        S_AudioManager.instance.PlayButtonTap();
        HideQuitMenu();
        state = GameFlow.InGame;
        S_Car._instance.Damage(Mathf.Infinity);
        if (!S_Car._instance.GetDead())
            S_Car._instance.Damage(Mathf.Infinity);

        if (S_TutorialCanvas.instance.Active())
            S_TutorialCanvas.instance.HideTutorial(-1);
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
        overlay.FadeOut();
        HidePauseMenu();
    }

    /// <summary>
    /// Guarded by CrossFading, like RestartLevel.
    /// </summary>
    public void QuitToMainMenu() {
        if (state != GameFlow.CrossFading) {
            S_AudioManager.instance.PlayMenuSlide();
            StartCoroutine(QuitIE());
        }
    }

    /// <summary>
    /// Goes back to the pause menu, which refills its rings and staggers in again.
    /// </summary>
    public void ReturnToPauseFromQuit() {
        S_AudioManager.instance.PlayMenuSlide();
        HideQuitMenu();
        ShowPauseMenu();
    }

    public void ReturnToPauseFromRestart() {
        HideRestartMenu();
        ShowPauseMenu();
    }
    
    /// <summary>
    /// Only health packs and the three bonus pickups pass the outer check. Other collectible types
    /// do nothing here.
    /// </summary>
    public void PickUpCollectible(S_Collectible collectible) {
        if (collectible.type == CollectibleType.HealthPack ||
            collectible.type == CollectibleType.BonusSmall ||
            collectible.type == CollectibleType.BonusMedium ||
            collectible.type == CollectibleType.BonusLarge) {
            // Pickups count only while InGame, whatever their type.
            if (state == GameFlow.InGame) {
                // The lifetime charge count unlocks achievements at exactly 10, 100 and 200. A
                // progress event is sent only while signed in.
                DataManager.player.TotalPowerCharges++;

                if (Social.Active.localUser.authenticated) {
                    if (DataManager.player.TotalPowerCharges == 10) {
                        GooglePlayGames.PlayGamesPlatform.Instance.UnlockAchievement(GPGSIds.achievement_power_charging, null);
                    }
                    else if (DataManager.player.TotalPowerCharges == 100) {
                        GooglePlayGames.PlayGamesPlatform.Instance.UnlockAchievement(GPGSIds.achievement_charge_master, null);
                    }
                    else if (DataManager.player.TotalPowerCharges == 200) {
                        GooglePlayGames.PlayGamesPlatform.Instance.UnlockAchievement(GPGSIds.achievement_maximum_charge, null);
                    }

                    GooglePlayGames.PlayGamesPlatform.Instance.Events.IncrementEvent(
                        GPGSIds.event_power_charges, 1);
                }

                S_TutorialCanvas.instance.ShowTutorial(5);

                // Points and healing both scale with the type's enum value. A value of 2 gives
                // 2*250+250 = 750 points and 2*5+5 = 15 healing.
                int val = (int)collectible.type * 250 + 250;

                BonusPickedUp(val);

                collectiblesPickedUp++;
                UpdateQuest(QuestType.Collectibles, collectiblesPickedUp, 1);
                S_Car._instance.Heal((int)collectible.type * 5 + 5);

                // The floating "+points" text uses a free health-bar object from the same pool as
                // enemy bars.
                ShowBonusText(string.Format("+{0}", val), collectible.transform.position);
            }
        }
    }

    /// <summary>
    /// A single shared effect is moved and played again, so a new hit restarts it wherever it was.
    /// </summary>
    public void BulletHits(Vector3 origin, Vector3 direction) {
        bulletHitEffect.transform.position = origin;
        bulletHitEffect.transform.rotation = Quaternion.LookRotation(direction);
        bulletHitEffect.Play();
    }

    /// <summary>
    /// Hands out the first inactive rocket of the 25. When all are in flight, it returns null, and
    /// the caller must handle that.
    /// </summary>
    public S_Rocket LaunchMissile(Vector3 origin, Vector3 velocity, bool useGravity, bool friendly, BombType type, ExplosionType explosion) {
        S_Rocket r = null;
        for (int i = 0; i < 25; i++) {
            if (!rockets[i].activeSelf) {
                r = rockets[i].GetComponent<S_Rocket>();
                r.Setup(origin, velocity, useGravity, (friendly) ? friendlyMask : enemyMask, friendly, type, explosion);
                break;
            }
        }
        return r;
    }

    public void Explosion(Vector3 origin, Vector3 normal, float amount, ExplosionType type, bool friendly) {

        // The radius grows with the type's enum value: value 0 gives 2 and value 4 gives 10.
        float radius = 2 * ((int)type + 1);
        // The sphere's centre is raised above the origin by a height chosen per type. Any other
        // type keeps one unit.
        Vector3 offset = Vector3.up;

        switch (type) {
            case ExplosionType.Tiny:
                offset *= 1.03f;
                break;
            case ExplosionType.Small:
                offset *= 1.13f;
                break;
            case ExplosionType.Medium:
                offset *= 1.57f;
                break;
            case ExplosionType.Large:
                offset *= 1.66f;
                break;
            case ExplosionType.Nuclear:
                offset *= 2.05f;
                break;
            default:
                break;
        }

        // Each overlapping collider is handled on its own with the full damage amount.
        Collider[] objectsInSphere = Physics.OverlapSphere(origin + offset, radius, (friendly) ? friendlyMask : enemyMask);

        for (int i = 0; i < objectsInSphere.Length; i++) {

            // Hits are sorted by the root's tag. An enemy's reaper is looked up on the collider,
            // then on the root, then among the collider parent's children, as for bullets; a
            // destructible's reaper is found among its parent's children.
            if (objectsInSphere[i].transform.root.tag == "Player") {
                S_Car._instance.Damage(amount);
            }
            else if (objectsInSphere[i].transform.root.tag == "Enemy" || objectsInSphere[i].gameObject.tag == "Enemy") {
                S_EnemyReaper reaper = objectsInSphere[i].GetComponent<S_EnemyReaper>();
                if (reaper == null)
                    reaper = objectsInSphere[i].transform.root.GetComponent<S_EnemyReaper>();
                if (reaper == null)
                    reaper = objectsInSphere[i].transform.parent.GetComponentInChildren<S_EnemyReaper>();
                if (reaper != null)
                    reaper.Damage(amount);
            }
            else if (objectsInSphere[i].transform.root.tag == "Destructible") {
                // Damage is called without a null check, so a destructible needs a reaper under
                // its collider's parent.
                objectsInSphere[i].transform.parent.GetComponentInChildren<S_EnemyReaper>().Damage(amount);
            }
            else if (objectsInSphere[i].GetComponent<S_Rocks>() != null) {
                objectsInSphere[i].GetComponent<S_Rocks>().Explode();
            }

            // Knockback acts on the root body and is measured from the origin, not from the raised
            // centre. Force is clamp(radius - distance, 0, radius) * 200 * mass along the push.
            // With radius 4, a body 1 unit away and mass 2, that is 3 * 200 * 2 = 1200.
            Rigidbody r = objectsInSphere[i].transform.root.GetComponent<Rigidbody>();

            if (r != null) {
                Vector3 toBody = r.transform.position - origin;
                r.AddForce((Mathf.Clamp(radius - toBody.magnitude, 0, radius) * toBody.normalized) * 200 * r.mass);
            }
        }

        S_AudioManager.instance.PlayExplosionSound(origin);

        // Uses the first idle effect in this type's block of ten. When all ten are busy, the blast
        // has no visual.
        for (int i = 0; i < 10; i++) {
            if (!explosions[(int)type * 10 + i].activeSelf) {
                explosions[(int)type * 10 + i].transform.position = origin;
                explosions[(int)type * 10 + i].GetComponent<S_VFX>().Emit();
                break;
            }
        }
    }

    /// <summary>
    /// Friendly shots get their direction adjusted by the car with a range of 100 first. Every shot
    /// is a 100 unit raycast, and the impact effect faces back toward the shooter.
    /// </summary>
    public void ShootBullet(Vector3 origin, Vector3 direction, bool friendly, float damage) {
        if (friendly) {
            direction = S_Car._instance.CorrectEnemyDirection(direction, 100);
        }

        RaycastHit hit;
        if (Physics.Raycast(origin, direction.normalized, out hit, 100, (friendly) ? friendlyMask : enemyMask)) {
            BulletHits(hit.point, origin - hit.point);
            if (hit.collider.transform.root.tag == "Player") {
                S_Car._instance.Damage(damage);
            }
            else if (hit.collider.transform.root.tag == "Enemy" || hit.collider.tag == "Enemy") {
                // Unlike Explosion, this checks the root, then the collider parent's children, but
                // not the collider itself.
                lastHitReaper = hit.collider.transform.root.GetComponent<S_EnemyReaper>();
                if (lastHitReaper == null)
                    lastHitReaper = hit.collider.transform.parent.GetComponentInChildren<S_EnemyReaper>();
                // The laser's cached reaper is now this collider's.
                lastHitCollider = hit.collider;
                if (lastHitReaper != null)
                    lastHitReaper.Damage(damage);
            }
        }
    }

    /// <summary>
    /// The line is only drawn in the editor scene view. Damage per frame is the rate times the
    /// frame time, so 30 per second at a 0.02 second frame deals 0.6.
    /// </summary>
    public void ShootRay(Vector3 origin, float radius, float distance, Vector3 direction, bool friendly, float damageOverTime, S_LaserGun source) {
        Debug.DrawLine(origin, origin + distance * direction);

        RaycastHit hit;
        if (Physics.SphereCast(origin, radius, direction, out hit, distance, (friendly) ? friendlyMask : enemyMask)) {
            // The gun is told where the beam lands. On a miss it gets its own position and false.
            source.UpdateTargetSystem(hit.point, true);
            // The root reaper is looked up only when the hit collider changes. While the same
            // collider is held, the cached reaper is reused.
            if (hit.collider != lastHitCollider) {
                lastHitCollider = hit.collider;
                lastHitReaper = lastHitCollider.transform.root.GetComponent<S_EnemyReaper>();
            }

            if (hit.collider.transform.root.tag == "Player") {
                S_Car._instance.Damage(damageOverTime * Time.deltaTime);
            }
            else if (hit.collider.transform.root.tag == "Enemy" || hit.collider.tag == "Enemy") {
                // A null root reaper falls back to the collider parent's children and is stored
                // for later frames on this collider.
                if (lastHitReaper == null)
                    lastHitReaper = lastHitCollider.transform.parent.GetComponentInChildren<S_EnemyReaper>();
                if (lastHitReaper != null)
                    lastHitReaper.Damage(damageOverTime * Time.deltaTime);
            }
        }
        else {
            source.UpdateTargetSystem(source.transform.position, false);
        }
    }

    /// <summary>
    /// One shared pickup effect is moved to the spot and emitted again on each call.
    /// </summary>
    public void EmitPickup(Vector3 location) {
        pickupParticleSystem.transform.position = location;
        pickupParticleSystem.GetComponent<S_VFX>().Emit();
    }

    /// <summary>
    /// Takes the first hidden object of the 20. When none is free, the enemy gets no bar.
    /// </summary>
    public void ShowBar(S_EnemyReaper enemy) {
        for (int i = 0; i < hpBars.Length; i++) {
            if (!hpBars[i].activeSelf) {
                hpBars[i].GetComponent<S_EnemyHPDisplay>().SetUp(enemy);
                break;
            }
        }
    }

    public void ShowBonusText(string bonusText, Vector3 position) {
        for (int i = 0; i < hpBars.Length; i++) {
            if (!hpBars[i].activeSelf) {
                hpBars[i].GetComponent<S_EnemyHPDisplay>().SetUpForBonus(bonusText, position);
                break;
            }
        }
    }

    /// <summary>
    /// The boss bar is optional; without one, the call does nothing.
    /// </summary>
    public void SetupBossBar(S_EnemyReaper target) {
        if (bossBar != null) {
            bossBar.SetUp(target);
        }
    }

    public void HideBossBar() {
        if (bossBar != null) {
            bossBar.Hide();
        }
    }
}
