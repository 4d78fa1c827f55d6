using System;

/// <summary>
/// Kinds of quest. The order matters: quest descriptions and the quest icon arrays follow it.
/// </summary>
public enum QuestType { Distance, Score, Collectibles, Kills, Bombs, Turrets, Drones, Fighters, Bombers }

/**
 * One quest of a location: what to count, how far it has come and what it pays
 **/
[Serializable]
public class S_Quest
{
    public QuestType type;
    public int targetValue;
    public int currentValue;
    public int XPReward;

    //Counts over every patrol instead of within one
    public bool accumulative;
    public bool active;
    public bool completed;
    //Replaced by a fresh random quest some time after completion
    public bool daily;
}
