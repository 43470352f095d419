// Stand-in for Unity's SceneManager and Scene (UnityEngine.SceneManagement): scenes are builders the host registers.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // Loads at the end of the frame: destroys what is not DontDestroyOnLoad, builds the scene, sends OnLevelWasLoaded.
        public static void LoadScene(string sceneName)
        {
            Runtime.RequestScene(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Runtime.ActiveScene };
        }
    }
}
