// Stand-in for Unity's UnityEngine.SceneManagement: scenes are registered with Host; loading takes effect at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        internal static readonly Scene None = new Scene(null, -1, 0);
        private readonly int _handle;

        internal Scene(string name, int buildIndex, int handle)
        {
            this.name = name;
            this.buildIndex = buildIndex;
            _handle = handle;
        }

        public string name { get; }

        public int buildIndex { get; }

        public static bool operator ==(Scene a, Scene b)
        {
            return a._handle == b._handle;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a._handle != b._handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s == this;
        }

        public override int GetHashCode()
        {
            return _handle;
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return Host.ActiveScene;
        }

        /// Only a loaded scene is found; otherwise an invalid Scene (buildIndex -1).
        public static Scene GetSceneByName(string name)
        {
            return Host.ActiveScene.name == name ? Host.ActiveScene : Scene.None;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // mode is ignored, and every load replaces the active scene. Single is the only mode
            // this stub defines.
            Host.RequestLoad(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            string name;
            if (!Host.TryGetScene(sceneBuildIndex, out name))
            {
                Debug.LogError("Cannot load scene: Invalid scene build index " + sceneBuildIndex);
                return;
            }
            Host.RequestLoad(name);
        }
    }
}
