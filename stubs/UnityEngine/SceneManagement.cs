// Part of the plain stand-in for the Unity engine (not the engine itself): scenes are built by the host on sceneLoaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal string sceneName;
        public string name { get { return sceneName ?? ""; } }
    }

    public static class SceneManager
    {
        static string active = "";

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // At the start of the next frame: the old scene's objects go, then sceneLoaded is raised.
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }

        public static Scene GetActiveScene() { return new Scene { sceneName = active }; }

        internal static void SetActive(string name) { active = name; }

        internal static void RaiseLoaded()
        {
            UnityAction<Scene, LoadSceneMode> h = sceneLoaded;
            if (h != null) h(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void Clear()
        {
            active = "";
            sceneLoaded = null;
        }
    }
}
