// Stand-in for UnityEngine.SceneManagement.SceneManager: the scene changes at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);

        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
    }
}
