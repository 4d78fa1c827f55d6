// DataManager's rules: the save, XP and level-ups, unlocks, quests and lootbox parts.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DataManagerTests
{
    [Fact]
    public void SaveAndLoadRoundTrip()
    {
        string folder = World.Launch();
        DataManager.instance.UpdateQuests();
        PlayerData p = DataManager.player;
        p.Level = 3;
        p.XP = 250;
        p.equippedItems[10] = 4;
        p.Upgrades[2][3] = true;
        p.LevelsBeaten[1] = true;
        p.Quests[1][0].currentValue = 7;
        p.Quests[1][0].completed = true;
        DateTime done = new DateTime(2026, 12, 1, 8, 30, 0);
        p.DailyQuestsCompletedAt[2] = done;
        p.TimeSpan = TimeSpan.FromMinutes(42);
        DataManager.Save();
        DataManager.cps.ClickedOnCPS("https://example.org/promo");

        World.Launch(folder);
        p = DataManager.player;
        Assert.Equal(3, p.Level);
        Assert.Equal(250, p.XP);
        Assert.Equal(4, p.equippedItems[10]);
        Assert.True(p.Upgrades[2][3]);
        Assert.True(p.LevelsBeaten[1]);
        Assert.Equal(7, p.Quests[1][0].currentValue);
        Assert.True(p.Quests[1][0].completed);
        Assert.Equal(done, p.DailyQuestsCompletedAt[2]);
        Assert.Equal(TimeSpan.FromMinutes(42), p.TimeSpan);
        Assert.Contains("https://example.org/promo", DataManager.cps.ClickedOnCrosspromos);
    }

    [Fact]
    public void DeleteSavedGameStartsOver()
    {
        string folder = World.Launch();
        DataManager.player.Level = 5;
        DataManager.Save();
        DataManager.DeleteSavedGame();
        Assert.Equal(1, DataManager.player.Level);
        World.Launch(folder);
        Assert.Equal(1, DataManager.player.Level);
    }

    [Fact]
    public void CalculateXPCountsSourcesAndLevelsUp()
    {
        World.Launch();
        PlayerData p = DataManager.player;
        p.XP = 900;
        p.BonusXp = 50;
        int[] xps = DataManager.instance.CalculateXP(10, 2300.7f, 1005, 490, 200);
        Assert.Equal(new[] { 2300, 100, 49, 200, 60 }, xps);
        Assert.Equal(0, p.BonusXp);
        // 900 + 2709 = 3609: level 1 takes 1000, level 2 takes 2000, 609 stay at level 3.
        Assert.Equal(3, p.Level);
        Assert.Equal(609, p.XP);
        Assert.Equal(2, p.Lootboxes);
    }

    [Fact]
    public void UnlockUpgradeNewDuplicateAndSecondaryWeapons()
    {
        World.Launch();
        Assert.True(DataManager.instance.UnlockUpgrade(PartType.Engine, 2));
        Assert.False(DataManager.instance.UnlockUpgrade(PartType.Engine, 2));
        Assert.False(DataManager.instance.UnlockUpgrade(PartType.Tires, 0));
        Assert.True(DataManager.instance.UnlockUpgrade(PartType.SecondaryWeapons, 4));
        Assert.True(DataManager.player.Upgrades[(int)PartType.PrimaryWeapons][4]);
        Assert.False(DataManager.instance.UnlockUpgrade(PartType.PrimaryWeapons, 4));
    }

    [Fact]
    public void UpdateQuestsFillsFromThePlanetAndReplacesDoneQuestsWithADaily()
    {
        World.Launch();
        PlayerData p = DataManager.player;
        p.Quests = null;
        DataManager.instance.UpdateQuests();
        Transform[] targets = S_GUIManager.instance.planet.targets;
        Assert.Equal(targets.Length, p.Quests.Length);
        int withDaily = Array.FindIndex(targets, t => t.GetComponent<S_PlanetLocation>().dailyQuests.Length > 0);
        S_PlanetLocation location = targets[withDaily].GetComponent<S_PlanetLocation>();
        Assert.Equal(location.quests[0].targetValue, p.Quests[withDaily][0].targetValue);
        Assert.NotSame(location.quests[0], p.Quests[withDaily][0]);

        // Not beaten yet: no daily quest.
        foreach (S_Quest q in p.Quests[withDaily]) q.completed = true;
        DataManager.instance.UpdateQuests();
        Assert.False(p.Quests[withDaily][0].daily);

        p.LevelsBeaten[withDaily] = true;
        DataManager.instance.UpdateQuests();
        S_Quest daily = p.Quests[withDaily][0];
        Assert.True(daily.daily);
        Assert.False(daily.active);
        Assert.Equal(0, daily.currentValue);

        // A daily quest still to do stays in its slot.
        DataManager.instance.UpdateQuests();
        Assert.Same(daily, p.Quests[withDaily][0]);
    }

    [Fact]
    public void RandomPartsReachEveryTypeButStickers()
    {
        World.Launch();
        UnityEngine.Random.InitState(7);
        HashSet<int> types = new HashSet<int>();
        for (int i = 0; i < 3000; i++)
        {
            int[] part = S_PrefabManager.instance.GetRandomPart();
            Assert.InRange(part[1], 0, S_PrefabManager.instance.GetUpgradesLen((PartType)part[0]) - 1);
            types.Add(part[0]);
        }
        for (int t = 0; t <= (int)PartType.Flags; t++) Assert.Contains(t, types);
        Assert.DoesNotContain((int)PartType.Stickers, types);
    }
}
