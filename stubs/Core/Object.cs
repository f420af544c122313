// A stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour, MonoBehaviour).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;
        internal bool destroyQueued;

        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Cloner.Clone(original, null, position, rotation);
        public static T Instantiate<T>(T original, Transform parent) where T : Object
            => (T)Cloner.Clone(original, parent, null, null);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            Loop.QueueDestroy(obj, Time.time + t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            // Here a child object carries its whole root hierarchy into the persistent scene.
            // Unity applies DontDestroyOnLoad only to root objects, or components on them, and
            // warns when given a child instead.
            go.transform.root.gameObject.MoveToScene(SceneManager.dontDestroyScene);
        }

        public static T FindFirstObjectByType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T FindAnyObjectByType<T>() where T : Object => FindFirstObjectByType<T>();
        public static T FindObjectOfType<T>() where T : Object => FindFirstObjectByType<T>();
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in GameObject.Live)
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                foreach (var c in go.components) if (c is T t && !c.destroyed) found.Add(t);
            }
            return found.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            // In this stub the new instance gets no Awake or OnEnable. Unity calls both when
            // CreateInstance makes a ScriptableObject.
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }
    }

    public sealed class GameObject : Object
    {
        static readonly List<GameObject> live = new List<GameObject>();
        internal static IEnumerable<GameObject> Live => live.ToArray();
        internal static void ClearAll() => live.Clear();

        internal readonly List<Component> components = new List<Component>();
        internal SceneData sceneData;   // null for a prefab
        bool active = true;
        public Transform transform { get; private set; }
        /// <summary>
        /// Any string is accepted as a tag here, and CompareTag only compares strings. Unity logs
        /// an error when a tag that is not defined in the project is set or compared.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Scene scene => new Scene(sceneData);

        public GameObject(string name) : this(name, Loop.CurrentTargetScene()) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, SceneData scene)
        {
            this.name = name;
            sceneData = scene;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (scene != null) live.Add(this);
        }

        internal bool IsPrefab => sceneData == null;

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            var before = Subtree().SelectMany(g => g.components).OfType<Behaviour>().Where(b => b.isActiveAndEnabled).ToList();
            active = value;
            if (IsPrefab) return;
            if (!value)
            {
                foreach (var b in before) Loop.Send(b, "OnDisable");
                foreach (var g in Subtree()) foreach (var c in g.components.OfType<MonoBehaviour>()) c.StopAllCoroutines();
            }
            else
            {
                foreach (var g in Subtree().ToList())
                    foreach (var c in g.components.ToList())
                        if (g.activeInHierarchy) Loop.Wake(c, before.Contains(c as Behaviour));
            }
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (var child in transform.children.ToList())
                foreach (var g in child.gameObject.Subtree()) yield return g;
        }

        internal void MoveToScene(SceneData scene)
        {
            foreach (var g in Subtree())
            {
                if (g.sceneData == null && scene != null) live.Add(g);
                if (scene == null) live.Remove(g);
                g.sceneData = scene;
            }
        }

        internal void Unlist() => live.Remove(this);

        /// <summary>Sends a message to each active, enabled behaviour of this object.</summary>
        internal void Send(string message, object arg)
        {
            foreach (var c in components.ToList())
                if (c is Behaviour b && b.isActiveAndEnabled) Loop.Send(c, message, arg);
        }

        public bool CompareTag(string t) => tag == t;

        public T GetComponent<T>() => (T)(object)components.FirstOrDefault(c => c is T && !c.destroyed);
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
            => Subtree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var needed in new[] { req.Type0, req.Type1 })
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Loop.Added(c);
            return c;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split('/', 2);
                foreach (var g in live)
                    if (g.transform.parent is null && g.name == parts[0] && g.activeInHierarchy)
                    {
                        var t = g.transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return live.FirstOrDefault(g => g.name == name && g.activeInHierarchy && !g.destroyed);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => live.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy && !g.destroyed);
        public static GameObject[] FindGameObjectsWithTag(string tag) => live.Where(g => g.tag == tag && g.activeInHierarchy && !g.destroyed).ToArray();
    }

    public class Component : Object
    {
        GameObject owner;
        public GameObject gameObject { get => owner; internal set => owner = value; }
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        public string tag { get => owner.tag; set => owner.tag = value; }
        internal bool awoken;

        public bool CompareTag(string t) => owner.tag == t;
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => owner.GetComponentInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                bool was = isActiveAndEnabled;
                isEnabled = value;
                if (!awoken || gameObject.IsPrefab) return;
                if (was && !isActiveAndEnabled) Loop.Send(this, "OnDisable");
                if (!was && isActiveAndEnabled) Loop.Send(this, "OnEnable");
            }
        }
        public bool isActiveAndEnabled => isEnabled && !destroyed && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // This stub runs the coroutine even when its GameObject is inactive. Unity logs an
            // error and does not start a coroutine on an inactive GameObject.
            if (routine == null) throw new NullReferenceException("routine is null");
            var co = new Coroutine(this, routine, null);
            coroutines.Add(co);
            co.Advance();
            return co.done ? null : co;
        }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Loop.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var co = new Coroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
            coroutines.Add(co);
            co.Advance();
            return co.done ? null : co;
        }
        public void StopCoroutine(string methodName) { foreach (var c in coroutines.Where(c => c.methodName == methodName).ToList()) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToList()) c.Stop(); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        int resumeFrame;
        float resumeTime = float.NegativeInfinity;
        Coroutine waitingOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            root = routine;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        internal bool Ready => !done && Time.frameCount >= resumeFrame && Time.time >= resumeTime && (waitingOn == null || waitingOn.done);

        internal void Advance()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Loop.LogException(e); Stop(); return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                waitingOn = null;
                resumeTime = float.NegativeInfinity;
                resumeFrame = Time.frameCount + 1;
                switch (top.Current)
                {
                    case WaitForSeconds w: resumeTime = Time.time + w.seconds; break;
                    case Coroutine c: waitingOn = c; resumeFrame = 0; if (c.done) continue; break;
                    case IEnumerator nested: stack.Push(nested); continue;
                }
                return;
            }
        }
    }
}
