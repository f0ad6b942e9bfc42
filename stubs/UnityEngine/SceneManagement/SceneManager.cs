// Stand-in for Unity's UnityEngine.SceneManagement: the active scene, its build index, and loads that swap the scene's
// objects at the end of the frame (the host registers the build list and, where a run needs objects, a builder per scene).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        public int buildIndex { get; internal set; }
    }

    public class SceneManager
    {
        private static readonly List<string> buildScenes = new List<string>();
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static Scene active = new Scene { name = "", buildIndex = -1 };
        private static KeyValuePair<string, AsyncOperation>? pending;

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName) { Queue(sceneName); }

        public static void LoadScene(int sceneBuildIndex) { Queue(buildScenes[sceneBuildIndex]); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return Queue(sceneName); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Queue(buildScenes[sceneBuildIndex]); }

        /// <summary>Host: the scenes of the build, in build order; the first becomes the active scene.</summary>
        public static void RegisterScenes(params string[] names)
        {
            buildScenes.Clear();
            buildScenes.AddRange(names);
            if (active.buildIndex < 0 && names.Length > 0)
            {
                active = new Scene { name = names[0], buildIndex = 0 };
            }
        }

        /// <summary>Host: creates the objects of a scene when it is loaded.</summary>
        public static void RegisterBuilder(string sceneName, Action build) { builders[sceneName] = build; }

        private static AsyncOperation Queue(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            pending = new KeyValuePair<string, AsyncOperation>(sceneName, op);
            return op;
        }

        internal static void EndFrame()
        {
            if (pending == null)
            {
                return;
            }
            AsyncOperation op = pending.Value.Value;
            op.progress = 0.9f;
            if (!op.allowSceneActivation)
            {
                return;
            }
            string sceneName = pending.Value.Key;
            pending = null;
            EngineLoop.UnloadScene();
            active = new Scene { name = sceneName, buildIndex = buildScenes.IndexOf(sceneName) };
            Debug.Log("Loaded scene " + sceneName);
            Action build;
            if (builders.TryGetValue(sceneName, out build))
            {
                build();
            }
            op.progress = 1f;
            op.isDone = true;
            EngineLoop.SendToAll("OnLevelWasLoaded", active.buildIndex);
        }

        internal static void Reset()
        {
            buildScenes.Clear();
            builders.Clear();
            active = new Scene { name = "", buildIndex = -1 };
            pending = null;
        }
    }
}
