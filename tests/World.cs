// Test helper: launches the game as the example does, in a save folder of the test's own.
using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    public static readonly string Promos = Path.Combine(AppContext.BaseDirectory, "data", "promos.txt");

    public static string NewSaveFolder()
    {
        return Path.Combine(Path.GetTempPath(), "patrol-tests", Guid.NewGuid().ToString("N"));
    }

    /// <summary>Starts the game on scene 0; no cross-promo, sign-in or ads unless asked for.</summary>
    public static string Launch(string saveFolder = null, bool promo = false, bool online = false)
    {
        saveFolder = saveFolder ?? NewSaveFolder();
        Driver.Launch(saveFolder, promo ? Promos : "", false, online, online);
        return saveFolder;
    }

    /// <summary>Runs typed commands; fails on an error the game's scripts threw.</summary>
    public static string Run(params string[] lines)
    {
        string output = "";
        foreach (string line in lines) output += Driver.Run(line);
        Assert.DoesNotContain("error:", output);
        return output;
    }

    public static T Find<T>(string name) where T : Component
    {
        return Driver.Find<T>(name);
    }
}
