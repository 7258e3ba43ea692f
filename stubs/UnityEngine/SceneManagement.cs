// Stand-in for UnityEngine.SceneManagement: loads are queued and applied by Engine.Frame through the host's
// scene builders (Engine.Scenes).
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private string sceneName;

        internal Scene(string name)
        {
            sceneName = name;
        }

        public string name
        {
            get { return sceneName; }
        }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.RequestLoad(sceneName, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.RequestLoad(sceneName, op);
            return op;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(Engine.activeSceneName);
        }
    }
}
