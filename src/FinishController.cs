using UnityEngine;
using DG.Tweening;

public class FinishController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// After a 4 s wait, fades into ShareScene over 2 s.
		Sequence seqFinish = DOTween.Sequence ();
		seqFinish.AppendInterval (4.0f);
		seqFinish.AppendCallback (() => {
			FadeManager.Instance.LoadScene("ShareScene", 2.0f);
		}
		);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
