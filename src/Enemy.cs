/*
 * Runs one enemy's damage, knockback, death and girl-binding. Hits arrive through addDamage as a
 * pending amount, and Update applies it once the short ctDamage window has elapsed. At zero HP the
 * enemy runs a death tween and then drops a moon or money. Otherwise, when the damage summed in
 * continueDamage reaches breakDamage, actionCancel kills the movement, plays a knockback tween and
 * then calls move() again. enemyState decides whether binding and damage are accepted. Subclasses
 * build movement in move() on seqMove and may override the Custome and Core hooks that fill
 * DOTween sequences.
 */
using UnityEngine;
using DG.Tweening;

/**
 * Enemyクラス.
 */
public class Enemy : MonoBehaviour
{
	/** 最大HP */
	public int maxHp;
	/** 獲得マネー */
	public int dropMoney;
	/** ムーンドロップ確率 */
	public int dropMoonPer;
	/** 貫通ダメージ 0以下貫通しない */
	public int breakDamage = -1;
	/** 継続ダメージ */
	private int continueDamage;
	/** 危険度 */
	public float dangerMax = 5f;
	/** HPスライダー */
	public UnityEngine.UI.Slider hpSlider;
	/** HPを表示するか */
	public bool showHp = true;
	/** テキスト */
	public UnityEngine.UI.Text txDisplayDamage;
	/** 被ダメパーティクル */
	public UnityEngine.ParticleSystem damageParticle;
	/** 表示HP */
	protected int displayDamage;
	/** 移動用Tween */
	protected Sequence seqMove;
	/** 通常状態 */
	protected Sprite spNormal;
	/** 影状態 */
	protected Sprite spShadow;
	/** 表示オブジェクト */
	protected GameObject sprites;
	/** Mainコントローラ */
	public MainController mainController;
	/** 継続ダメージ表示カウンタ */
	private CountTimer ctDisplayDamage = new CountTimer(0.5f);
	/** ダメージペンディングカウンタ */
	private CountTimer ctDamage = new CountTimer(0.1f);
	/** 当たり判定を行うか */
	public bool touchGirlDown = true;
	/** 少女への当たりダメージ */
	public int touchGirlDamage;
	/** HP [state] */
	protected int hp;
	/** ペンディングダメージ [state] */
	private int damage;
	/** 向き [state] */
	protected int dire = 1;
	/** ガード中か [state] */
	protected bool guardFlag;
	/** モンスターステータス */
	private enum EnemyState { Normal, GirlBind, Cancel, Dead };
	/** モンスターステータス [state] */
	private EnemyState enemyState;
	/** 癒し時用 [state] */
	protected bool cure;

	/**
	 * Awake.
	 */
	void Awake()
	{

		// Requires a child named "Sprites"; Transform.Find returns null without it, so reading
		// gameObject would throw here.
		this.sprites = this.transform.Find("Sprites").gameObject;
		this.awakeExe();
	}

	/**
	 * 子のAwake.
	 */
	protected virtual void awakeExe()
	{
	}

	/**
	 * 初期化.
	 */
	void Start()
	{
		this.fullCare();
		// The slider stays hidden until damageAction shows it.
		this.hpSlider.gameObject.SetActive(false);
		this.enemyState = EnemyState.Normal;
		// The particle object is activated but stopped, so damageAction only has to call Play.
		this.damageParticle.gameObject.SetActive(true);
		this.damageParticle.Stop();
	}

	/**
	 * 体力を全開にする.
	 */
	public void fullCare(){
		this.hp = this.maxHp;
		this.hpSlider.maxValue = this.maxHp;
		this.hpSlider.value = this.maxHp;
	}

	/**
	 * 更新.
	 */
	void Update()
	{
		this.ctDamage.update(Time.deltaTime);
		// Pending damage is applied at most once per ctDamage window, and only when it is
		// positive.
		if (this.ctDamage.isTimeout() && this.damage > 0){
			this.ctDamage.reset();
			this.hp -= this.damage;
			this.hp = Utils.clamp(this.hp, 0, this.maxHp);
			this.updateStatus();
			// Adds the raw pending amount, before any clamping, toward the knockback threshold.
			this.addContinueDamage(this.damage);
			this.damage = 0;
			if (this.isDead()){
				this.ctDamage.max = 99999f;

				this.mainController.soundController.seDelete.Play();
				this.actionDead();
				this.mainController.moveCameraForDelete();
				// Range with int arguments excludes the maximum, so per is 1..99. With dropMoonPer
				// 10, a moon drops for per 1..9, which is 9 of 99 outcomes; 0 never drops one.
				int per = UnityEngine.Random.Range(1, 100);
				if (this.dropMoonPer > per){
					this.mainController.dropMoon(1, this.transform.position);
				}else{
					this.mainController.dropMoney(this.dropMoney, this.transform.position);
				}
			}else if(this.isBreak()){
				this.actionCancel();
				this.mainController.soundController.seDelete.Play();
			}
		}
	}

