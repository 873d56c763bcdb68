// Stand-in for the Unity engine's SceneManager (not the real engine): no scene files; an additive
// load completes on the next frame, which raises sceneLoaded; an unload does nothing and is done at once.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        private static readonly List<LoadSceneMode> loading = new List<LoadSceneMode>();

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            loading.Add(mode);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return new AsyncOperation();
        }

        internal static void CompleteLoads()
        {
            LoadSceneMode[] loaded = loading.ToArray();
            loading.Clear();
            foreach (LoadSceneMode mode in loaded) sceneLoaded?.Invoke(new Scene(), mode);
        }

        internal static void Reset()
        {
            sceneLoaded = null;
            loading.Clear();
        }
    }
}
