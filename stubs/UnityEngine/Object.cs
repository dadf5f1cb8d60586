// Stand-in for Unity's Object: identity, destroyed-is-null comparison, Instantiate (hierarchy clone), Destroy and FindObject(s)OfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        [NonSerialized] readonly int id = ++lastId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objName;

        public string name
        {
            get => this is Component c && (object)c.go != null ? c.go.name : objName;
            set { if (this is Component c && (object)c.go != null) c.go.name = value; else objName = value; }
        }
        public int GetInstanceID() => id;

        static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, position, rotation);

        public static void Destroy(Object obj, float t = 0) { if ((object)obj != null) EngineLoop.pendingDestroy.Add((obj, Time.time + t)); }
        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.go;
            if (go == null) return;
            if (go.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            else EngineLoop.dontDestroy.Add(go);
        }
        /// <summary>
        /// T has no Object constraint here, so interfaces and other types also match, and a
        /// GameObject itself is returned when it is a T; Unity's generic versions require T to be
        /// an Object.
        /// </summary>
        public static T FindObjectOfType<T>() { foreach (var x in EngineLoop.Find<T>()) return x; return default; }
        public static T[] FindObjectsOfType<T>() => new List<T>(EngineLoop.Find<T>()).ToArray();

        // Instantiate: clone the hierarchy, then copy serialized fields re-pointing references inside it, then wake it.
        static Object Clone(Object original, Transform parent, bool place, Vector3 pos, Quaternion rot)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var src = original as GameObject ?? (original as Component)?.go;
            if (src == null)
            {
                var o = (Object)New(original.GetType());
                CopyFields(original, o, map);
                o.name = original.name + "(Clone)";
                return o;
            }
            var pairs = new List<(Component, Component)>();
            var root = CloneTree(src, map, pairs);
            root.name = src.name + "(Clone)";
            foreach (var (a, b) in pairs) CopyFields(a, b, map);
            root.transform.Link(parent);
            if (place) { root.transform.position = pos; root.transform.rotation = rot; }
            if (root.activeInHierarchy) EngineLoop.Activate(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.active = src.active;
            map[src] = go;
            foreach (var c in src.components)
            {
                var d = c is Transform ? go.SetTransformType(c.GetType()) : go.Attach((Component)New(c.GetType()));
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (var ch in src.transform.children) CloneTree(ch.go, map, pairs).transform.Link(go.transform);
            return go;
        }

        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> plainCache = new Dictionary<Type, bool>();

        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var r)) return r;
            var list = new List<FieldInfo>();
            // Private fields of types in this stub's own assembly are copied even without
            // SerializeField, which Unity's serializer would skip.
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && Serializable(f.FieldType)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Object).Assembly)) list.Add(f);
            return fieldCache[type] = list.ToArray();
        }

        // Unity's serializable field types: primitives, enums, strings, Objects, [Serializable] types, arrays and List<T> of them.
        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            // Interface-typed fields count as serializable here, while Unity's default serializer
            // leaves them out unless they are marked with SerializeReference.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsInterface || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Object).Assembly;
        }

        static bool Plain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (!t.IsValueType) return false;
            if (plainCache.TryGetValue(t, out var p)) return p;
            plainCache[t] = true;
            p = true;
            foreach (var f in Fields(t)) p &= Plain(f.FieldType);
            return plainCache[t] = p;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            // A null value stays null in the copy, while Unity's serializer gives a null field of
            // a serializable class a new default instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
            var t = v.GetType();
            if (Plain(t) || !Serializable(t)) return v;
            // Shared references and cycles among serializable plain objects are kept as one copy
            // through map, whereas Unity's serializer writes such objects inline for each field,
            // so its copies are no longer shared.
            if (!t.IsValueType && map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = n;
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList l)
            {
                var n = (IList)Activator.CreateInstance(t);
                map[v] = n;
                foreach (var e in l) n.Add(CopyValue(e, map));
                return n;
            }
            var copy = t.IsValueType ? v : New(t);
            if (!t.IsValueType) map[v] = copy;
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
