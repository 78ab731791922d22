/*
 * Plays a scripted ending cutscene with DOTween. Start places the camera at height sunY and starts
 * endless hops for the boy and girl. It then chains one long master sequence that rolls the sun,
 * swaps sprites through showSimpleSprite, pans the camera down and back up, and branches on
 * GameManager.modeHard. The master sequence finally hands off to FinishScene through FadeManager.
 * The moon's roll, seq2, is a separate sequence that runs alongside the master one rather than
 * inside it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EndingController : MonoBehaviour {

	public Camera camera;

	public GameObject moon;
	public GameObject sun;
	public GameObject sunFace;

	public SunLight sunLight;

	public GameObject girl;
	public GameObject boy;

	/// <summary>
	/// Used both for the camera's start height and the sun's return height, while the later camera
	/// pan hardcodes 15, so the shots line up only while this stays 15.
	/// </summary>
	int sunY = 15;

	// Init

	void Start () {

		camera.transform.position = new Vector3(0, sunY, -10f);

		// BOY

		var seqBoy = DOTween.Sequence();
		// A relative jump to Vector3.zero is a hop in place: 0.25 units high, one bounce per
		// second, and SetLoops(-1) repeats it forever.
		seqBoy.Append (boy.transform.DOJump (Vector3.zero, 0.25f, 1, 1f).SetRelative());
		seqBoy.SetLoops(-1);


		// GIRL

		var seqGirl = DOTween.Sequence();
		seqGirl.Append (girl.transform.DOJump (Vector3.zero, 0.2f, 1, 1f).SetRelative());
		seqGirl.SetLoops(-1);


		// Animation

		var seq = DOTween.Sequence();
		seq.showSimpleSprite (sunFace, "Normal");
		seq.showSimpleSprite (girl, "Back");
		seq.showSimpleSprite (boy, "BackLight");

		var seq2 = DOTween.Sequence();
		seq2.Append (moon.transform.DOMove (new Vector3(40, 0, 0), 3f).SetEase(Ease.Linear).SetRelative());
		// 40*-1*27 is -1080 degrees, three clockwise turns during the 40-unit, 3-second slide, so
		// the moon rolls across the screen.
		seq2.Join (moon.transform.DORotate(new Vector3(0,0,40*-1*27), 3f).SetEase(Ease.Linear).SetRelative());

		seq.Append (sun.transform.DOMove (new Vector3(40, 0, 0), 3f).SetEase(Ease.Linear).SetRelative());
		seq.Join (sun.transform.DORotate(new Vector3(0,0,40*-1*27), 3f).SetEase(Ease.Linear).SetRelative());

		seq.AppendInterval (1f);
		// The move is absolute, back to (0, sunY, 0), while the relative +1080 spin undoes the
		// earlier -1080.
		seq.Append (sun.transform.DOMove (new Vector3(0, sunY, 0), 5f).SetEase(Ease.Linear));
		seq.Join (sun.transform.DORotate(new Vector3(0,0,40*1*27), 5f).SetEase(Ease.Linear).SetRelative());

		seq.AppendInterval (2f);
		seq.showSimpleSprite (sunFace, "Huseme");

		seq.AppendInterval (2f);
		seq.Append (camera.transform.DOMove (new Vector3(0, 0, -10), 4f));
		seq.AppendInterval (3f);



		seq.AppendCallback (()=>{
			seqGirl.Pause();
		});
		seq.AppendInterval (1f);
		seq.AppendCallback (()=>{
			seqBoy.Pause();
		});
		seq.AppendInterval (2f);

		// Boy
		seq.showSimpleSprite (boy, "Yoko");
		seq.AppendInterval (4f);

		// Girl
		seq.showSimpleSprite (girl, "BackKasa");
		seq.Append (girl.transform.DOJump (Vector3.zero, 0.5f, 1, 0.5f).SetRelative());


		// Boy
		seq.AppendInterval (3f);
		seq.showSimpleSprite (boy, "BackLight");
		seq.AppendInterval (1f);
		seq.showSimpleSprite (boy, "BackNoLight");
		seq.AppendInterval (3f);

		seq.Append (camera.transform.DOMove (new Vector3(0, 15, -10), 3f));
		seq.AppendInterval (2f);
		seq.showSimpleSprite (sunFace, "Kiduku");
		seq.AppendInterval (2f);


		// A negative jump power makes the sun dip down and come back instead of hopping up.
		seq.Append (sun.transform.DOJump (Vector3.zero, -1f, 1, 1f).SetRelative());

		if(GameManager.modeHard){
			seq.showSimpleSprite (sunFace, "Happy2");
		}else{
			seq.showSimpleSprite (sunFace, "Happy");
		}
		seq.AppendInterval (2f);
		// Only appends a callback, so the lace starts spinning when the timeline reaches this
		// point, not now.
		showLace (seq);
		seq.Append (sunLight.laceObject.transform.DOScale (new Vector3(1.5f, 1.5f, 1), 0.5f));
		seq.Append (sunLight.laceObject.transform.DOScale (new Vector3(1f, 1f, 1), 0.2f));

		seq.AppendInterval (1f);
		seq.Append (sunLight.lightObject.transform.DOScale (new Vector3(2.5f, 3f, 1), 1f));

		if(GameManager.modeHard){
			seq.showSimpleSprite(boy, "BackHand");
			seq.Append(boy.transform.DOMove(new Vector3(0.15f, 0f, 0f), 0.1f).SetRelative());
			seq.Append(girl.transform.DOMove(new Vector3(-0.25f, 0f, 0f), 0.1f).SetRelative());
			seq.showSimpleSprite (girl, "BackHand");
		}else{
			seq.showSimpleSprite(boy, "Back");
			seq.Append(boy.transform.DOMove(new Vector3(0.1f, 0f, 0f), 0.1f).SetRelative());
			seq.Append(girl.transform.DOMove(new Vector3(-0.2f, 0f, 0f), 0.1f).SetRelative());
		}

		// Starts fresh hop loops instead of resuming seqGirl and seqBoy, which stay paused.
		seq.AppendCallback (()=>{

			// BOY
			var loopBoy = DOTween.Sequence();
			loopBoy.Append (boy.transform.DOJump (Vector3.zero, 0.25f, 1, 1f).SetRelative());
			loopBoy.SetLoops(-1);


			// GIRL
			var loopGirl = DOTween.Sequence();
			loopGirl.Append (girl.transform.DOJump (Vector3.zero, 0.2f, 1, 1f).SetRelative());
			loopGirl.SetLoops(-1);
		});

		seq.Append (camera.transform.DOMove (new Vector3(0, 0, -10), 5f));

		seq.AppendInterval (3f);
		seq.AppendCallback(goFinish);
	}

	// Update is called once per frame
	void Update () {



	}

	void goFinish(){
		FadeManager.Instance.LoadScene("FinishScene", 2f);
	}

	void goChapter(){
		FadeManager.Instance.LoadScene("ChapterScene", 1f);
	}

	void showLace(Sequence seq){
		seq.AppendCallback(()=>{
			var a = DOTween.Sequence();
			// 1000 loops of a 2-second turn keep the lace spinning for about 2000 seconds, well
			// past the scene change.
			a.Append (sunLight.laceObject.transform.DORotate(new Vector3(0,0,360), 2f).SetEase(Ease.Linear).SetRelative().SetLoops(1000));
		});
	}

}
