/*
 * Runs the title scene: the splash sequence, main menu, settings tabs, rate prompt, mission
 * selection on the planet, garage customisation, lootbox opening and a cross-promo popup.
 * Navigation is tracked in titleFlowState, which StartIE, Update and the show/hide methods read to
 * pick transitions and camera motion. Most screen changes fade welcomeCanvas child 0 in as a
 * cover, wait about two seconds, swap cameras or canvases, then fade it out again. Progress,
 * unlocks, equipped items and preferences are read from and written to DataManager.player, usually
 * followed by DataManager.Save. The garage maps unlocked prefab indexes to reused list rows so
 * that equip callbacks can find and disable the equipped row.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

public class S_GUIManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance in Awake; Start reaches the three cameras through it, and the
    /// public menu methods can be called through it without a scene reference.
    /// </summary>
    public static S_GUIManager instance;

    /// <summary>
    /// Seconds the Escape key has been held. Update resets it to zero on release and sets it to
    /// negative infinity after firing, so one long press opens the debug menu only once.
    /// </summary>
    private float debugTimer;

    [Header("Scene Setup")]
    public Camera mainCamera;
    public Camera garageCamera;
    public Camera lootboxCamera;
    public S_Planet planet;
    public S_Car garagedCar;
    public Transform planetOutline;

    [Header("Splash Menu")]
    public Transform welcomeCanvas;
    public S_GUIFadeInOut gameLogo, startGameButton;

    [Header("Main Menu")]
    public S_GUIFadeInOut[] mainMenuItems;
    public S_GUIFadeInOut newGamePrompt;

    [Header("Settings")]
    public S_GUIFadeInOut[] settingsMenuItems;
    public Button[] settingsMenuButtons;

    public S_GUIFadeInOut[] videoSettingsItems;
    public S_GUIFadeInOut[] audioSettingsItems;
    public S_GUIFadeInOut[] profileSettingsItems;

    public Text videoResolutionText, videoShadowsText, videoAOText;
    public Text audioMusicVolumeText, audioEngineVolumeText, audioEffectsVolumeText;
    public Slider audioMusicSlider, audioEngineSlider, audioEffectsSlider;
    public S_GUIFadeInOut profileDeleteWindow;

    [Header("Credits")]
    public S_GUIFadeInOut creditsHolder;

    [Header("Mission Menu")]
    public Transform rateUsMenu;
    public Transform missionInfo;
    public Transform missionName, missionDescription, missionMeta;
    public S_GUIFadeInOut startMissionButton, returnToMainButton;
    public Button previousMissionButton, nextMissionButton;
    public S_GUIFadeInOut[] missionQuests;
    public Sprite[] missionSprites;
    public S_DailyQuestCountdown dailyQuestCountdown;
    public GameObject missionLootboxNotification;
    public Text misslionLootboxNotificationText;

    [Header("Lootbox Menu")]
    public GameObject lootboxScene;
    public Animator lootboxAnim;
    public GameObject lootboxAvailableButton, lootboxUnavailableButton;
    public Text lootboxesRemainingText;
    public Transform[] lootboxRewards;
    public Text[] lootboxRewardNames;
    public S_GUIFadeInOut[] lootboxRewardDuplicate;
    public Color[] rarityColors;
    public Material[] rarityGlowMaterials, rarityGlowboxMaterials;

    [Header("Garage")]
    public Canvas garageCanvas;
    public S_CarMeter[] garageBars;
    public S_GUIFadeInOut garageSubCanvas;
    public Transform garageSubCanvasList, garageSubCanvasNormalList, garageSubCanvasFlagList, garageSubCanvasStickerList, garageSubCanvasFumesList;
    public Button[] garageButtons;
    public GameObject garageSpecial;
    public Text garageSpecialText;
    public ParticleSystem garageCombustionShowcase;

    [Header("Tutorial")]
    public S_TutorialCanvas tutorial;

    [Header("Cross Promo")]
    public GameObject cpsCanvas;
    public S_GUIFadeInOut cpsHolder;
    public Image cpsImage;
    /// <summary>
    /// Set by QueueCPS once a promo image exists; StartIE shows the popup after the splash only
    /// when this is true.
    /// </summary>
    private bool cpsReady;
    /// <summary>
    /// Countdown for the promo popup: ShowCPS sets it to 1 and Update subtracts 0.1 per second, so
    /// the popup hides itself after about ten seconds.
    /// </summary>
    private float cpsFillAmount;
    public Image cpsCloseFill;

    /// <summary>
    /// Current screen. Update picks the camera field of view from it, HideGarageMenu only acts in
    /// InGarage, and ShowLootboxMenuIE only fades when coming from InLevelSelection.
    /// </summary>
    private TitleFlow titleFlowState;
    private string selectedMapName;
    /// <summary>
    /// PartType index of the garage submenu last opened; EquipGarageItem and EquipGarageFlag store
    /// the chosen index in equippedItems at this slot, and a second tap on the same group closes
    /// the submenu.
    /// </summary>
    private int itemGroupSelected;
    /// <summary>
    /// Maps an upgrade's prefab index to the row it occupies in the normal garage list, filled by
    /// ShowGarageSubmenu. Rows are packed, so with only prefabs 0, 3 and 5 unlocked, prefab 5 sits
    /// in row 2.
    /// </summary>
    private int[] garageItemIndexes;
    /// <summary>
    /// Same prefab-to-row map for the flag grid; sized in Start from the number of rows in the flag
    /// list content.
    /// </summary>
    private int[] garageFlagIndexes;
    /// <summary>
    /// Same prefab-to-row map for the fumes list; EquipGarageItem uses it to disable the equipped
    /// fumes row.
    /// </summary>
    private int[] garageFumeIndexes;
    /// <summary>
    /// Next whole second at which Update refreshes the daily quest countdown; keeps that refresh to
    /// once per second instead of every frame.
    /// </summary>
    private int wholeTick;
    /// <summary>
    /// Index of the planet location shown in the mission info, set by UpdateMissionInfo and used
    /// for the once-per-second daily quest refresh.
    /// </summary>
    private int selectedLevelIndex;
    /// <summary>
    /// Best possible car stats, built in Start as the sum over part types of each type's highest
    /// per-part value; UpdateGarageBars divides the current stats by these to fill the meters.
    /// </summary>
    private CarHandling maxStats;
    /// <summary>
    /// True from the moment a lootbox starts opening until the reward animation has had time to
    /// play, so taps in between do not start a second opening.
    /// </summary>
    private bool lootboxOpening;

    /// <summary>
    /// Keeps the first instance as the singleton and destroys the whole GameObject of any later
    /// copy.
    /// </summary>
    void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Prepares the title scene in order: tutorial, promo canvas, muted engine, volume sliders from
    /// saved preferences, the welcome canvas, the flow state, the intro coroutine, the garage index
    /// maps, post processing and the maximum stats.
    /// </summary>
    void Start()
    {
        tutorial.Setup();

        cpsCanvas.SetActive(true);

        // The garage car lives in this scene too, so its engine sound is muted while the menus are
        // showing.
        S_Car._instance.MuteEngine();
        audioMusicSlider.value = DataManager.player.MusicVolume;
        audioEngineSlider.value = DataManager.player.EngineVolume;
        audioEffectsSlider.value = DataManager.player.EffectsVolume;
        welcomeCanvas.gameObject.SetActive(true);

        // DataManager.instance.inGame tells a level return apart from a cold start; it is cleared
        // here so a later reload of this scene starts as a normal launch. Otherwise titleFlowState
        // keeps its default value.
        if (DataManager.instance.inGame)
        {
            DataManager.instance.inGame = false;
            titleFlowState = TitleFlow.ReturningFromLevel;
        }

        // Started by name. In the ReturningFromLevel branch StartIE never yields, so it runs to
        // the end right here, before the garage arrays and maxStats below are set up.
        StartCoroutine("StartIE");

        // Each map is as long as its list has rows, and ShowGarageSubmenu writes into it by prefab
        // index, so the lists need at least as many rows as there are prefabs of that kind. Flag
        // and fume rows sit two levels below their list roots.
        garageItemIndexes = new int[garageSubCanvasList.childCount];
        garageFlagIndexes = new int[garageSubCanvasFlagList.GetChild(0).GetChild(0).childCount];
        garageFumeIndexes = new int[garageSubCanvasFumesList.GetChild(0).GetChild(0).childCount];

        // Post processing ambient occlusion
        instance.mainCamera.GetComponent<PostProcessingBehaviour>().enabled = DataManager.player.AmbientOcclusion;
        // Ambient occlusion is the post-processing effect controlled by the player's preference,
        // so all three cameras follow the saved flag; ToggleAO repeats the same three assignments.
        instance.garageCamera.GetComponent<PostProcessingBehaviour>().enabled = DataManager.player.AmbientOcclusion;
        instance.lootboxCamera.GetComponent<PostProcessingBehaviour>().enabled = DataManager.player.AmbientOcclusion;

        // Calculate max stats
        for (int i = 0; i <= 8; i++)
        {
            // Runs for part types 0 to 8, nine in all. For each type the best value of each stat
            // over all its prefabs is found, and the type maxima are then added together; Flags,
            // Combustion and Props only count if their enum values fall in that range.
            float mass = 0, torque = 0, topSpeed = 0, handling = 0, jetpackCharge = 0, jetpackCooldown = 0, hitPoints = 0;
            // Prefabs with no S_ItemStats are skipped, so they add nothing to the maxima.
            for (int j = 0; j < S_PrefabManager.instance.GetUpgradesLen((PartType)i); j++)
            {
                S_ItemStats tmpStats = S_PrefabManager.instance.GetPart((PartType)i, j).GetComponent<S_ItemStats>();
                if (tmpStats != null)
                {
                    mass = Mathf.Max(mass, tmpStats.stats.mass);
                    torque = Mathf.Max(torque, tmpStats.stats.torque);
                    topSpeed = Mathf.Max(topSpeed, tmpStats.stats.topSpeed);
                    handling = Mathf.Max(handling, tmpStats.stats.handling);
                    jetpackCharge = Mathf.Max(jetpackCharge, tmpStats.stats.jetpackCharge);
                    jetpackCooldown = Mathf.Max(jetpackCooldown, tmpStats.stats.jetpackCooldown);
                    hitPoints = Mathf.Max(hitPoints, tmpStats.stats.hitPoints);
                }
            }
            // Summing per-type maxima gives the stats of a car fitted with the best part of every
            // kind. For example, engine torque maxima of 40 and tire torque maxima of 10 add to
            // 50.
            maxStats.mass += mass;
            maxStats.torque += torque;
            maxStats.topSpeed += topSpeed;
            maxStats.handling += handling;
            maxStats.jetpackCharge += jetpackCharge;
            maxStats.jetpackCooldown += jetpackCooldown;
            maxStats.hitPoints += hitPoints;
        }
        // Torque and top speed get 15 percent of headroom and jetpack charge an extra 0.1. These
        // stay denominators in UpdateGarageBars, so a fully upgraded car still leaves a small gap
        // on those bars; 50 torque becomes 57.5.
        maxStats.torque *= 1.15f;
        maxStats.topSpeed *= 1.15f;
        maxStats.jetpackCharge += 0.1f;
    }

    /// <summary>
    /// Plays the intro for a cold start, or for a return from a level goes straight to lootboxes or
    /// missions; both paths end by saving.
    /// </summary>
    IEnumerator StartIE()
    {
        if (titleFlowState == TitleFlow.FirstLaunch)
        {
            // Timeline from start: 0.1 s fade in child 1, 1.1 s child 2 with the logo sound, 3.1 s
            // menu music and fade out of children 0 and 1, 4.1 s child 2 fades out and the game
            // logo and start button fade in.
            yield return new WaitForSeconds(0.1f);
            welcomeCanvas.GetChild(1).GetComponent<S_GUIFadeInOut>().FadeIn();
            yield return new WaitForSeconds(1f);
            welcomeCanvas.GetChild(2).GetComponent<S_GUIFadeInOut>().FadeIn();
            S_AudioManager.instance.PlayLogoSound();
            yield return new WaitForSeconds(2f);
            S_AudioManager.instance.PlayMusicMenu();
            welcomeCanvas.GetChild(0).GetComponent<S_GUIFadeInOut>().FadeOut();
            welcomeCanvas.GetChild(1).GetComponent<S_GUIFadeInOut>().FadeOut();
            yield return new WaitForSeconds(1f);
            welcomeCanvas.GetChild(2).GetComponent<S_GUIFadeInOut>().FadeOut();
            gameLogo.FadeIn();
            startGameButton.FadeIn();
            // The popup is shown only when an image has been queued and its URL is not among those
            // the player already clicked, so a promo opened once never reappears here.
            if (cpsReady && !DataManager.cps.ClickedOnCrosspromos.Contains(DataManager.cpsUrl))
            {
                ShowCPS();
            }
        }
        else if (titleFlowState == TitleFlow.ReturningFromLevel)
        {
            // No waits on this path: the cover from the level load is faded out at once and music
            // resumes.
            S_AudioManager.instance.PlayMusicMenu();
            welcomeCanvas.GetChild(0).GetComponent<S_GUIFadeInOut>().FadeOut();

            // Unopened lootboxes take priority over the mission screen, with tutorial 7 explaining
            // them; otherwise the mission flow, including the rate prompt check, follows.
            if (DataManager.player.Lootboxes > 0)
            {
                ShowLootboxMenu();
                S_TutorialCanvas.instance.ShowTutorial(7);
            }
            else
            {
                EnterMissionMenuFromGame();
            }
        }

        // Reached on both paths; on a level return it runs inside Start because nothing above
        // yielded.
        DataManager.Save();
    }

    /// <summary>
    /// Called from the start button: leaves the splash by fading out the logo and button and
    /// bringing in the main menu.
    /// </summary>
    public void EnterMainMenu()
    {
        S_AudioManager.instance.PlayMenuSlide();

        titleFlowState = TitleFlow.InMainMenu;
        gameLogo.FadeOut();
        startGameButton.FadeOut();

        ShowMainMenu();
    }

    /// <summary>
    /// Fades every menu entry in, 0.1 s apart, then keeps only one of the first two entries active:
    /// entry 0 for an untouched profile (level 1 with zero XP), entry 1 otherwise.
    /// </summary>
    public void ShowMainMenu()
    {
        for (int i = 0; i < mainMenuItems.Length; i++)
        {
            mainMenuItems[i].FadeInWithDelay(i * 0.1f);
        }
        if(DataManager.player.Level == 1 && DataManager.player.XP == 0)
        {
            mainMenuItems[0].gameObject.SetActive(true);
            mainMenuItems[1].gameObject.SetActive(false);
        }
        else
        {
            mainMenuItems[0].gameObject.SetActive(false);
            mainMenuItems[1].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Fades entries out with the same 0.1 s stagger and also closes the new game prompt if it is
    /// showing, so HideMainMenu can be called from any main menu state.
    /// </summary>
    public void HideMainMenu()
    {
        for (int i = 0; i < mainMenuItems.Length; i++)
        {
            mainMenuItems[i].FadeOutWithDelay(i * 0.1f);
        }
        if (newGamePrompt.gameObject.activeSelf) {
            newGamePrompt.FadeOut();
        }
    }

    /// <summary>
    /// Goes from the main menu to the mission panel and shows tutorial 14.
    /// </summary>
    public void Continue()
    {
        S_AudioManager.instance.PlayMenuSlide();
        HideMainMenu();
        ShowMissionPanel();
        S_TutorialCanvas.instance.ShowTutorial(14);
    }

    /// <summary>
    /// An untouched profile (level 1, zero XP) goes straight to the mission panel; any progress
    /// first brings up the confirmation prompt.
    /// </summary>
    public void NewGame()
    {
        S_AudioManager.instance.PlayMenuSlide();
        if (DataManager.player.Level == 1 && DataManager.player.XP == 0)
        {
            HideMainMenu();
            ShowMissionPanel();
        }
        else
        {
            HideMainMenu();
            newGamePrompt.FadeIn();
        }
    }

    /// <summary>
    /// Confirmation for a new game: the saved game is deleted and NewGame runs again, which goes
    /// straight to the mission panel if the deletion leaves the profile at level 1 with zero XP.
    /// </summary>
    public void NewGameProceed() {
        newGamePrompt.FadeOut();
        DataManager.DeleteSavedGame();
        NewGame();
    }
    /// <summary>
    /// Cancelling the prompt returns to the main menu without touching the save.
    /// </summary>
    public void NewGameReturn() {
        newGamePrompt.FadeOut();
        ShowMainMenu();
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Entry to the mission screen after a level or from StartIE. The rate prompt appears once
    /// total kills reach ShowRateTries and the game is not yet rated; otherwise the mission panel
    /// is shown.
    /// </summary>
    public void EnterMissionMenuFromGame()
    {
        welcomeCanvas.GetChild(0).GetComponent<S_GUIFadeInOut>().FadeOut();
        titleFlowState = TitleFlow.InMainMenu;

        if (!DataManager.player.Rated && DataManager.player.ShowRateTries <= DataManager.player.TotalKills) {
            ShowRateUs();
        } else {
            ShowMissionPanel();
        }
    }

    /// <summary>
    /// Fades in every child of the rate menu 0.1 s apart; if the game is already rated it skips the
    /// prompt and shows the mission panel.
    /// </summary>
    public void ShowRateUs() {
        if (!DataManager.player.Rated) {
            for (int i = 0; i < rateUsMenu.childCount; i++) {
                rateUsMenu.GetChild(i).GetComponent<S_GUIFadeInOut>().FadeInWithDelay(i * 0.1f);
            }
        } else {
            ShowMissionPanel();
        }
    }

    /// <summary>
    /// Every rate button ends here, so whichever answer the player gives, the mission panel
    /// follows.
    /// </summary>
    public void HideRateUs() {
        for (int i = 0; i < rateUsMenu.childCount; i++) {
            rateUsMenu.GetChild(i).GetComponent<S_GUIFadeInOut>().FadeOutWithDelay(i * 0.1f);
        }
        ShowMissionPanel();
    }

    /// <summary>
    /// Opens the store page, marks the game as rated so the prompt never returns, and saves before
    /// leaving.
    /// </summary>
    public void RateGame() {
        Application.OpenURL("market://details?id=com.example.app");
        DataManager.player.Rated = true;
        DataManager.Save();
        HideRateUs();
    }
    public void RateGameLater() {
        // Raises the kill threshold to twice its old value plus 100: 0 becomes 100, then 300, then
        // 700, so each postponement waits much longer.
        DataManager.player.ShowRateTries += 100 + DataManager.player.ShowRateTries;
        DataManager.Save();
        HideRateUs();
    }
    /// <summary>
    /// Declining for good uses the same Rated flag as rating, so the prompt stops for either
    /// answer.
    /// </summary>
    public void RateNever() {
        DataManager.player.Rated = true;
        DataManager.Save();
        HideRateUs();
    }

    /// <summary>
    /// Builds the mission screen for DataManager.player.LevelIndex: lootbox badge, staggered panel
    /// fade, arrow and start button states, the post-victory auto-advance, then recentres the
    /// planet.
    /// </summary>
    public void ShowMissionPanel()
    {
        S_AudioManager.instance.PlayMenuSlide();
        titleFlowState = TitleFlow.InLevelSelection;
        // The badge shows the exact count up to 9 and "9+" from 10 upward: 3 lootboxes show "3",
        // 12 show "9+".
        if (DataManager.player.Lootboxes > 0)
        {
            missionLootboxNotification.SetActive(true);
            if (DataManager.player.Lootboxes < 10)
            {
                misslionLootboxNotificationText.text = DataManager.player.Lootboxes.ToString();
            }
            else
            {
                misslionLootboxNotificationText.text = "9+";
            }
        }
        else
        {
            missionLootboxNotification.SetActive(false);
        }
        // Every child but the last fades in 0.1 s apart. The last child stays hidden at index 4 or
        // when the current level is already beaten; UpdateMissionInfo applies the same rule for
        // the location shown.
        for (int i = 0; i < missionInfo.childCount; i++)
        {
            if (i != missionInfo.childCount - 1)
            {
                missionInfo.GetChild(i).GetComponent<S_GUIFadeInOut>().FadeInWithDelay(i * 0.1f);
            }
            else
            {
                if (DataManager.player.LevelIndex == 4 || DataManager.player.LevelBeaten(DataManager.player.LevelIndex))
                {
                    missionInfo.GetChild(i).gameObject.SetActive(false);
                }
                else
                {
                    missionInfo.GetChild(i).GetComponent<S_GUIFadeInOut>().FadeInWithDelay(i * 0.1f);
                }
            }
        }

        // Arrow buttons are disabled at either end of planet.targets so LevelIndex stays in range.
        if (DataManager.player.LevelIndex == 0)
        {
            previousMissionButton.interactable = false;
        }
        else
        {
            previousMissionButton.interactable = true;
        }

        if (DataManager.player.LevelIndex == planet.targets.Length - 1)
        {
            nextMissionButton.interactable = false;
        }
        else
        {
            nextMissionButton.interactable = true;
        }

        // A mission can start only if it is the first one or the one before it is beaten;
        // short-circuiting means index -1 is never read.
        if (DataManager.player.LevelIndex == 0 || DataManager.player.LevelsBeaten[DataManager.player.LevelIndex-1])
        {
            startMissionButton.GetComponent<Button>().interactable = true;
        }
        else
        {
            startMissionButton.GetComponent<Button>().interactable = false;
        }

        // After a won level both arrows are locked and the flag is cleared so this runs once;
        // ShowMissionPanelIE then moves to the next mission after 2.5 s, and tutorials 9 to 13
        // match level indexes 0 to 4.
        if (DataManager.instance.returnedFromVictory)
        {
            nextMissionButton.interactable = false;
            previousMissionButton.interactable = false;
            DataManager.instance.returnedFromVictory = false;
            StartCoroutine(ShowMissionPanelIE());

            if(DataManager.player.LevelIndex == 0)
            {
                S_TutorialCanvas.instance.ShowTutorial(9);
            }

            if (DataManager.player.LevelIndex == 1)
            {
                S_TutorialCanvas.instance.ShowTutorial(10);
            }

            if (DataManager.player.LevelIndex == 2)
            {
                S_TutorialCanvas.instance.ShowTutorial(11);
            }

            if (DataManager.player.LevelIndex == 3)
            {
                S_TutorialCanvas.instance.ShowTutorial(12);
            }

            if (DataManager.player.LevelIndex == 4)
            {
                S_TutorialCanvas.instance.ShowTutorial(13);
            }
        }

        // Centred on the current index last, after the buttons are set; tutorial 0 is requested on
        // every visit.
        planet.CenterPoint(DataManager.player.LevelIndex);
        S_TutorialCanvas.instance.ShowTutorial(0);
    }

    /// <summary>
    /// Auto-advance after a victory; NextMission only moves while there is a later target and also
    /// resets the next arrow and the start button.
    /// </summary>
    IEnumerator ShowMissionPanelIE()
    {
        yield return new WaitForSeconds(2.5f);
        NextMission();
        // At the last mission NextMission does not move, so the lock is lifted here.
        previousMissionButton.interactable = true;
    }

    /// <summary>
    /// Fades every mission panel child out, including the last one even when it is inactive.
    /// </summary>
    public void HideMissionPanel()
    {
        for (int i = 0; i < missionInfo.childCount; i++)
        {
            missionInfo.GetChild(i).GetComponent<S_GUIFadeInOut>().FadeOut();
        }
    }

    /// <summary>
    /// Returns to the main menu: closes all tutorials, hides the mission panel and lets the planet
    /// spin again.
    /// </summary>
    public void BackToMainMenu()
    {
        S_TutorialCanvas.instance.HideTutorial(-1);
        HideMissionPanel();
        ShowMainMenu();
        planet.ResumeRotating();
        titleFlowState = TitleFlow.InMainMenu;
    }

    /// <summary>
    /// Steps LevelIndex back by one and recentres the planet, then applies the same arrow and
    /// start-button rules as ShowMissionPanel; does nothing at index 0.
    /// </summary>
    public void PreviousMission()
    {
        if (DataManager.player.LevelIndex > 0)
        {
            S_AudioManager.instance.PlayButtonTap();
            DataManager.player.LevelIndex--;
            planet.CenterPoint(DataManager.player.LevelIndex);

            if (DataManager.player.LevelIndex == 0)
            {
                previousMissionButton.interactable = false;
            }
            else
            {
                previousMissionButton.interactable = true;
            }

            if (DataManager.player.LevelIndex == planet.targets.Length - 1)
            {
                nextMissionButton.interactable = false;
            }
            else
            {
                nextMissionButton.interactable = true;
            }

            // The index here is at least 0 after the decrement, so index 0 is always startable and
            // any other needs the previous level beaten.
            if (DataManager.player.LevelIndex == 0 || DataManager.player.LevelsBeaten[DataManager.player.LevelIndex - 1])
            {
                startMissionButton.GetComponent<Button>().interactable = true;
            }
            else
            {
                startMissionButton.GetComponent<Button>().interactable = false;
            }
        }
    }

    /// <summary>
    /// Steps LevelIndex forward by one while a later target exists, with the same button rules; the
    /// index never passes planet.targets.Length - 1.
    /// </summary>
    public void NextMission()
    {
        if (DataManager.player.LevelIndex < planet.targets.Length - 1)
        {
            S_AudioManager.instance.PlayButtonTap();
            DataManager.player.LevelIndex++;
            planet.CenterPoint(DataManager.player.LevelIndex);

            if (DataManager.player.LevelIndex == 0)
            {
                previousMissionButton.interactable = false;
            }
            else
            {
                previousMissionButton.interactable = true;
            }

            if (DataManager.player.LevelIndex == planet.targets.Length - 1)
            {
                nextMissionButton.interactable = false;
            }
            else
            {
                nextMissionButton.interactable = true;
            }

            if (DataManager.player.LevelIndex == 0 || DataManager.player.LevelsBeaten[DataManager.player.LevelIndex-1])
            {
                startMissionButton.GetComponent<Button>().interactable = true;
            }
            else
            {
                startMissionButton.GetComponent<Button>().interactable = false;
            }
        }
    }

    /// <summary>
    /// Fills the mission panel for one planet location: name, description, best score, the last
    /// child's visibility, active quests and the daily countdown. It also records the location's
    /// level name and index for StartLevel and Update.
    /// </summary>
    public void UpdateMissionInfo(S_PlanetLocation location)
    {
        DataManager.instance.UpdateQuests();

        // Description
        missionName.GetComponent<Text>().text = location.locationName;
        // Locations whose previous level is not beaten keep their description hidden behind
        // "Status unknown".
        if (location.index == 0 || DataManager.player.LevelsBeaten[location.index-1])
        {
            missionDescription.GetComponent<Text>().text = location.description;
        }
        else
        {
            missionDescription.GetComponent<Text>().text = "Status unknown";
        }

        // Best score and distance show only when a score above zero exists and the level is
        // unlocked; otherwise the location reads as unexplored.
        if (DataManager.player.Scores[location.index] > 0 && DataManager.player.LevelUnlocked(location.index))
        {
            string meters = DataManager.player.Distances[location.index].ToString();
            string points = DataManager.player.Scores[location.index].ToString();
            missionMeta.GetComponent<Text>().text = "Best score: <color=#FF8A3EFF>" + points + "</color>, traveled <color=#FF8A3EFF>" + meters + "m</color>";
        }
        else
        {
            missionMeta.GetComponent<Text>().text = "Location not explored";
        }

        // Same rule as ShowMissionPanel for the last panel child, extended to hide it on locked
        // locations too.
        if (location.index == 4 || DataManager.player.LevelBeaten(location.index) || !DataManager.player.LevelUnlocked(location.index))
        {
            missionInfo.GetChild(missionInfo.childCount - 1).gameObject.SetActive(false);
        }
        else
        {
            missionInfo.GetChild(missionInfo.childCount - 1).gameObject.SetActive(true);
        }

        // Quests
        selectedMapName = location.level;
        int activeQuestCounter = 0;
        // Quests that are active and not complete fill the missionQuests slots from the top, so
        // with quests 0 and 2 active, quest 2 appears in slot 1.
        for (int i = 0; i < DataManager.player.Quests[location.index].Length; i++)
        {
            if (DataManager.player.QuestActive(location.index, i) && !DataManager.player.QuestComplete(location.index, i))
            {
                Transform quest = missionQuests[activeQuestCounter].transform;
                quest.gameObject.SetActive(true);
                quest.GetChild(0).GetComponent<Text>().text = GetQuestDescription(DataManager.player.Quests[location.index][i]);
                activeQuestCounter++;
                int current = DataManager.player.Quests[location.index][i].currentValue;
                int target = DataManager.player.Quests[location.index][i].targetValue;
                // The Min cap keeps overshoot from overfilling the bar, and the float cast forces
                // real division: current 150 of target 100 fills 1.0 and reads "100 / 100",
                // current 30 fills 0.3.
                quest.GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = (float)Mathf.Min(current, target) / target;
                // missionSprites is indexed by the quest type's enum value, so it needs one sprite
                // per QuestType in enum order.
                quest.GetChild(1).GetChild(1).GetComponent<Image>().sprite = missionSprites[(int)DataManager.player.Quests[location.index][i].type];
                quest.GetChild(2).GetComponent<Text>().text = Mathf.Min(current, target) + " / " + target;
            }
        }
        // Slots past the last filled one are hidden so quests from a previously shown location do
        // not linger.
        for (int i = activeQuestCounter; i < missionQuests.Length; i++)
        {
            missionQuests[i].gameObject.SetActive(false);
        }

        selectedLevelIndex = location.index;
        UpdateDailyQuestTimer(selectedLevelIndex);
    }

    /// <summary>
    /// Decides from the location's first quest whether to show the daily countdown; called from
    /// UpdateMissionInfo and once per second from Update.
    /// </summary>
    public void UpdateDailyQuestTimer(int planetIndex)
    {
        if (DataManager.player.Quests != null && DataManager.player.Quests[planetIndex] != null)
        {
            // Only quest 0 is checked, so a location counts as daily when its first quest is
            // daily.
            if (DataManager.player.Quests[planetIndex][0].daily)
            {
                DateTime completedTime = DataManager.player.DailyQuestsCompletedAt[planetIndex];
                // The cooldown ends 20 hours after completion: completed at 08:00 and now 20:00
                // leaves 8 hours to show.
                TimeSpan timeOnCooldown = completedTime.Add(TimeSpan.FromHours(20f)) - DateTime.Now;
                // Once the cooldown has passed, the countdown is hidden and, if quest 0 is still
                // inactive, it is reactivated and the planet recentred on the selected location;
                // this branch runs every second after expiry.
                if(timeOnCooldown.TotalSeconds < 0)
                {
                    dailyQuestCountdown.SetUp(false);
                    //have to play animation only once
                    if (!DataManager.player.QuestActive(planetIndex, 0))
                    {
                        DataManager.player.Quests[planetIndex][0].active = true;
                        planet.CenterPoint(selectedLevelIndex);
                    }
                }
                else
                {
                    dailyQuestCountdown.SetUp(true);
                    dailyQuestCountdown.UpdateTimer(timeOnCooldown);
                }
            }
            else
            {
                dailyQuestCountdown.SetUp(false);
            }
        }
    }

    /// <summary>
    /// Turns a quest into rich-text UI copy with the target in highlight colour; accumulative
    /// quests read as a running total, the others as a single patrol. Unlisted types return an
    /// empty string.
    /// </summary>
    public string GetQuestDescription(S_Quest quest)
    {
        string str = string.Empty;
        switch (quest.type)
        {
            case QuestType.Distance:
            {
                if (quest.accumulative)
                {
                    str = "Travel total of <color=\"#FF8A3EFF\">" + quest.targetValue + "</color> meters.";
                }
                else
                {
                    str = "Travel <color=\"#FF8A3EFF\">" + quest.targetValue + "</color> meters in one patrol.";
                }
                break;
            }
            case QuestType.Score:
            {
                if (quest.accumulative)
                {
                    str = "Score total of <color=\"#FF8A3EFF\">" + quest.targetValue + "</color> points.";
                }
                else
                {
                    str = "Score <color=\"#FF8A3EFF\">" + quest.targetValue + "</color> points in one patrol.";
                }
                break;
            }
            case QuestType.Collectibles:
            {
                if (quest.accumulative)
                {
                    str = "Collect total of <color=\"#FF8A3EFF\">" + quest.targetValue + "</color> energy containers.";
                }
                else
                {
                    str = "Collect <color=\"#FF8A3EFF\">" + quest.targetValue + "</color> energy containers in one patrol.";
                }
                break;
            }
            case QuestType.Kills:
            {
                if (quest.accumulative)
                {
                    str = "Destroy total of <color=\"#FF8A3EFF\">" + quest.targetValue + "</color> enemies.";
                }
                else
                {
                    str = "Destroy <color=\"#FF8A3EFF\">" + quest.targetValue + "</color> enemies in one patrol.";
                }
                break;
            }
            case QuestType.Bombs:
            {
                if (quest.accumulative)
                {
                    str = "Destroy total of <color=\"#FF8A3EFF\">" + quest.targetValue + "</color> mines.";
                }
                else
                {
                    str = "Destroy <color=\"#FF8A3EFF\">" + quest.targetValue + "</color> mines in one patrol.";
                }
                break;
            }
            case QuestType.Turrets:
            {
                if (quest.accumulative)
                {
                    str = "Destroy total of <color=\"#FF8A3EFF\">" + quest.targetValue + "</color> turrets.";
                }
                else
                {
                    str = "Destroy <color=\"#FF8A3EFF\">" + quest.targetValue + "</color> turrets in one patrol.";
                }
                break;
            }
            case QuestType.Drones:
            {
                if (quest.accumulative)
                {
                    str = "Destroy total of <color=\"#FF8A3EFF\">" + quest.targetValue + "</color> sentinels.";
                }
                else
                {
                    str = "Destroy <color=\"#FF8A3EFF\">" + quest.targetValue + "</color> sentinels in one patrol.";
                }
                break;
            }
            case QuestType.Fighters:
            {
                if (quest.accumulative)
                {
                    str = "Destroy total of <color=\"#FF8A3EFF\">" + quest.targetValue + "</color> bombers.";
                }
                else
                {
                    str = "Destroy <color=\"#FF8A3EFF\">" + quest.targetValue + "</color> bombers in one patrol.";
                }
                break;
            }
            case QuestType.Bombers:
            {
                if (quest.accumulative)
                {
                    str = "Destroy total of <color=\"#FF8A3EFF\">" + quest.targetValue + "</color> vanguard.";
                }
                else
                {
                    str = "Destroy <color=\"#FF8A3EFF\">" + quest.targetValue + "</color> vanguard.";
                }
                break;
            }
        }
        return str;
    }

    /// <summary>
    /// Starts the selected level: hides tutorial 0, plays the start sound and switches to
    /// LevelStarting, which makes Update zoom and dolly the camera during the fade.
    /// </summary>
    public void StartLevel()
    {
        S_TutorialCanvas.instance.HideTutorial(0);
        S_AudioManager.instance.PlayMissionStart();
        StartCoroutine(StartLevelIE());
        titleFlowState = TitleFlow.LevelStarting;
    }

    /// <summary>
    /// Hides the panel, waits 0.5 s, fades the cover in and after 2 s more collects garbage, stops
    /// menu music and loads the scene named by the last UpdateMissionInfo call.
    /// </summary>
    IEnumerator StartLevelIE()
    {
        HideMissionPanel();
        yield return new WaitForSeconds(0.5f);
        welcomeCanvas.GetChild(0).GetComponent<S_GUIFadeInOut>().FadeIn();
        yield return new WaitForSeconds(2f);
        System.GC.Collect();
        S_AudioManager.instance.StopMusicMenu();
        SceneManager.LoadScene(selectedMapName);
    }

    /// <summary>
    /// Garage button. Pending lootboxes are shown first, and leaving the lootbox screen later leads
    /// on to the garage; the mission panel is hidden in both cases if it is up.
    /// </summary>
    public void OpenGarage()
    {
        S_AudioManager.instance.PlayMenuSlide();

        // Show lootbox?
        if (DataManager.player.Lootboxes > 0)
        {
            if (missionInfo.gameObject.activeSelf)
            {
                HideMissionPanel();
            }
            ShowLootboxMenu();
        }
        else
        {
            // Show garage
            if (missionInfo.gameObject.activeSelf)
            {
                HideMissionPanel();
            }
            ShowGarageMenu();
        }
    }

    public void ShowGarageMenu()
    {
        StartCoroutine(ShowGarageMenuIE());
    }

    /// <summary>
    /// Fades the cover in, waits 2 s, then builds the garage behind it; HideLootboxMenuIE calls the
    /// second stage directly because its own fade has already covered the screen.
    /// </summary>
    IEnumerator ShowGarageMenuIE()
    {
        welcomeCanvas.GetChild(0).GetComponent<S_GUIFadeInOut>().FadeIn();
        yield return new WaitForSeconds(2f);
        StartCoroutine(ShowGarageMenuIE2());
    }

    /// <summary>
    /// Switches to the garage: state, canvas, category buttons, then the garage camera and car,
    /// uncovering the screen and filling the stat bars.
    /// </summary>
    IEnumerator ShowGarageMenuIE2()
    {
        titleFlowState = TitleFlow.InGarage;
        garageCanvas.gameObject.SetActive(true);

        // A category button is enabled only if some upgrade from index 1 upward is unlocked, so a
        // group holding only its index 0 item cannot be opened.
        for (int i = 0; i < garageButtons.Length; i++)
        {
            bool unlockedOne = false;
            int type = i;
            // Secondary weapons share the primary weapons unlock list.
            if (type == (int)PartType.SecondaryWeapons)
            {
                type = (int)PartType.PrimaryWeapons;
            }
            for (int j = 1; j < DataManager.player.Upgrades[type].Length; j++)
            {
                if (DataManager.player.Upgrades[type][j])
                {
                    unlockedOne = true;
                    break;
                }
            }
            if (unlockedOne)
            {
                garageButtons[i].interactable = true;
            }
            else
            {
                garageButtons[i].interactable = false;
            }
        }

        // Turning the main camera off hands the view to the garage camera while the cover is still
        // up.
        mainCamera.gameObject.SetActive(false);
        garageCamera.gameObject.SetActive(true);
        garagedCar.gameObject.SetActive(true);
        welcomeCanvas.GetChild(0).GetComponent<S_GUIFadeInOut>().FadeOut();
        UpdateGarageBars();
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Acts only in InGarage; HideGarageMenuIE leaves that state straight away, so a second tap
    /// during the fade is ignored.
    /// </summary>
    public void HideGarageMenu()
    {
        if (titleFlowState == TitleFlow.InGarage)
        {
            S_AudioManager.instance.PlayMenuSlide();
            StartCoroutine(HideGarageMenuIE());
        }
    }

    /// <summary>
    /// Covers the screen, closes the submenu, waits 2 s, then swaps back to the main camera,
    /// uncovers and rebuilds the mission panel, showing tutorial 8.
    /// </summary>
    IEnumerator HideGarageMenuIE()
    {
        titleFlowState = TitleFlow.InLevelSelection;
        welcomeCanvas.GetChild(0).GetComponent<S_GUIFadeInOut>().FadeIn();
        if (garageSubCanvas.gameObject.activeSelf)
        {
            garageSubCanvas.FadeOut();
        }
        yield return new WaitForSeconds(2f);
        S_TutorialCanvas.instance.ShowTutorial(8);
        garageCanvas.gameObject.SetActive(false);
        mainCamera.gameObject.SetActive(true);
        garageCamera.gameObject.SetActive(false);
        garagedCar.gameObject.SetActive(true);
        welcomeCanvas.GetChild(0).GetComponent<S_GUIFadeInOut>().FadeOut();
        ShowMissionPanel();
    }

    /// <summary>
    /// Opens or switches the garage submenu for a PartType index; tapping the group that is already
    /// open closes it. The props info panel is visible only for Props.
    /// </summary>
    public void ShowGarageSubmenu(int index)
    {
        if (index == (int)PartType.Props)
        {
            garageSpecial.SetActive(true);
        }
        else
        {
            garageSpecial.SetActive(false);
        }
        S_AudioManager.instance.PlayButtonTap();
        // Rebuilds when the group changes or the submenu is closed; the else branch at the end
        // handles the second tap on the open group.
        if (index != itemGroupSelected || !garageSubCanvas.gameObject.activeSelf)
        {
            itemGroupSelected = index;
            int type = index;
            if (!garageSubCanvas.gameObject.activeSelf)
            {
                garageSubCanvas.FadeIn();
            }
            switch ((PartType)index)
            {
                case PartType.Chasis:
                    garageSubCanvas.transform.GetChild(1).GetComponent<Text>().text = "C H A S I S";
                    break;
                case PartType.Cockpit:
                    garageSubCanvas.transform.GetChild(1).GetComponent<Text>().text = "C O C K P I T";
                    break;
                case PartType.Engine:
                    garageSubCanvas.transform.GetChild(1).GetComponent<Text>().text = "E N G I N E";
                    break;
                case PartType.Jetpack:
                    garageSubCanvas.transform.GetChild(1).GetComponent<Text>().text = "J E T P A C K";
                    break;
                case PartType.PrimaryWeapons:
                    garageSubCanvas.transform.GetChild(1).GetComponent<Text>().text = "F R O N T A L";
                    break;
                case PartType.Suspension:
                    garageSubCanvas.transform.GetChild(1).GetComponent<Text>().text = "S U S P E N S I O N";
                    break;
                case PartType.Tires:
                    garageSubCanvas.transform.GetChild(1).GetComponent<Text>().text = "T I R E S";
                    break;
                case PartType.SecondaryWeapons:
                    garageSubCanvas.transform.GetChild(1).GetComponent<Text>().text = "A N T I   A I R";
                    break;
                case PartType.Flags:
                    garageSubCanvas.transform.GetChild(1).GetComponent<Text>().text = "F L A G S";
                    break;
                case PartType.Combustion:
                    garageSubCanvas.transform.GetChild(1).GetComponent<Text>().text = "F U M E S";
                    break;
                case PartType.Props:
                    garageSubCanvas.transform.GetChild(1).GetComponent<Text>().text = "P R O P S";
                    break;
            }
            // type picks the unlock list and prefab set, index picks the title and the
            // equippedItems slot, so Anti Air lists the frontal weapon prefabs.
            if (index == (int)PartType.SecondaryWeapons)
            {
                type = (int)PartType.PrimaryWeapons;
            }
            // Each branch resets every row of its list to hidden and clickable, fills rows only
            // for unlocked prefabs and sizes the scroll content to end at the last filled row.
            if (index == (int)PartType.Combustion)
            {
                // Button list - combustion
                garageSubCanvasFumesList.gameObject.SetActive(true);
                garageSubCanvasFlagList.gameObject.SetActive(false);
                garageSubCanvasNormalList.gameObject.SetActive(false);
                Transform listTransform = garageSubCanvasFumesList.GetChild(0).GetChild(0);
                for (int i = 0; i < listTransform.childCount; i++)
                {
                    listTransform.GetChild(i).gameObject.SetActive(false);
                    listTransform.GetChild(i).GetComponent<Button>().interactable = true;
                }
                // counter is the next free row; each unlocked prefab takes one row and
                // garageFumeIndexes remembers which.
                int counter = 0;
                RectTransform contentRect = listTransform.GetComponent<RectTransform>();
                Vector2 oldSize = contentRect.sizeDelta;
                // Rows get fresh listeners each time because rows are reused for different
                // prefabs; the captured copy ind keeps each lambda bound to its own prefab index.
                for (int i = 0; i < S_PrefabManager.instance.GetUpgradesLen((PartType)type); i++)
                {
                    if (DataManager.player.Upgrades[type][i])
                    {
                        listTransform.GetChild(counter).gameObject.SetActive(true);
                        CreateFumesButton(i, listTransform.GetChild(counter));
                        listTransform.GetChild(counter).GetComponent<Button>().onClick.RemoveAllListeners();
                        int ind = i;
                        listTransform.GetChild(counter).GetComponent<Button>().onClick.AddListener(() => EquipGarageItem(ind));
                        garageFumeIndexes[ind] = counter;
                        if (i == DataManager.player.equippedItems[type])
                        {
                            listTransform.GetChild(counter).GetComponent<Button>().interactable = false;
                        }
                        counter++;
                    }
                }
                Vector2 newSize = new Vector2(oldSize.x, 0f); // setting height to 0
                // Content height is the distance from the top to the bottom edge of the last used
                // row: a row at y -350 with height 80 gives 430. It reads row counter - 1, so at
                // least one unlocked prefab is needed.
                newSize.y = -listTransform.GetChild(counter - 1).GetComponent<RectTransform>().anchoredPosition.y + listTransform.GetChild(counter - 1).GetComponent<RectTransform>().sizeDelta.y;
                contentRect.sizeDelta = newSize;

            }
            else if (index == (int)PartType.Flags)
            {
                // Button List - flags
                garageSubCanvasFlagList.gameObject.SetActive(true);
                garageSubCanvasNormalList.gameObject.SetActive(false);
                garageSubCanvasFumesList.gameObject.SetActive(false);

                // Flag rows are laid out as a grid rather than a vertical list.
                Transform listTransform = garageSubCanvasFlagList.GetChild(0).GetChild(0);

                for (int i = 0; i < listTransform.childCount; i++)
                {
                    listTransform.GetChild(i).gameObject.SetActive(false);
                    listTransform.GetChild(i).GetComponent<Button>().interactable = true;
                }

                RectTransform contentRect = listTransform.GetComponent<RectTransform>();
                Vector2 oldSize = contentRect.sizeDelta;

                int counter = 0;
                for (int i = 0; i < S_PrefabManager.instance.GetUpgradesLen((PartType)type); i++)
                {
                    if (DataManager.player.Upgrades[type][i])
                    {
                        listTransform.GetChild(counter).gameObject.SetActive(true);
                        listTransform.GetChild(counter).GetComponent<Button>().onClick.RemoveAllListeners();
                        // Five flags per row, 100 apart horizontally and 75 apart vertically:
                        // counter 7 sits in column 2 of row 1, at (236, -100).
                        listTransform.GetChild(counter).GetComponent<RectTransform>().anchoredPosition = new Vector2(36f, -25f) + new Vector2(100f * (counter % 5), -75f * (counter / 5));

                        // A new sprite is cut from the lower-left 60 by 40 pixels of the flag
                        // texture each time the grid is built.
                        listTransform.GetChild(counter).GetChild(1).GetComponent<Image>().sprite = Sprite.Create(S_PrefabManager.instance.flags[i], new Rect(0f, 0f, 60f, 40f), Vector2.zero);

                        int ind = i;
                        listTransform.GetChild(counter).GetComponent<Button>().onClick.AddListener(() => EquipGarageFlag(ind));
                        garageFlagIndexes[ind] = counter;
                        if (i == DataManager.player.equippedItems[type])
                        {
                            listTransform.GetChild(counter).GetComponent<Button>().interactable = false;
                        }
                        counter++;
                    }
                }
                Vector2 newSize = new Vector2(oldSize.x, 0f); // setting height to 0
                // Same height rule as the other lists plus a 25 unit bottom margin.
                newSize.y = -listTransform.GetChild(counter - 1).GetComponent<RectTransform>().anchoredPosition.y + listTransform.GetChild(counter - 1).GetComponent<RectTransform>().sizeDelta.y + 25f;
                contentRect.sizeDelta = newSize;

            }
            else
            {
                // Button list - normal
                garageSubCanvasNormalList.gameObject.SetActive(true);
                garageSubCanvasFlagList.gameObject.SetActive(false);
                garageSubCanvasFumesList.gameObject.SetActive(false);

                for (int i = 0; i < garageSubCanvasList.childCount; i++)
                {
                    garageSubCanvasList.GetChild(i).gameObject.SetActive(false);
                    garageSubCanvasList.GetChild(i).GetComponent<Button>().interactable = true;
                }

                RectTransform contentRect = garageSubCanvasList.GetComponent<RectTransform>();
                Vector2 oldSize = contentRect.sizeDelta;

                int counter = 0;
                for (int i = 0; i < S_PrefabManager.instance.GetUpgradesLen((PartType)type); i++)
                {
                    if (DataManager.player.Upgrades[type][i])
                    {
                        garageSubCanvasList.GetChild(counter).gameObject.SetActive(true);
                        S_ItemStats tmpPart = S_PrefabManager.instance.GetPart((PartType)type, i).GetComponent<S_ItemStats>();
                        garageSubCanvasList.GetChild(counter).GetChild(0).GetComponent<Text>().text = tmpPart.itemName;
                        garageSubCanvasList.GetChild(counter).GetComponent<Button>().onClick.RemoveAllListeners();
                        int ind = i;
                        garageSubCanvasList.GetChild(counter).GetComponent<Button>().onClick.AddListener(() => EquipGarageItem(ind));
                        // Unlike the fumes and flag lists, the equipped row here is disabled after
                        // the loop, through the map, using equippedItems at the group index.
                        garageItemIndexes[ind] = counter;
                        counter++;
                    }
                }
                Vector2 newSize = new Vector2(oldSize.x, 0f); // setting height to 0
                newSize.y = -garageSubCanvasList.GetChild(counter - 1).GetComponent<RectTransform>().anchoredPosition.y + garageSubCanvasList.GetChild(counter - 1).GetComponent<RectTransform>().sizeDelta.y;
                contentRect.sizeDelta = newSize;
                garageSubCanvasList.GetChild(garageItemIndexes[DataManager.player.equippedItems[index]]).GetComponent<Button>().interactable = false;
            }
        }
        else
        {
            // Second tap on the open group closes the submenu.
            garageSubCanvas.FadeOut();
        }
    }

    /// <summary>
    /// Equips one part or fumes entry: unequips everything, stores the choice, saves, re-equips and
    /// refreshes the garage car, then moves the disabled state to the new row and refreshes the
    /// bars.
    /// </summary>
    public void EquipGarageItem(int index)
    {
        S_AudioManager.instance.PlayGarageEquip();
        garagedCar.UnequipAll();
        DataManager.player.equippedItems[itemGroupSelected] = index;
        DataManager.Save();
        garagedCar.EquipAll();
        garagedCar.RefreshEquippedItems();
        // The row is found through the map filled when this submenu was built, so this relies on
        // ShowGarageSubmenu having run for the current group.
        if (itemGroupSelected == (int)PartType.Combustion)
        {
            Transform listTransform = garageSubCanvasFumesList.GetChild(0).GetChild(0);
            for (int i = 0; i < listTransform.childCount; i++)
            {
                listTransform.GetChild(i).GetComponent<Button>().interactable = true;
            }
            listTransform.GetChild(garageFumeIndexes[index]).GetComponent<Button>().interactable = false;
        }
        else
        {
            for (int i = 0; i < garageSubCanvasList.childCount; i++)
            {
                garageSubCanvasList.GetChild(i).GetComponent<Button>().interactable = true;
            }
            garageSubCanvasList.GetChild(garageItemIndexes[index]).GetComponent<Button>().interactable = false;

        }

        UpdateGarageBars();
    }

    /// <summary>
    /// Draws a gradient preview on a fumes row. Children 0 to 9 are colour segments and child 10 is
    /// the name label; each segment starts at its colour key's time across a 450 unit width and
    /// blends to the next key's colour.
    /// </summary>
    private void CreateFumesButton(int indexInPrefabHolder, Transform holder)
    {
        Gradient gradient = S_PrefabManager.instance.fumesColors[indexInPrefabHolder];
        holder.GetChild(10).GetComponent<Text>().text = S_PrefabManager.instance.fumesPrefabs[indexInPrefabHolder].GetComponent<S_ItemStats>().itemName;
        bool done = false;
        // Segments are used only up to the last colour key; once that key is placed, done hides
        // the remaining segments.
        for (int i = 0; i < 10; i++)
        {
            if (done)
            {
                holder.GetChild(i).gameObject.SetActive(false);
            }
            else
            {
                int idx = i;
                // nextidx is capped at the last key, so the last key is paired with itself and
                // marks the end.
                int nextidx = Mathf.Min(i + 1, gradient.colorKeys.Length - 1);
                RectTransform t = holder.GetChild(idx).GetComponent<RectTransform>();
                t.anchoredPosition = Vector2.right * 450f * gradient.colorKeys[idx].time;
                if (idx != nextidx)
                {
                    // Width runs to the next key's time: keys at 0, 0.4 and 1 give segments 0 to
                    // 180 and 180 to 450; the last key stretches to 1, zero width when its time is
                    // 1.
                    t.sizeDelta = new Vector2(450f * (gradient.colorKeys[nextidx].time - gradient.colorKeys[idx].time), 80f);
                }
                else
                {
                    t.sizeDelta = new Vector2(450f * (1f - gradient.colorKeys[idx].time), 80f);
                }
                // A new material per segment, so the colour changes do not touch the material
                // shared by the other rows.
                Material material = new Material(holder.GetChild(idx).GetComponent<Image>().material);
                material.SetColor("_Color", gradient.colorKeys[idx].color);
                material.SetColor("_Color2", gradient.colorKeys[nextidx].color);
                holder.GetChild(idx).GetComponent<Image>().material = material;
                if (idx == nextidx)
                {
                    done = true;
                }
            }
        }
    }

    /// <summary>
    /// Equips a flag without re-equipping the whole car; only the flag on the car is refreshed, and
    /// the flag grid's disabled row moves to the new choice.
    /// </summary>
    public void EquipGarageFlag(int index)
    {
        DataManager.player.equippedItems[itemGroupSelected] = index;
        DataManager.Save();
        S_Car._instance.RefreshEquippedFlag();
        Transform listTransform = garageSubCanvasFlagList.GetChild(0).GetChild(0);
        for (int i = 0; i < listTransform.childCount; i++)
        {
            listTransform.GetChild(i).GetComponent<Button>().interactable = true;
        }
        listTransform.GetChild(garageFlagIndexes[index]).GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// Fills the six stat meters, then updates the props description and the fumes preview colours
    /// from the equipped items.
    /// </summary>
    public void UpdateGarageBars()
    {
        // SetValue takes a display value and a fraction 1 - current/maximum: mass 2 against a
        // maximum of 8 shows 60 and 0.75. Top speed uses 5 + speed/3 on both sides, so speed 30
        // against 60 gives 15 and 1 - 15/25 = 0.4.
        garageBars[0].SetValue(garagedCar.GetStats().mass * 30f, 1f - garagedCar.GetStats().mass / maxStats.mass);
        garageBars[1].SetValue(garagedCar.GetStats().hitPoints, 1f - garagedCar.GetStats().hitPoints / maxStats.hitPoints);
        garageBars[2].SetValue(garagedCar.GetStats().jetpackCharge, 1f - garagedCar.GetStats().jetpackCharge / maxStats.jetpackCharge);
        // divided by 3 because people are upgrading speed too much and it's hard to show progress on it visually
        garageBars[3].SetValue(5f + garagedCar.GetStats().topSpeed / 3f, 1f - (5f + garagedCar.GetStats().topSpeed / 3f) / (5f + maxStats.topSpeed / 3f));
        garageBars[4].SetValue(garagedCar.GetStats().torque * 10f, 1f - garagedCar.GetStats().torque / maxStats.torque);
        garageBars[5].SetValue(garagedCar.GetStats().handling, 1f - garagedCar.GetStats().handling / maxStats.handling);

        // The props description and the fumes colours follow the items equipped in those two
        // slots, so they update after every equip.
        garageSpecialText.text = S_PrefabManager.instance.propsPrefabs[DataManager.player.equippedItems[(int)PartType.Props]].GetComponent<S_ItemStats>().longDescription;

        // Writing to the module changes the showcase particle system directly; the module does not
        // need assigning back.
        ParticleSystem.ColorOverLifetimeModule colorModule = garageCombustionShowcase.colorOverLifetime;
        colorModule.color = S_PrefabManager.instance.fumesColors[DataManager.player.equippedItems[(int)PartType.Combustion]];
    }

    public void ShowLootboxMenu()
    {
        StartCoroutine(ShowLootboxMenuIE());
    }

    /// <summary>
    /// Opens the lootbox scene. The cover is faded in and waited on only when coming from level
    /// selection; after a level the screen is already covered, so the scene appears at once.
    /// </summary>
    IEnumerator ShowLootboxMenuIE()
    {
        if (titleFlowState == TitleFlow.InLevelSelection)
        {
            welcomeCanvas.GetChild(0).GetComponent<S_GUIFadeInOut>().FadeIn();
            yield return new WaitForSeconds(2f);
        }
        mainCamera.gameObject.SetActive(false);
        lootboxScene.SetActive(true);
        // Starts with the box closed so the fly-in plays and OpenLootBox can trigger the opening.
        lootboxAnim.SetBool("Open", false);
        S_AudioManager.instance.PlayLootboxFlyIn();
        UpdateLootboxCanvas();
        welcomeCanvas.GetChild(0).GetComponent<S_GUIFadeInOut>().FadeOut();
    }

    public void HideLootboxMenu()
    {
        S_AudioManager.instance.PlayMenuSlide();
        StartCoroutine(HideLootboxMenuIE());
    }

    /// <summary>
    /// Covers the screen, turns the lootbox scene off and goes straight to the garage's second
    /// stage, skipping its fade.
    /// </summary>
    IEnumerator HideLootboxMenuIE()
    {
        welcomeCanvas.GetChild(0).GetComponent<S_GUIFadeInOut>().FadeIn();
        yield return new WaitForSeconds(2f);
        lootboxScene.SetActive(false);
        StartCoroutine(ShowGarageMenuIE2());
    }

    /// <summary>
    /// Ignores taps while an opening is still playing.
    /// </summary>
    public void OpenLootBox()
    {
        if (!lootboxOpening)
        {
            StartCoroutine(OpenLootboxIE());
        }
    }

    /// <summary>
    /// With no rewards showing, opens a box; with rewards showing, the same tap either brings the
    /// next box in or, when none are left, leaves for the garage.
    /// </summary>
    IEnumerator OpenLootboxIE()
    {
        if (!lootboxRewards[0].gameObject.activeSelf)
        {
            if (DataManager.player.Lootboxes > 0)
            {
                S_TutorialCanvas.instance.HideTutorial(7);
                lootboxOpening = true;
                lootboxAnim.SetBool("Open", true);
                S_AudioManager.instance.PlayLootboxOpen();
                // One box is used up before its rewards are rolled; the count is saved once all
                // four rewards are applied.
                DataManager.player.Lootboxes--;

                // The play-games event is only counted for a signed-in user.
                if (Social.Active.localUser.authenticated)
                {
                    GooglePlayGames.PlayGamesPlatform.Instance.Events.IncrementEvent("YOUR_LOOTBOX_EVENT_ID", 1);
                }
                // Each entry is a pair of part type and prefab index; the loop reads four entries.
                int[][] lootbox = DataManager.instance.GenerateLootbox();

                // For each of the four reward slots: clear the previous model, spawn the new
                // prefab, unlock it, then tint the trail, shine and glow by rarity.
                for (int i = 0; i < 4; i++)
                {
                    // destroy leftover items
                    foreach (Transform child in lootboxRewards[i].GetChild(0).GetChild(0))
                    {
                        Destroy(child.gameObject);
                    }
                    // The spawned prefab is parented under the slot and reset to its local origin,
                    // unit scale and no rotation so it fits the slot.
                    GameObject go = Instantiate(S_PrefabManager.instance.GetPart((PartType)lootbox[i][0], lootbox[i][1]));
                    go.SetActive(true);
                    go.transform.SetParent(lootboxRewards[i].GetChild(0).GetChild(0));
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localScale = Vector3.one;
                    go.transform.localRotation = Quaternion.identity;
                    
                    S_ItemStats itemStats = go.GetComponent<S_ItemStats>();

                    lootboxRewardNames[i].text = itemStats.itemName;
                    int rarity = (int)itemStats.rarity;
                    // UnlockUpgrade returns whether the item was new; a new item hides the
                    // duplicate label.
                    bool unlockedNew = DataManager.instance.UnlockUpgrade((PartType)lootbox[i][0], lootbox[i][1]);
                    if (unlockedNew)
                    {
                        lootboxRewardDuplicate[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        // give xp for duplicate item
                        DataManager.player.BonusXp += 100 + rarity * 100;
                        // Duplicate labels appear one after another, 0.2 s apart after a 1 s
                        // delay. The bonus XP above is 100 plus 100 per rarity level, so rarity 2
                        // gives 300.
                        lootboxRewardDuplicate[i].FadeInWithDelay(1f + i * 0.2f);
                    }

                    if (lootbox[i][0] == (int)PartType.Flags)
                    {
                        // Flags share one prefab, so a new material is made to show this flag's
                        // texture without changing the shared asset.
                        Material flagMat = new Material(itemStats.mr.sharedMaterial);
                        flagMat.mainTexture = S_PrefabManager.instance.flags[lootbox[i][1]];
                        itemStats.mr.material = flagMat;
                    }
                    else if (lootbox[i][0] == (int)PartType.Combustion)
                    {
                        // The fumes prefab's particle system takes the rolled gradient, the same
                        // source the garage showcase uses.
                        ParticleSystem.ColorOverLifetimeModule colorModule = itemStats.transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>().colorOverLifetime;
                        colorModule.color = S_PrefabManager.instance.fumesColors[lootbox[i][1]];
                    }

                    // Lootbox color
                    TrailRenderer trail = lootboxRewards[i].GetComponent<TrailRenderer>();
                    // rarityColors and the two glow material arrays are indexed by the rarity enum
                    // value and need an entry for each rarity.
                    Color color = rarityColors[rarity];
                    trail.endColor = color;
                    trail.startColor = color;

                    // Color of shine
                    lootboxRewards[i].GetChild(0).GetChild(1).GetChild(0).GetComponent<MeshRenderer>().sharedMaterial = rarityGlowboxMaterials[rarity];

                    // Glow
                    Material[] lootMats = lootboxRewards[i].GetChild(2).GetComponent<MeshRenderer>().sharedMaterials;
                    // sharedMaterials hands back a copy of the array, so the edited array must be
                    // assigned back to take effect.
                    lootMats[0] = rarityGlowMaterials[rarity];
                    lootboxRewards[i].GetChild(2).GetComponent<MeshRenderer>().sharedMaterials = lootMats;
                }

                DataManager.Save();

                // The canvas updates after half a second; lootboxOpening stays set for 5 s more
                // while the rewards are shown.
                yield return new WaitForSeconds(0.5f);
                UpdateLootboxCanvas();
                yield return new WaitForSeconds(5f);
                lootboxOpening = false;
            }
        }
        else
        {
            // The box is closed again for the next opening, or, when none are left, the lootbox
            // screen closes to the garage.
            if (DataManager.player.Lootboxes > 0)
            {
                S_AudioManager.instance.PlayLootboxFlyIn();
                lootboxAnim.SetBool("Open", false);
            }
            else
            {
                HideLootboxMenu();
            }
            yield return new WaitForSeconds(0.5f);
            UpdateLootboxCanvas();
        }
    }

    public void WatchVideoAd()
    {
        print("watching video");
        DataManager.instance.ShowRewardedVideo();
    }

    /// <summary>
    /// Grants two lootboxes for a watched rewarded video and refreshes the count and buttons.
    /// </summary>
    public void VideoAdComplete()
    {
        DataManager.player.Lootboxes += 2;
        UpdateLootboxCanvas();
    }

    /// <summary>
    /// Swaps the open button for the watch-video button when no boxes are left and updates the
    /// remaining-count label.
    /// </summary>
    public void UpdateLootboxCanvas()
    {

        if (DataManager.player.Lootboxes > 0)
        {
            lootboxAvailableButton.SetActive(true);
            lootboxUnavailableButton.SetActive(false);
            // Singular wording for exactly one box.
            if (DataManager.player.Lootboxes == 1)
            {
                lootboxesRemainingText.text = "1 LOOTBOX REMAINING";
            }
            else
            {
                lootboxesRemainingText.text = DataManager.player.Lootboxes.ToString() + " LOOTBOXES REMAINING";
            }

        }
        else
        {
            lootboxAvailableButton.SetActive(false);
            lootboxUnavailableButton.SetActive(true);
            // The watch-video button is clickable only while DataManager reports a rewarded video
            // ready.
            lootboxUnavailableButton.transform.GetChild(1).GetComponent<Button>().interactable = DataManager.instance.RewardedVideoReady();
            lootboxesRemainingText.text = "0 LOOTBOXES REMAINING";
        }
    }

    /// <summary>
    /// Sets the same watch-video button state without redrawing the rest of the canvas.
    /// </summary>
    public void UpdateWatchVideoAvailability(bool available)
    {
        lootboxUnavailableButton.transform.GetChild(1).GetComponent<Button>().interactable = available;
    }

    /// <summary>
    /// Each frame: Escape-hold detection, camera zoom by screen, the once-per-second daily
    /// countdown refresh and the promo popup's auto-close.
    /// </summary>
    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            debugTimer += Time.deltaTime;
            // Fires after two seconds of continuous holding; negative infinity keeps it from
            // firing again until the key is released.
            if (debugTimer >= 2f)
            {
                debugTimer = float.NegativeInfinity;
                DataManager.instance.DebugMenu();
            }
        }
        else
        {
            debugTimer = 0f;
        }

        // Lerp with Time.deltaTime closes the same share of the gap every frame, so the field of
        // view eases toward 60 in level selection, 50 while a level starts and 70 elsewhere.
        if (titleFlowState == TitleFlow.InLevelSelection)
        {
            mainCamera.fieldOfView = Mathf.Lerp(mainCamera.fieldOfView, 60f, Time.deltaTime);
        }
        else if (titleFlowState == TitleFlow.LevelStarting)
        {
            mainCamera.fieldOfView = Mathf.Lerp(mainCamera.fieldOfView, 50f, Time.deltaTime);
            // While the level is loading the camera also drifts forward a third of a unit per
            // second and the planet outline grows one unit per second on every axis.
            mainCamera.transform.Translate(Vector3.forward * Time.deltaTime / 3f);
            planetOutline.localScale += Vector3.one * Time.deltaTime;
        }
        else
        {
            mainCamera.fieldOfView = Mathf.Lerp(mainCamera.fieldOfView, 70f, Time.deltaTime);
        }

        // wholeTick jumps to the next whole second: at time 3.2 it becomes 4, so the next refresh
        // comes after time 4.
        if (wholeTick < Time.time)
        {
            wholeTick = Mathf.CeilToInt(Time.time);
            UpdateDailyQuestTimer(selectedLevelIndex);
        }

        // Counts down only while positive; reaching zero closes the popup once.
        if (cpsFillAmount > 0f)
        {
            cpsFillAmount -= Time.deltaTime * 0.1f;
            cpsCloseFill.fillAmount = Mathf.Clamp01(cpsFillAmount);
            if (cpsFillAmount <= 0f)
            {
                HideCPS();
            }
        }
    }

    /// <summary>
    /// Replaces the main menu with the settings menu items, fading them in 0.1 s apart, with every
    /// tab button enabled.
    /// </summary>
    public void ShowSettings()
    {
        S_AudioManager.instance.PlayMenuSlide();
        HideMainMenu();
        for (int i = 0; i < settingsMenuItems.Length; i++)
        {
            settingsMenuItems[i].FadeInWithDelay(i * 0.1f);
        }
        for (int i = 0; i < settingsMenuButtons.Length; i++)
        {
            settingsMenuButtons[i].interactable = true;
        }
    }

    /// <summary>
    /// Fades the settings menu out, brings back the main menu, closes whichever tab is open and
    /// saves the preferences.
    /// </summary>
    public void HideSettings()
    {
        for (int i = 0; i < settingsMenuItems.Length; i++)
        {
            settingsMenuItems[i].FadeOut();
        }
        S_AudioManager.instance.PlayButtonTap();
        ShowMainMenu();
        // -1 matches no tab, so every tab fades out and every tab button becomes enabled again.
        ShowSettingsTab(-1);
        DataManager.Save();
    }

    /// <summary>
    /// Tab 0 is video, 1 audio, 2 profile. The selected tab's button is disabled, its items fade in
    /// and the other tabs' items fade out.
    /// </summary>
    public void ShowSettingsTab(int index)
    {
        S_AudioManager.instance.PlayMenuSlide();
        for (int i = 0; i < settingsMenuButtons.Length; i++)
        {
            settingsMenuButtons[i].interactable = !(index == i);
        }
        for (int i = 0; i < videoSettingsItems.Length; i++)
        {
            // Items are faded only when their visibility has to change, so choosing the open tab
            // again does not restart its fade.
            if (videoSettingsItems[i].gameObject.activeSelf)
            {
                if (index != 0)
                {
                    videoSettingsItems[i].FadeOut();
                }
            }
            else
            {
                if (index == 0)
                {
                    videoSettingsItems[i].FadeInWithDelay(i * 0.1f);
                }
            }
        }
        for (int i = 0; i < audioSettingsItems.Length; i++)
        {
            if (audioSettingsItems[i].gameObject.activeSelf)
            {
                if (index != 1)
                {
                    audioSettingsItems[i].FadeOut();
                }
            }
            else
            {
                if (index == 1)
                {
                    audioSettingsItems[i].FadeInWithDelay(i * 0.1f);
                }
            }
        }
        for (int i = 0; i < profileSettingsItems.Length; i++)
        {
            if (profileSettingsItems[i].gameObject.activeSelf)
            {
                if (index != 2)
                {
                    profileSettingsItems[i].FadeOut();
                }
            }
            else
            {
                if (index == 2)
                {
                    profileSettingsItems[i].FadeInWithDelay(i * 0.1f);
                }
            }
        }
        // The video labels are rewritten from preferences each time the video tab opens.
        if (index == 0)
        {
            videoResolutionText.text = string.Format("Resolution: <color=#00DFFFFF>{0}</color>", DataManager.player.ResolutionOptimized ? "Optimal" : "Maximum");
            videoShadowsText.text = string.Format("Shadows: <color=#00DFFFFF>{0}</color>", DataManager.player.Shadows ? "On" : "Off");
            videoAOText.text = string.Format("Ambient Occlusion: <color=#00DFFFFF>{0}</color>", DataManager.player.AmbientOcclusion ? "On" : "Off");
        }
    }

    public void ToggleResolution()
    {
        S_AudioManager.instance.PlayButtonTap();
        DataManager.player.ResolutionOptimized = !DataManager.player.ResolutionOptimized;
        DataManager.Save();
        videoResolutionText.text = string.Format("Resolution: <color=#00DFFFFF>{0}</color>", DataManager.player.ResolutionOptimized ? "Optimal" : "Maximum");
    }

    public void ToggleShadows()
    {
        S_AudioManager.instance.PlayButtonTap();
        DataManager.player.Shadows = !DataManager.player.Shadows;
        DataManager.Save();
        videoShadowsText.text = string.Format("Shadows: <color=#00DFFFFF>{0}</color>", DataManager.player.Shadows ? "On" : "Off");
        // Shadows on selects quality level 1, off selects level 0; the second argument also
        // applies the costly changes.
        QualitySettings.SetQualityLevel(DataManager.player.Shadows ? 1 : 0, true);
    }

    public void ToggleAO()
    {
        S_AudioManager.instance.PlayButtonTap();
        DataManager.player.AmbientOcclusion = !DataManager.player.AmbientOcclusion;
        DataManager.Save();
        videoAOText.text = string.Format("Ambient Occlusion: <color=#00DFFFFF>{0}</color>", DataManager.player.AmbientOcclusion ? "On" : "Off");

        // Same three cameras as in Start, so the change shows in the main, garage and lootbox
        // views at once.
        mainCamera.GetComponent<PostProcessingBehaviour>().enabled = DataManager.player.AmbientOcclusion;
        garageCamera.GetComponent<PostProcessingBehaviour>().enabled = DataManager.player.AmbientOcclusion;
        lootboxCamera.GetComponent<PostProcessingBehaviour>().enabled = DataManager.player.AmbientOcclusion;
    }

    /// <summary>
    /// Stores the slider value as the music preference, shows it as a whole percentage and applies
    /// it at once: 0.735 reads 74%.
    /// </summary>
    public void UpdateMusicVolume()
    {
        DataManager.player.MusicVolume = audioMusicSlider.value;
        // The percentage is rounded, not truncated.
        audioMusicVolumeText.text = string.Format("Music Volume: {0}%", Mathf.RoundToInt((audioMusicSlider.value * 100f)));
        S_AudioManager.instance.SetMusicVolume(audioMusicSlider.value);
    }

    public void UpdateEngineVolume()
    {
        DataManager.player.EngineVolume = audioEngineSlider.value;
        audioEngineVolumeText.text = string.Format("Engine Volume: {0}%", Mathf.RoundToInt((audioEngineSlider.value * 100f)));
        S_AudioManager.instance.SetEngineVolume(audioEngineSlider.value);
    }

    public void UpdateEffectsVolume()
    {
        DataManager.player.EffectsVolume = audioEffectsSlider.value;
        audioEffectsVolumeText.text = string.Format("Effects Volume: {0}%", Mathf.RoundToInt((audioEffectsSlider.value * 100f)));
        S_AudioManager.instance.SetEffectsVolume(audioEffectsSlider.value);
    }

    /// <summary>
    /// Starts sign-in to the social platform; the result is not used here.
    /// </summary>
    public void AuthenticateGPG()
    {
        Social.localUser.Authenticate((bool success) =>
        {
        });
        S_AudioManager.instance.PlayButtonTap();
    }

    public void DeleteProgress()
    {
        S_AudioManager.instance.PlayButtonTap();
        profileDeleteWindow.FadeIn();
    }

    public void CloseDelete()
    {
        S_AudioManager.instance.PlayButtonTap();
        profileDeleteWindow.FadeOut();
    }

    /// <summary>
    /// Deletes the local save, forces a cloud save, then fades out and reloads the first scene.
    /// </summary>
    public void DeleteSave()
    {
        DataManager.DeleteSavedGame();
        DataManager.instance.ForceCloudSave();
        StartCoroutine(DeleteSaveIE());
    }

    /// <summary>
    /// Covers the screen and closes the confirmation window, then after 2 s reloads scene 0.
    /// </summary>
    IEnumerator DeleteSaveIE()
    {
        welcomeCanvas.GetChild(0).GetComponent<S_GUIFadeInOut>().FadeIn();
        CloseDelete();
        yield return new WaitForSeconds(2f);
        // Scene loading completes on a later frame, so the music stop below still runs.
        SceneManager.LoadScene(0);
        S_AudioManager.instance.StopMusicMenu();
    }

    /// <summary>
    /// Wraps the promo texture in a sprite covering the whole image with a centred pivot and marks
    /// the popup ready for StartIE.
    /// </summary>
    public void QueueCPS(Texture2D image)
    {
        cpsImage.sprite = Sprite.Create(image, new Rect(0,0,image.width,image.height), new Vector2(0.5f,0.5f));
        cpsReady = true;
    }

    /// <summary>
    /// Shows the popup and starts the ten-second auto-close countdown run by Update.
    /// </summary>
    public void ShowCPS()
    {
        cpsHolder.FadeIn();
        cpsFillAmount = 1f;
    }

    /// <summary>
    /// Records the click before opening the URL, so StartIE will not show this promo again.
    /// </summary>
    public void GoToCPS()
    {
        DataManager.cps.ClickedOnCPS(DataManager.cpsUrl);
        cpsHolder.FadeOut();
        Application.OpenURL(DataManager.cpsUrl);
    }

    public void HideCPS()
    {
        cpsHolder.FadeOut();
    }

    /// <summary>
    /// Opens the leaderboard screen, signing in first when needed; if sign-in fails nothing is
    /// shown.
    /// </summary>
    public void ShowLeaderboards()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    Social.ShowLeaderboardUI();
                }
            });
        }
    }

    /// <summary>
    /// Same sign-in-then-show pattern for the achievements screen.
    /// </summary>
    public void ShowAchievements()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    Social.ShowAchievementsUI();
                }
            });
        }
    }

    /// <summary>
    /// Credits replace the main menu; HideCredits brings it back.
    /// </summary>
    public void ShowCredits()
    {
        HideMainMenu();
        creditsHolder.FadeIn();
    }

    public void HideCredits()
    {
        creditsHolder.FadeOut();
        ShowMainMenu();
    }
}
