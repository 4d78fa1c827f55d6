/*
 * Holds one player's saved progress and settings as a serializable record: per-level tutorial,
 * beaten, score and distance arrays, level and XP counters, lootboxes, owned and equipped parts,
 * quest state, lifetime totals, audio and graphics options, and rating-prompt state. Nearly every
 * member is a plain property over a field. Array properties hand out the stored array itself, so a
 * caller that writes into the returned array changes the saved data directly. The few helper
 * methods read quest flags and work out level unlocking from the beaten array.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerData {

    // Level
    private bool[] tutorials = new bool[20];
    private bool[] levelsBeaten = new bool[10];

    private int[] scores = new int[10];
    private int[] distances = new int[10];

    private int levelIndex = 0;

    private int playerLevel = 1;
    private int xp = 0;
    private int bonusXp = 0;
    private int lootboxes = 0;
    private bool[][] upgrades;
    public int[] equippedItems;
    private int totalKills = 0;
    private int totalPowerCharges = 0;
    private int totalDistanceTraveled = 0;

	private S_Quest[][] quests;
    private DateTime[] dailyQuestsCompletedAt = new DateTime[5];

    private float musicVolume = 0.7f;
    private float engineVolume = 0.4f;
    private float effectsVolume = 1f;
    private bool resolutionOptimized = true;
    private bool shadows = true;
    private bool ambientOcclusion = true;

    //Time
    private TimeSpan timeSpan;
    private int showRateTries = 10;
    private bool rated = false;

    /// <summary>
    /// The constructor assigns every default again, and for a new instance its values replace the
    /// field initializers: engine volume 0.7, shadows and ambient occlusion off, and 100
    /// rating-prompt tries.
    /// </summary>
    public PlayerData ()
	{
		musicVolume = 0.7f;
		engineVolume = 0.7f;
		effectsVolume = 1f;
		resolutionOptimized = true;
		shadows = false;
		ambientOcclusion = false;

        tutorials = new bool[20];
        levelsBeaten = new bool[10];
        scores = new int[10];
        distances = new int[10];

        levelIndex = 0;

        playerLevel = 1;
		xp = 0;
		bonusXp = 0;
        lootboxes = 0;

        totalKills = 0;
        totalPowerCharges = 0;
        totalDistanceTraveled = 0;

        showRateTries = 100;
        rated = false;

        // Twelve upgrade slots: the flags slot holds 200 entries, every other slot 20, and entry 0
        // of each is always owned.
        upgrades = new bool[12][];
		for (int i = 0; i < upgrades.Length; i++)
		{
			// The Flags member of PartType, cast to int, decides which of the 12 slots gets the
			// larger array.
			if(i == (int)PartType.Flags)
			{
				upgrades[i] = new bool[200];
			}
			else
			{
				upgrades[i] = new bool[20];
			}

			upgrades[i][0] = true;
		}
		// Each of the 12 slots starts at item index 0, which is the entry the loop above marks as
		// owned.
		equippedItems = new int[12];

        // Five entries, each starting at the default DateTime value.
        dailyQuestsCompletedAt = new DateTime[5];

        TimeSpan = new TimeSpan(0);
	}

    public int[] Scores {
        get { return scores; }
        set { scores = value; }
    }

    public bool[] LevelsBeaten {
        get { return levelsBeaten; }
        set { levelsBeaten = value; }
    }

    public int LevelIndex {
        get { return levelIndex; }
        set { levelIndex = value; }
    }

	public int Level
	{
		get {return playerLevel;}
		set {playerLevel = value;}
	}

	public int XP
	{
		get {return xp;}
		set {xp = value;}
	}

	public int Lootboxes
	{
		get {return lootboxes;}
		set {lootboxes = value;}
	}

	public bool[][] Upgrades
	{
		get {return upgrades;}
		set {upgrades = value;}
	}

	public bool[] Tutorials
	{
		get {return tutorials;}
		set {tutorials = value;}
	}

	/// <summary>
	/// The constructor never sets quests, so it stays null until this setter runs; the three quest
	/// helpers below index into it and need it assigned first.
	/// </summary>
	public S_Quest[][] Quests
	{
		get {return quests;}
		set {quests = value;}
	}

    public DateTime[] DailyQuestsCompletedAt {
        get { return dailyQuestsCompletedAt; }
        set { dailyQuestsCompletedAt = value; }
    }


    public int[] Distances {
        get { return distances; }
        set { distances = value; }
    }

    public int BonusXp {
        get { return bonusXp; }
        set { bonusXp = value; }
    }

    public bool ResolutionOptimized {
        get { return resolutionOptimized; }
        set { resolutionOptimized = value; }
    }

    public bool Shadows {
        get { return shadows; }
        set { shadows = value; }
    }

    public bool AmbientOcclusion {
        get { return ambientOcclusion; }
        set { ambientOcclusion = value; }
    }

    public float MusicVolume {
        get { return musicVolume; }
        set { musicVolume = value; }
    }

    public float EngineVolume {
        get { return engineVolume; }
        set { engineVolume = value; }
    }

    public float EffectsVolume {
        get { return effectsVolume; }
        set { effectsVolume = value; }
    }

    public int TotalKills {
        get { return totalKills; }
        set { totalKills = value; }
    }

    public int TotalPowerCharges {
        get { return totalPowerCharges; }
        set { totalPowerCharges = value; }
    }

    public int TotalDistanceTraveled {
        get { return totalDistanceTraveled; }
        set { totalDistanceTraveled = value; }
    }

    public TimeSpan TimeSpan {
        get { return timeSpan; }
        set { timeSpan = value; }
    }

    /// <summary>
    /// The level argument selects the outer array and index selects the quest inside it; both must
    /// be in range of whatever array was assigned to Quests.
    /// </summary>
    public bool QuestComplete(int level, int index)
    {
        return quests[level][index].completed;
    }

	public bool QuestActive(int level, int index)
	{
		return quests[level][index].active;
	}

	public bool QuestAcummulative(int level, int index)
	{
		return quests[level][index].accumulative;
	}

    /// <summary>
    /// Level 0 is always open, and any other level opens once the level before it is beaten, so
    /// asking about level 3 reads levelsBeaten[2]. With the default 10-entry array, levels 0
    /// through 10 can be asked about.
    /// </summary>
    public bool LevelUnlocked(int level)
    {
        if (level == 0)
        {
            return true;
        }

        return levelsBeaten[level - 1];
    }

    public bool LevelBeaten(int level)
    {
        return levelsBeaten[level];
    }

    public int ShowRateTries {
        get { return showRateTries; }
        set { showRateTries = value; }
    }

    public bool Rated {
        get { return rated; }
        set { rated = value; }
    }
}
