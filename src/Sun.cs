/*
 * The sun picks, spawns and swaps the active SunLight from GameManager.currentLightInfo, and
 * appends its appear, light-off and game-over tweens to sequences supplied by the caller. During
 * battle it applies the current light's attack to enemies and to the girl it overlaps.
 * rotateEnable is shared state: SunLight reads it through isRotate to gate its timers, damage and
 * light swaps clear it, and Update or the end of seqChangeLace restore it. Start has to run before
 * addDamage or any collision, because it creates the damage timer, the swap sequence and the face
 * renderer.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using DG.Tweening;

// 太陽本体の処理
public class Sun : MonoBehaviour {

	public MainController mainController;
	/// <summary>
	/// Templates chosen by light id in changeLaceAndRotate; their attack, speed and time are
	/// written on the template itself before Instantiate copies it.
	/// </summary>
	public SunLight sunLightNormal;
	public SunLight sunLightCross;
	public SunLight sunLightFlare;
	public SunLight sunLight3way;
	public SunLight sunLightSignal;

	// スプライトの太陽
	public Sprite spriteFaceNormal;
	public Sprite spriteFaceDamage;
	public Sprite spriteFaceGameover;
	// おばけ太陽
	public GameObject spriteFace;

	// 太陽光
	private SunLight sunLight;
	// 太陽の画像
	private SpriteRenderer spriteRendererFace;
	// 回転フラグ
	private bool rotateEnable;
	// ダメージフラグ
	private bool damage;
	// ダメージ時間
	private CountTimer ctDamageRecovery;
	// 光変更シーケンス
	private Sequence seqChangeLace;

	// 太陽回転方向
	public bool rotateDire = true;

	/**
	 * スタート時処理
	 */
	void Start() {
		// Created empty so the IsPlaying checks in collision handling and sunGameOverDown have a
		// sequence before the first light change.
		seqChangeLace = DOTween.Sequence();
		// addDamage resets this timer and overwrites max with each new damage duration.
		ctDamageRecovery = new CountTimer(999);
		// Stays null until the first changeLaceAndRotate sequence reaches its swap callback.
		sunLight = null;
		spriteRendererFace = spriteFace.GetComponent<SpriteRenderer> ();
	}

	/**
	 * 更新
	 */
	void Update () {
		// Recovery is counted only while damaged; on timeout the face returns to normal and
		// rotation resumes, even if a light swap had stopped it.
		if (damage) {
			ctDamageRecovery.update(Time.deltaTime);

			// ダメージ解除
			if(ctDamageRecovery.isTimeout()) {
				damage = false;
				rotateEnable = true;
				spriteRendererFace.sprite = spriteFaceNormal;
			}
		}
	}

	/**
	 * ダメージ
	 */
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void addDamage(float damageCnt) {
		// Repeated damage restarts the timer with the new duration rather than adding to the time
		// left.
		damage = true;
		ctDamageRecovery.reset ();
		ctDamageRecovery.max = damageCnt;

		// 画像変更
		spriteRendererFace.sprite = spriteFaceDamage;
		// 回転ストップ
		rotateEnable = false;
		// 震える
		Sequence seqShake = DOTween.Sequence ();
		// One up-and-down cycle takes 0.2 s (two 0.1 s moves), so a damageCnt of 0.8 gives 4
		// cycles, and anything under 0.2 gives none.
		int max = (int)(damageCnt / 0.2f);
		for(int i=0;i<max;i++) {
			// The relative +0.5 and -0.5 moves cancel out each cycle; the final absolute move to
			// SUN_POSITION ends the shake at a fixed spot, wherever the relative moves left it.
			seqShake.Append (gameObject.transform.DOMove (new Vector3 (0F, 0.5F, 0F), 0.1F).SetRelative());
			seqShake.Append (gameObject.transform.DOMove (new Vector3 (0F, -0.5F, 0F), 0.1F).SetRelative());
		}
		// 立て直し
		seqShake.Append (gameObject.transform.DOMove (GameDefine.SUN_POSITION, 0.1F));
	}

	/**
	 * 回転しているか
	 */
	public bool isRotate() {
		return rotateEnable;
	}









	/**
	 * 当たり判定
	 */
	void OnTriggerStay2D(Collider2D collider) {
		// Unity calls this on each physics step while the colliders overlap, so damage is
		// attempted every step; the target's own isApplyDamage or isSunDamage check decides
		// whether it lands.
		exeOnTriggerStay2D (collider);
	}

	/**
	 * 当たり判定
	 */
	public void exeOnTriggerStay2D(Collider2D collider) {

		// 戦闘処理中のみ有効
		if (!isSunBattleCalc ()) {
			return;
		}

		// 敵と接触中
		if(collider.gameObject.tag == GameDefine.TAG_ENEMY) {

			GameObject target = collider.gameObject;
			Enemy enemy = collider.gameObject.GetComponent<Enemy>();

			// ダメージを与えられるかチェック（点滅してるとき与えない）
			if(!enemy.isApplyDamage()) {
				return;
			}

			// ダメージを与えたあとの処理
			int attack = sunLight.attack;
			// Damage equals the active light's attack, copied from currentLightInfo in
			// changeLaceAndRotate.
			enemy.addDamage(attack);
			enemy.damageAction();

			// ダメージにより倒されたとき
			if(enemy.isDead()) {
				// Retagging the dead enemy stops both this handler and the exit handler from
				// treating it as an enemy again.
				collider.tag = GameDefine.TAG_NONE;
			}

		// 彼女と接触中
		} else if(collider.gameObject.tag == GameDefine.TAG_GIRL) {
	
			GameObject target = collider.gameObject;
			Girl girl = collider.gameObject.GetComponent<Girl>();

			// ダメージ判定されない場合は除外
			// 紐の変化中は除外
			if(!girl.isSunDamage() || seqChangeLace.IsPlaying()) {
				return;
			}

			girl.setDamage(sunLight.attack);
			girl.damageAction();
		}
	}

	/**
	 * 当たり判定
	 */
	void OnTriggerExit2D(Collider2D collider) {
		exeOnTriggerExit2D (collider);
	}

	/**
	 * 当たり判定
	 */
	public void exeOnTriggerExit2D(Collider2D collider) {

		// 戦闘処理中のみ有効
		if (!isSunBattleCalc ()) {
			return;
		}

		// 敵と接触中
		if(collider.gameObject.tag == GameDefine.TAG_ENEMY) {

			GameObject target = collider.gameObject;
			Enemy enemy = collider.gameObject.GetComponent<Enemy>();

			// 窓際の場合はダメージ演出処理を行わない
			// 死亡の場合はダメージ演出処理を行わない
			if(enemy.isWindowOut()) {
				return;
			} else if(enemy.isDead()) {
				return;
			}

			// ダメージ演出終了処理
			enemy.damageEndAction ();

		// 彼女と接触中
		} else if(collider.gameObject.tag == GameDefine.TAG_GIRL) {
			GameObject target = collider.gameObject;
			Girl girl = collider.gameObject.GetComponent<Girl>();
			girl.damageEndAction ();
		}
	}

	/**
	 * 戦闘処理中かどうか
	 */
	private bool isSunBattleCalc() {
		// Collisions are ignored whenever GameManager reports that battle calculation is off.
		if(!GameManager.isBattleCalc ()) {
			return false;
		}
		return true;
	}









	/**
	 * 現在活性化されている太陽光を取得する
	 */
	public SunLight getCurrentSunLight() {
		return sunLight;
	}

	/**
	 * 現在の光情報の太陽光と交換する。回転はする。
	 */
	public void changeLace() {
		changeLaceAndRotate (true);
	}

	/**
	 * 現在の光情報の太陽光と交換する。引数で指定された情報を参照して回転はする。
	 */
	public void changeLaceAndRotate(bool rotate) {
		// 一時的に回転ストップ
		rotateEnable = false;

		SunLight sunLightChange = sunLightNormal;

		// 交換する太陽光をプレハブから作成
		string lightId = GameManager.currentLightInfo.id;
		if (lightId == GameDefine.LIGHT_NORMAL) {
			sunLightChange = sunLightNormal;
		} else if (lightId == GameDefine.LIGHT_CROSS) {
			sunLightChange = sunLightCross;
		} else if (lightId == GameDefine.LIGHT_FLARE) {
			sunLightChange = sunLightFlare;
		} else if (lightId == GameDefine.LIGHT_3WAY) {
			sunLightChange = sunLight3way;
		} else if (lightId == GameDefine.LIGHT_SIGNAL) {
			sunLightChange = sunLightSignal;
		} else {
			sunLightChange = sunLightNormal;
		}

		// 太陽光のステータスを初期化
		sunLightChange.attack = GameManager.currentLightInfo.attack;
		sunLightChange.speed = GameManager.currentLightInfo.speed;
		sunLightChange.time = GameManager.currentLightInfo.time;

		// ライトを作成
		sunLightChange = Instantiate (sunLightChange, gameObject.transform.position, Quaternion.identity) as SunLight;
		// Parenting under the sun makes the light turn with it, and lets SunLight.Start find this
		// Sun through its parent.
		sunLightChange.transform.parent = this.transform;

		// 初期状態は0
		sunLightChange.laceObject.transform.localScale = Vector3.zero;
		sunLightChange.lightObject.transform.localScale = Vector3.zero;

		// シーケンス
		seqChangeLace = DOTween.Sequence();

		// 回転を戻す
		seqChangeLace.Append(this.transform.DORotate(new Vector3(0, 0, 0), 0.5f, RotateMode.Fast));

		// 現在起動中の太陽光をあれば消す
		if(sunLight != null) {
			// ライトを消す（レーザーが気持い悪いので先に消す）
			sunLight.destroyLight();
			// After the 0.5 s rotation reset, the old beam shrinks first (0.2 s) and then its lace
			// (0.3 s).
			seqChangeLace.Append(sunLight.lightObject.transform.DOScale(new Vector3(0, 0, 1), 0.2f));
			seqChangeLace.Append(sunLight.laceObject.transform.DOScale(new Vector3(0, 0, 1), 0.3f));
		}

		// 無いものとして扱い、
		seqChangeLace.AppendCallback (() => {
			// 現在起動中の太陽光をあれば消す
			if(sunLight != null) {
				Destroy(sunLight.gameObject);
			}

			// 新しく起動中の太陽光として格納
			sunLight = sunLightChange;
		});

		// ちょっと待つ
		seqChangeLace.AppendInterval (0.3F);

		// 新しきを迎えろ
		seqChangeLace.AppendCallback (() => {
			// 回転をまた戻す
			sunLightChange.transform.rotation = Quaternion.Euler(0, 0, 0);
		});
		// The lace overshoots to 1.7, settles at 1.2, and then the beam grows to 1.5. With an old
		// light the whole swap lasts 0.5+0.5+0.3+0.4+0.3+0.2 = 2.2 s; without one it lasts 1.7 s.
		seqChangeLace.Append(sunLightChange.laceObject.transform.DOScale(new Vector3(1.7f, 1.7f, 1.0f), 0.3f));
		seqChangeLace.Append(sunLightChange.laceObject.transform.DOScale(new Vector3(1.2f, 1.2f, 1.0f), 0.1f));
		seqChangeLace.Append(sunLightChange.lightObject.transform.DOScale(new Vector3(1.5f, 1.5f, 1.0f), 0.3f));

		// その後回転開始
		seqChangeLace.AppendInterval (0.2f);
		seqChangeLace.AppendCallback(() => {
			// rotate decides whether the sun spins again: changeLace passes true,
			// sunLightOnAndNoRotate passes false. updateFlg turns the light's own Update back on.
			rotateEnable = rotate;
			sunLight = sunLightChange;
			sunLight.updateFlg = true;
		});
	}

	/**
	 * 太陽光を出現させる
	 */
	public void sunOpeningAppear(Sequence seqLace) {
		// 画面外に移動させておく
		transform.position += new Vector3 (0, 5, 0);

		// ちょっと待つ
		seqLace.AppendInterval(1F);

		// 出現させる
		seqLace.Append(transform.DOMove(new Vector3(0, 5, 0), 1.0F));
		seqLace.AppendInterval(0.5F);

		// 最初の照らすまぶしい太陽光になる
		seqLace.AppendCallback (() => {
			// changeLace runs only when the sequence reaches this callback, after the 2.5 s
			// entrance.
			changeLace();
		});
	}

	/**
	 * 太陽光を出現させる
	 */
	public void sunAppear(Sequence seqLace) {
		// 画面外に移動させておく
		transform.position += new Vector3 (0, 5, 0);

		// ちょっと待つ
		seqLace.AppendInterval(1F);

		// 出現させる
		seqLace.Append(transform.DOMove(new Vector3(0, 5, 0), 1.0F));
		seqLace.AppendInterval(0.5F);
	}

	/**
	 * 太陽光がなくなる
	 */
	public void sunLightOff(Sequence seq) {

		// 一時的に回転ストップ
		rotateEnable = false;
		// Clearing updateFlg makes SunLight.Update return early, so its limit timer and subclass
		// effects stop while it shrinks.
		sunLight.updateFlg = false;

		// 回転をここまでにしてもらう
		seq.Append(this.transform.DORotate(new Vector3(0, 0, 0), 1f, RotateMode.Fast));

		// 太陽光を消してもらう
		seq.Append(sunLight.lightObject.transform.DOScale(new Vector3(0, 0, 1), 0.5f));
		seq.Append(sunLight.laceObject.transform.DOScale(new Vector3(0, 0, 1), 0.5f));
	}

	/**
	 * 太陽光がつく
	 */
	public void sunLightOn(Sequence seq) {

		// 一時的に回転ストップ
		rotateEnable = false;

		// 太陽光を出してもらう
		seq.AppendCallback (() => {
			changeLace();
		});
	}

	/**
	 * 太陽光がつく
	 */
	public void sunLightOnAndNoRotate(Sequence seq) {

		// 一時的に回転ストップ
		rotateEnable = false;

		// 太陽光を出してもらう
		seq.AppendCallback (() => {
			// Same as sunLightOn, except the new light leaves the sun not rotating.
			changeLaceAndRotate(false);
		});
	}

	/**
	 * ゲームオーバー演出に移行する
	 */
	public void sunGameOverDown(Sequence seqLace) {
		// 回転ストップ
		rotateEnable = false;

		// 光変化のシーケンスが残ってる場合は中断しておく
		if(seqChangeLace != null && seqChangeLace.IsPlaying()) {
			// Pausing leaves a half-finished swap frozen where it is; sunLightOff below reads
			// sunLight when this method runs, not when the tweens play.
			seqChangeLace.Pause ();
		}

		// ゲームオーバーの顔に変更する
		seqLace.Append(this.transform.DORotate(new Vector3(0, 0, 0), 0.5f, RotateMode.Fast));
		// 光変化のシーケンスで行われるので、紐を戻す処理を実行する
		seqLace.AppendCallback (() => {
			// 顔変化
			spriteRendererFace.sprite = spriteFaceGameover;
		});

		// 太陽光とサヨナラする
		sunLightOff (seqLace);

		// ちょっと待つ
		seqLace.AppendInterval(2.0F);

		// 画面外に屠る（とむら）
		seqLace.Append(transform.DOMove(new Vector3(0, -20, 0), 0.5F).SetRelative());
	}

	/**
	 * 太陽光が復活
	 */
	public void sunContinue(Sequence seq) {

		// ちょっと待つ
		seq.AppendInterval(1F);

		// 出現させる
		seq.Append(transform.DOMove(new Vector3(0, 5, 0), 1.0F));
		seq.AppendInterval(0.5F);

		// 最初の照らすまぶしい太陽光になる
		seq.AppendCallback (() => {
			changeLace();
		});
	}
}