	/**
	 * 癒しモードか.
	 */
	public bool isCureMode(){
		return this.cure;
	}

	/**
	 * 窓外か.
	 */
	public bool isWindowOut(){
		// The enemy counts as on screen only for x in [-10,10) and y in [-5,5).
		return this.transform.position.x < -10f ||
				10f <= this.transform.position.x ||
				this.transform.position.y < -5f ||
				5f <= this.transform.position.y;
	}

	/**
	 * HPを設定.
	 */
	public void setHp(int _hp){
		// Unlike fullCare, this also replaces maxHp before refilling.
		this.maxHp = _hp;
		this.hp = this.maxHp;
		this.hpSlider.maxValue = this.maxHp;
		this.hpSlider.value = this.maxHp;
	}

	/**
	 * 死んでいるか.
	 */
	public bool isDead(){
		return this.hp <= 0;
	}
	
	/**
	 * バインド可能.
	 */
	public bool canBind(){
		return this.enemyState == EnemyState.Normal;
	}

	/**
	 * 移動用.
	 */
	public virtual void move(){
	}

	/**
	 * ダメージ表示.
	 */
	public void damageAction(){
		if (this.showHp){
			this.hpSlider.gameObject.SetActive(true);
		}
		if (this.damageParticle.isStopped){
			this.damageParticle.Play();
		}
	}

	/**
	 * ダメージ表示.
	 */
	public void damageEndAction(){
		this.hpSlider.gameObject.SetActive(false);
		this.damageParticle.Stop();
	}

	/**
	 * ダメージを与える.
	 */
	public void addDamage(int add){
		// Overwrites rather than adds. addDamage(3) then addDamage(5) within one window costs 5
		// HP.
		this.damage = add;
	}

	/**
	 * HPを取得.
	 */
	public int getHp(){
		return this.hp;
	}

	/**
	 * 表示の更新.
	 */
	public void updateStatus(){
		this.hpSlider.value = this.hp;
	}

	/**
	 * 継続ダメージ加算.
	 */
	private void addContinueDamage(int add){
		this.continueDamage += add;
	}

	/**
	 * 貫通判定.
	 */
	public bool isBreak(){
		// A breakDamage of zero or less disables knockback.
		if (this.breakDamage <= 0){
			return false;
		}else{
			// With breakDamage 10, applied hits of 4, 4 and 3 reach 11, so the third one triggers
			// knockback.
			return this.continueDamage >= this.breakDamage;
		}
	}

	/**
	 * ダメージを適用するか
	 */
	public bool isApplyDamage(){
		// Cancel and Dead both reject damage, so knocked-back or dying enemies cannot be hit.
		if (this.enemyState != EnemyState.Normal && this.enemyState != EnemyState.GirlBind ){
			return false;
		}
		if (this.guardFlag) {
			return false;
		}
		if (this.isWindowOut()){
			return false;
		}
		return true;
	}

	/**
	 * 継続ダメージを初期化
	 */
	public void clearContinueDamage(){
		this.continueDamage = 0;
	}

	/**
	 * 向き反転.
	 */
	protected void seqFlip(Sequence seq){
		// Makes the enemy face the screen centre. At x>=0 dire becomes -1, and at x<0 it becomes
		// 1. Only the Sprites child is mirrored, so root movement is unaffected.
		bool flipFlag = false;
		if (this.gameObject.transform.position.x >= 0){ // 右
			if (this.sprites.transform.localScale.x >= 0){
				this.dire = -1;
				flipFlag = true;
			}
		}else if (this.gameObject.transform.position.x < 0){ // 左
			if (this.sprites.transform.localScale.x < 0){
				this.dire = 1;
				flipFlag = true;
			}
		}
		if (flipFlag){
			Vector3 s = this.sprites.transform.localScale;
			this.sprites.transform.localScale = new Vector3(s.x * -1f, s.y, s.z);
		}
		seq.AppendCallback(()=>{});
	}

	/**
	 * HPを％比較.
	 */
	protected bool isHpPer(int per){
		// Uses integer division: with maxHp 101, isHpPer(2) compares against 50 and is true only
		// for hp above 50.
		return this.hp > this.maxHp / per;
	}

	/**
	 * ダメージを％比較.
	 */
	public bool isDamagePer(int per){
		// True when HP is below per percent of max; hp 40 of 100 gives 40, so isDamagePer(50) is
		// true.
		return per > ((float)this.hp / (float)this.maxHp) * 100;
	}

