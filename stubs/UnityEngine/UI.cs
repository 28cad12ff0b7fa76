// The stand-in's UI and scene manager: see UnityEngine.cs.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color color;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.Load(sceneName);

        /// <summary>
        /// Loads at once and ignores allowSceneActivation, unlike Unity, which loads the scene in
        /// the background.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new();
        }
    }
}
