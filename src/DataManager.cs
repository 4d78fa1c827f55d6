using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Networking;

/**
 * Holds the player's progress and the cross-promo cache, saves and loads them, and talks to the
 * ad and Play Games services. Lives in scene 0 and is kept across scenes; the first one wins.
 **/
public class DataManager : MonoBehaviour, IUnityAdsListener
{
    public static DataManager instance;

    //Saved progress and settings
    public static PlayerData player;
    //Cached cross-promo list and the links already followed
    public static CPSData cps;
    //Link of the cross-promo queued in the menu
    public static string cpsUrl;

    //Save files under Application.persistentDataPath
    public const string playerFileName = "player.json";
    public const string cpsFileName = "cps.json";
    //Name of the saved game on Play Games
    public const string cloudSaveName = "player";

    //Ads
    public const string adsGameId = "3000000";
    public const string interstitialPlacement = "video";
    public const string rewardedPlacement = "rewardedVideo";

    //Address of the cross-promo list, a file path or http address; one promo a line:
    //"link imageAddress". Empty: no cross-promo.
    public string crossPromoListUrl = "";

    //Set while a level runs, so the menu knows it is returning from one
    public bool inGame;
    //Set when the last run beat its level, so the menu moves on to the next mission
    public bool returnedFromVictory;
    //Runs since the last interstitial request
    public int triesSinceLastInterstitial;

