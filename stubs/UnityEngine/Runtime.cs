// Stand-in for Unity's runtime services: Time, Input, PlayerPrefs, Application, Debug, GUI, Screen, Camera, Light,
// audio, meshes and the Android Java bridge, written from the game's calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only the keys the game uses; Input.GetKeyDown holds a key for one frame, cleared by
    /// Input._EndFrame.
    /// </summary>
    public enum KeyCode { None, Escape }
    public enum RuntimePlatform { WindowsPlayer, LinuxPlayer, Android, WP8Player }
    public enum TextAnchor { MiddleCenter, LowerCenter }

    public static class Time
    {
        static float _frameDelta;
        public static float timeScale = 1;
        public static float deltaTime { get { return Engine.inFixedUpdate ? fixedDeltaTime : _frameDelta; } }
        /// <summary>
        /// Fixed at 0.02 here and read-only, unlike Unity, where fixedDeltaTime can be set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        internal static void _Advance()
        {
            _frameDelta = Engine.FrameStep * timeScale;
            time += _frameDelta;
            realtimeSinceStartup += Engine.FrameStep;
        }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        static readonly HashSet<string> _buttons = new HashSet<string>(), _buttonsDown = new HashSet<string>();
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        /// <summary>Host: the key goes down in the next frame.</summary>
        public static void PressKey(KeyCode key) { _keysDown.Add(key); }
        /// <summary>Host: a virtual button is pressed or released from the next frame on.</summary>
        public static void SetButton(string name, bool pressed)
        {
            if (pressed && _buttons.Add(name)) _buttonsDown.Add(name);
            if (!pressed) _buttons.Remove(name);
        }
        /// <summary>Host: an axis holds this value from the next frame on.</summary>
        public static void SetAxis(string name, float value) { _axes[name] = value; }
        internal static void _EndFrame() { _keysDown.Clear(); _buttonsDown.Clear(); }
        internal static void _Clear() { _EndFrame(); _buttons.Clear(); _axes.Clear(); }

        public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }
        public static bool GetButton(string name) { return _buttons.Contains(name); }
        public static bool GetButtonDown(string name) { return _buttonsDown.Contains(name); }
        /// <summary>
        /// A name that was never set gives 0 here, and GetButton gives false; Unity throws an
        /// ArgumentException for an axis or button not set up in the input manager.
        /// </summary>
        public static float GetAxisRaw(string name) { float v; return _axes.TryGetValue(name, out v) ? v : 0; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> _values;
        static string _path = "PlayerPrefs.txt";

        /// <summary>Host: the file the preferences are kept in between runs.</summary>
        public static string FilePath
        {
            get { return _path; }
            set { _path = value; _values = null; }
        }

        static Dictionary<string, object> _Values()
        {
            if (_values != null) return _values;
            _values = new Dictionary<string, object>();
            if (File.Exists(_path))
                foreach (string line in File.ReadAllLines(_path))
                {
                    string[] p = line.Split('\t');
                    if (p.Length != 3) continue;
                    string key = Uri.UnescapeDataString(p[1]), value = Uri.UnescapeDataString(p[2]);
                    _values[key] = p[0] == "int" ? int.Parse(value, CultureInfo.InvariantCulture)
                        : p[0] == "float" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
                }
            return _values;
        }

        /// <summary>
        /// Every set writes the whole file straight away, unlike Unity, which keeps changes in
        /// memory until Save or quit.
        /// </summary>
        static void _Set(string key, object value) { _Values()[key] = value; Save(); }
        static T _Get<T>(string key, T defaultValue)
        {
            object v;
            return _Values().TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static void Save()
        {
            File.WriteAllLines(_path, _Values().Select(kv => (kv.Value is int ? "int" : kv.Value is float ? "float" : "string") + "\t" +
                Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }
        public static bool HasKey(string key) { return _Values().ContainsKey(key); }
        public static void DeleteAll() { _Values().Clear(); Save(); }
        public static void SetInt(string key, int value) { _Set(key, value); }
        public static void SetFloat(string key, float value) { _Set(key, value); }
        public static void SetString(string key, string value) { _Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return _Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0) { return _Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return _Get(key, defaultValue); }
        /// <summary>Host: every saved key and value, for printing.</summary>
        public static IEnumerable<KeyValuePair<string, object>> All() { return _Values().OrderBy(kv => kv.Key, StringComparer.Ordinal).ToList(); }
    }

    public static class Application
    {
        /// <summary>Set by the host; the desktop player by default.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static void LoadLevel(string name) { Engine.LoadLevel(name); }
        /// <summary>
        /// Only raises a flag and logs the call; nothing stops.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; Engine.Write("quit"); }
        /// <summary>
        /// Only logs the URL; nothing is opened.
        /// </summary>
        public static void OpenURL(string url) { Engine.Write("url: " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Write("log: " + message); }
        public static void LogError(object message) { Engine.Write("error: " + message); }
        /// <summary>
        /// The context object is ignored.
        /// </summary>
        public static void LogError(object message, Object context) { LogError(message); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class GUI
    {
        public static string TextArea(Rect position, string text) { Engine.Drawn.Add("TextArea: " + text); return text; }
    }

    public static class GUILayout
    {
        /// <summary>
        /// Empty here: no layout area is computed, so labels and buttons only record their text in
        /// Engine.Drawn.
        /// </summary>
        public static void BeginArea(Rect area) { }
        public static void EndArea() { }
        public static void Label(string text) { Engine.Drawn.Add("Label: " + text); }
        public static bool Button(string text)
        {
            Engine.Drawn.Add("Button: [" + text + "]");
            return Engine.guiClicksNow.Remove(text);
        }
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public static Camera main
        {
            get { return Engine.ActiveObjects().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }
    }

    public sealed class Light : Behaviour
    {
        public float range = 10;
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        /// <summary>Host: a blank placeholder clip of this many seconds.</summary>
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    /// <summary>Plays on unscaled time, as Unity's audio does.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        private bool _playing;
        private float _startAt;
        public void Play() { PlayDelayed(0); }
        public void PlayDelayed(float delay) { _playing = clip != null; _startAt = Time.realtimeSinceStartup + delay; }
        public void Stop() { _playing = false; }
        public float time { get { return _playing ? Mathf.Clamp(Time.realtimeSinceStartup - _startAt, 0, clip.length) : 0; } }
        public bool isPlaying { get { return _playing && Time.realtimeSinceStartup - _startAt < clip.length; } }
    }

    public sealed class Material : Object { }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Bounds bounds;
        public void RecalculateBounds()
        {
            bounds = new Bounds(vertices.Length > 0 ? vertices[0] : Vector3.zero, Vector3.zero);
            foreach (Vector3 v in vertices) bounds.Encapsulate(v);
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
    }

    public sealed class MeshRenderer : Renderer { }

    /// <summary>The Java bridge; off Android it throws, as Unity's does. On Android it reaches a stand-in device.</summary>
    public class AndroidJavaObject
    {
        readonly string _className;
        readonly Dictionary<string, object> _fields = new Dictionary<string, object>();

        /// <summary>
        /// The constructor arguments are ignored, and no Java class is looked up.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            if (Application.platform != RuntimePlatform.Android)
                throw new Exception("JNI: AndroidJavaObject '" + className + "' is only available on Android");
            _className = className;
        }

        public T Get<T>(string field)
        {
            // Only fields that getMetrics copied in from Engine.DisplayMetrics can be read; any
            // other name throws KeyNotFoundException.
            return (T)Convert.ChangeType(_fields[field], typeof(T), CultureInfo.InvariantCulture);
        }

        public T GetStatic<T>(string field)
        {
            if (_className == "com.unity3d.player.UnityPlayer" && field == "currentActivity")
                return (T)(object)new AndroidJavaObject("android.app.Activity");
            throw new Exception("JNI: no static field " + field + " in " + _className);
        }

        /// <summary>
        /// Answers getWindowManager and getDefaultDisplay on any object, whatever its class name,
        /// and any other method throws.
        /// </summary>
        public T Call<T>(string method, params object[] args)
        {
            if (method == "getWindowManager") return (T)(object)new AndroidJavaObject("android.view.WindowManager");
            if (method == "getDefaultDisplay") return (T)(object)new AndroidJavaObject("android.view.Display");
            throw new Exception("JNI: no method " + method + " in " + _className);
        }

        public void Call(string method, params object[] args)
        {
            if (_className != "android.view.Display" || method != "getMetrics")
                throw new Exception("JNI: no method " + method + " in " + _className);
            foreach (KeyValuePair<string, object> kv in Engine.DisplayMetrics) ((AndroidJavaObject)args[0])._fields[kv.Key] = kv.Value;
        }
    }

    public sealed class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
