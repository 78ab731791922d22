/*
 * A beam parented under a Sun. Start arms ctLimit from time, and while updateFlg is set and the
 * sun rotates, Update advances the limit, fades or blinks the lace, and shrinks both parts when
 * time runs out. Subclasses hook in through startExe, updateExe, updateStopExe and
 * destroyLightExe. A time of 0 or less leaves stopFlg true, so Update returns at once and
 * updateExe never runs.
 */
using System.Linq;
using UnityEngine;
using DG.Tweening;

/**
 * 太陽光（レーザー）
 */
public class SunLight : MonoBehaviour {

	// 交換部分
	public GameObject laceObject;
	// ライト部分
	public GameObject lightObject;
	// 紐部分のSpriteRenderer
	private SpriteRenderer spLaceRenderer;

	// 停止する時刻管理
	public float speed;
	public int attack;
	public int time;
	protected CountTimer ctLimit;

	// よろしくないので
	private bool flash;
	/// <summary>
	/// Blink period: in the final stretch the lace alpha toggles every 0.1 s.
	/// </summary>
	private CountTimer ctFlash = new CountTimer(0.1f);

	// 太陽の回転するフラグ
	public bool updateFlg = true;
	// 太陽光の処理実行フラグ
	protected bool stopFlg = true;

	// 親オブジェクト
	protected Sun sun;

	/**
	 * 生成時処理
	 */
	void Start () {
		init ();

		// 親オブジェクトが太陽のはず
		sun = transform.parent.GetComponent<Sun> ();

		// 紐の部分のコンポーネント取得
		spLaceRenderer = laceObject.GetComponent<SpriteRenderer>();

		// タイムが設定されている場合時計をセット
		if (time > 0) {
			// 停止まで
			ctLimit = new CountTimer (time);
			stopFlg = false;
		}

		startExe ();
	}

	/**
	 * スタート時の派生処理
	 */
	virtual protected void startExe() {
	}

	/**
	 * 更新
	 */
	void Update () {
		// 太陽が回ってなかったら更新しない
		// 停止しているときは更新しない
		if (!updateFlg || stopFlg) {
			return;
		}

		// The limit counts down only while the sun spins, so pauses for damage or swaps do not use
		// up the light's time.
		if (sun.isRotate ()) {
			ctLimit.update (Time.deltaTime);

			// 強制停止
			if (ctLimit.isTimeout ()) {
				// A one-off shrink tween; stopFlg keeps later frames out, and the return skips
				// updateExe on this frame.
				Sequence seq = DOTween.Sequence ();
				seq.Append (lightObject.transform.DOScale (new Vector3 (0, 0, 1), 0.2f));
				seq.Join (laceObject.transform.DOScale (new Vector3 (0, 0, 1), 0.2f));

				stopFlg = true;
				updateStopExe ();

				return;
			}

			// 点滅処理
			drawLaceScale ();
		}

		// 継続している場合の派生処理
		updateExe ();
	}

	/**
	 * 更新時の派生処理
	 */
	virtual protected void updateExe() {
	}

	/**
	 * 更新時の派生処理
	 */
	virtual protected void updateStopExe() {
	}

	/**
	 * 太陽光無し
	 */
	public void destroyLight() {
		destroyLightExe ();
	}

	/**
	 * 太陽光無しの派生処理
	 */
	virtual protected void destroyLightExe() {
	}

	/**
	 * 紐の部分の濃淡を表現する
	 */
	protected void drawLaceScale() {

		// 残り時間が5秒くらいから点滅させたい
		if (ctLimit.max - ctLimit.cnt > 5) {
			// タイムが築くなったらうすくする
			float a = 1- (ctLimit.cnt / ctLimit.max);
			Color colorFace = spLaceRenderer.color;
			colorFace.a = a;
			spLaceRenderer.color = colorFace;
		} else {
			// 点滅処理
			ctFlash.update(Time.deltaTime);
			if(ctFlash.isTimeout()) {
				ctFlash.reset();
				flash = !flash;
				Color colorFace = spLaceRenderer.color;
				if(flash) {
					colorFace.a = 0.5f;
				} else {
					colorFace.a = 0.1f;
				}
				spLaceRenderer.color = colorFace;
			}
		}
	}

	/**
	 * コンポーネント初期化
	 */
	protected void init() {
		// はじめはみんな0
		lightObject.transform.localScale = Vector3.zero;
		// The lace starts with zero width but full height.
		laceObject.transform.localScale = new Vector3(0, 1, 1);
	}
}
