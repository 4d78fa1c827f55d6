// The lootbox's rule: random parts come from every type but stickers.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Launches with a fixed seed and draws 3000 random parts. Each part's upgrade index must lie
/// within its type's upgrade count, every type from 0 up to Flags must appear, and Stickers must
/// never appear.
/// </summary>
public class DataManagerTests
{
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
