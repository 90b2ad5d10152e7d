// Stand-in for Unity's serialization as Instantiate uses it: copies a hierarchy's serialized fields
// (public or [SerializeField] in game classes; every field not [NonSerialized] in engine classes),
// deep-copying arrays, lists and [Serializable] classes and re-pointing references inside the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly object Skip = new object();
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // Only a GameObject or a component can be copied in this stub, which throws for
            // anything else; Unity's Instantiate also copies other objects such as a
            // ScriptableObject or a Material.
            if (src is null) throw new ArgumentException("Instantiate needs a GameObject or a component: " + original);
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(src, null, map);
            copy.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c) CopyFields(c, pair.Value, map);
            copy.limbo = false;
            if (parent is null) Engine.AddRoot(copy);
            else { copy.transform._parent = parent; parent.children.Add(copy.transform); }
            Engine.RefreshActive(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, parent is null) { activeSelfFlag = src.activeSelfFlag };
            map[src] = g;
            map[src.transform] = g.transform;
            if (parent is not null) { g.transform._parent = parent; parent.children.Add(g.transform); }
            foreach (Component c in src.components.Where(c => !c.destroyed && c is not Transform))
            {
                var n = (Component)Create(c.GetType());
                g.Attach(n);
                Engine.Register(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children) CopyTree(child.gameObject, g.transform, map);
            return g;
        }

        internal static object Create(Type t) =>
            t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        // The fields that Unity would serialize (game classes) or that the engine's own classes keep.
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (t.Assembly == engine) { if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) yield return f; }
                    else if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && IsSerializable(f.FieldType, true))
                        yield return f;
                }
        }

        internal static bool IsSerializableClass(Type t) =>
            !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && (t.Assembly == engine ||
            (t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace?.StartsWith("System") != true));

        internal static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (allowCollection && t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
            if (allowCollection && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0], false);
            return IsSerializableClass(t);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                object v = Copy(f.GetValue(src), map);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            if (v is null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            // Value types are copied whole, so, unlike Unity, a [NonSerialized] field inside a
            // struct keeps its value and an object reference held in a struct still points at the
            // original rather than at its copy.
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) list.Add(Copy(e, map));
                return list;
            }
            if (!IsSerializableClass(t)) return Skip;
            object n = Create(t);
            CopyFields(v, n, map);
            return n;
        }

        // Unity never leaves a serialized string, array, list or [Serializable] class field of a game class null.
        internal static void Normalize(object obj, int depth = 0)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                if (f.DeclaringType.Assembly == engine || f.GetValue(obj) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(obj, "");
                else if (t.IsArray) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(obj, Activator.CreateInstance(t));
                else if (!typeof(Object).IsAssignableFrom(t) && !t.IsValueType && IsSerializableClass(t))
                {
                    object n = Create(t);
                    Normalize(n, depth + 1);
                    f.SetValue(obj, n);
                }
            }
        }
    }
}
