// Stand-in for the Unity player: creates what the first scene would hold (a GameObject with GameLauncher),
// then runs frames and reads commands from standard input, one per line.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "space-body-game");
        int seed = Environment.TickCount;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--data") dataPath = args[++i];
            else if (args[i] == "--seed") seed = int.Parse(args[++i]);
        }
        PlayerCommands.Start(dataPath, seed);
        Console.WriteLine("Started. Commands: wait S, press KEY, hold KEY S, click NAME [N], hover NAME [N], slide NAME V, screen, world, quit");
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (!PlayerCommands.Execute(line, Console.Out)) break;
        }
        PlayerPrefs.Save();
        return 0;
    }
}
