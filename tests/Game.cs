using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts and drives the game as the start program does, on a prefs file of the tests' own.</summary>
public static class Game
{
    static readonly string prefs = Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt");

    /// <summary>A first start of the program: no saved progress; the run is Ready after it.</summary>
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

    public static void Frames(int count) => Host.Frames(count);

    /// <summary>Presses A and L together and lets the craft climb for that many frames.</summary>
    public static void Climb(int frames)
    {
        Host.KeyDown(KeyCode.A);
        Host.KeyDown(KeyCode.L);
        Host.Frames(frames);
    }

    /// <summary>Lets go of both thruster keys.</summary>
    public static void Release()
    {
        Host.KeyUp(KeyCode.A);
        Host.KeyUp(KeyCode.L);
    }

    public static GameObject Craft => StageData.instance.objPlayer;

    /// <summary>Takes an object from the pool where the craft is, for the physics step to meet.</summary>
    public static GameObject SpawnAtCraft(string key, float dy = 0f)
    {
        Vector3 pos = Craft.transform.position;
        pos.y += dy;
        return HummingObjectPoolManager.instance.SpawnObject(key, pos, Quaternion.identity);
    }

    /// <summary>What the UI button does (see the start program).</summary>
    public static void Click(string target) => Program.Click(target);

    public static string Text(string name) => GameObject.Find(name)?.GetComponent<Text>().text;

    public static bool Shown(string name) => GameObject.Find(name) != null;

    public static float Fill(string name) => GameObject.Find(name).GetComponent<Image>().fillAmount;

    /// <summary>No script threw since the last start.</summary>
    public static void NoErrors() => Assert.Empty(Host.Errors.Select(e => e.ToString()));
}
