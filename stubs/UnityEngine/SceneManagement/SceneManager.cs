// Stand-in for the Unity engine's SceneManager (not the real engine): no scene files; an additive
// load raises sceneLoaded at once, an unload does nothing and is done at once.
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

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            sceneLoaded?.Invoke(new Scene(), mode);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return new AsyncOperation();
        }

        internal static void Reset()
        {
            sceneLoaded = null;
        }
    }
}
