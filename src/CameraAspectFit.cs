/*
 * Once, on Awake, the main camera's orthographic size is multiplied by the target aspect divided
 * by the window aspect. For example, a target of 0.75 and a window of 0.5 multiply the size by
 * 1.5.
 */
using UnityEngine;

/**
 * カメラアスペクト
 */
public class CameraAspectFit : MonoBehaviour {
	private bool once = true;

	private void Awake(){
		if (once) {
			once = false;
			float targetAspect = GameDefine.DISPLAY_WIDTH / GameDefine.DISPLAY_HEIGHT;
			float windowAspect = (float)Screen.width / (float)Screen.height;
			float fit = windowAspect / targetAspect;
			Camera cam = Camera.main;
			float orthographicSize = cam.orthographicSize;
			fit = 1.0f / fit;
			cam.orthographicSize = orthographicSize * fit;
		}
	}

	void Start(){
	}

	void Update(){
	}
}
