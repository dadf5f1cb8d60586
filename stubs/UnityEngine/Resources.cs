// Stand-in for Unity's Resources: assets registered by path by the game's start code; prefabs are marked as assets.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Get<T>(Load(path));
        public static Object Load(string path) => registry.TryGetValue(path, out var a) ? a : null;
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            foreach (var kv in registry)
                if (path == "" || kv.Key.StartsWith(path + "/")) { var t = Get<T>(kv.Value); if (t != null) list.Add(t); }
            return list.ToArray();
        }

        static T Get<T>(Object a) where T : Object => a is T t ? t : a is GameObject go ? go.GetComponent<T>() : null;

        /// <summary>Stand-in's own: registers an asset under a path; a GameObject becomes a prefab (see MakePrefab).</summary>
        public static void Register(string path, Object asset)
        {
            registry[path] = asset;
            if (asset is GameObject go) MakePrefab(go);
        }

        /// <summary>Stand-in's own: marks a hierarchy as a prefab asset (no messages, not found, kept on scene loads) and sets its root active quietly.</summary>
        public static GameObject MakePrefab(GameObject root)
        {
            Mark(root);
            root.active = true;
            return root;
        }

        static void Mark(GameObject go)
        {
            go.isAsset = true;
            EngineLoop.objects.Remove(go);
            EngineLoop.dontDestroy.Remove(go);
            foreach (var c in go.components) if (c is MonoBehaviour mb) EngineLoop.behaviours.Remove(mb);
            foreach (var t in go.transform.children) Mark(t.go);
        }
    }
}
