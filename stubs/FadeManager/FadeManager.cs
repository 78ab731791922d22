// Stands in for the project's scene-fade script (FadeManager), which the screens call to change
// scene: FadeManager.Instance is made on first use as a hidden object kept across scene loads
// (DontDestroyOnLoad), and made again if it has been destroyed. LoadScene(scene, interval) loads the
// scene with SceneManager.LoadScene once `interval` seconds of unscaled time have passed (so a
// paused game still changes scene); a call while another load is pending is ignored. The fade
// itself (the screen going dark and light again) is not drawn here.
using UnityEngine;
using UnityEngine.SceneManagement;

public class FadeManager : MonoBehaviour
{
	static FadeManager instance;

	string pendingScene;
	float interval;
	double elapsed;

	public static FadeManager Instance
	{
		get
		{
			if (instance == null) {
				var holder = new GameObject("FadeManager");
				DontDestroyOnLoad(holder);
				instance = holder.AddComponent<FadeManager>();
			}
			return instance;
		}
	}

	public void LoadScene(string scene, float interval)
	{
		// Also pending: the load asked of SceneManager this frame, until the scene changes at its end.
		if (pendingScene != null || SceneManager.pendingScene != null) {
			return;
		}
		pendingScene = scene;
		this.interval = interval;
		elapsed = 0;
	}

	void Update()
	{
		if (pendingScene == null) {
			return;
		}
		elapsed += Time.unscaledDeltaTime;
		// A small allowance so that, say, 30 frames of 1/30 s make one second despite rounding.
		if (elapsed + 1e-5 >= interval) {
			string scene = pendingScene;
			pendingScene = null;
			SceneManager.LoadScene(scene);
		}
	}
}
