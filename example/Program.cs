// The start: does the engine's part that the scene files and the player loop would. It builds the
// boot scene (which loads PlayScene), runs frames of 0.02 s and takes one typed command a line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Remembers, per audio source, how many entries of its played list Show has already printed.
    /// Each Show then lists only the sounds played since the previous call.
    /// </summary>
    static readonly Dictionary<AudioSource, int> heard = new Dictionary<AudioSource, int>();

    public static void Main(string[] args)
    {
        // This must be read before Register and Boot, because BuildBoot reads Scenes.Mobile to
        // choose the InputManager's input type.
        Scenes.Mobile = args.Contains("mobile");
        Scenes.Register();
        Host.Boot("Boot");
        // Show reads GameUI.instance, and GameUI is created by BuildPlay. Frames therefore have to
        // run before the first Show so that PlayScene is in place.
        Host.Frames(2);
        Console.WriteLine("Started. Commands: down KEY, up KEY, press NAME, release NAME, click Type.Method, wait N, show");
        Show();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // RemoveEmptyEntries keeps runs of spaces from making empty words. Blank lines and
            // lines starting with # are skipped, and any words after the second are ignored.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            // A missing argument becomes "". Enum.Parse rejects it with ArgumentException and
            // int.Parse rejects it with FormatException, and both are reported as a bad argument
            // below.
            string arg = words.Length > 1 ? words[1] : "";
            try
            {
                switch (words[0])
                {
                    case "down": Host.KeyDown(Enum.Parse<KeyCode>(arg, true)); break;
                    case "up": Host.KeyUp(Enum.Parse<KeyCode>(arg, true)); break;
                    case "press": Pointer(arg, true); break;
                    case "release": Pointer(arg, false); break;
                    case "click": Click(arg); break;
                    case "wait": Host.Frames(int.Parse(arg)); break;
                    case "show": Show(); break;
                    default: Console.WriteLine("unknown command: " + words[0]); break;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                Console.WriteLine("bad argument: " + arg);
            }
        }
        // Reached when ReadLine returns null at the end of input, so the preferences are saved
        // once, on the way out.
        PlayerPrefs.Save();
    }

    /// <summary>Pointer down or up on the named on-screen button.</summary>
    static void Pointer(string name, bool down)
    {
        // A null from Find and a missing ButtonPress component both give the same message. Each
        // press or release passes a fresh PointerEventData with nothing set.
        var button = GameObject.Find(name)?.GetComponent<ButtonPress>();
        if (button == null) Console.WriteLine("no active button " + name);
        else if (down) button.OnPointerDown(new UnityEngine.EventSystems.PointerEventData());
        else button.OnPointerUp(new UnityEngine.EventSystems.PointerEventData());
    }

    /// <summary>What a UI button's OnClick does: a public method of the scene's active object of that type.</summary>
    public static void Click(string target)
    {
        // For "GameUI.X", the type name is looked up in GameUI's assembly and X must be a public
        // method with no parameters. Only the first two dot-separated parts are used.
        string[] parts = target.Split('.');
        Type type = typeof(GameUI).Assembly.GetType(parts[0]);
        MethodInfo method = type?.GetMethod(parts.Length > 1 ? parts[1] : "", Type.EmptyTypes);
        if (method == null)
        {
            Console.WriteLine("no method " + target);
            return;
        }
        // The object is looked up before the call, so even a static method runs only when an
        // object of that type exists.
        var obj = UnityEngine.Object.FindObjectOfType(type);
        if (obj == null) Console.WriteLine("no active " + parts[0]);
        else method.Invoke(obj, null);
    }

    /// <summary>The screen as text.</summary>
    public static void Show()
    {
        Console.WriteLine($"-- frame {Host.FrameCount}, {PlayManager.instance.GetCurrentState()}{(Time.timeScale == 0f ? ", paused" : "")}");
        var ui = GameUI.instance;
        var panels = new[] { ui.objPlayPanel, ui.objEndPanel, ui.objUpgradePanel, ui.objPopUPPanel }.Where(p => p.activeInHierarchy);
        Console.WriteLine("panels: " + string.Join(", ", panels.Select(p => p.name)));
        var texts = UnityEngine.Object.FindObjectsOfType(typeof(Text)).Cast<Text>().Where(t => t.text != "");
        Console.WriteLine("texts: " + string.Join(" | ", texts.Select(t => t.name + " \"" + t.text + "\"")));
        // Gauges are picked by name. This matches the Fill images that Scenes names after their
        // gauge, such as LeftGageHeat or RightPowerGageDamage.
        var gauges = UnityEngine.Object.FindObjectsOfType(typeof(Image)).Cast<Image>().Where(i => i.name.Contains("Gage"));
        Console.WriteLine("gauges: " + string.Join(" | ", gauges.Select(i => $"{i.name} {i.fillAmount:F2}")));
        var signals = new[] { ui.objWarning, ui.objLeftWarning, ui.objRightWarning, ui.objHacking, ui.objGameResume }
            .Where(s => s.activeInHierarchy).Select(s => s.name).ToList();
        if (StageData.instance.NOADS) signals.Add("NoAds");
        Console.WriteLine("signals: " + string.Join(", ", signals));
        var craft = StageData.instance.objPlayer;
        if (craft != null)
        {
            var left = craft.GetComponent<Player>().objLeft;
            var right = craft.GetComponent<Player>().objRight;
            Console.WriteLine($"craft: {(craft.activeSelf ? "" : "exploded ")}position {craft.transform.position} rotation z {craft.transform.eulerAngles.z:F1}" +
                $" velocity {craft.GetComponent<Rigidbody>().velocity}, thrusters {(left.activeSelf ? "L" : "-")}{(right.activeSelf ? "R" : "-")}");
        }
        // Pool objects are counted by tag, and untagged ones by their class name. A cloud from
        // CloudPrefab, for example, is tagged with its key and so counts under a name such as
        // BigCloud.
        var sky = HummingObjectPoolManager.instance.GetComponentsInChildren<HummingObject>()
            .GroupBy(h => h.CompareTag("Untagged") ? h.GetType().Name : h.tag).Select(g => g.Key + " " + g.Count());
        Console.WriteLine("sky: " + string.Join(", ", sky));
        var sounds = new List<string>();
        foreach (var source in Resources.FindObjectsOfTypeAll(typeof(AudioSource)).Cast<AudioSource>())
        {
            // For a source not met before, TryGetValue leaves seen at 0, so its whole played list
            // is printed. Example: 5 clips played and 3 already seen prints the last 2 and stores
            // 5.
            heard.TryGetValue(source, out int seen);
            sounds.AddRange(source.played.Skip(seen).Select(c => c.name));
            heard[source] = source.played.Count;
        }
        Console.WriteLine("sounds: " + string.Join(", ", sounds));
    }
}
