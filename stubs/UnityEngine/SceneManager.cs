// Stand-in for Unity's SceneManager: LoadScene asks for a scene, which is loaded at the end of the
// frame (EngineHost.step then calls EngineHost.loadScene, which runs the host's builder for it).
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>The scene asked for during this frame (the last request wins), or null.</summary>
		internal static string pendingScene;

		public static void LoadScene(string sceneName)
		{
			pendingScene = sceneName;
		}
	}
}
