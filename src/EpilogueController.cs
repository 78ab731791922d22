/*
 * Plays the ending cutscene once on Start and then loads "RollScene" through FadeManager. All
 * timing lives in one DOTween sequence, seqMain, built in a single pass. Its steps are sprite
 * swaps via GameUtils.showSimpleSprite, relative jumps and moves, and scale changes on the sun,
 * its face, the girl, the boy and the sunLight lace and light objects. Callbacks inside the
 * timeline start and stop the sun particles, start the lace spin, start the BGM and trigger the
 * scene change.
 */
using UnityEngine;
using DG.Tweening;

public class EpilogueController : MonoBehaviour {

	public GameObject sun;

	public GameObject sunFace;

	public ParticleSystem sunParticle;

	public GameObject girl;

	public GameObject boy;

	public SunLight sunLight;

	public SoundSE soundSE;

	// Use this for initialization
	void Start () {
		// Keeps this component's GameObject alive across scene loads, including the one goRoll
		// starts at the end of the timeline.
		DontDestroyOnLoad (this);

		sunParticle.Stop ();

		sunLight.laceObject.SetActive (true);
		// The lace is switched on but shrunk to zero, so nothing shows until the scale tweens
		// later grow it.
		sunLight.laceObject.transform.localScale = Vector3.zero;


		// seqStart and seqMain are both created in the same frame and play in parallel. The sun's
		// one-second tilt to 30 degrees therefore overlaps the start of seqMain instead of
		// preceding it.
		Sequence seqStart = DOTween.Sequence ();

		seqStart.Append (sun.transform.DORotate (new Vector3 (0, 0, 30), 1f)); 

		Sequence seqMain = DOTween.Sequence ();

		GameUtils.showSimpleSprite (seqMain, girl, "Front");
		GameUtils.showSimpleSprite (seqMain, boy, "Sleep");
		GameUtils.showSimpleSprite (seqMain, sunFace, "Bimyo");

		seqMain.AppendInterval (3.0f);

		//liahe
		seqMain.Append (girl.transform.DOJump (Vector3.zero, 0.5f, 1, 0.5f).SetRelative ());
		// A relative jump to Vector3.zero hops in place and lands where it started, so repeated
		// hops never drift.
		seqMain.AppendInterval (1.0f);
		seqMain.Append (girl.transform.DOJump (Vector3.zero, 0.5f, 1, 0.5f).SetRelative ());

		seqMain.AppendInterval (3.0f);
		//sun no down
		seqMain.Append (sun.transform.DOMove (new Vector3 (0, -0.5f, 0), 0.5f).SetRelative ());
		seqMain.AppendInterval (1.0f);
		// The two 0.5 steps lower the sun by 1 unit in total. The relative +1 move further down
		// puts it back.
		seqMain.Append (sun.transform.DOMove (new Vector3 (0, -0.5f, 0), 0.5f).SetRelative ());

		seqMain.AppendInterval (1.0f);
		//roll sun
		seqMain.Append (sun.transform.DORotate (new Vector3 (0, 0, 20), 1f)); 

		seqMain.AppendInterval (1.0f);
		GameUtils.showSimpleSprite (seqMain, sunFace, "Normal");
		seqMain.Append (sun.transform.DORotate (new Vector3 (0, 0, 0), 1f)); 

		seqMain.AppendInterval (1.0f);

		showLace (seqMain);

		//play light
		seqMain.Append (sunLight.laceObject.transform.DOScale (new Vector3 (1.5f, 1.5f, 1f), 0.5f));
		seqMain.Append (sunLight.laceObject.transform.DOScale (new Vector3 (1f, 1f, 1f), 0.2f));

		//sun no up
		seqMain.Append (sun.transform.DOMove (new Vector3 (0, 1f, 0), 0.5f).SetRelative ());

		GameUtils.showSimpleSprite (seqMain, girl, "Back");

		seqMain.AppendInterval (2.0f);

		// A negative jump power makes the arc dip downward, and the sun returns to the same spot.
		seqMain.Append (sun.transform.DOJump (Vector3.zero, -0.5f, 1, 1.0f).SetRelative ());
		seqMain.AppendInterval (0.5f);


		GameUtils.showSimpleSprite (seqMain, girl, "FrontKasa");

		//light expanding
		seqMain.AppendCallback (() => {
			sunParticle.Play();
		});
		seqMain.Append (sunLight.lightObject.transform.DOScale (new Vector3(1f, 1f, 1f), 0.5f));

		seqMain.AppendInterval (3.0f);

		GameUtils.showSimpleSprite (seqMain, sunFace, "Ganbaru");

		seqMain.AppendInterval (1.0f);

		seqMain.Append (sunLight.lightObject.transform.DOScale (new Vector3 (10f, 2.5f, 1f), 0.5f));

		seqMain.AppendInterval (3.0f);

		seqMain.Append (sunLight.lightObject.transform.DOScale (new Vector3 (0, 0f, 1f), 0.5f));
		seqMain.Append (sunLight.laceObject.transform.DOScale (new Vector3 (0, 0f, 1f), 0.5f));

		seqMain.AppendCallback (() => {
			sunParticle.Stop();
		});

		seqMain.Append (sun.transform.DOScale (new Vector3(0, 0f, 1f), 0.5f));
		// Join runs the move together with the preceding scale. Over 0.5 s the sun shrinks to zero
		// while dropping 7 units.
		seqMain.Join (sun.transform.DOMove (new Vector3(0f, -7.0f, 0), 0.5f).SetRelative ());

		seqMain.AppendInterval (3.0f);

		// boy
		GameUtils.showSimpleSprite (seqMain, boy, "SleepWakeup");

		seqMain.AppendInterval (1.0f);

		GameUtils.showSimpleSprite (seqMain, boy, "Sleep");
		GameUtils.showSimpleSprite (seqMain, boy, "SleepWakeup");

		seqMain.AppendInterval (1.0f);

		GameUtils.showSimpleSprite (seqMain, boy, "Sleep");


		seqMain.AppendInterval (1.0f);

		GameUtils.showSimpleSprite (seqMain, boy, "SleepWakeup");

		seqMain.AppendInterval (1.0f);

		GameUtils.showSimpleSprite (seqMain, boy, "Wakeup");

		seqMain.Append (girl.transform.DOJump (Vector3.zero, 0.5f, 1, 0.5f).SetRelative ());

		seqMain.AppendInterval (1.5f);

		GameUtils.showSimpleSprite (seqMain, boy, "Standup");

		// bgm
		seqMain.AppendCallback (() => {
			soundSE.bgm.Play();
		});

		seqMain.AppendInterval (3.0f);

		// Fires after the 3 s following the BGM start.
		seqMain.AppendCallback (() => {
			goRoll();
		});
	}
	
	// Update is called once per frame
	void Update () {

	}

	private void goRoll(){
		FadeManager.Instance.LoadScene ("RollScene", 1.0f);
	}

	/// <summary>
	/// Appends a callback that starts a separate, independent rotation sequence: 360 degrees every
	/// 2 s, linear, for 1000 loops, which is about 2000 s. Because the spin is not appended to seq
	/// itself, seqMain does not wait for the loops and carries on at once.
	/// </summary>
	private void showLace(Sequence seq){
		seq.AppendCallback (() => {

			Sequence seqRot = DOTween.Sequence ();
			seqRot.Append (
				sunLight.laceObject.transform.DORotate (new Vector3 (0, 0, 360f), 2f).SetEase (Ease.Linear).SetRelative ().SetLoops (1000)
			);
		});
	}
}
