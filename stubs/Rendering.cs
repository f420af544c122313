// A stand-in for the Unity engine: renderers, materials, sprites, camera, line renderer, particle system,
// animator, layer masks, cursor and gizmos. Nothing is drawn; each keeps the state its callers set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
        }

        public void SetFloat(string property, float value) => floats[property] = value;
    }

    // A renderer's material is its own: the first read of `material` copies the shared one (or makes a
    // new one), so a copy made by Instantiate gets its own material too.
    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material shared;
        [NonSerialized] bool ownsMaterial;

        public Material material
        {
            get
            {
                if (!ownsMaterial)
                {
                    shared = shared != null ? new Material(shared) : new Material { name = "Default-Material" };
                    ownsMaterial = true;
                }
                return shared;
            }
            set { shared = value; ownsMaterial = true; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public float startWidth = 1f;
        public float endWidth = 1f;
        [SerializeField] List<Vector3> positions = new List<Vector3> { Vector3.zero, Vector3.zero };

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Count)
            {
                Debug.LogError("LineRenderer.SetPosition index " + index + " out of bounds (positionCount " + positions.Count + ")");
                return;
            }
            positions[index] = position;
        }

        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Sprite : Object
    {
        public Sprite() { }
        public Sprite(string name) { this.name = name; }
    }

    public class Camera : Behaviour { }

    // Play adds to `playCount` and Emit to `emitted`, which a host reads.
    public class ParticleSystem : Component
    {
        [field: NonSerialized] public int playCount { get; private set; }
        [field: NonSerialized] public int emitted { get; private set; }

        public void Play() { playCount++; }
        public void Emit(int count) { emitted += count; }
    }

    public class AnimationClip : Object
    {
        public float length;
        public AnimationClip(string name, float length = 0f) { this.name = name; this.length = length; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    // Keeps every parameter set on it: `Triggers` lists each trigger set, in order. The current state,
    // which a host sets (default "Idle"), names the clip that GetCurrentAnimatorClipInfo answers with.
    public class Animator : Behaviour
    {
        [field: NonSerialized] public List<string> Triggers { get; } = new List<string>();
        public Dictionary<string, bool> Bools { get; } = new Dictionary<string, bool>();
        public Dictionary<string, int> Ints { get; } = new Dictionary<string, int>();
        public string CurrentState { get; set; } = "Idle";

        public void SetTrigger(string name) => Triggers.Add(name);
        public void SetBool(string name, bool value) => Bools[name] = value;
        public bool GetBool(string name) => Bools.TryGetValue(name, out var v) && v;
        public void SetInteger(string name, int value) => Ints[name] = value;
        public int GetInteger(string name) => Ints.TryGetValue(name, out var v) ? v : 0;

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
            => new[] { new AnimatorClipInfo { clip = new AnimationClip(CurrentState), weight = 1f } };
    }

    // Layer numbers are fixed: Default 0, TransparentFX 1, Ignore Raycast 2, Water 4, UI 5,
    // Player 6, Enemy 7, Ground 8.
    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5,
            ["Player"] = 6, ["Enemy"] = 7, ["Ground"] = 8, ["Bullet"] = 9, ["Bounds"] = 10,
        };

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int bits) => new LayerMask { value = bits };

        public static int NameToLayer(string layerName) => layers.TryGetValue(layerName, out var l) ? l : -1;
        public static int GetMask(params string[] layerNames)
        {
            int bits = 0;
            foreach (var n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) bits |= 1 << l;
            }
            return bits;
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
