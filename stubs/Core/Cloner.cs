// A stand-in for the Unity engine: Instantiate's copy of a whole hierarchy with its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    /// <summary>
    /// Copies an object for Instantiate: a ScriptableObject gets a new instance with its fields
    /// copied, while a GameObject or component has its whole tree rebuilt first and only then each
    /// component's serialized fields copied through a map from originals to copies, so references
    /// inside the tree point at the new objects and those outside stay shared. The root is
    /// parented, moved and rotated before the copy's components go to Loop.Added.
    /// </summary>
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly Type[] core = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = ScriptableObject.CreateInstance(so.GetType());
                CopyFields(so, copy, new Dictionary<object, object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var sourceRoot = original as GameObject ?? ((Component)original).gameObject;
            SceneData scene = parent != null && Loop.prefabBuilding == 0 ? parent.gameObject.sceneData : Loop.CurrentTargetScene();
            var map = new Dictionary<object, object>();
            var root = CopyObject(sourceRoot, scene, map);
            root.name = sourceRoot.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            if (parent != null) root.transform.SetParent(parent, false);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            foreach (var g in root.Subtree().ToList())
                foreach (var c in g.components.ToList()) Loop.Added(c);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CopyObject(GameObject source, SceneData scene, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, scene) { tag = source.tag, layer = source.layer };
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = copy;
                copy.components.Add(nc);
                map[c] = nc;
                if (c is Behaviour b && !b.enabled) ((Behaviour)nc).enabled = false;
            }
            foreach (Transform child in source.transform)
                CopyObject(child.gameObject, scene, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != null && !core.Contains(t) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                bool engineType = t.Assembly == engine;
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly && !engineType) continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsNotSerialized || f.FieldType.IsPointer || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!Serializable(f.FieldType)) continue;
                    f.SetValue(to, Map(f.GetValue(from), map, engineType && from is Renderer, 0));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.Assembly == engine && t.IsValueType) return true;
            return t.IsSerializable && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        static object Map(object value, Dictionary<object, object> map, bool ownMaterial, int depth)
        {
            switch (value)
            {
                // A null field stays null here, while Unity's serializer gives a null array, list
                // or serializable class field a new empty value.
                case null: return null;
                case Material m when ownMaterial: return new Material(m);
                case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                case string _: return value;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Map(a.GetValue(i), map, false, depth), i);
                    return na;
                case IList list when value.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) nl.Add(Map(item, map, false, depth));
                    return nl;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type.Assembly == engine || depth > 8) return value;
            var clone = type.IsValueType ? value : Activator.CreateInstance(type, true);
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if ((f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && !f.IsNotSerialized)
                    f.SetValue(clone, Map(f.GetValue(value), map, false, depth + 1));
            return clone;
        }
    }
}
