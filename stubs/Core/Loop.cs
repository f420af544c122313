// A stand-in for the Unity engine: the player loop (frames, messages, coroutines, async continuations,
// destroys), game time, keys, and the host's side (EngineHost) that runs it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> downThisFrame = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> upThisFrame = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => downThisFrame.Contains(key);
        public static bool anyKeyDown => downThisFrame.Count > 0;

        internal static void NextFrame()
        {
            downThisFrame.Clear(); upThisFrame.Clear();
            foreach (var k in pressed) { held.Add(k); downThisFrame.Add(k); }
            foreach (var k in released) { held.Remove(k); upThisFrame.Add(k); }
            pressed.Clear(); released.Clear();
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        BackQuote = 96, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl, Mouse0 = 323,
    }

    /// <summary>The host's side of the engine: scenes, prefabs, keys and frames.</summary>
    public static class EngineHost
    {
        public static float FrameTime = 0.02f;
        public static bool QuitRequested { get; internal set; }

        /// <summary>Forgets every scene, object, key, handler and the time: a new start.</summary>
        public static void Reset(int seed = 0)
        {
            foreach (var go in GameObject.Live) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            GameObject.ClearAll();
            Loop.Reset();
            SceneManager.Reset();
            Input.held.Clear(); Input.downThisFrame.Clear(); Input.upThisFrame.Clear(); Input.pressed.Clear(); Input.released.Clear();
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0; Time.frameCount = 0; Time.timeScale = 1;
            Application.ResetHandlers();
            Physics.Reset();
            Random.InitState(seed);
            QuitRequested = false;
        }

        /// <summary>Registers a scene in build order; its builder creates the scene's objects.</summary>
        public static int RegisterScene(string name, Action build) => SceneManager.Register(name, build);

        /// <summary>Builds objects outside every scene: they get no messages and no Find finds them.</summary>
        public static T BuildPrefab<T>(Func<T> build)
        {
            Loop.prefabBuilding++;
            try { return build(); } finally { Loop.prefabBuilding--; }
        }

        /// <summary>Builds objects into the active scene, waking them once the builder is done, as a scene load does.</summary>
        public static void Build(Action build) => Loop.BuildInto(SceneManager.activeScene, build);

        public static void Press(params KeyCode[] keys) { foreach (var k in keys) { Input.pressed.Add(k); Input.released.Remove(k); } }
        public static void Release(params KeyCode[] keys) { foreach (var k in keys) { Input.released.Add(k); Input.pressed.Remove(k); } }

        /// <summary>Runs one frame of FrameTime seconds.</summary>
        public static void Step() => Loop.Frame(FrameTime);
        public static void Steps(int frames) { for (int i = 0; i < frames; i++) Step(); }

        /// <summary>Runs frames for that many seconds of real time, keeping pace with the wall clock.</summary>
        public static void Run(float seconds) => RunUntil(() => false, seconds);

        /// <summary>Runs paced frames until the condition holds or the seconds are over; tells whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds)
        {
            var clock = Stopwatch.StartNew();
            int frames = 0;
            while (clock.Elapsed.TotalSeconds < seconds && !QuitRequested)
            {
                Step();
                frames++;
                if (condition()) return true;
                double ahead = frames * FrameTime - clock.Elapsed.TotalSeconds;
                if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
            }
            return condition();
        }
    }

    sealed class LoopContext : SynchronizationContext
    {
        readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();
        public override void Post(SendOrPostCallback d, object state) { lock (queue) queue.Enqueue((d, state)); }
        public override void Send(SendOrPostCallback d, object state) => d(state);
        public void RunPosted()
        {
            (SendOrPostCallback, object)[] work;
            lock (queue) { work = queue.ToArray(); queue.Clear(); }
            foreach (var (d, s) in work)
            {
                try { d(s); } catch (Exception e) { Loop.LogException(e); }
            }
        }
    }

    static class Loop
    {
        internal static int prefabBuilding;
        static SceneData buildingScene;
        static List<Component> pendingWake;
        static LoopContext context = new LoopContext();
        static readonly List<(Object obj, float when)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Reset()
        {
            context = new LoopContext();
            destroyQueue.Clear();
            buildingScene = null;
            pendingWake = null;
            prefabBuilding = 0;
        }

        internal static SceneData CurrentTargetScene() => prefabBuilding > 0 ? null : buildingScene ?? SceneManager.activeScene;

        internal static void BuildInto(SceneData scene, Action build)
        {
            var outerScene = buildingScene; var outerWake = pendingWake;
            buildingScene = scene;
            pendingWake = new List<Component>();
            var woken = pendingWake;
            try { build(); }
            finally { buildingScene = outerScene; pendingWake = outerWake; }
            foreach (var c in woken) if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c, false);
        }

        internal static void Added(Component c)
        {
            if (c.gameObject.IsPrefab) return;
            if (pendingWake != null) { pendingWake.Add(c); return; }
            if (c.gameObject.activeInHierarchy) Wake(c, false);
        }

        /// <summary>Awake (once) and OnEnable, as when an object comes alive or is activated.</summary>
        internal static void Wake(Component c, bool wasEnabled)
        {
            if (c.destroyed || c.gameObject.IsPrefab) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.isActiveAndEnabled && !wasEnabled) Send(c, "OnEnable");
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            methods[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a message method by name, whatever its access; an exception is logged as Unity does.</summary>
        internal static void Send(Component c, string message, object arg = null)
        {
            if (!(c is MonoBehaviour)) return;
            var m = FindMethod(c.GetType(), message);
            if (m == null) return;
            var ps = m.GetParameters();
            if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) return;
            try
            {
                var result = m.Invoke(c, ps.Length == 0 ? null : new[] { arg });
                if (result is System.Collections.IEnumerator routine) ((MonoBehaviour)c).StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        internal static void LogException(Exception e) => Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);

        internal static void Frame(float dt)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.NextFrame();

            context.RunPosted();

            foreach (var b in Behaviours())
                if (!b.started && b.isActiveAndEnabled) { b.started = true; Send(b, "Start"); }

            if (Time.deltaTime > 0) Physics.Step(Time.deltaTime);

            // Each frame, only Start and Update are sent from here. Unlike Unity, this loop never
            // sends LateUpdate.
            foreach (var b in Behaviours())
                if (b.started && b.isActiveAndEnabled) Send(b, "Update");

            foreach (var b in Behaviours())
                foreach (var co in b.coroutines.ToList())
                    if (co.Ready && !b.destroyed) co.Advance();

            RunDestroys();
            SceneManager.EndOfFrame();
        }

        static List<MonoBehaviour> Behaviours()
            => GameObject.Live.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => !b.destroyed).ToList();

        internal static void QueueDestroy(Object obj, float when)
        {
            if (obj.destroyQueued) return;
            obj.destroyQueued = true;
            destroyQueue.Add((obj, when));
        }

        static void RunDestroys()
        {
            foreach (var item in destroyQueue.ToList())
            {
                if (item.when > Time.time) continue;
                destroyQueue.Remove(item);
                DestroyNow(item.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = go.Subtree().ToList();
                foreach (var g in all)
                    foreach (var c in g.components.ToList())
                    {
                        if (c is Behaviour b && b.isActiveAndEnabled) Send(c, "OnDisable");
                        if (c.awoken) Send(c, "OnDestroy");
                    }
                foreach (var g in all)
                {
                    foreach (var c in g.components) { c.destroyed = true; (c as MonoBehaviour)?.StopAllCoroutines(); }
                    g.destroyed = true;
                    g.Unlist();
                }
                go.transform.Detach();
            }
            else if (obj is Component c)
            {
                // A Transform is silently left in place here. Unity also refuses to destroy a
                // Transform, but it logs an error when asked to.
                if (c is Transform) return;
                if (c is Behaviour b && b.isActiveAndEnabled) Send(c, "OnDisable");
                if (c.awoken) Send(c, "OnDestroy");
                (c as MonoBehaviour)?.StopAllCoroutines();
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }
    }
}
