// Stand-in for the Unity player's frame loop: messages by reflection, coroutines, destruction, scene loads, the log,
// and the calls the host (play/) and the tests use to drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame here advances game time by this fixed step, unlike Unity, whose frame time
        /// follows the real time the frame took.
        /// </summary>
        public const float FrameStep = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Object> _toDestroy = new List<Object>();
        static readonly Dictionary<string, MethodInfo[]> _methods = new Dictionary<string, MethodInfo[]>();
        static float _fixedAccumulator;
        internal static bool inFixedUpdate;
        static string _pendingLevel;

        /// <summary>Scene builders by name, called by Application.LoadLevel.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        /// <summary>Every line written to the log, scene loads, opened URLs and toasts included.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Called with each log line as it is written.</summary>
        public static Action<string> Output;
        /// <summary>What OnGUI drew in the last frame.</summary>
        public static readonly List<string> Drawn = new List<string>();
        internal static readonly HashSet<string> guiClicks = new HashSet<string>(), guiClicksNow = new HashSet<string>();
        public static string LoadedScene { get; private set; }
        public static bool QuitRequested { get; internal set; }
        /// <summary>The stand-in Android device's display metrics (widthPixels, heightPixels, xdpi, ydpi, density, densityDpi, scaledDensity).</summary>
        public static readonly Dictionary<string, object> DisplayMetrics = new Dictionary<string, object>();

        public static void Write(string line)
        {
            Log.Add(line);
            if (Output != null) Output(line);
        }

        /// <summary>Clicks an OnGUI button by its label in the next frame.</summary>
        public static void ClickGuiButton(string label) { guiClicks.Add(label); }

        /// <summary>Destroys every object, kept ones too, and builds the named scene.</summary>
        public static void Reset(string scene)
        {
            foreach (GameObject g in objects.ToList()) DestroyImmediate(g);
            _coroutines.Clear();
            _toDestroy.Clear();
            Time.timeScale = 1;
            Input._Clear();
            Physics._pairs.Clear();
            _pendingLevel = null;
            _Load(scene);
        }

        static void _Load(string scene)
        {
            Action build;
            if (!Scenes.TryGetValue(scene, out build))
            {
                Debug.LogError("Level '" + scene + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g._keep).ToList()) DestroyImmediate(g);
            LoadedScene = scene;
            Write("load: " + scene);
            build();
        }

        internal static void LoadLevel(string name) { _pendingLevel = name; }

        internal static IEnumerable<GameObject> ActiveObjects() { return objects.Where(g => g.activeInHierarchy).ToList(); }

        static IEnumerable<MonoBehaviour> _Behaviours()
        {
            return ActiveObjects().SelectMany(g => g._components.ToList()).OfType<MonoBehaviour>().ToList();
        }

        /// <summary>Runs one frame of FrameStep game time (times Time.timeScale); the host's input comes once its time is set.</summary>
        public static void Frame(Action input = null)
        {
            Time._Advance();
            if (input != null) input();
            guiClicksNow.Clear();
            guiClicksNow.UnionWith(guiClicks);
            guiClicks.Clear();
            _fixedAccumulator += Time.deltaTime;
            while (_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.timeScale > 0)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                inFixedUpdate = true;
                _Each("FixedUpdate");
                Physics._SyncTriggers();
                inFixedUpdate = false;
            }
            _Each("Update");
            Physics._SyncTriggers();
            // Each coroutine resumes once per frame here whatever it yielded, so WaitForSeconds,
            // WaitForFixedUpdate or a nested coroutine waits just one frame, unlike Unity, which
            // honours the yield instruction.
            foreach (Coroutine c in _coroutines.ToList()) _Step(c);
            _Each("LateUpdate");
            Drawn.Clear();
            // OnGUI runs once a frame here, unlike Unity, which calls it at least twice a frame,
            // for layout and repaint, and again for each input event.
            _Each("OnGUI");
            foreach (string label in guiClicksNow) Write("input: no OnGUI button labelled " + label);
            foreach (Object o in _toDestroy.ToList()) DestroyImmediate(o);
            _toDestroy.Clear();
            Input._EndFrame();
            if (_pendingLevel != null)
            {
                string level = _pendingLevel;
                _pendingLevel = null;
                _Load(level);
            }
        }

        static void _RunStarts()
        {
            foreach (MonoBehaviour b in _Behaviours())
                if (!b._started && b.enabled && !b._destroyed && b.gameObject.activeInHierarchy)
                {
                    b._started = true;
                    Call(b, "Start");
                }
        }

        static void _Each(string message)
        {
            _RunStarts();
            foreach (MonoBehaviour b in _Behaviours())
                if (b._started && b.enabled && !b._destroyed && b.gameObject.activeInHierarchy) Call(b, message);
        }

        internal static void Activate(Component c)
        {
            if (!c._awoken)
            {
                c._awoken = true;
                Call(c, "Awake");
            }
            Behaviour b = c as Behaviour;
            if (b != null && b.enabled && !c._destroyed) Call(c, "OnEnable");
        }

        internal static void Deactivate(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && b.enabled && c._awoken) Call(c, "OnDisable");
        }

        static MethodInfo[] _Methods(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo[] m;
            if (!_methods.TryGetValue(key, out m))
            {
                m = new MethodInfo[0];
                for (Type t = type; m.Length == 0 && t != null && t != typeof(Component); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1).ToArray();
                _methods[key] = m;
            }
            return m;
        }

        /// <summary>Calls a message on one component, the form taking arg where there is one; false when it has no such method.</summary>
        public static bool Call(Component c, string name, object arg = null)
        {
            MethodInfo[] ms = _Methods(c.GetType(), name);
            MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && arg != null && x.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
                ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0)
                ?? ms.FirstOrDefault(x => arg == null && !x.GetParameters()[0].ParameterType.IsValueType);
            if (m == null) return false;
            try
            {
                // A message method returning IEnumerator, such as a Start written as a coroutine,
                // is only invoked here, so its body never runs, unlike Unity, which starts it as a
                // coroutine.
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
            return true;
        }

        /// <summary>
        /// Only the message and the first stack line are logged here, unlike Unity's
        /// Debug.LogException, which logs the whole stack trace.
        /// </summary>
        public static void LogException(Exception e)
        {
            Write("exception: " + e.GetType().Name + ": " + e.Message + " " +
                (e.StackTrace ?? "").Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0));
        }

        internal static bool Send(GameObject g, string name, object arg)
        {
            bool received = false;
            foreach (Component c in g._components.ToList())
                if (c is MonoBehaviour && !c._destroyed) received |= Call(c, name, arg);
            return received;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            _coroutines.Add(c);
            _Step(c);
            return c;
        }

        static void _Step(Coroutine c)
        {
            bool alive = false;
            if (!c.owner._destroyed && c.owner.gameObject.activeInHierarchy)
            {
                try { alive = c.routine.MoveNext(); }
                catch (Exception e) { LogException(e); }
            }
            if (!alive) _coroutines.Remove(c);
        }

        internal static void Destroy(Object o)
        {
            if (!ReferenceEquals(o, null) && !_toDestroy.Contains(o)) _toDestroy.Add(o);
        }

        /// <summary>
        /// Destroyed scripts get OnDisable here but never OnDestroy, unlike Unity, which sends
        /// OnDestroy to each script that had awoken.
        /// </summary>
        internal static void DestroyImmediate(Object o)
        {
            if (ReferenceEquals(o, null) || o._destroyed) return;
            GameObject g = o as GameObject;
            if (g == null)
            {
                Component c = (Component)o;
                if (c.gameObject.activeInHierarchy) Deactivate(c);
                c._destroyed = true;
                c.gameObject._components.Remove(c);
                return;
            }
            List<Transform> tree = g.transform._Tree().ToList();
            foreach (Transform t in tree)
                if (t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject._components.ToList()) Deactivate(c);
            g.transform.parent = null;
            foreach (Transform t in tree)
            {
                t.gameObject._destroyed = true;
                foreach (Component c in t.gameObject._components) c._destroyed = true;
                objects.Remove(t.gameObject);
            }
        }
    }
}
