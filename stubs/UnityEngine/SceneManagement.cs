// Stand-in for Unity's UnityEngine.SceneManagement: scenes by build index, built by the code that the host
// registers with PlayerLoop.RegisterScene. Not Unity: only the members that the game calls.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static int active = -1;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        /// <summary>Destroys every object but those kept with DontDestroyOnLoad, then builds the scene.</summary>
        public static void LoadScene(int sceneBuildIndex) => PlayerLoop.LoadScene(sceneBuildIndex);
    }
}
