// Stand-in for the game engine (UnityEngine): Object.Instantiate, a deep copy whose inner references point at its own parts; written for this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        // Fields of these engine types are set by the copy itself, not remapped.
        static readonly HashSet<Type> own = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };

        // The copy is a new root object in the scene, at the original's local placement.
        internal static GameObject Instantiate(GameObject original)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The GameObject you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var go = CopyTree(original, map);
            go.name = original.name + "(Clone)";
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Value is Component) CopyFields(pair.Value, pair.Value.GetType(), map);
            Engine.ActivateTree(go);
            return go;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var t = (Transform)src.transform.ShallowCopy();
            t.children = new List<Transform>();
            t.parentField = null;
            var go = new GameObject(src.name, t) { tag = src.tag };
            go.activeSelfValue = src.activeSelfValue;
            map[src] = go; map[src.transform] = t;
            foreach (var c in src.components)
            {
                if (c is Transform || !Object.Alive(c)) continue;
                var copy = (Component)c.ShallowCopy();
                var b = copy as Behaviour;
                if (b != null) { b.awoken = false; b.started = false; }
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var ch in src.transform.children)
            {
                var cg = CopyTree(ch.gameObject, map);
                cg.transform.parentField = t;
                t.children.Add(cg.transform);
            }
            return go;
        }

        static void CopyFields(object target, Type type, Dictionary<object, object> map)
        {
            for (var ty = type; ty != null && !own.Contains(ty); ty = ty.BaseType)
                foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every instance field is copied here, private and non-serialized ones
                    // included, whereas Unity's Instantiate copies only serialized fields and
                    // leaves the rest at their initial values.
                    object v = f.GetValue(target), nv = CopyValue(v, map);
                    if (!ReferenceEquals(v, nv)) f.SetValue(target, nv);
                }
        }

        // Engine objects inside the copied hierarchy become their copies; arrays, lists and
        // [Serializable] plain objects are copied; everything else is kept.
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            object r;
            if (map.TryGetValue(v, out r)) return r;
            if (v is Object || v is string || v is Delegate) return v;
            var t = v.GetType();
            if (t.IsValueType) return v;
            if (v is Array)
            {
                var a = (Array)v;
                var c = (Array)a.Clone();
                map[v] = c;
                if (!t.GetElementType().IsValueType)
                    for (int i = 0; i < a.Length; i++) c.SetValue(CopyValue(a.GetValue(i), map), i);
                return c;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                map[v] = l;
                foreach (var e in (IList)v) l.Add(CopyValue(e, map));
                return l;
            }
            // Plain objects that are not [Serializable], and System types such as Dictionary, fall
            // through to the last return, so the copy shares the very same instance with the
            // original.
            if (t.IsDefined(typeof(SerializableAttribute), false) && !t.FullName.StartsWith("System."))
            {
                var c = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = c;
                for (var ty = t; ty != null; ty = ty.BaseType)
                    foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(c, CopyValue(f.GetValue(v), map));
                return c;
            }
            return v;
        }
    }
}
