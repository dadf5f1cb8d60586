// Stand-in for Unity's SceneManager and Scene: scenes are build callbacks registered by the game's start code.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Scene active;
        static string pending;

        /// <summary>Stand-in's own: registers the code that builds a scene's objects.</summary>
        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static Scene GetActiveScene() => active;

        /// <summary>Loads at the end of the current frame, or at once outside a frame.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!scenes.ContainsKey(sceneName)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings"); return; }
            if (EngineLoop.inFrame) pending = sceneName; else Load(sceneName);
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            var s = pending;
            pending = null;
            Load(s);
        }

        static void Load(string sceneName)
        {
            EngineLoop.UnloadScene();
            active = new Scene { name = sceneName };
            scenes[sceneName]();
        }

        internal static void Reset() { pending = null; active = default; }
    }
}
