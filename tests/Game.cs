using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the game the way the start does: play/'s scenes, the engine's frames, a user's input.</summary>
public static class Game
{
    static Game()
    {
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "runner-tests-" + Environment.ProcessId + ".txt");
        Engine.Output = null;
        Scenes.Register();
    }

    /// <summary>Loads a scene with the given saved values (key, value pairs) and nothing else saved, and runs its first frame.</summary>
    public static void Load(string scene, params object[] prefs)
    {
        PlayerPrefs.DeleteAll();
        for (int i = 0; i + 1 < prefs.Length; i += 2)
        {
            if (prefs[i + 1] is int) PlayerPrefs.SetInt((string)prefs[i], (int)prefs[i + 1]);
            else PlayerPrefs.SetString((string)prefs[i], (string)prefs[i + 1]);
        }
        Engine.Log.Clear();
        Engine.Reset(scene);
        Engine.Frame();
    }

    public static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Engine.FrameStep); i++) Engine.Frame();
    }

    /// <summary>Runs frames until the condition holds, failing after the given seconds.</summary>
    public static void RunUntil(Func<bool> condition, float seconds = 10)
    {
        for (int i = 0; !condition(); i++)
        {
            Assert.True(i * Engine.FrameStep < seconds, "not reached in " + seconds + " s");
            Engine.Frame();
        }
    }

    public static GameObject Obj(string name) { return GameObject.Find(name); }
    public static T Get<T>(string name) { return Obj(name).GetComponent<T>(); }
    public static string Text(string name) { return Get<tk2dTextMesh>(name).text; }
    public static void Tap(string name) { Get<tk2dUIItem>(name).SimulateClick(); }
    public static GameObject Player { get { return GameObject.FindGameObjectWithTag("Player"); } }
    public static bool Logged(string text) { return Engine.Log.Any(l => l.Contains(text)); }

    public static object Private(object target, string field)
    {
        return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    /// <summary>Runs a scenario, a static method of the tests, in a new process, so the device's statics start fresh.</summary>
    public static string Fresh(string scenario)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(Game).Assembly.Location + "\" " + scenario)
        {
            RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
        };
        using (Process p = Process.Start(start))
        {
            string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
            p.WaitForExit();
            Assert.True(p.ExitCode == 0, scenario + " failed:\n" + output);
            return output;
        }
    }

    /// <summary>Sets up an Android device of the given size for a scenario run by Fresh.</summary>
    public static void Android(int width, int height, float dpi)
    {
        Application.platform = RuntimePlatform.Android;
        Program.SetDevice(width, height, dpi);
    }
}

/// <summary>The entry point Fresh starts: runs the scenario named on the command line.</summary>
public static class FreshMain
{
    public static int Main(string[] args)
    {
        MethodInfo scenario = typeof(FreshMain).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public))
            .Single(m => m.Name == args[0]);
        try
        {
            scenario.Invoke(null, null);
            return 0;
        }
        catch (TargetInvocationException e)
        {
            Console.WriteLine(e.InnerException);
            Console.WriteLine(string.Join("\n", Engine.Log));
            return 1;
        }
    }
}
