// Stand-in for the Unity engine: SceneManager. LoadScene destroys the loaded scene's objects and
// runs the builder that the host registered for the named scene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Host.LoadScene(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Host.sceneName };
        }

        // There is one scene at a time, and every root object is in it already.
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
        }
    }
}
