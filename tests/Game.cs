using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the start program does, on a prefs file of the tests' own.</summary>
public static class Game
{
    static readonly string prefs = Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt");

    /// <summary>A first start of the program: no saved progress.</summary>
    public static void Start(bool mobile = false)
    {
        File.Delete(prefs);
        PlayerPrefs.FilePath = prefs;
        Restart(mobile);
    }

    /// <summary>A fresh start of the engine on the same prefs file; the run is Ready after it.</summary>
    public static void Restart(bool mobile = false)
    {
        Scenes.Mobile = mobile;
        Scenes.Register();
        Host.Boot("Boot");
        Host.Frames(2);
    }
}
