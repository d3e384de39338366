// Stand-in for the engine's scene manager: a scene is built by the builder the host registered
// under its name (Engine.RegisterScene); loads happen at the end of the current frame.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Engine.QueueSceneLoad(sceneName, mode);
        }

        public static void LoadScene(string sceneName)
        {
            Engine.QueueSceneLoad(sceneName, LoadSceneMode.Single);
        }
    }
}
