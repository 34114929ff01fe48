// Stand-in for Unity's Application and SystemInfo: device settings the host may set (engine stand-in, see README).
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Application
	{
		public static string bundleIdentifier { get; set; } = "com.company.game";
		public static int loadedLevel => SceneManager.GetActiveScene().buildIndex;
	}

	public static class SystemInfo
	{
		public static int systemMemorySize => EngineHost.SystemMemorySize;
	}
}
