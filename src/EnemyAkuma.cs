/*
 * A two-mode enemy: each move() call starts from a screen edge at the girl's height and builds
 * seqMove. Below half HP it does a spinning loop around the screen, and otherwise it does a thrust
 * toward the girl that speeds up as HP falls. In hard mode the loop spawns bats. Binding drags the
 * girl away over 5 seconds instead of the base 10.
 */
using UnityEngine;
using DG.Tweening;

/**
 * Enemyクラス.
 */
public class EnemyAkuma : Enemy
{
	/** 連続攻撃抑止 */
	private int rightCnt;
	/** 連続攻撃抑止 */
	private int leftCnt;

	/**
	 * 移動用.
	 */
	public override void move()
	{
		this.initTransform();
		this.seqMove = DOTween.Sequence();
		if (this.isDamagePer(50)){
			this.actionRolling();
		}else{
			this.actionAttack();
		}
	}

	/**
	 * 回転移動.
	 */
	public void actionRolling(){
		// seqFlip then sets dire from this side, so every applyDireX target is mirrored: starting
		// at x=10, (-8,...) becomes (8,...).
		if (UnityEngine.Random.Range(0, 2) == 0){
			this.transform.position = new Vector3(-10, GameDefine.GIRL_POSITION.y, 0);
		}else{
			this.transform.position = new Vector3(10, GameDefine.GIRL_POSITION.y, 0);
		}
		this.seqFlip(this.seqMove);
		this.seqMove.Append(this.gameObject.transform.DOMove(this.applyDireX(new Vector3(-8, GameDefine.GIRL_POSITION.y, 0)), 0.5f).SetEase(Ease.Linear));
		this.seqMove.AppendInterval(0.5f);
		this.seqMove.Append(this.gameObject.transform.DOMove(this.applyDireX(new Vector3(-8, 2, 0)), 0.5f).SetEase(Ease.Linear));
		// Spins the sprite three full turns; dire picks the spin direction.
		this.seqMove.Join(this.sprites.transform.DORotate(this.applyDireZ(new Vector3(0, 0, 360*3)), 0.5f, RotateMode.Fast).SetRelative().SetEase(Ease.Linear));
		if (GameManager.modeHard){
			this.seqMove.AppendCallback(()=>{
				// A bat is created at the loop's current corner and started at once.
				Enemy e = this.mainController.createEnemy(EventEnemy.EnemyId.Bat, this.applyDireX(new Vector3(-8f, 2f, 0)));
				e.move();
			});
		}
		this.seqMove.Append(this.gameObject.transform.DOMove(this.applyDireX(new Vector3(8, 2, 0)), 1f).SetEase(Ease.Linear));
		this.seqMove.Join(this.sprites.transform.DORotate(this.applyDireZ(new Vector3(0, 0, 360*3)), 1f, RotateMode.Fast).SetRelative().SetEase(Ease.Linear));
		if (GameManager.modeHard){
			this.seqMove.AppendCallback(()=>{
				Enemy e = this.mainController.createEnemy(EventEnemy.EnemyId.Bat, this.applyDireX(new Vector3(8f, 2f, 0)));
				e.move();
			});
		}
		this.seqMove.Append(this.gameObject.transform.DOMove(this.applyDireX(new Vector3(8, -3, 0)), 0.5f).SetEase(Ease.Linear));
		this.seqMove.Join(this.sprites.transform.DORotate(this.applyDireZ(new Vector3(0, 0, 360*3)), 0.5f, RotateMode.Fast).SetRelative().SetEase(Ease.Linear));
		this.seqMove.Append(this.gameObject.transform.DOMove(this.applyDireX(new Vector3(1, -3, 0)), 0.5f).SetEase(Ease.Linear));
		this.seqMove.Join(this.sprites.transform.DORotate(this.applyDireZ(new Vector3(0, 0, 360*3)), 0.5f, RotateMode.Fast).SetRelative().SetEase(Ease.Linear));
	}

	/**
	 * 突き攻撃.
	 */
	public void actionAttack(){
		// With maxHp 100 and hp 30, isHpPer(2) (30>50) is false and isHpPer(4) (30>25) is true, so
		// dur is 2.
		float dur = 3f;
		if (!this.isHpPer(2)){
			dur = 2f;
		}
		if (!this.isHpPer(4)){
			dur = 1f;
		}
		if (UnityEngine.Random.Range(0, 2) == 0){
			this.transform.position = new Vector3(-10f, GameDefine.GIRL_POSITION.y, 0);
			this.leftCnt++;
		}else{
			this.transform.position = new Vector3(10f, GameDefine.GIRL_POSITION.y, 0);
			this.rightCnt++;
		}
		// dire still holds the previous cycle's facing here, since seqFlip runs below. After two
		// starts on one side, both counters reset and x is multiplied by that old dire; with dire
		// -1, a start at -10 moves to 10.
		if (this.rightCnt >= 2 || this.leftCnt >= 2){
			this.rightCnt = 0;
			this.leftCnt = 0;
			this.transform.position = this.applyDireX(this.transform.position);
		}
		this.seqFlip(this.seqMove);
		// Steps 3 units toward the centre before pausing.
		this.seqMove.Append(this.gameObject.transform.DOMove(new Vector3(3*this.dire, 0f, 0f), 1f).SetRelative());
		this.seqMove.AppendInterval(0.5f);
		// Below half HP, two of three attacks use an arc of height 4. Both paths end 1 unit short
		// of the girl, on the side the enemy came from.
		if (!this.isHpPer(2) && UnityEngine.Random.Range(0, 3) != 0){
			this.seqMove.Append(this.gameObject.transform.DOJump(GameDefine.GIRL_POSITION + new Vector3(-1f*this.dire, 0f, 0f), 4, 1, dur));
		}else{
			this.seqMove.Append(this.gameObject.transform.DOMove(GameDefine.GIRL_POSITION + new Vector3(-1f*this.dire, 0f, 0f), dur));
		}
	}

	/**
	 * 少女をバインドする挙動(サブ) 派生用.
	 */
	public override void actionGirlBindCore(Sequence seq){
		Vector3 v = this.applyDireX(new Vector3(-10, 5, 0));
		// Same retreat as the base class, but in 5 seconds instead of 10.
		this.seqMove.Append(this.gameObject.transform.DOMove(v, 5f).SetRelative());
	}

}
