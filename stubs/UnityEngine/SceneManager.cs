// Stand-in for the Unity engine: SceneManager (scenes are the host's registered builders)
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// At the start of the next frame: destroys the roots not kept with DontDestroyOnLoad, then runs the scene's builder.
		public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
	}
}
