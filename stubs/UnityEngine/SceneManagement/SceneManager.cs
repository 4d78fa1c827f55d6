// Stand-in for UnityEngine.SceneManagement: scenes are builders registered with the Host;
// LoadScene replaces every object not kept with DontDestroyOnLoad at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Host.RequestLoad(sceneBuildIndex); }

        public static void LoadScene(string sceneName) { Host.RequestLoad(Host.SceneIndex(sceneName)); }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Host.ActiveSceneName };
        }
    }
}
