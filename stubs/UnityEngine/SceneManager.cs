// Stand-in of Unity's SceneManager, SceneUtility and AsyncOperation (UnityEngine.SceneManagement),
// written for this project's scripts; not Unity's code. Scenes are the builders the host registers
// with Engine.AddScene, in build order.
using System;

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal int sceneIndex;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static AsyncOperation pending;

        public static int sceneCountInBuildSettings => Engine.Scenes.Count;

        public static void LoadScene(int sceneBuildIndex)
        {
            pending = new AsyncOperation { sceneIndex = sceneBuildIndex, progress = 0.9f };
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            int index = -1;
            for (int i = 0; i < Engine.Scenes.Count; i++)
            {
                if (Engine.Scenes[i].name == sceneName)
                    index = i;
            }
            if (index < 0)
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            pending = new AsyncOperation { sceneIndex = index };
            return pending;
        }

        // Called once a frame: the first call finishes loading (progress 0.9); the scene is
        // activated in the same step once activation is allowed.
        internal static void ActivatePending()
        {
            AsyncOperation operation = pending;
            if (operation == null)
                return;

            operation.progress = 0.9f;
            if (!operation.allowSceneActivation)
                return;

            pending = null;
            Engine.LoadScene(operation.sceneIndex);
            operation.progress = 1f;
            operation.isDone = true;
        }

        internal static void ResetState() => pending = null;
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex) => $"Assets/Scenes/{Engine.Scenes[buildIndex].name}.unity";
    }
}
