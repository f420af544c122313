// A stand-in for the Unity engine: scenes registered by the host in build order, loaded whole or additively.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction, System.Collections.IEnumerator
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Finish() { progress = 1; isDone = true; completed?.Invoke(this); }
        object System.Collections.IEnumerator.Current => null;
        bool System.Collections.IEnumerator.MoveNext() => !isDone;
        void System.Collections.IEnumerator.Reset() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    sealed class SceneData
    {
        public string name;
        public int buildIndex;
        public bool isLoaded;
    }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public int buildIndex => data?.buildIndex ?? -1;
        public bool isLoaded => data != null && data.isLoaded;
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object o) => o is Scene s && s.data == data;
        public override int GetHashCode() => data?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> registered = new List<(string, Action)>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        internal static SceneData activeScene;
        internal static SceneData dontDestroyScene;
        static readonly List<(int index, LoadSceneMode mode, AsyncOperation op)> pending = new List<(int, LoadSceneMode, AsyncOperation)>();
        static readonly List<(SceneData scene, AsyncOperation op)> unloading = new List<(SceneData, AsyncOperation)>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        internal static void Reset()
        {
            registered.Clear(); loaded.Clear(); pending.Clear(); unloading.Clear();
            sceneLoaded = null; sceneUnloaded = null;
            activeScene = new SceneData { name = "Untitled", buildIndex = -1, isLoaded = true };
            loaded.Add(activeScene);
            dontDestroyScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, isLoaded = true };
        }

        internal static int Register(string name, Action build)
        {
            registered.Add((name, build));
            return registered.Count - 1;
        }

        public static int loadedSceneCount => loaded.Count;
        public static Scene GetActiveScene() => new Scene(activeScene);
        public static Scene GetSceneAt(int index) => new Scene(loaded[index]);
        public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(s => s.name == name));

        static int IndexOf(string name)
        {
            int i = registered.FindIndex(r => r.name == name);
            if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return i;
        }
        static int Check(int index)
        {
            if (index >= 0 && index < registered.Count) return index;
            Debug.LogError("Scene with build index: " + index + " couldn't be loaded because it has not been added to the build settings.");
            return -1;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(IndexOf(sceneName), mode, null);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Queue(Check(sceneBuildIndex), mode, null);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
            => Queue(IndexOf(sceneName), mode, new AsyncOperation());
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
            => Queue(Check(sceneBuildIndex), mode, new AsyncOperation());

        static AsyncOperation Queue(int index, LoadSceneMode mode, AsyncOperation op)
        {
            if (index < 0) return null;
            pending.Add((index, mode, op));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene) => Unload(scene.data);
        public static AsyncOperation UnloadSceneAsync(string name) => Unload(loaded.FirstOrDefault(s => s.name == name));
        static AsyncOperation Unload(SceneData scene)
        {
            // Here the last loaded scene can be unloaded, which leaves activeScene null. Unity
            // refuses to unload the last loaded scene and reports an error.
            if (scene == null || !loaded.Contains(scene)) return null;
            var op = new AsyncOperation();
            unloading.Add((scene, op));
            return op;
        }

        /// <summary>At the end of each frame: a plain load takes effect at once; an async one rises over a few frames.</summary>
        internal static void EndOfFrame()
        {
            foreach (var (scene, op) in unloading.ToList())
            {
                unloading.Remove((scene, op));
                UnloadNow(scene);
                op.Finish();
            }
            foreach (var item in pending.ToList())
            {
                if (item.op != null && (item.op.progress < 0.9f || !item.op.allowSceneActivation))
                {
                    // Progress rises by a fixed 0.3 at each end of frame and stops at 0.9. So an
                    // async load whose activation is allowed takes effect at the fourth end of
                    // frame after the call: 0.3, 0.6, 0.9, then the load. In Unity, progress
                    // follows the real loading work.
                    item.op.progress = Math.Min(0.9f, item.op.progress + 0.3f);
                    continue;
                }
                pending.Remove(item);
                var scene = LoadNow(item.index, item.mode);
                item.op?.Finish();
                sceneLoaded?.Invoke(new Scene(scene), item.mode);
            }
        }

        static void UnloadNow(SceneData scene)
        {
            foreach (var g in GameObject.Live.Where(g => g.sceneData == scene && g.transform.parent is null).ToList())
                Loop.DestroyNow(g);
            loaded.Remove(scene);
            scene.isLoaded = false;
            if (activeScene == scene) activeScene = loaded.FirstOrDefault();
            sceneUnloaded?.Invoke(new Scene(scene));
        }

        static SceneData LoadNow(int index, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var old in loaded.ToList()) UnloadNow(old);
            var scene = new SceneData { name = registered[index].name, buildIndex = index, isLoaded = true };
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single || activeScene == null) activeScene = scene;
            Loop.BuildInto(scene, registered[index].build);
            return scene;
        }
    }
}
