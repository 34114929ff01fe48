// Stand-in for Unity's SceneManager and Scene: scenes the host registers by build index (engine stand-in, see README).
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal Scene(int buildIndex, string name) { this.buildIndex = buildIndex; this.name = name; }

		public int buildIndex { get; }
		public string name { get; }
	}

	public static class SceneManager
	{
		public static int sceneCountInBuildSettings => EngineHost.SceneCount;
		public static Scene GetActiveScene() => EngineHost.activeScene;

		// The load happens at the end of the frame.
		public static void LoadScene(int sceneBuildIndex)
		{
			if (EngineHost.HasScene(sceneBuildIndex)) EngineHost.pendingScene = sceneBuildIndex;
			else Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded: it is not registered.");
		}
	}
}
