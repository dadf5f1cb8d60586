// Stand-in's own frame driver (Unity has no such class): the object registry and one step of the player loop.
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<GameObject> dontDestroy = new HashSet<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
        internal static bool inFrame;

        /// <summary>Advances one frame of realDelta seconds: time, physics, Start, Update, coroutines, LateUpdate, destroys, scene load.</summary>
        public static void Frame(float realDelta)
        {
            inFrame = true;
            Time.Advance(realDelta);
            // Physics runs once per frame with the frame's deltaTime and before any Start, and no
            // FixedUpdate message is ever sent here; Unity steps physics at the fixed timestep,
            // zero or several times per frame, and calls FixedUpdate before each step.
            Physics.Simulate(Time.deltaTime);
            foreach (var b in behaviours.ToArray()) if (!b.started && Live(b)) { b.started = true; b.Call("Start"); }
            foreach (var b in behaviours.ToArray()) if (b.started && Live(b)) b.RunUpdate(false);
            foreach (var c in coroutines.ToArray()) if (!c.done) c.Step();
            foreach (var b in behaviours.ToArray()) if (b.started && Live(b)) b.RunUpdate(true);
            for (int i = 0; i < pendingDestroy.Count; i++)
                if (pendingDestroy[i].time <= Time.time) { var o = pendingDestroy[i].obj; pendingDestroy.RemoveAt(i--); DestroyNow(o); }
            Cleanup();
            inFrame = false;
            SceneManager.LoadPending();
        }

        /// <summary>Destroys every scene and DontDestroyOnLoad object and clears time and pending work; keeps Resources and scenes.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) if ((object)go.transform.parentT == null) DestroyNow(go);
            Cleanup();
            objects.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            dontDestroy.Clear();
            inFrame = false;
            Time.Reset();
            SceneManager.Reset();
        }

        static bool Live(MonoBehaviour b) => b.onEnabled && !b.destroyed;

        static void Cleanup()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        internal static void UnloadScene()
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && (object)go.transform.parentT == null && !dontDestroy.Contains(go)) DestroyNow(go);
            Cleanup();
        }

        internal static IEnumerable<T> Find<T>()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                var go = objects[i];
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T g) yield return g;
                for (int j = 0; j < go.components.Count; j++) if (go.components[j] is T t) yield return t;
            }
        }

        // The object has become active in the hierarchy: Awake (once) and OnEnable down the tree.
        internal static void Activate(GameObject go)
        {
            if (go.isAsset) return;
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb && go.activeInHierarchy) Awaken(mb);
            foreach (var t in go.transform.children.ToArray()) if (t.go.active && go.activeInHierarchy) Activate(t.go);
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.go.isAsset) return;
            if (!mb.awoken) { mb.awoken = true; mb.Call("Awake"); }
            if (mb.enabled && !mb.onEnabled && !mb.destroyed && mb.go.activeInHierarchy) { mb.onEnabled = true; mb.Call("OnEnable"); }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb) Disable(mb);
            foreach (var t in go.transform.children.ToArray()) if (t.go.active) Deactivate(t.go);
        }

        static void Disable(MonoBehaviour mb)
        {
            if (mb.onEnabled) { mb.onEnabled = false; mb.Call("OnDisable"); }
            mb.StopAllCoroutines();
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.awoken || mb.destroyed || !mb.go.activeInHierarchy) return;
            if (mb.enabled) Awaken(mb);
            else if (mb.onEnabled) { mb.onEnabled = false; mb.Call("OnDisable"); }
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject go)
            {
                var all = new List<GameObject>();
                Collect(go, all);
                foreach (var g in all) foreach (var c in g.components.ToArray()) if (c is MonoBehaviour mb) Disable(mb);
                foreach (var g in all) foreach (var c in g.components.ToArray()) if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) mb.Call("OnDestroy");
                foreach (var g in all)
                {
                    g.destroyed = true;
                    foreach (var c in g.components) c.destroyed = true;
                    dontDestroy.Remove(g);
                }
                go.transform.parentT?.children.Remove(go.transform);
            }
            else if (o is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
                if (c is MonoBehaviour mb) { Disable(mb); if (mb.awoken) mb.Call("OnDestroy"); }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var t in go.transform.children) Collect(t.go, all);
        }
    }
}
