/*
 * Runs one chapter of play as a timed script. Start loads the chapter's JSON event list and its
 * scene objects. Update then steps through the events one at a time, and each event spawns an
 * enemy, shows story text, fires a named trigger or waits on a boss. Pacing comes from ctEvent,
 * which nextEvent resets to the current event's wait, and from triggerFinished, which fireTrigger
 * holds false until its animation sequence ends. When the list runs out, gameClear saves the
 * result and picks the next scene; when the girl dies, gameover picks a continue, game-over or
 * chapter scene. The public methods are entry points for other objects such as enemies, which
 * receive this controller in createEnemy.
 */
using System;
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainController : MonoBehaviour {
	//シーンに配置されているものが基本参照
	public SoundController soundController;
	public Sun sun;
	public Girl girl;
	/// <summary>
	/// Prefab spawned by dropMoney for each money drop.
	/// </summary>
	public GameObject preMoney;
	/// <summary>
	/// Prefab spawned by dropMoon; its reward goes to the continue count, not to money.
	/// </summary>
	public GameObject preMoon;
	public Camera mainCamera;
	public StatusPanel statusPanel;
	public StatusController lightPanel;
	public Text textStory;
	public GameObject panelPause;
	public Button btnPauseBack;
	public Button btnPause;
	public Button btnQuick;
	public Button btnNext;
	public GameObject gameObjectEnemyLayer;
	public Image helpImg;
	public Image helpGirlImg;

	/// <summary>
	/// Update does nothing in GamePrepare, which skipEvent sets while the resume opening plays, or
	/// in GameOver, which is set after a death or a clear.
	/// </summary>
	enum GameState {
		GamePrepare,
		GamePlay,
		GameOver,
	}

	ChapterInfo currentChapterInfo;
	EventInfo currentEventInfo;
	/// <summary>
	/// Index into currentChapterInfo.eventInfoList of the event Update handles next; only nextEvent
	/// advances it.
	/// </summary>
	int eventIndex;
	/// <summary>
	/// Set by an Enemy event flagged as boss. Boss events and the boss triggers in fireTrigger read
	/// it, so such an event must come after that spawn.
	/// </summary>
	Enemy enemyCurrentBoss; //Enemyはいろんな属性が統一的に使えるクラスとして定義したい。
	/// <summary>
	/// Paces the event script: Update feeds it scaled frame time, and nextEvent gives it each
	/// event's wait as its max.
	/// </summary>
	private CountTimer ctEvent;
	GameState gameState;

	public GameObject goEffectThunder;

	/// <summary>
	/// False while a trigger's sequence is playing; Update starts no event until the last callback
	/// of fireTrigger sets it back.
	/// </summary>
	private bool triggerFinished = true;
	/// <summary>
	/// Chooses between eventStory.text and textEn; Start overwrites the default with the stored
	/// preference.
	/// </summary>
	private string lang = GameDefine.LANG_JP;

	void Awake() {
	}

	void Start() {

		GameManager.initLightInfoUsed();
		// The first entry of the light list becomes the current light at every chapter start.
		GameManager.currentLightInfo = (LightInfo)GameManager.lightInfoList[0];

		//現在のチャプターのデータをロードして反映する
		loadChapter (GameManager.currentChapterInfo.chapterId);
		// Must follow loadChapter, which fills currentChapterInfo.
		soundController.loadChapterSound (currentChapterInfo);

		//チャプター=stageクリアしていないので
		GameManager.currentChapterClear = false;

		//ゲーム中に入る
		GameManager.battleFlg = false;

		lang = PrefUtils.loadLang();

		//ゲームステート
		gameState = GameState.GamePlay;

		//イベント処理用タイマー
		ctEvent = new CountTimer(0.1F);

		//文字表示フェード用
		seqText = DOTween.Sequence();

		//太陽はスタート時は登場前の位置
		sun.gameObject.transform.position = new Vector3(0, 10, 0);

		//ポーズパネルOFF
		panelPause.SetActive(false);

		//テキストは初期は非表示
		textStory.DOFade (0.0f, 0.01F);

		//お金のデータを取ってきて、UIに反映する
		updateMoney ();

		// Scaled to zero so the later DOScale tweens grow these buttons from nothing when they
		// appear.
		btnPause.transform.localScale = Vector3.zero;
		btnQuick.transform.localScale = Vector3.zero;

		//GameOver判定用
		GameDefine.GIRL_POSITION = girl.transform.position;

		//bgm再生
		soundController.bgmStage01.Play();

		//ゲームSAVEデータがセットされている場合
		if (!string.IsNullOrEmpty(GameManager.currentSaveId)) {
			//ここまで一気に進む
			skipEvent();
		}

		//全て消す
		btnPause.gameObject.SetActive(false);
		// These deactivations run as soon as skipEvent returns, before its opening sequence ends,
		// so the pause button shown in that sequence's callback is not hidden again.
		btnQuick.gameObject.SetActive(false);
		btnNext.gameObject.SetActive(false);
		lightPanel.gameObject.SetActive(false);
		helpImg.gameObject.SetActive(false);
		helpGirlImg.gameObject.SetActive(false);

		goEffectThunder.gameObject.SetActive (false);

		// In tutorial the girl's max HP doubles, e.g. 100 becomes 200, and fullCare refills her to
		// it.
		if (GameManager.isTutorial()){
			girl.maxHp *= 2;
			girl.fullCare();
		}

		GameManager.addStartCnt();
	}

	/// <summary>
	/// Checks run in a fixed order: state, death, the event step, then sun rotation. An early
	/// return on death or game over also stops the sun.
	/// </summary>
	void Update () {

		//準備中は動かさない
		if (gameState == GameState.GamePrepare) {
			return;
		}

		//GameOver中は動作を止める
		if (gameState == GameState.GameOver) {
			return;
		}

		//ゲームオーバー判定
		if (girl.isDead ()) {
			// gameover switches the state to GameOver, so this runs on one frame only.
			gameover ();
			return;
		}

		//一定期間でイベントをこなす。
		ctEvent.update (Time.deltaTime);
		// A Boss or Trigger event that is not ready does not call nextEvent, so the timer stays
		// timed out and the same event is checked again every frame until it passes.
		if (ctEvent.isTimeout () && triggerFinished) {

			//Eventデータの有効インデックス
			if (eventIndex < currentChapterInfo.eventInfoList.Length) {

				currentEventInfo = currentChapterInfo.eventInfoList [eventIndex];

				//途中で始められる用のsaveIdを持っている場合
				if (!string.IsNullOrEmpty (currentEventInfo.saveId)) {
					// Remembered so a later game over can offer a continue, and so skipEvent can
					// resume the chapter at this event.
					GameManager.currentSaveId = currentEventInfo.saveId;
				}
			} else {
				//ここまで到達してきたらクリア
				gameClear ();
				// Update stops here as after a game over, so the last event is not run again and
				// the clear is saved and its scene loaded once.
				gameState = GameState.GameOver;
				return;
			}

			//すでに表示されていれば消す
			textStory.text = string.Empty;

			//ボス系をバトルして、HPが０になったらスルー
			if (currentEventInfo.type == EventInfo.Type.Boss) {
				//ボスは戦わないとならない
				bool isNeed = false;
				// The script holds here until the registered boss reports isDamagePer for this
				// value; the boss is not advanced past in any other way.
				int damageper = currentEventInfo.eventBoss.damagePer;
				if (enemyCurrentBoss.isDamagePer (damageper)) {
					isNeed = true;
				}

				if (isNeed) {
					nextEvent ();
				}

			} else if (currentEventInfo.type == EventInfo.Type.Trigger) {
				//trigger系のbool
				bool isNeed = true;

				//ボスがいるのに、ボスが倒れていたらボスは無視
				if (currentEventInfo.eventTrigger.deleteEnemyId != EventEnemy.EnemyId.None && gameObjectEnemyLayer.transform.childCount > 0) {
					// Holds while any enemy is still a child of the enemy layer, whichever id
					// deleteEnemyId names; the trigger fires once the layer is empty.
					isNeed = false;
				}

				if (isNeed) {
					// The trigger starts and the index advances in the same frame, but the next
					// event still waits for triggerFinished.
					fireTrigger (currentEventInfo.eventTrigger.triggerId);
					nextEvent ();
				}
			}
			else if (currentEventInfo.type == EventInfo.Type.Enemy) {
				//条件はNotHard or Hardの判定
				bool isNeed = false;
				//Hard対象外のエネミーは無条件で追加
				//Hard対象のエネミーはハードモードの時だけ追加
				if (!currentEventInfo.eventEnemy.hard) {
					// Non-hard enemies spawn in every mode; hard-flagged ones only when modeHard
					// is set.
					isNeed = true;
				} else if (GameManager.modeHard) {
					isNeed = true;
				}

				if (isNeed) {

					// The JSON x and y become the spawn point on the z = 0 plane.
					Enemy enemy = createEnemy (currentEventInfo.eventEnemy.enemyId,
						            new Vector3 ((float)currentEventInfo.eventEnemy.x, (float)currentEventInfo.eventEnemy.y, 0));

					//Hpが０で無ければ
					if (currentEventInfo.eventEnemy.hp > 0){
						// Set after createEnemy's hard and debug scaling, so a positive event hp
						// is the value given to setHp, unscaled; 0 keeps the prefab's scaled HP.
						enemy.setHp (currentEventInfo.eventEnemy.hp);
					}

					//移動
					if (currentEventInfo.eventEnemy.move) {
						enemy.move ();
					}

					//ボスならボスとして登録しておく
					if (currentEventInfo.eventEnemy.boss) {
						enemyCurrentBoss = enemy;
					}
				}

				// Advances even when a hard-only enemy was skipped, so the script never stalls on
				// this type.
				nextEvent ();
			}
			else if (currentEventInfo.type == EventInfo.Type.Story) {
				//条件はModeを見る

				bool isNeed = false;
				// OK shows in both modes, Hard only in hard mode, and Normal only outside hard
				// mode.
				if (currentEventInfo.eventStory.mode == EventStory.Mode.OK) {
					isNeed = true;
				} else if (GameManager.modeHard && currentEventInfo.eventStory.mode == EventStory.Mode.Hard) {
					isNeed = true;
				} else if (!GameManager.modeHard && currentEventInfo.eventStory.mode == EventStory.Mode.Normal) {
					isNeed = true;
				}

				if (!isNeed) {
					nextEvent ();
					// Raises the timer count straight after nextEvent reset it, as nextStep also
					// does, so a skipped story is not meant to cost its full wait.
					ctEvent.cnt = 9999F;
				} else {

					string setString = string.Empty;
					// Any language other than LANG_JP falls back to the English text.
					if (lang == GameDefine.LANG_JP) {
						setString = currentEventInfo.eventStory.text;
					} else {
						setString = currentEventInfo.eventStory.textEn;
					}

					//テキストを設定
					textStory.text = setString;

					// Fade in 1 s, wait nextEventTime minus 2, then fade out 1 s, so the text
					// lasts nextEventTime. Example: nextEventTime 6 gives 1 + 4 + 1 = 6 s,
					// matching the max nextEvent sets below.
					seqText = DOTween.Sequence ();
					seqText.Append (textStory.DOFade (1.0f, 1.0F));
					seqText.AppendCallback (() => {

						//戦闘OFFかつ早回し無しの場合はNext表示
						if (!GameManager.battleFlg && Time.timeScale < 2F) {
							btnNext.gameObject.SetActive (true);
							btnNext.interactable = true;
							btnNext.transform.localScale = Vector3.one;
						}
					});
					seqText.AppendInterval (currentEventInfo.nextEventTime - 2F);
					seqText.Append (textStory.DOFade (0.0f, 1.0F));
					seqText.AppendCallback (() => {
						// Disabling Next at the end of the fade-out makes a late nextStep call
						// return early.
						btnNext.interactable = false;
					});

					nextEvent ();
				}
			}
		}

		//太陽の回転処理
		if (sun.isRotate ()) {
			// Degrees per frame scale with frame time. Example: light speed 2 at 0.02 s per frame
			// gives 2 × 0.02 × 40 = 1.6 degrees, counterclockwise while the primary mouse button
			// is held and clockwise otherwise.
			float speed = sun.getCurrentSunLight ().speed * Time.deltaTime * 40F;
			if (Input.GetMouseButton (0)) {
				sun.gameObject.transform.Rotate (new Vector3 (0, 0, speed));
			} else {
				sun.gameObject.transform.Rotate (new Vector3 (0, 0, -speed));
			}
			// Pause is usable only while the sun can be turned.
			btnPause.interactable = true;
		} else {
			btnPause.interactable = false;
		}
	}

	/// <summary>
	/// max is read from the event just handled before the index moves, so each event's
	/// nextEventTime is the wait before the event after it.
	/// </summary>
	void nextEvent() {

		ctEvent.reset ();
		ctEvent.max = currentEventInfo.nextEventTime;
		eventIndex++;
	}

	void gameover() {

		// Quick mode is dropped so the game-over animation plays at normal speed.
		Time.timeScale = GameDefine.EVENT_SPEED_NORMAL;

		//戦闘中ビットは外す
		GameManager.battleFlg = false;

		//GameOver判定用のステートに変更
		gameState = GameState.GameOver;

		//ポーズボタン消す
		btnPause.gameObject.SetActive (false);

		//ゲームオーバー演出
		Sequence seq = DOTween.Sequence();
		sun.sunGameOverDown(seq);
		seq.AppendInterval (1);
		seq.AppendCallback (() => {
			//コンテニュー使えるかどうか
			bool isContinue = string.IsNullOrEmpty(GameManager.currentSaveId);
			if (isContinue){
				//最初からの場合はコンテニューできないチャプター選択に戻す
				goChapter();
			}else if (PrefUtils.loadContinueCnt() > 0){
				goContinue();
			}else{
				goGameover ();
			}

		});
	}

	/// <summary>
	/// Saves the clear for the current mode, then sends the player to one of several scenes
	/// according to the chapter and stored flags.
	/// </summary>
	void gameClear() {

		gameFinish();

		//前回のクリアが０であれば、初クリア判定
		bool isFirstClear = GameManager.isClearChapter(GameManager.currentChapterInfo.chapterId);
		// currentChapterFirstClear is set only when isClearChapter returns false for this chapter.
		if (!isFirstClear){
			GameManager.currentChapterFirstClear = true;
		}

		// Hard and normal clears are saved through separate calls.
		if (GameManager.modeHard){
			GameManager.currentHardChapterClearSave(1);
		}else{
			GameManager.currentChapterClearSave(1);
		}
	
		//1章はショップへ
		if (GameManager.currentChapterInfo.chapterId == "Chapter01") {
			// Chapter01 always goes to the shop and Chapter07 to the epilogue. Other chapters try
			// the review scene (Chapter03 with no stored review click), then a bonus scene, then
			// chapter select.
			goShop ();
			return;
		} else if (GameManager.currentChapterInfo.chapterId == "Chapter07") {
			//最終章クリアーでEpilogue
			goEnding ();
			return;
		} else {
			//3章クリアーで、初回なら、Review
			int reviewRate = PrefUtils.loadReviewClicked();
			bool isReview = false;
			if (GameManager.currentChapterInfo.chapterId == "Chapter03" && reviewRate == 0){
				isReview = true;
			}

			//報酬系で何か出るかどうかチェック
			bool isBonas = false;
			if (GameManager.isRewardBonas()){
				isBonas = true;
			}
			
			if (isReview) {
				goReview ();
				//報酬があるパターン
			} else if (isBonas) {
				goBonas ();
				//チャプターセレクトへ
			} else {
				goChapter ();
				return;
			}
		}
	}

	void gameFinish(){
		//ゲーム完了扱い
		GameManager.userSendFlg = true;
		Time.timeScale = GameDefine.EVENT_SPEED_NORMAL;
	}

	/// <summary>
	/// Reads Resources/Chapter/&lt;chapterId&gt; as JSON into currentChapterInfo, places the stage
	/// ground prefab the chapter names, and writes the chapter id to the header.
	/// </summary>
	void loadChapter(string chapterId) {

		//Chapterのインスタンス
		string path = "Chapter/" + chapterId;
		// A missing asset leaves txt null, so reading txt.text throws inside the try and goes to
		// chapter select like a parse error.
		TextAsset txt = Resources.Load (path, typeof(TextAsset)) as TextAsset;
		try {
			currentChapterInfo = JsonUtility.FromJson<ChapterInfo> (txt.text);
		} catch (System.Exception){
			//なぜかエラーるときあり　４章１回目
			goChapter();
		}

		//StageGround設置
		GameObject go = (GameObject)Resources.Load("Prefab/Stage/" + currentChapterInfo.stageGround);
		// The ground prefab is placed at the origin with no rotation.
		Instantiate (go, new Vector3 (0, 0, 0), Quaternion.identity);

		//ヘッダに反映
		statusPanel.textChapter.text = GameManager.currentChapterInfo.chapterId;
		if (GameManager.modeHard){
			statusPanel.textChapter.text += "  Hard";
		}
		statusPanel.textChapter.gameObject.SetActive(true);
	}

	private void updateMoney() {
		statusPanel.updateTextMoney();
	}
	public void addDamageToSun(float damageTime) {
		sun.addDamage (damageTime);
	}
	/// <summary>
	/// Moves the camera to 0.2 above rest, then 0.2 below it, then back, 0.1 s each. The targets
	/// are absolute, so the camera's rest position is taken as (0, 0, -10).
	/// </summary>
	public void moveCameraForDelete() {
		Sequence seq = DOTween.Sequence();
		seq.Append(mainCamera.gameObject.transform.DOMove (new Vector3 (0, +0.2F, -10), 0.1F).SetEase(Ease.Linear));
		seq.Append(mainCamera.gameObject.transform.DOMove (new Vector3 (0, -0.2F, -10), 0.1F).SetEase(Ease.Linear));
		seq.Append(mainCamera.gameObject.transform.DOMove (new Vector3 (0, 0F, -10), 0.1F).SetEase(Ease.Linear));
	}

	/// <summary>
	/// A 0.5 s jump with negative power and five bounces that ends at rest, then a 0.1 s move that
	/// puts the camera back at (0, 0, -10).
	/// </summary>
	public void moveCameraForShake() {
		Sequence seq = DOTween.Sequence();
		seq.Append(mainCamera.gameObject.transform.DOJump (new Vector3 (0, 0F, -10), -1, 5, 0.5F).SetEase(Ease.Linear));
		seq.Append(mainCamera.gameObject.transform.DOMove (new Vector3 (0, 0F, -10), 0.1F).SetEase(Ease.Linear));
	}

	public void moveCameraForShakeSmall() {
		Sequence seq = DOTween.Sequence();
		seq.Append(mainCamera.gameObject.transform.DOJump (new Vector3 (0, 0F, -10), -0.5F, 3, 0.5F).SetEase(Ease.Linear));
		seq.Append(mainCamera.gameObject.transform.DOMove (new Vector3 (0, 0F, -10), 0.1F).SetEase(Ease.Linear));
	}

	/// <summary>
	/// The drop hops once in place, then flies to the sun while shrinking over 0.5 s. The money is
	/// added only when that animation ends, and the object is then destroyed.
	/// </summary>
	public void dropMoney(int drop, Vector3 posi){

		//お金ドロップを作成
		GameObject objMoney = Instantiate (preMoney, posi, Quaternion.identity);
			
		Sequence seq = DOTween.Sequence();
		seq.Append (objMoney.transform.DOJump (new Vector3(0, 0, 0), 5, 1, 0.5f).SetRelative());
		seq.Append(objMoney.transform.DOMove (sun.transform.position, 0.5F).SetEase(Ease.Linear));
		seq.Join(objMoney.transform.DOScale (Vector3.zero, 0.5F).SetEase(Ease.Linear));
		seq.AppendCallback (() => {
			// The amount is captured by the closure, so each drop adds its own value.
			GameManager.addMoney(drop);
			updateMoney();
			Destroy (objMoney);
		});
	}

	/// <summary>
	/// The same flight as dropMoney, but at the end the amount is added to the continue count, the
	/// life display animates and an item sound plays.
	/// </summary>
	public void dropMoon(int drop, Vector3 posi){

		//お金ドロップを作成
		GameObject objMoney = Instantiate (preMoon, posi, Quaternion.identity);

		Sequence seq = DOTween.Sequence();
		seq.Append (objMoney.transform.DOJump (new Vector3(0, 0, 0), 5, 1, 0.5f).SetRelative());
		seq.Append(objMoney.transform.DOMove (sun.transform.position, 0.5F).SetEase(Ease.Linear));
		seq.AppendInterval (1F);
		seq.Join(objMoney.transform.DOScale (Vector3.zero, 0.5F).SetEase(Ease.Linear));
		seq.AppendCallback (() => {
			GameManager.addContinueCnt (drop);
			//ライフゲージも更新
			statusPanel.updateTextLifeAnime (true);
			soundController.seItem.Play ();
			Destroy (objMoney);
		});
	}

	/// <summary>
	/// Maps the enemy id to a prefab under Resources/Prefab/Enemy/, spawns it as a child of the
	/// enemy layer, links it back to this controller and applies the hard-mode and debug HP
	/// scaling.
	/// </summary>
	public Enemy createEnemy(EventEnemy.EnemyId id, Vector3 posi) {
			
		GameObject objEnemy = null;
		string createPath = string.Empty;
		GameObject goResource = null;

		if (id == EventEnemy.EnemyId.Akuma) {
			createPath = "EnemyAkuma";
		} else if (id == EventEnemy.EnemyId.Bat) {
			createPath = "EnemyBat";
		} else if (id == EventEnemy.EnemyId.Batfat) {
			createPath = "EnemyBatfat";
		} else if (id == EventEnemy.EnemyId.Butler) {
			createPath = "EnemyButler";
		} else if (id == EventEnemy.EnemyId.Mouse) {
			createPath = "EnemyMouse";
		} else if (id == EventEnemy.EnemyId.Snake) {
			createPath = "EnemySnake";
		} else if (id == EventEnemy.EnemyId.Father) {
			createPath = "EnemyFather";
		} else if (id == EventEnemy.EnemyId.WalfBoss) {
			createPath = "EnemyWalfBoss";
		} else if (id == EventEnemy.EnemyId.Dog) {
			createPath = "EnemyDog";
		} else if (id == EventEnemy.EnemyId.Knight) {
			createPath = "EnemyKnight";
		} else if (id == EventEnemy.EnemyId.Gear) {
			createPath = "EnemyGear";
		} else if (id == EventEnemy.EnemyId.Automata) {
			createPath = "EnemyAutomata";
		} else if (id == EventEnemy.EnemyId.Majo) {
			createPath = "EnemyMajo";
		} else if (id == EventEnemy.EnemyId.Hasami) {
			createPath = "EnemyHasami";
		} else if (id == EventEnemy.EnemyId.Zombie) {
			createPath = "EnemyZombie";
		} else if (id == EventEnemy.EnemyId.Soul) {
			createPath = "EnemySoul";
		} else if (id == EventEnemy.EnemyId.SoulRed) {
			createPath = "EnemySoulRed";
		} else if (id == EventEnemy.EnemyId.Moon) {
			createPath = "EnemyMoon";
		} else if (id == EventEnemy.EnemyId.Star) {
			createPath = "EnemyStar";
		} else if (id == EventEnemy.EnemyId.Meteo) {
			createPath = "EnemyMeteo";
		} else {
			// Any id not listed above spawns the bat prefab.
			createPath = "EnemyBat";
		}

		goResource = (GameObject)Resources.Load ("Prefab/Enemy/" + createPath);
		objEnemy = Instantiate (goResource, posi, Quaternion.identity);
		// Update's Trigger check counts children of this layer, so every spawned enemy delays
		// triggers that name an enemy to delete.
		objEnemy.transform.parent = this.gameObjectEnemyLayer.transform;
		Enemy enemy = objEnemy.GetComponent<Enemy>();

		//共通プロパティ
		enemy.mainController = this;

		//Hard設定の場合は倍率補正
		if (GameManager.modeHard){
			//最大HPを1.3倍してMaxで再表示
			int hp = (int)((float)enemy.maxHp * 1.3F);
			// Hard mode scales max HP and breakDamage by 1.3, truncated toward zero, e.g. 100
			// becomes 130 and 15 becomes 19 (19.5 truncated). fullCare then refills to the new
			// max.
			enemy.maxHp = hp;
			enemy.fullCare ();
			//爆発ダメージを増やす
			int breakDamage = (int)((float)enemy.breakDamage * 1.3f);
			enemy.breakDamage = breakDamage;
		}

		//テスト用
		if (DebugDefine.DEBUG_ENEMY_WEAK){
			// The debug cut runs after the hard scaling, e.g. 100 becomes 130 in hard mode, then
			// 13.
			int hp =  (int)((float)enemy.maxHp / 10);
			enemy.maxHp = hp;
			enemy.fullCare ();
		}

		return enemy;
	}

	public void pauseIn(){
		// Time scale 0 stops the deltaTime-driven event timer and sun rotation, and DOTween tweens
		// on the default scaled time.
		Time.timeScale = 0;
	}

	public void pauseOut(){
		panelPause.SetActive(false);
		// Resumes at 1 whatever speed was active before pausing.
		Time.timeScale = 1;
	}

	/// <summary>
	/// Pauses first, then shows and reloads the light panel; closeStatus reverses both.
	/// </summary>
	public void showStatusScene(){
		pauseIn ();
		lightPanel.gameObject.SetActive (true);
		lightPanel.reload ();
	}

	public void goReview(){
		gameFinish();
		FadeManager.Instance.LoadScene ("ReviewScene", 1f);
	}

	private void goBonas(){
		gameFinish();
		FadeManager.Instance.LoadScene ("BonasScene", 1f);
	}

	public void goChapter(){
		gameFinish();
		FadeManager.Instance.LoadScene ("ChapterScene", 1f);
	}

	public void goShop(){
		gameFinish();
		FadeManager.Instance.LoadScene ("ShopScene", 1f);
	}

	public void goEnding(){
		gameFinish();
		FadeManager.Instance.LoadScene ("EpilogueScene", 3F);
	}

	public void goContinue(){
		gameFinish();
		FadeManager.Instance.LoadScene ("ContinueScene", 1f);
	}

	public void goGameover(){
		gameFinish();
		FadeManager.Instance.LoadScene ("GameoverScene", 1f);
	}

	/// <summary>
	/// change asks the sun to apply changeLace after the panel closes.
	/// </summary>
	public void closeStatus(bool change){
		lightPanel.gameObject.SetActive (false);
		pauseOut ();
		if (change){
			sun.changeLace ();
		}
	}

	/// <summary>
	/// Speeds up the whole game through Time.timeScale. A story shown afterwards keeps Next hidden,
	/// and the quick_off and battle_start triggers or a game over set normal speed again.
	/// </summary>
	public void quickEvent() {

		btnQuick.gameObject.SetActive(false);
		Time.timeScale = GameDefine.EVENT_SPEED_QUICK;

		//nextボタンに使われてたら消す
		btnNext.gameObject.SetActive(false);
	}

	Sequence seqText;
	/// <summary>
	/// Locks on this instance, so overlapping calls run one at a time.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void nextStep() {
		// Only the first press while Next is enabled acts; it disables the button at once.
		if (!btnNext.interactable) {
			return;
		}

		btnNext.interactable = false;
		// Kill(false) stops the story sequence where it stands without jumping to its end, so its
		// closing callback does not run here.
		seqText.Kill (false);
		ctEvent.cnt = 9999F;
		seqText.Append (textStory.DOFade(0.0f, 0.3F));
	}

	/// <summary>
	/// Resumes a saved run: events before the stored save point are stepped over without running,
	/// and play restarts after the sun's opening animation.
	/// </summary>
	private void skipEvent(){

		//一旦停止
		gameState = GameState.GamePrepare;

		while(true){
			currentEventInfo = currentChapterInfo.eventInfoList [eventIndex];
			// The loop ends only at an event whose saveId equals the stored one; that event is not
			// advanced past and is processed by Update once play resumes.
			if (GameManager.currentSaveId == currentEventInfo.saveId){
				//オープニングを実行

				//出現のAnime
				Sequence seq = DOTween.Sequence();
				sun.sunOpeningAppear(seq);
				seq.AppendCallback (() => {

					//通常動作に戻す
					gameState = GameState.GamePlay;

					battleStart ();

					//プログレスオーバーに飛んだ場合はpauseを表示
					if (currentEventInfo.saveId != "boss") {

						// For a resume at the "boss" save point the pause button stays hidden.
						Sequence seq2 = DOTween.Sequence();
						seq2.AppendCallback (() => {
							btnPause.gameObject.SetActive (true);
						});
						seq2.Append (btnPause.transform.DOScale (Vector3.one, 0.1F));
					}
				});
				return;
			} else {
				// Each skipped event also sets ctEvent.max to its wait, so the timer carries the
				// last skipped event's wait into play.
				nextEvent ();
			}
		}
	}

	/// <summary>
	/// Sets the battle flag, restarts the girl's walk and shrinks the Next button away over 0.5 s
	/// before hiding it.
	/// </summary>
	private void battleStart(){
		//戦闘中ビットを立てる
		GameManager.battleFlg = true;

		girl.restartWalk ();
		btnNext.interactable = false;
		Sequence seq = DOTween.Sequence();
		seq.Append (btnNext.transform.DOScale (Vector3.zero, 0.5F));
		seq.AppendCallback (() => {
			btnNext.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// Clears the battle flag, stops the girl and calls invisibleStatus on her; the Next button may
	/// then show again for stories.
	/// </summary>
	private void battleStop(){
		//戦闘中ビットを消す
		GameManager.battleFlg = false;

		girl.pauseWalk ();
		girl.invisibleStatus ();
	}

	/// <summary>
	/// Toggles the effect on and off five times in 0.1 s steps, then makes sure it is off 0.5 s
	/// later.
	/// </summary>
	public void effectThunder(){

		Sequence seq = DOTween.Sequence();
		for (int i = 0; i < 5; i++) {
			seq.AppendCallback (() => {
				goEffectThunder.SetActive (true);
			});
			seq.AppendInterval (0.1F);
			seq.AppendCallback (() => {
				goEffectThunder.SetActive (false);
			});
		}
		seq.AppendInterval (0.5f);
		seq.AppendCallback (() => {
			goEffectThunder.SetActive (false);
		});
	}

	/// <summary>
	/// Plays the named trigger. Sun and boss steps go on the shared seq, so the script waits for
	/// them; the button triggers use their own sequences and do not extend the wait. An unknown id
	/// only releases the wait.
	/// </summary>
	private void fireTrigger(string triggerId){

		// Released by the callback appended to seq at the end, after all steps added to it here.
		triggerFinished = false;

		Sequence seq = DOTween.Sequence();
		if (triggerId == "op_sun_appear") {
			sun.sunOpeningAppear(seq);
		} else if (triggerId == "sun_appear") {
			sun.sunAppear(seq);
		} else if (triggerId == "sun_lightoff") {
			sun.sunLightOff(seq);
			// Turning the sun's light off also stops the battle.
			battleStop ();
		} else if (triggerId == "sun_lighton") {
			sun.sunLightOn(seq);
		} else if (triggerId == "sun_lighton_norotate") {
			sun.sunLightOnAndNoRotate(seq);
		} else if (triggerId == "battle_stop") {
			battleStop ();
		} else if (triggerId == "battle_start") {
			battleStart ();
			// Starting a battle also ends quick mode.
			Time.timeScale = GameDefine.EVENT_SPEED_NORMAL;
		} else if (triggerId == "change_light_on") {
			Sequence seq2 = DOTween.Sequence();
			seq2.AppendCallback (() => {
				btnPause.gameObject.SetActive (true);
			});
			seq2.Append (btnPause.transform.DOScale (Vector3.one, 0.5F));
		} else if (triggerId == "change_light_strong") {
			Sequence seq3 = DOTween.Sequence();
			seq3.Append (btnPause.transform.DOScale (new Vector3(1.2F,1.2F,1f), 0.5F));
			seq3.Append (btnPause.transform.DOScale (new Vector3(1F,1F,1f), 0.5F));
			// The pulse to 1.2 and back lasts 1 s and runs five times, 5 s in total.
			seq3.SetLoops (5);
		} else if (triggerId == "change_light_off") {
			Sequence seq4 = DOTween.Sequence();
			seq4.Append (btnPause.transform.DOScale (Vector3.zero, 0.5F));
			seq4.AppendCallback (() => {
				btnPause.gameObject.SetActive (false);
			});
		} else if (triggerId == "quick_off") {
			Time.timeScale = GameDefine.EVENT_SPEED_NORMAL;
			Sequence seq5 = DOTween.Sequence();
			seq5.Append (btnQuick.transform.DOScale (Vector3.zero, 0.5F));
			seq5.AppendCallback (() => {
				btnQuick.gameObject.SetActive (false);
			});
		} else if (triggerId == "quick_on") {
			//コンテながしでは出さない
			bool isContinue = GameManager.continueFlg;

			//ストーリー全部試すために、一旦表示
			isContinue = true;

			if (isContinue){
				Sequence seq6 = DOTween.Sequence();
				seq6.AppendCallback (() => {
					btnQuick.gameObject.SetActive (true);
				});
				seq6.Append (btnQuick.transform.DOScale (Vector3.one, 0.5F));
			}
		} else if (triggerId == "sun_no") {
			// A relative jump with zero offset: three small hops in place, then a 1 s hold.
			seq.Append (sun.transform.DOJump (new Vector3(0, 0, 0), 0.5f, 3, 1).SetRelative());
			seq.AppendInterval (1f);
		} else if (triggerId == "sun_kubifuri") {
			// Tilts to 45 degrees, swings three times between -45 and 45, then returns to 0; with
			// the 1 s hold this takes 8 s.
			seq.Append (sun.transform.DORotate (new Vector3(0,0,45), 0.5F));
			for (int i = 0; i < 3; i++) {
				seq.Append (sun.transform.DORotate (new Vector3(0,0,-45), 1f));
				seq.Append (sun.transform.DORotate (new Vector3(0,0,45), 1f));
			}
			seq.Append (sun.transform.DORotate (new Vector3(0,0,0), 0.5F));

			seq.AppendInterval (1f);
		} else if (triggerId == "akuma_appear") {
			// Comes in beside the girl, at her height.
			seq.Append (enemyCurrentBoss.transform.DOMove (new Vector3 (5, GameDefine.GIRL_POSITION.y, 0), 1F));
		} else if (triggerId == "akuma_jump") {
			// The stage BGM stops here, and the callback below stops it again before the boss BGM
			// starts.
			soundController.bgmStage01.Stop();
			seq.Append (enemyCurrentBoss.transform.DOJump (new Vector3 (0,0,0), 1F, 5, 1F).SetRelative ());
			seq.Append (enemyCurrentBoss.transform.DOMove (new Vector3 (0,8,0), 0.5F).SetRelative ());
			seq.AppendCallback (() => {
				//bgmを切り替える
				soundController.bgmStage01.Stop();
				soundController.bgmBoss01.Play();
			});
			seq.AppendCallback (() => {
				//アクマの動きを決める
				enemyCurrentBoss.move();
			});
		} else if (triggerId == "butler_appear") { 
			seq.Append (enemyCurrentBoss.transform.DOMove (new Vector3(-8, 0, 0), 1F));
		} else if (triggerId == "butler_start") { 
			seq.Append (enemyCurrentBoss.transform.DOMove (new Vector3(-8, -10, 0), 1F));
			seq.AppendCallback (() => {
				//執事の動きを決める
				enemyCurrentBoss.move();
			});
			seq.AppendCallback (() => {
				//bgmを切り替える
				soundController.bgmStage01.Stop();
				soundController.bgmBoss01.Play();
			});
		} else if (triggerId == "father_appear") { 
			// The boss starts at zero scale, moves to the centre, grows to full size, then moves
			// aside.
			enemyCurrentBoss.transform.localScale = Vector3.zero;
			seq.Append (enemyCurrentBoss.transform.DOMove (new Vector3(0, 0, 0), 0.5F));
			seq.Append(enemyCurrentBoss.transform.DOScale (new Vector3 (1, 1F, 0), 0.5F));
			seq.AppendInterval (1F);
			seq.Append (enemyCurrentBoss.transform.DOMove (new Vector3(7, 0, 0), 1F));
		} else if (triggerId == "father_start") { 
			seq.Append (enemyCurrentBoss.transform.DOMove (new Vector3(0, 10, 0), 0.5F).SetRelative());
			seq.AppendCallback (() => {
				//父の動きを決める
				enemyCurrentBoss.move();
			});
			seq.AppendCallback (() => {
				//bgmを切り替える
				soundController.bgmStage01.Stop();
				soundController.bgmBoss01.Play();
			});
		} else if (triggerId == "walfboss_appear") { 
			seq.Append (enemyCurrentBoss.transform.DOMove (new Vector3(-7, -3.5F, 0), 1F));
			// 1800 degrees relative is five full turns during the 1 s move.
			seq.Join (enemyCurrentBoss.transform.DORotate (new Vector3 (0,0,1800), 1F).SetRelative());
			seq.Append (enemyCurrentBoss.transform.DOMove (new Vector3(-7, -2.5F, 0), 0.5F));
		} else if (triggerId == "walfboss_start") { 
			seq.Append (enemyCurrentBoss.transform.DOJump (new Vector3 (0,0,0), 1F, 5, 1F).SetRelative ());
			seq.Append (enemyCurrentBoss.transform.DOJump (new Vector3 (-5,0,0), 1F, 5, 1F).SetRelative ());
			seq.AppendCallback (() => {
				//ボスの動きを決める
				enemyCurrentBoss.move();
			});
			seq.AppendCallback (() => {
				//bgmを切り替える
				soundController.bgmStage01.Stop();
				soundController.bgmBoss01.Play();
			});
		} else if (triggerId == "automata_appear") { 
			for (int i = 0; i < 3; i++) {

				// Three hops of 2 units to the right, each followed by a small camera shake and a
				// 1 s pause.
				seq.Append (enemyCurrentBoss.transform.DOJump (new Vector3(2,0,0), 1F, 1, 0.5F).SetRelative());
				seq.AppendCallback (() => {
					moveCameraForShakeSmall ();
				});
				seq.AppendInterval (1.0F);
			}
		} else if (triggerId == "automata_start") { 
			for (int i = 0; i < 3; i++) {

				seq.Append (enemyCurrentBoss.transform.DOJump (new Vector3(0,0,0), 1F, 1, 0.5F).SetRelative());
				seq.AppendCallback (() => {
					moveCameraForShakeSmall ();
				});
				seq.AppendInterval (0.5F);
			}
			seq.Append (enemyCurrentBoss.transform.DOJump (new Vector3(-10,0,0), 1F, 1, 0.5F).SetRelative());
			seq.AppendCallback (() => {
				soundController.bgmStage01.Stop();
				soundController.bgmBoss01.Play();
			});
			seq.AppendInterval (1.0F);
			seq.AppendCallback (() => {
				enemyCurrentBoss.move();
			});
		} else if (triggerId == "majo_appear") { 
			enemyCurrentBoss.transform.localScale = new Vector3 (0, 1, 0);
			seq.Append (enemyCurrentBoss.transform.DOMove (new Vector3(0, 0, 0), 0.5F));
			seq.Append(enemyCurrentBoss.transform.DOScale (new Vector3 (1, 1F, 0), 1F));
		} else if (triggerId == "majo_start") { 
			seq.AppendCallback (() => {
				//魔女の動きを決める
				enemyCurrentBoss.move();
			});
			seq.AppendCallback (() => {
				//bgmを切り替える
				soundController.bgmStage01.Stop();
				soundController.bgmBoss01.Play();
			});
		} else if (triggerId == "moon_appear") { 
			seq.Append (enemyCurrentBoss.transform.DOMove (new Vector3(0, 0, 0), 3F));
		} else if (triggerId == "moon_laugh") { 
			seq.Append (enemyCurrentBoss.transform.DOJump (new Vector3 (0,0,0), 1F, 5, 1F).SetRelative ());
		} else if (triggerId == "moon_eye_open") { 
			seq.Append (enemyCurrentBoss.transform.DOJump (new Vector3 (0,0,0), 1F, 5, 1F).SetRelative ());
			// The moon triggers cast the boss to EnemyMoon, so they need the registered boss to be
			// that type.
			EnemyMoon moon = (EnemyMoon)enemyCurrentBoss;
			moon.changeSpEyeOpen (seq);

		} else if (triggerId == "moon_eye_open_boy") { 
			seq.Append (enemyCurrentBoss.transform.DOJump (new Vector3 (0,0,0), 1F, 5, 1F).SetRelative ());
			EnemyMoon moon = (EnemyMoon)enemyCurrentBoss;
			moon.changeSpEyeOpenBoy (seq);
		} else if (triggerId == "moon_start") { 
			EnemyMoon moon = (EnemyMoon)enemyCurrentBoss;
			moon.changeSpEyeClose (seq);
			// Three turns (1080 degrees) while growing to scale 5, after which the boss starts
			// moving and the boss BGM plays.
			seq.Append (enemyCurrentBoss.transform.DORotate (new Vector3(0,0,1080), 1f).SetRelative());
			seq.Join (enemyCurrentBoss.transform.DOScale (new Vector3 (5, 5F, 5F), 1F));
			seq.AppendCallback (() => {
				//ボスの動きを決める
				enemyCurrentBoss.move();
			});
			seq.AppendCallback (() => {
				//bgmを切り替える
				soundController.bgmStage01.Stop();
				soundController.bgmBoss01.Play();
			});
		} else if (triggerId == "moon_stop") { 
			seq.AppendCallback (() => {
				//bgmを切り替える
				soundController.bgmBoss01.Stop();
			});
			// The boss BGM stops first; the second boss track starts after 3 s of silence.
			seq.AppendInterval (3);
			seq.AppendCallback (() => {
				//bgmを切り替える
				soundController.bgmStage01.Stop();
				soundController.bgmBoss02.Play();
			});
		} else if (triggerId == "moon_destroy") { 
			seq.Append (enemyCurrentBoss.transform.DOMove (new Vector3(0, 0, 0), 3F));
			seq.Append (enemyCurrentBoss.transform.DOJump (new Vector3 (0,0,0), 1F, 5, 1F).SetRelative ());

		} else if (triggerId == "help_open") {

			//ヘルプパネルを表示
			helpImg.gameObject.SetActive (true);
			//イメージをフェイドインさせる
			seq.Append (helpImg.DOFade (1.0f, 1.0F));

		} else if (triggerId == "help_close") {

			// The help image stays 1 s before its 1 s fade-out and is then hidden.
			seq.AppendInterval (1f);
			//イメージをフェイドアウトOFFさせる
			seq.Append (helpImg.DOFade (0.0f, 1.0F));
			seq.AppendCallback (() => {
				helpImg.gameObject.SetActive(false);
			});

		} else if (triggerId == "help_girl_open") {

			//ヘルプパネルを表示
			helpGirlImg.gameObject.SetActive (true);
			//イメージをフェイドインさせる
			seq.Append (helpGirlImg.DOFade (1.0f, 1.0F));

		} else if (triggerId == "help_girl_close") {

			seq.AppendInterval (1f);
			//イメージをフェイドアウトOFFさせる
			seq.Append (helpGirlImg.DOFade (0.0f, 1.0F));
			seq.AppendCallback (() => {
				helpGirlImg.gameObject.SetActive(false);
			});

		} else if (triggerId == "go_ending") { 
			//クリーンオープンに飛ばす
			gameClear ();
		} else {
			//do nothing
		}

		// Appended last, so an empty seq releases the wait right away and a filled one only after
		// its final step.
		seq.AppendCallback (() => {
			triggerFinished = true;
		});
	}
}
