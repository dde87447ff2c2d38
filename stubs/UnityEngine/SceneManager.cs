// Stand-in for the Unity engine: SceneManagement.SceneManager, running the scene builders the host registered.
namespace UnityEngine.SceneManagement
{
	public class SceneManager
	{
		// Takes effect at the next frame boundary: the current objects are destroyed, then the scene is built.
		public static void LoadScene(string sceneName) { Host.RequestScene(sceneName); }
	}
}
