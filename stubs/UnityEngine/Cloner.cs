// Stand-in for the engine's Instantiate copy: the hierarchy, its components and their serialized
// fields are copied deep; references into the copied hierarchy point into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly object Skip = new object();

        internal static Object Clone(Object original, Tuple<Vector3, Quaternion> placement)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);

            foreach (GameObject g in Host.Subtree(copy)) Host.Register(g);
            if (placement != null)
            {
                copy.transform.position = placement.Item1;
                copy.transform.rotation = placement.Item2;
            }
            if (copy.activeInHierarchy) Host.ActiveChanged(copy, true);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.tag = source.tag;
            copy.layer = source.layer;
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            foreach (Component c in source.components)
            {
                if (c.destroyed) continue;
                if (c is Transform t)
                {
                    if (t.GetType() != typeof(Transform)) copy.ReplaceTransform((Transform)Activator.CreateInstance(t.GetType(), true));
                    copy.transform.localPosition = t.localPosition;
                    copy.transform.localRotation = t.localRotation;
                    copy.transform.localScale = t.localScale;
                    map[t] = copy.transform;
                    continue;
                }
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.Attach(copy);
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                Attach(childCopy.transform, copy.transform);
            }
            return copy;
        }

        static void Attach(Transform child, Transform parent)
        {
            Vector3 p = child.localPosition, s = child.localScale;
            Quaternion r = child.localRotation;
            child.SetParent(parent, false);
            child.localPosition = p;
            child.localRotation = r;
            child.localScale = s;
        }

        static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Transform)) yield break;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!IsEngineType(t) && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    yield return f;
                }
            }
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
            {
                object v = CopyValue(f.GetValue(source), map, IsEngineType(f.DeclaringType));
                if (v != Skip) f.SetValue(target, v);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool engineOwner)
        {
            // A null field stays null in the copy, whereas Unity gives a null field of a
            // serializable custom class a new instance when it copies it.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = v.GetType();
            // A delegate field is shared with the copy here, while Unity does not serialize plain
            // delegate fields, so in Unity the copy keeps whatever its own initializer gives.
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || v is Delegate) return v;
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = n;
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), map, engineOwner);
                    n.SetValue(e == Skip ? null : e, i);
                }
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                map[v] = n;
                foreach (object e in (IList)v)
                {
                    object c = CopyValue(e, map, engineOwner);
                    n.Add(c == Skip ? null : c);
                }
                return n;
            }
            if (t.IsValueType) return v;
            // Any type marked Serializable is deep-copied here, including Dictionary, which Unity
            // does not serialize. The object also keeps its own runtime type, whereas Unity copies
            // a field as its declared type.
            if (t.IsSerializable || IsEngineType(t))
            {
                object n = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsNotSerialized) continue;
                    object e = CopyValue(f.GetValue(v), map, IsEngineType(t));
                    f.SetValue(n, e == Skip ? null : e);
                }
                return n;
            }
            return engineOwner ? v : Skip;
        }
    }
}
