// Stand-in for Unity's GameObject: components, activation, hierarchy searches and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool active = true, isAsset;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            EngineLoop.objects.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform { get; private set; }
        /// <summary>
        /// Any string can be set as the tag here, while Unity throws when the tag is not defined in
        /// the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parentT == null || transform.parentT.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            if (was == activeInHierarchy) return;
            if (value) EngineLoop.Activate(this); else EngineLoop.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return SetTransformType(type);
            var c = Attach((Component)Activator.CreateInstance(type, true));
            if (c is MonoBehaviour mb && activeInHierarchy) EngineLoop.Awaken(mb);
            return c;
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb && !isAsset) EngineLoop.behaviours.Add(mb);
            return c;
        }

        // A RectTransform replaces the plain Transform, taking over its place in the hierarchy.
        internal Transform SetTransformType(Type type)
        {
            var old = transform;
            if (type.IsInstanceOfType(old)) return old;
            var t = (Transform)Activator.CreateInstance(type, true);
            t.go = this;
            t.TakeOver(old);
            components[0] = transform = t;
            old.destroyed = true;
            return t;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in components) if (c is T t) l.Add(t); return l.ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { foreach (var x in InChildren<T>(includeInactive)) return x; return default; }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => new List<T>(InChildren<T>(includeInactive)).ToArray();
        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (var t = transform; t != null; t = t.parentT)
                if (includeInactive || t.go.activeInHierarchy) foreach (var c in t.go.components) if (c is T x) return x;
            return default;
        }

        IEnumerable<T> InChildren<T>(bool all)
        {
            if (!all && !activeInHierarchy) yield break;
            foreach (var c in components.ToArray()) if (c is T t) yield return t;
            foreach (var ch in transform.children.ToArray()) foreach (var x in ch.go.InChildren<T>(all)) yield return x;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (var c in components.ToArray()) if (c is MonoBehaviour mb && mb.Call(methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            // Only the whole name is matched; Unity's GameObject.Find also takes a path with
            // slashes and searches down it.
            foreach (var go in EngineLoop.objects) if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }
}
