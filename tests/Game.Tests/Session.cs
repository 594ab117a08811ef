using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the player program does, in a fresh data folder, and drives it with the player's commands.</summary>
public static class Session
{
    public static string DataPath { get; private set; }

    /// <summary>A first launch (no saved data), or a launch over the data of the previous one.</summary>
    public static void Launch(bool keepData = false, int seed = 1)
    {
        Debug.logEnabled = false;
        if (!keepData || DataPath == null)
        {
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        }
        PlayerCommands.Start(DataPath, seed);
    }

    /// <summary>Runs player commands, one per line, and returns what they printed.</summary>
    public static string Do(string commands)
    {
        var output = new StringWriter();
        foreach (string line in commands.Split('\n')) PlayerCommands.Execute(line, output);
        return output.ToString();
    }

    public static string Screen() => PlayerCommands.Screen();

    /// <summary>A launch that has chosen English and reached the hall menu.</summary>
    public static void LaunchToHall(int seed = 1)
    {
        Launch(seed: seed);
        Do("wait 5\nclick Button_en\nwait 1");
    }

    /// <summary>A new game started from the hall, through the loading panel, in play.</summary>
    public static void LaunchToGame(int seed = 1)
    {
        LaunchToHall(seed);
        Do("click ButtonNewGame\nwait 3");
    }

    public static void NoExceptions()
    {
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions));
    }
}
