// Stand-in for the Unity engine: scenes by name; loading one destroys the objects of the scene before.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static Scene _activeScene;

        public static Scene GetActiveScene()
        {
            return _activeScene;
        }

        public static void LoadScene(string sceneName)
        {
            foreach (var gameObject in GameObject.Scene.ToArray())
            {
                Object.Destroy(gameObject);
            }

            _activeScene = new Scene { name = sceneName };
        }
    }
}
