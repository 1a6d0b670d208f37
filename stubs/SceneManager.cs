// Stand-in for the Unity engine's UnityEngine.SceneManagement namespace: LoadScene hands the scene
// number to the host, which builds that scene after the frame.
namespace UnityEngine.SceneManagement {

	public static class SceneManager {
		public static void LoadScene(int sceneBuildIndex) { Engine.PendingScene = sceneBuildIndex; }
	}
}
