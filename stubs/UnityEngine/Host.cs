// Stand-in for the Unity engine's player loop, scenes, time and input (Time, Input, KeyCode,
// SceneManager, Debug, Application). Host is the stand-in-only side that a scene file and the
// engine's own loop would be: the start program registers scene builders and runs frames with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        sealed class Routine { public MonoBehaviour owner; public IEnumerator body; public float resumeAt; public int startedFrame; }
        sealed class Timer { public MonoBehaviour owner; public string method; public float due; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
        static string pendingScene;
        static bool building;

        public static int FrameCount { get; private set; }

        /// <summary>Exceptions thrown by scripts; like the engine, the frame goes on after one.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Raised by Boot, so that the SDK stand-ins start over as a new program would.</summary>
        public static event Action FreshStart;

        /// <summary>Registers what a scene file would hold: a builder that creates its objects.</summary>
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>A template object outside every scene (a UI one with ui); it runs nothing itself.</summary>
        public static GameObject Prefab(string name, bool ui = false)
        {
            var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.asset = true;
            return go;
        }

        /// <summary>A fresh start of the engine: every object is gone, then the first scene loads.</summary>
        public static void Boot(string sceneName)
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects.Clear();
            destroyQueue.Clear();
            routines.Clear();
            timers.Clear();
            Errors.Clear();
            pendingScene = null;
            Time.time = 0f;
            Time.timeScale = 1f;
            Input.Clear();
            Physics.Clear();
            Social.Active = null;
            PlayerPrefs.Reload();
            FreshStart?.Invoke();
            Load(sceneName);
        }

        public static void KeyDown(KeyCode key) => Input.pendingDown.Add(key);
        public static void KeyUp(KeyCode key) => Input.pendingUp.Add(key);

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        /// <summary>
        /// One frame: keys, Start for new scripts, one fixed step with physics (none while timeScale is
        /// 0), Update, coroutines and Invoke timers, then the end-of-frame destroys and scene load.
        /// </summary>
        public static void Frame()
        {
            FrameCount++;
            // Every frame lasts exactly 0.02 seconds of unscaled time in this stub, so
            // Time.deltaTime is 0.02 times timeScale, whereas Unity measures each frame's real
            // duration.
            Time.deltaTime = 0.02f * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.NextFrame();

            foreach (var m in LiveScripts().Where(m => !m.started))
            {
                if (!m.live || m.started) continue;
                m.started = true;
                Send(m, "Start");
            }
            // This stub runs exactly one FixedUpdate and one physics step per frame, sized by the
            // same deltaTime, whereas Unity runs zero or more fixed steps per frame from its own
            // fixed timestep.
            if (Time.timeScale > 0f)
            {
                foreach (var m in LiveScripts().Where(m => m.started))
                    if (m.live) Send(m, "FixedUpdate");
                Physics.Step(Time.deltaTime);
            }
            foreach (var m in LiveScripts().Where(m => m.started))
                if (m.live) Send(m, "Update");

            foreach (var r in routines.ToList())
            {
                if (!r.owner.live) routines.Remove(r);
                else if (r.startedFrame != FrameCount && Time.time >= r.resumeAt - 1e-4f) Step(r);
            }
            foreach (var t in timers.Where(t => Time.time >= t.due - 1e-4f).ToList())
            {
                timers.Remove(t);
                if (t.owner != null) Send(t.owner, t.method);
            }

            DestroyQueued();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                Load(name);
            }
        }

        internal static void RequestLoad(string name) => pendingScene = name;

        static void Load(string name)
        {
            foreach (var root in SceneObjects().Where(g => g.transform.parent == null && !g.keepOnLoad).ToList())
                DestroyNow(root);
            int before = objects.Count;
            building = true;
            try { scenes[name](); }
            finally { building = false; }
            foreach (var go in objects.Skip(before).Where(g => g.transform.parent == null).ToList())
                Activate(go);
            // What the scene's Awake calls destroyed is gone before its first Start.
            DestroyQueued();
        }

        static void DestroyQueued()
        {
            foreach (var o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
        }

        internal static void Register(GameObject go) => objects.Add(go);

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => g.InScene).ToList();

        static List<MonoBehaviour> LiveScripts() =>
            SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
                .Where(m => m.live).ToList();

        static IEnumerable<GameObject> Subtree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => Subtree(c.gameObject)));

        /// <summary>Wakes what has become active: engine parts first, then Awake and OnEnable.</summary>
        internal static void Activate(GameObject go)
        {
            if (building || !go.InScene || !go.activeInHierarchy) return;
            var tree = Subtree(go).ToList();
            foreach (var c in tree.Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToList()))
            {
                if (c is MonoBehaviour || c.live) continue;
                c.live = true;
                c.OnActivated();
            }
            foreach (var g in tree)
            {
                foreach (var m in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!g.activeInHierarchy || m.live || !m.enabled) continue;
                    if (!m.awoken)
                    {
                        m.awoken = true;
                        Send(m, "Awake");
                        if (!g.activeInHierarchy || m.live || !m.enabled) continue;
                    }
                    m.live = true;
                    Send(m, "OnEnable");
                }
            }
        }

        /// <summary>Wakes or puts to sleep what a change to the object's activity has reached.</summary>
        internal static void ActivityChanged(GameObject go, bool was)
        {
            if (!was && go.activeInHierarchy) Activate(go);
            else if (was && !go.activeInHierarchy) Deactivate(go);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in Subtree(go).SelectMany(g => g.components.ToList()).Where(c => c.live))
            {
                if (c is MonoBehaviour m) Disable(m);
                else c.live = false;
            }
        }

        internal static void Disable(MonoBehaviour m)
        {
            if (!m.live) return;
            m.live = false;
            routines.RemoveAll(r => r.owner == m);
            Send(m, "OnDisable");
        }

        internal static void QueueDestroy(Object o) => destroyQueue.Add(o);

        static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is Component c)
            {
                if (c is MonoBehaviour m) Disable(m);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            var go = (GameObject)o;
            if (go.activeInHierarchy) Deactivate(go);
            go.transform.parent?.children.Remove(go.transform);
            foreach (var g in Subtree(go).ToList())
            {
                g.destroyed = true;
                foreach (var comp in g.components) comp.destroyed = true;
                objects.Remove(g);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, Type[] args)
        {
            var key = (type, name, args.Length == 0 ? null : args[0]);
            if (methods.TryGetValue(key, out var found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                if (found != null) break;
            }
            return methods[key] = found;
        }

        /// <summary>Calls a message on a script whatever the method's access, if it has one.</summary>
        internal static void Send(MonoBehaviour m, string message, object arg = null, Type argType = null)
        {
            var method = FindMethod(m.GetType(), message, arg == null ? Type.EmptyTypes : new[] { argType });
            if (method == null) return;
            try { method.Invoke(m, arg == null ? null : new[] { arg }); }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException);
                Debug.Log(e.InnerException);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e)
            {
                Errors.Add(e);
                Debug.Log(e);
                more = false;
            }
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            r.startedFrame = FrameCount;
            // Only WaitForSeconds sets a delay in this stub, and any other yielded value, a nested
            // IEnumerator included, just resumes the routine on a later frame, whereas Unity waits
            // for a yielded nested coroutine to finish.
            r.resumeAt = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) =>
            timers.Add(new Timer { owner = owner, method = method, due = Time.time + delay });
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = 0.02f;
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    /// <summary>
    /// Only three keys exist in this stub, while Unity's KeyCode has many more members, with these
    /// three at the same values.
    /// </summary>
    public enum KeyCode { Escape = 27, A = 97, L = 108 }

    public static class Input
    {
        internal static HashSet<KeyCode> pendingDown = new HashSet<KeyCode>(), pendingUp = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        /// <summary>True for the one frame after the host pressed the key.</summary>
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        internal static void NextFrame()
        {
            down = pendingDown;
            up = pendingUp;
            pendingDown = new HashSet<KeyCode>();
            pendingUp = new HashSet<KeyCode>();
        }

        internal static void Clear()
        {
            pendingDown.Clear();
            pendingUp.Clear();
            NextFrame();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>
        /// Setting targetFrameRate has no effect in this stub, which never paces frames, while in
        /// Unity it caps the frame rate.
        /// </summary>
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// This stub always returns the same fixed text, while Unity returns the application
        /// identifier set in the player settings.
        /// </summary>
        public static string identifier => "local.game";
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// A scene name never registered with Host makes the dictionary lookup in the scene load throw
    /// out of Frame at the end of that frame, where Unity logs an error instead.
    /// </summary>
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Host.RequestLoad(sceneName);
    }
}
