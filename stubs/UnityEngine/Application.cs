// Stand-in for UnityEngine.Application: LoadLevel/loadedLevelName over the scene loader, Quit and OpenURL
// (logged; Quit sets Engine.QuitRequested for the host).
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static void LoadLevel(string name)
        {
            SceneManagement.SceneManager.LoadScene(name);
        }

        public static string loadedLevelName
        {
            get { return Engine.activeSceneName; }
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
        }
    }
}
