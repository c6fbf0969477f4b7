// The start: does Unity's part. Builds the named scene, runs its frames on a user's timed input, and prints the log
// and, at each dump and at the end, the screen as text and the saved PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Parses the command line, optionally sets Application.platform and the device display, points
/// PlayerPrefs at a file, then hands the scene name, run length and input lines to Run. Run
/// registers the scenes, resets the engine at the right first scene, sorts the timed input, and
/// inside each frame's callback passes every line whose time has come to Apply. Apply turns one
/// line into a key, button, axis, UI item, scrollbar, GUI or banner action, or a Dump. Dump prints
/// the scene's visible state and every PlayerPrefs entry, at each dump command and once more after
/// the last frame.
/// </summary>
public static class Program
{
    const string Usage = "usage: play \"<scene>\" [--seconds N] [--platform Android --width W --height H --dpi D] [--prefs FILE] [--input FILE]";

    public static int Main(string[] args)
    {
        // Both the current thread and any new thread use the invariant culture, so float.Parse of
        // "0.5" in options and input, and the "0.00" formats in Dump, use a dot whatever the
        // machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The scene name must come first; with no arguments, or an option in its place, the usage
        // goes to stderr and the exit code is 2.
        if (args.Length == 0 || args[0].StartsWith("--"))
        {
            Console.Error.WriteLine(Usage);
            return 2;
        }
        // Defaults, overwritten by any option given: a 10 s run, a 1080 by 1920 display at 440
        // dpi, and prefs kept in PlayerPrefs.txt.
        Dictionary<string, string> options = new Dictionary<string, string>
        {
            { "seconds", "10" }, { "width", "1080" }, { "height", "1920" }, { "dpi", "440" }, { "prefs", "PlayerPrefs.txt" }
        };
        // Options are read as pairs after the scene name: "--seconds 5" stores options["seconds"]
        // = "5". A trailing flag with no value is dropped by the i + 1 < args.Length test, a
        // repeated option keeps its last value, and any key is stored, so an unknown one is simply
        // never read.
        for (int i = 1; i + 1 < args.Length; i += 2) options[args[i].TrimStart('-')] = args[i + 1];
        // Width, height and dpi only take effect when a platform is given; the platform name is
        // parsed case-insensitively, so "android" works.
        if (options.ContainsKey("platform"))
        {
            Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), options["platform"], true);
            SetDevice(int.Parse(options["width"]), int.Parse(options["height"]), float.Parse(options["dpi"]));
        }
        PlayerPrefs.FilePath = options["prefs"];
        // Without --input the list is empty and the run just plays out its frames.
        List<string> input = options.ContainsKey("input") ? File.ReadAllLines(options["input"]).ToList() : new List<string>();
        Engine.Output = Console.WriteLine;
        Run(args[0], float.Parse(options["seconds"]), input, Console.WriteLine);
        return 0;
    }

    /// <summary>The stand-in Android device's display, for MobileDetector, nlDebugPage and skDpiHandler.</summary>
    public static void SetDevice(int width, int height, float dpi)
    {
        // density is dpi / 160, so the default 440 dpi gives 2.75; densityDpi truncates, so 440.5
        // becomes 440.
        Screen.width = width;
        Screen.height = height;
        Engine.DisplayMetrics["widthPixels"] = width;
        Engine.DisplayMetrics["heightPixels"] = height;
        Engine.DisplayMetrics["xdpi"] = dpi;
        Engine.DisplayMetrics["ydpi"] = dpi;
        Engine.DisplayMetrics["densityDpi"] = (int)dpi;
        Engine.DisplayMetrics["density"] = dpi / 160f;
        Engine.DisplayMetrics["scaledDensity"] = dpi / 160f;
    }

    /// <summary>Runs a scene for the given seconds, feeding each input line at its time (seconds, unscaled).</summary>
    public static void Run(string scene, float seconds, List<string> input, Action<string> print)
    {
        // Registered before the scene is loaded by name just below.
        Scenes.Register();
        // A device opens the game at its first scene, "Main Menu", which starts the ads; the named scene is loaded from
        // there in the first frame.
        bool android = Application.platform == RuntimePlatform.Android;
        Engine.Reset(android ? "Main Menu" : scene);
        // When the named scene is "Main Menu" itself, Reset has already opened it, so it is not
        // loaded a second time.
        if (android && scene != "Main Menu") Application.LoadLevel(scene);
        // Blank lines and lines starting with # are dropped; the rest are sorted by their first
        // word, the time, so an input file need not be in order. OrderBy is stable, so lines with
        // equal times keep their file order.
        Queue<string> lines = new Queue<string>(input.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#"))
            .OrderBy(l => float.Parse(l.Split(' ')[0])));
        // The run length becomes a whole number of frames, e.g. 10 s at a 0.02 s step gives 500;
        // the loop also ends early once the game asks to quit.
        int frames = (int)Math.Round(seconds / Engine.FrameStep);
        for (int frame = 0; frame < frames && !Engine.QuitRequested; frame++)
        {
            // Input lands inside its frame, once the frame's time is set, as Unity's input handlers run.
            Engine.Frame(() =>
            {
                // Each line timed at or before this frame's time, frame × FrameStep, is applied,
                // several in one frame if they are due. The 1e-4 slack keeps a line timed exactly
                // on a frame from slipping to the next when float rounding leaves the product just
                // below it. Lines timed after the last frame are never applied.
                while (lines.Count > 0 && float.Parse(lines.Peek().Split(' ')[0]) <= frame * Engine.FrameStep + 1e-4f)
                    Apply(lines.Dequeue(), print);
            });
        }
        // A final dump always closes the run, after the last frame or after a quit.
        Dump(print);
    }

    /// <summary>
    /// A line reads "&lt;time&gt; &lt;command&gt; &lt;arguments&gt;": words[1] is the command and
    /// rest is every word after it joined by single spaces, so item names may contain spaces.
    /// </summary>
    static void Apply(string line, Action<string> print)
    {
        string[] words = line.Split(' ');
        string command = words[1], rest = string.Join(" ", words.Skip(2));
        switch (command)
        {
            // A KeyCode name, matched case-insensitively, e.g. "1.5 key space".
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); break;
            // "2 button Jump down" holds Jump; any word other than down releases it.
            case "button": Input.SetButton(words[2], words[3] == "down"); break;
            case "axis": Input.SetAxis(words[2], float.Parse(words[3])); break;
            case "tap": case "press": case "release":
                // Found by GameObject name; when several active items share a name, whichever
                // comes first in the search is used.
                tk2dUIItem item = Find<tk2dUIItem>(rest);
                if (item == null) { print("input: no active item named " + rest); break; }
                // An exception in an item's handler is logged, as Unity does, and the run goes on.
                try { if (command == "tap") item.SimulateClick(); else if (command == "press") item.Press(); else item.Release(); }
                catch (Exception e) { Engine.LogException(e); }
                break;
            case "scroll":
                // The scrollbar's name is every word between the command and the last one, which
                // is the value: "3 scroll Volume Bar 0.25" sets the scrollbar named Volume Bar to
                // 0.25.
                tk2dUIScrollbar bar = Find<tk2dUIScrollbar>(string.Join(" ", words.Skip(2).Take(words.Length - 3)));
                if (bar == null) { print("input: no active scrollbar in " + line); break; }
                bar.Value = float.Parse(words[words.Length - 1]);
                break;
            case "gui": Engine.ClickGuiButton(rest); break;
            case "banner": if (!GoogleMobileAd.ClickBanner()) print("input: no banner on screen"); break;
            case "dump": Dump(print); break;
            // Unknown commands are reported and the run goes on.
            default: print("input: unknown command " + command); break;
        }
    }

    /// <summary>
    /// Gives null when no active component of type T has that name.
    /// </summary>
    static T Find<T>(string name) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
    }

    /// <summary>The screen as text: texts, bars, cameras, what OnGUI drew, banners, sounds playing, animations, sprites; then PlayerPrefs.</summary>
    public static void Dump(Action<string> print)
    {
        // Headed by game time, the loaded scene and " (paused)" when timeScale is 0.
        print(string.Format("== screen at {0:0.00} s: {1}{2} ==", Time.time, Engine.LoadedScene, Time.timeScale == 0 ? " (paused)" : ""));
        // Empty texts are skipped, and line breaks shown as " | " so each text stays on one
        // printed line.
        foreach (tk2dTextMesh t in UnityEngine.Object.FindObjectsOfType<tk2dTextMesh>().Where(t => t.text != ""))
            print("text " + t.name + ": " + t.text.Replace("\r", "").Replace("\n", " | "));
        foreach (tk2dUIProgressBar b in UnityEngine.Object.FindObjectsOfType<tk2dUIProgressBar>())
            print(string.Format("bar {0}: {1:0.00}", b.name, b.Value));
        foreach (tk2dUIScrollbar s in UnityEngine.Object.FindObjectsOfType<tk2dUIScrollbar>())
            print(string.Format("slider {0}: {1:0.00}", s.name, s.Value));
        foreach (tk2dCamera c in UnityEngine.Object.FindObjectsOfType<tk2dCamera>())
            print("camera " + c.name + ": " + c.CameraSettings.orthographicPixelsPerMeter + " px/m");
        foreach (string d in Engine.Drawn) print("gui " + d);
        foreach (GoogleMobileAdBanner b in GoogleMobileAd.BannersOnScreen) print("banner on screen: " + b.size);
        // Only sources that are playing and have moved past their start are listed.
        foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying && a.time > 0))
            print(string.Format("playing {0}: {1} (volume {2:0.00})", a.name, a.clip.name, a.volume));
        // Animators that are disabled, on their Idle clip, or on spawned copies whose names end in
        // "(Clone)" are left out.
        foreach (tk2dSpriteAnimator a in UnityEngine.Object.FindObjectsOfType<tk2dSpriteAnimator>()
            .Where(a => a.enabled && a.CurrentClip != null && a.CurrentClip.name != "Idle" && !a.name.EndsWith("(Clone)")))
            print("animation " + a.name + ": " + a.CurrentClip.name);
        // Only sprites whose topmost parent is the scene root, which Scenes names after the loaded
        // scene, are listed.
        foreach (tk2dBaseSprite s in UnityEngine.Object.FindObjectsOfType<tk2dBaseSprite>().Where(s => s.transform.root.name == Engine.LoadedScene))
        {
            // The shown mesh's name reports which frame is on screen, or "none" when the sprite
            // has no mesh.
            Mesh shown = s.GetComponent<MeshFilter>().sharedMesh;
            float angle = s.transform.eulerAngles.z;
            // eulerAngles.z comes in 0 to 360; folding past 180 reports a tilt of 350 as -10.
            if (angle > 180) angle -= 360;
            // Alpha is shown only below 1, scale only when not one, and angle only beyond 0.05
            // degrees, so an untouched sprite prints just its frame.
            print("sprite " + s.name + ": " + (shown == null ? "none" : shown.name) + (s.color.a < 1 ? string.Format(", alpha {0:0.00}", s.color.a) : "")
                + (s.scale != Vector3.one ? ", scale " + s.scale : "") + (Mathf.Abs(angle) > 0.05f ? string.Format(", angle {0:0.0}", angle) : ""));
        }
        foreach (Camera c in UnityEngine.Object.FindObjectsOfType<Camera>().Where(c => c.enabled))
            print("camera " + c.name + " at " + c.transform.position);
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null) print("player at " + player.transform.position);
        print("== PlayerPrefs ==");
        // Every saved key and value, in the order PlayerPrefs.All gives them.
        foreach (KeyValuePair<string, object> kv in PlayerPrefs.All()) print(kv.Key + " = " + kv.Value);
    }
}