    //The save classes keep their state in private fields, so every field is written
    private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
    {
        IncludeFields = true,
        TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { SerializeAllFields } }
    };

    private void Awake()
    {
        //Keep as singleton
        if (!instance)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);

            Load();

            //Play Games behind Social, and a quiet sign-in attempt
            PlayGamesPlatform.Activate();
            Social.localUser.Authenticate((bool success) => { });

            //Ads
            if (!Advertisement.isInitialized)
            {
                Advertisement.Initialize(adsGameId, Debug.isDebugBuild);
            }
            Advertisement.AddListener(this);
            Advertisement.Load(rewardedPlacement);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    private void Start()
    {
        if (instance == this)
        {
            StartCoroutine(LoadCrossPromo());
        }
    }

    private void OnDestroy()
    {
        Advertisement.RemoveListener(this);
    }

    #region Saving

    /**
     * Reads both save files; a missing one gives fresh data
     **/
    private static void Load()
    {
        player = ReadFile<PlayerData>(playerFileName) ?? new PlayerData();
        cps = ReadFile<CPSData>(cpsFileName) ?? new CPSData();
    }

    public static void Save()
    {
        WriteFile(playerFileName, player);
    }

    public static void SaveCachedCPS()
    {
        WriteFile(cpsFileName, cps);
    }

    /**
     * Removes the save file and starts over with fresh progress; the cross-promo cache stays
     **/
    public static void DeleteSavedGame()
    {
        string path = FilePath(playerFileName);
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        player = new PlayerData();
    }

    private static string FilePath(string fileName)
    {
        return Path.Combine(Application.persistentDataPath, fileName);
    }

    private static T ReadFile<T>(string fileName) where T : class
    {
        string path = FilePath(fileName);
        if (!File.Exists(path))
        {
            return null;
        }
        return JsonSerializer.Deserialize<T>(File.ReadAllBytes(path), jsonOptions);
    }

    private static void WriteFile(string fileName, object data)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllBytes(FilePath(fileName), JsonSerializer.SerializeToUtf8Bytes(data, data.GetType(), jsonOptions));
    }

    /**
     * Writes and reads every instance field of the game's own [Serializable] classes, private
     * ones too, the way the engine's serializer sees them, instead of their public properties
     **/
    private static void SerializeAllFields(JsonTypeInfo typeInfo)
    {
        Type type = typeInfo.Type;
        if (typeInfo.Kind != JsonTypeInfoKind.Object || !type.IsClass || type.Assembly != typeof(DataManager).Assembly
            || !type.IsDefined(typeof(SerializableAttribute), false))
        {
            return;
        }
        typeInfo.Properties.Clear();
        foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (field.IsDefined(typeof(NonSerializedAttribute), false))
            {
                continue;
            }
            JsonPropertyInfo property = typeInfo.CreateJsonPropertyInfo(field.FieldType, field.Name);
            property.Get = field.GetValue;
            property.Set = field.SetValue;
            typeInfo.Properties.Add(property);
        }
    }

    /**
     * Writes the save to the Play Games saved games, only when signed in
     **/
    public void ForceCloudSave()
    {
        if (!Social.Active.localUser.authenticated)
        {
            return;
        }
        byte[] data = JsonSerializer.SerializeToUtf8Bytes(player, jsonOptions);
        ISavedGameClient savedGames = PlayGamesPlatform.Instance.SavedGame;
        savedGames.OpenWithAutomaticConflictResolution(cloudSaveName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseMostRecentlySaved,
            (SavedGameRequestStatus status, ISavedGameMetadata game) =>
            {
                if (status != SavedGameRequestStatus.Success)
                {
                    return;
                }
                SavedGameMetadataUpdate update = new SavedGameMetadataUpdate.Builder()
                    .WithUpdatedDescription("Level " + player.Level)
                    .WithUpdatedPlayedTime(player.TimeSpan)
                    .Build();
                savedGames.CommitUpdate(game, update, data, (SavedGameRequestStatus commitStatus, ISavedGameMetadata saved) => { });
            });
    }
    #endregion

    #region Progress

    /**
     * XP needed to go from this level to the next
     **/
    public static int XPForLevel(int level)
    {
        return level * 1000;
    }

    /**
     * Adds a run's XP to the player, levelling up with a lootbox for each level gained
     * Returns the XP by source: distance, enemies, bonuses, quests, extra (with the bonus XP kept
     * from duplicate lootbox parts)
     **/
    public int[] CalculateXP(int extraXp, float distance, int enemyScore, int bonusScore, int questXp)
    {
        int[] xps = new int[5];
        //1 xp a meter
        xps[0] = (int)distance;
        //1 xp per 10 points
        xps[1] = enemyScore / 10;
        xps[2] = bonusScore / 10;
        xps[3] = questXp;
        xps[4] = extraXp + player.BonusXp;
        player.BonusXp = 0;

        int total = 0;
        for (int i = 0; i < xps.Length; i++)
        {
            total += xps[i];
        }

        player.XP += total;
        while (player.XP >= XPForLevel(player.Level))
        {
            player.XP -= XPForLevel(player.Level);
            player.Level++;
            player.Lootboxes++;
        }

        return xps;
    }

    /**
     * Gives each planet location its quests in the save, and a daily quest to a beaten location
     * once its quests are done
     **/
    public void UpdateQuests()
    {
        Transform[] targets = S_GUIManager.instance.planet.targets;

        //Locations not yet in the save get copies of their quests; the others keep their progress
        bool missing = player.Quests == null || player.Quests.Length < targets.Length;
        for (int i = 0; !missing && i < targets.Length; i++)
        {
            missing = player.Quests[i] == null;
        }
        if (missing)
        {
            S_Quest[][] quests = new S_Quest[Mathf.Max(targets.Length, player.Quests == null ? 0 : player.Quests.Length)][];
            for (int i = 0; i < quests.Length; i++)
            {
                if (player.Quests != null && i < player.Quests.Length && player.Quests[i] != null)
                {
                    quests[i] = player.Quests[i];
                }
                else
                {
                    quests[i] = CopyQuests(targets[i].GetComponent<S_PlanetLocation>().quests);
                }
            }
            player.Quests = quests;
        }

        //Daily quests
        for (int i = 0; i < targets.Length; i++)
        {
            S_PlanetLocation location = targets[i].GetComponent<S_PlanetLocation>();
            if (location.dailyQuests == null || location.dailyQuests.Length == 0 || !player.LevelBeaten(i))
            {
                continue;
            }

            S_Quest[] quests = player.Quests[i];
            bool questToDo = false;
            for (int j = 0; j < quests.Length; j++)
            {
                if (quests[j] != null && quests[j].active && !quests[j].completed)
                {
                    questToDo = true;
                }
            }
            //A daily quest not yet done waits for its countdown in slot 0
            if (questToDo || (quests.Length > 0 && quests[0] != null && quests[0].daily && !quests[0].completed))
            {
                continue;
            }

            S_Quest daily = CopyQuest(location.dailyQuests[UnityEngine.Random.Range(0, location.dailyQuests.Length)]);
            daily.daily = true;
            daily.active = false;
            daily.completed = false;
            daily.currentValue = 0;
            if (quests.Length == 0)
            {
                quests = new S_Quest[1];
                player.Quests[i] = quests;
            }
            quests[0] = daily;
        }
    }

    private static S_Quest[] CopyQuests(S_Quest[] quests)
    {
        if (quests == null)
        {
            return new S_Quest[0];
        }
        S_Quest[] copies = new S_Quest[quests.Length];
        for (int i = 0; i < quests.Length; i++)
        {
            copies[i] = CopyQuest(quests[i]);
        }
        return copies;
    }

    private static S_Quest CopyQuest(S_Quest quest)
    {
        S_Quest copy = new S_Quest();
        copy.type = quest.type;
        copy.targetValue = quest.targetValue;
        copy.currentValue = quest.currentValue;
        copy.XPReward = quest.XPReward;
        copy.accumulative = quest.accumulative;
        copy.active = quest.active;
        copy.completed = quest.completed;
        copy.daily = quest.daily;
        return copy;
    }
    #endregion

    #region Lootboxes

    /**
     * Four random parts; each entry is a part type and a part index
     **/
    public int[][] GenerateLootbox()
    {
        int[][] lootbox = new int[4][];
        for (int i = 0; i < lootbox.Length; i++)
        {
            lootbox[i] = S_PrefabManager.instance.GetRandomPart();
        }
        return lootbox;
    }

    /**
     * Gives the player the part; true when it wasn't owned yet
     **/
    public bool UnlockUpgrade(PartType type, int index)
    {
        //Both weapon groups are owned under the primary weapons' entry, as the garage reads them
        int slot = type == PartType.SecondaryWeapons ? (int)PartType.PrimaryWeapons : (int)type;
        if (player.Upgrades[slot][index])
        {
            return false;
        }
        player.Upgrades[slot][index] = true;
        return true;
    }

    /**
     * Tester's shortcut: ten lootboxes, in a debug build only
     **/
    public void DebugMenu()
    {
        if (!Debug.isDebugBuild)
        {
            return;
        }
        player.Lootboxes += 10;
        Save();
    }
    #endregion

    #region Ads

    public void RequestInterstitial()
    {
        Advertisement.Load(interstitialPlacement);
    }

    public void ShowInterstitial()
    {
        if (Advertisement.IsReady(interstitialPlacement))
        {
            Advertisement.Show(interstitialPlacement);
        }
    }

    public bool RewardedVideoReady()
    {
        return Advertisement.IsReady(rewardedPlacement);
    }

    public void ShowRewardedVideo()
    {
        if (RewardedVideoReady())
        {
            Advertisement.Show(rewardedPlacement);
        }
    }

    public void OnUnityAdsReady(string placementId)
    {
        if (!this || instance != this)
        {
            return;
        }
        if (placementId == rewardedPlacement)
        {
            UpdateWatchVideoAvailability();
        }
    }

    public void OnUnityAdsDidError(string message)
    {
        Debug.Log("Ads error: " + message);
    }

    public void OnUnityAdsDidStart(string placementId)
    {
    }

    public void OnUnityAdsDidFinish(string placementId, ShowResult showResult)
    {
        if (!this || instance != this)
        {
            return;
        }
        if (placementId == rewardedPlacement)
        {
            //Only a video watched to the end pays
            if (showResult == ShowResult.Finished && S_GUIManager.instance)
            {
                S_GUIManager.instance.VideoAdComplete();
                Save();
            }
            //The shown video is used up: ask for the next one
            Advertisement.Load(rewardedPlacement);
            UpdateWatchVideoAvailability();
        }
    }

    private void UpdateWatchVideoAvailability()
    {
        //No menu in a level scene
        if (S_GUIManager.instance)
        {
            S_GUIManager.instance.UpdateWatchVideoAvailability(RewardedVideoReady());
        }
    }
    #endregion

    #region Cross-promo

    /**
     * Reads the promo list (or the cached one when it can't be read), queues the first promo
     * not yet followed and loads its image for the menu
     **/
    IEnumerator LoadCrossPromo()
    {
        if (string.IsNullOrEmpty(crossPromoListUrl))
        {
            yield break;
        }

        using (UnityWebRequest www = UnityWebRequest.Get(crossPromoListUrl))
        {
            yield return www.SendWebRequest();
            if (!www.isNetworkError && !www.isHttpError)
            {
                cps.AllCPSString = www.downloadHandler.text;
                SaveCachedCPS();
            }
            else
            {
                Debug.Log("Cross-promo list: " + www.error);
            }
        }

        string image = null;
        cpsUrl = null;
        foreach (string line in (cps.AllCPSString ?? string.Empty).Split('\n'))
        {
            string[] promo = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (promo.Length >= 2 && !cps.ClickedOnCrosspromos.Contains(promo[0]))
            {
                cpsUrl = promo[0];
                image = promo[1];
                break;
            }
        }
        if (cpsUrl == null)
        {
            yield break;
        }

        using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(ResolveAddress(image)))
        {
            yield return www.SendWebRequest();
            if (!www.isNetworkError && !www.isHttpError)
            {
                if (S_GUIManager.instance)
                {
                    S_GUIManager.instance.QueueCPS(DownloadHandlerTexture.GetContent(www));
                }
            }
            else
            {
                Debug.Log("Cross-promo image: " + www.error);
            }
        }
    }

    /**
     * An image address that isn't absolute is taken beside the list
     **/
    private string ResolveAddress(string address)
    {
        if (address.Contains("://") || Path.IsPathRooted(address))
        {
            return address;
        }
        if (crossPromoListUrl.Contains("://"))
        {
            return new Uri(new Uri(crossPromoListUrl), address).AbsoluteUri;
        }
        return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(crossPromoListUrl)), address);
    }
    #endregion
}