	/**
	 * 死んだ時の挙動.
	 */
	public void actionDead(){
		// Unbinding must happen while the state is still GirlBind, before it is overwritten.
		if (this.enemyState == EnemyState.GirlBind){
			this.unBindGirl();
		}
		this.enemyState = EnemyState.Dead;
		this.mainController.girl.damage = false;
		Sequence s = DOTween.Sequence();
		this.actionDeadCustome(s);
		// The object is destroyed only after the subclass's death tween has finished.
		s.AppendCallback(()=>{ Destroy(this.gameObject); });
	}

	/**
	 * 死んだ時の挙動(サブ) 派生用.
	 */
	protected virtual void actionDeadCustome(Sequence seq){
		// A relative jump to a zero offset hops in place: 10 hops of height 2 over 1 second.
		seq.Append(this.gameObject.transform.DOJump(new Vector3(0f, 0f, 0f), 2f, 10, 1f).SetRelative());
	}

	/**
	 * 中断させた時の挙動.
	 */
	public void actionCancel(){
		// Stops the running movement so it does not compete with the knockback tween.
		if (!this.seqMove.IsComplete()){
			this.seqMove.Kill();
		}
		if (this.enemyState == EnemyState.GirlBind){
			this.unBindGirl();
		}
		this.enemyState = EnemyState.Cancel;
		this.mainController.girl.damage = false;
		// Resetting makes the next knockback require another full breakDamage worth of hits.
		this.continueDamage = 0;
		Sequence s = DOTween.Sequence();
		this.actionCancelCustome(s);
		// After the knockback tween ends, the enemy is hittable again and move() builds a fresh
		// seqMove.
		s.AppendCallback(()=>{ this.enemyState = EnemyState.Normal; this.move(); });
		this.damageParticle.Stop();
	}

	/**
	 * 中断させた時の挙動(サブ) 派生用.
	 */
	protected virtual void actionCancelCustome(Sequence seq){
		seq.Append(this.gameObject.transform.DOJump(new Vector3(0f, 0f, 0f), 2f, 5, 0.5f).SetRelative());
		int add = -5;
		// Pushes outward, away from the centre: +5 on the right half, -5 otherwise.
		if (this.transform.position.x > 0){
			add = 5;
		}
		seq.Append(this.gameObject.transform.DOMove(new Vector3(add, 0f, 0f), 0.5f).SetRelative());
	}

	/**
	 * 少女をバインドする挙動.
	 */
	public void actionGirlBind(){
		if (!this.seqMove.IsComplete()){
			this.seqMove.Kill();
		}
		this.enemyState = EnemyState.GirlBind;
		this.seqMove = DOTween.Sequence();
		this.actionGirlBindCore(this.seqMove);
		// Parenting the girl makes her ride along with the enemy's movement.
		this.mainController.girl.transform.parent = this.transform;
	}

	/**
	 * 少女をバインドする挙動(サブ) 派生用.
	 */
	public virtual void actionGirlBindCore(Sequence seq){
		Vector3 v = this.applyDireX(new Vector3(-10, 5, 0));
		// Appends to seqMove, which actionGirlBind has just created and passed in as seq. It is a
		// relative move 10 units backward and 5 up over 10 seconds; with dire -1 that is (+10,5).
		this.seqMove.Append(this.gameObject.transform.DOMove(v, 10f).SetRelative());
	}

	/**
	 * 少女を開放する.
	 */
	public void unBindGirl() {
		// Returns the girl to the controller's hierarchy so she stops following this enemy.
		this.mainController.girl.transform.parent = this.mainController.transform;
		this.mainController.girl.damage = false;
		this.mainController.girl.deleteBindEnemyIf(this);
		this.mainController.girl.setGirlStateBindCancel();
	}

	/**
	 * X向きの反転を適用.
	 */
	protected Vector3 applyDireX(Vector3 vec3){
		return new Vector3(vec3.x * this.dire, vec3.y, vec3.z);
	}

	/**
	 * Z向きの反転を適用.
	 */
	protected Vector3 applyDireZ(Vector3 vec3){
		// Keeps only z, sign-flipped by dire; the callers use it as a rotation axis amount.
		return new Vector3(0, 0, vec3.z * this.dire);
	}

	/**
	 * 移動シーケンスを取得.
	 */
	public Sequence getSeqMove(){
		return this.seqMove;
	}

	/**
	 * 姿勢を初期化.
	 */
	protected void initTransform(){
		// Root rotation and scale are reset, but the sprite's mirrored scale, which holds the
		// facing, is kept.
		this.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
		this.sprites.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
		this.transform.localScale = new Vector3(1f, 1f, 1f);
	}
}
