/*
 * Registers the first SoundSE as a static instance that survives scene loads.
 */
using UnityEngine;

public class SoundSE : MonoBehaviour {
	public AudioSource bgm;

	public bool DontDestroyEnabled = true;
	public static SoundSE Instance{
		get;
		private set;
	}

	void Awake(){
		if(Instance == null){
			Instance = this;
			DontDestroyOnLoad(Instance);
		}
	}
}
