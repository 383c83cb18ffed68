// Stand-in of UnityEngine.SceneManagement: a scene is built from the host's plain scene list
// (root objects and their components, in the description format) at the end of the frame, after
// everything not kept with DontDestroyOnLoad is destroyed; then sceneLoaded is raised.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal SceneData data;
        internal Scene(SceneData d) { data = d; }
        public string name { get { return data?.name ?? ""; } }
        public int buildIndex { get { return data?.buildIndex ?? -1; } }
    }

    public static class SceneManager
    {
        /// <summary>The folder of scene lists (NAME.scene), set by the host.</summary>
        public static string SceneFolder = Path.Combine(AppContext.BaseDirectory, "Scenes");
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static int next_index;

        internal static void ResetState() { pending.Clear(); loaded.Clear(); sceneLoaded = null; next_index = 0; }

        public static Scene GetActiveScene() { return new Scene(Engine.ActiveSceneInternal); }
        public static Scene GetSceneByName(string n) { return new Scene(loaded.FirstOrDefault(s => s.name == n)); }
        public static bool SetActiveScene(Scene s) { if (s.data == null) return false; Engine.ActiveSceneInternal = s.data; return true; }

        public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }
        public static void LoadScene(string name, LoadSceneMode mode) { pending.Add((name, mode, null)); }
        public static AsyncOperation LoadSceneAsync(string name) { return LoadSceneAsync(name, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            pending.Add((name, mode, op));
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string name)
        {
            var data = loaded.FirstOrDefault(s => s.name == name);
            if (data != null)
            {
                // The objects are destroyed and the scene dropped at once and the operation is
                // returned already done, where Unity unloads over later frames.
                foreach (var r in Engine.Roots().Where(r => r.scene == data).ToArray()) Object.Destroy(r);
                loaded.Remove(data);
                if (Engine.ActiveSceneInternal == data && loaded.Count > 0) Engine.ActiveSceneInternal = loaded[0];
            }
            return new AsyncOperation { done = true };
        }

        internal static void EndOfFrame()
        {
            while (pending.Count > 0)
            {
                var p = pending[0];
                pending.RemoveAt(0);
                if (p.op != null && !p.op.allowSceneActivation) { pending.Add(p); return; }
                Load(p.name, p.mode);
                if (p.op != null) p.op.done = true;
            }
        }

        /// <summary>Loads a scene at once (the host's first scene, and every end-of-frame load).</summary>
        public static void Load(string name, LoadSceneMode mode)
        {
            string file = Path.Combine(SceneFolder, name + ".scene");
            if (!File.Exists(file)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not in the scene list"); return; }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var r in Engine.Roots().Where(r => r.scene != Engine.DontDestroyScene).ToArray()) Engine.DestroyNow(r);
                loaded.Clear();
            }
            // The build index here counts scenes in the order they are loaded, where Unity takes
            // it from the build settings list.
            var data = new SceneData(name, next_index++);
            loaded.Add(data);
            var before = Engine.ActiveSceneInternal;
            Engine.ActiveSceneInternal = data;
            var roots = Description.Build(File.ReadAllText(file), name, false);
            foreach (var r in roots) { r.scene = data; Engine.Register(r); }
            if (mode == LoadSceneMode.Additive && before != null && before.name != "") Engine.ActiveSceneInternal = before;
            foreach (var r in roots) Engine.AwakenTree(r);
            sceneLoaded?.Invoke(new Scene(data), mode);
        }
    }
}
