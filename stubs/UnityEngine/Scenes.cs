// Stand-in for the engine's scene loading (UnityEngine.SceneManagement): a scene is the object tree that the
// builder the host registers under its name makes; it is built inactive, wired, then activated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

        /// <summary>Registers the builder of a scene: it returns the scene's root object, named after the scene.</summary>
        public static void Register(string name, Func<GameObject> builder) => builders[name] = builder;

        /// <summary>Builds the scene and activates it (Awake, OnEnable run now, Start before its first frame).</summary>
        public static GameObject LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Additive)
        {
            if (!builders.TryGetValue(name, out var b)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded");
            GameObject root;
            EngineLoop.suspend++;
            try { root = b(); root.name = name; }
            finally { EngineLoop.suspend--; }
            loaded[name] = root;
            EngineLoop.Refresh(root);
            return root;
        }

        /// <summary>Destroys the scene's objects.</summary>
        public static void UnloadScene(string name)
        {
            if (loaded.TryGetValue(name, out var root)) { loaded.Remove(name); EngineLoop.DestroyNow(root); }
        }

        internal static void Reset() => loaded.Clear();
    }
}
