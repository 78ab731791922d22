/*
 * Picks one attack per call of move() using the isDamagePer thresholds, places the enemy at x=10
 * or x=-10 at baseY, and appends hops, camera shakes and waits to the shared seqMove sequence.
 * createEnemyGear delays spawning a Gear enemy until playback reaches that step. Only actionWave
 * ends with a callback that calls move() again. actionGirlBindCore and actionCancelCustome
 * override base hooks that supply the bind and exit motions.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 自動機械のクラス - EnemyAutomata
/// </summary>
public class EnemyAutomata : Enemy {

	/// <summary>
	/// Ground height used by every action to reset y; gears spawn one unit below it.
	/// </summary>
	float baseY = -3f;


	/**
	 * 移動処理
	 */
	public override void move ()
	{
		this.seqMove = DOTween.Sequence ();

		this.initTransform ();

		// 敵の行動選択.
		if (this.isDamagePer (30)) {
			int action = Random.Range (0,3);
			if (action == 0) {
				this.actionWave (this.seqMove);
			} else if (action == 1) {
				this.actionAttack (this.seqMove);
			} else {
				this.actionJump (this.seqMove);
			}
		} else if (this.isDamagePer (50)) {
			int action = Random.Range (0,2);
			if (action == 0) {
				this.actionWave (this.seqMove);
			} else {
				this.actionJump (this.seqMove);
			}
		} else if (this.isDamagePer (70)) {
			int action = Random.Range (0,2);
			if (action == 0) {
				this.actionAttack (this.seqMove);
			} else {
				this.actionJump (this.seqMove);
			}
		} else {
			this.actionAttack (this.seqMove);
		}
	}

	/**
	 * 回復モーション.
	 */
	private void actionCure()
	{
	}


	/**
	 * 波攻撃.
	 */
	private void actionWave(Sequence seq)
	{
		Vector3 transPos =	new Vector3 (10f, this.baseY, 0);
		if (Random.Range (0, 2) == 0) {
			transPos = new Vector3 (-10f, this.baseY, 0);
		}
		transform.position = transPos;
		this.seqFlip (seq);

		// Relative steps (SetRelative) offset from wherever the previous step ended; this 2-unit
		// advance goes through applyDireX first.
		seq.Append(transform.DOMove (this.applyDireX(new Vector3 (2f, 0f, 0)), 0.5f).SetRelative ());

		if (GameManager.modeHard) {
			this.createEnemyGear(seq);
		}

		// A relative zero target keeps the position, so the 20 jumps of power 0.5 over 1.6 seconds
		// make a tremble in place, followed by one taller hop of power 3.
		seq.Append(transform.DOJump(new Vector3 (0f, 0f, 0), 0.5f, 20, 1.6f, false).SetRelative ().SetEase(Ease.Linear));
		seq.Append(transform.DOJump(new Vector3 (0f, 0f, 0), 3f, 1, 0.5f, false).SetRelative ().SetEase(Ease.Linear));
		seq.Append(transform.DOMove (new Vector3 (0, 0, 1), 0.1f, false).SetRelative ().SetEase(Ease.Linear));

		// Runs only when playback reaches this point: shakes the camera and deals 10 damage to the
		// girl, or 15 on hard mode.
		seq.AppendCallback (() => {
			this.mainController.moveCameraForShake();
			int damage = 10;
			if (GameManager.modeHard) {
				damage = 15;
			}
			this.mainController.girl.forceDamageGirl(damage);
			this.mainController.soundController.seDelete.Play ();
		});

		seq.Append(transform.DOMove (this.applyDireX(new Vector3 (-2f, 0, 0)), 0.5f).SetRelative ());

		// Appended to the seqMove field, which is the sequence move() passes in; when it fires,
		// move() builds a new sequence and picks the next action.
		seqMove.AppendCallback (() => {
			this.move();
		});
	}
	/// <summary>
	/// Unlike the wave, these tweens have no SetRelative, so each target is an absolute world
	/// position; a gear spawns between the approach and the hops.
	/// </summary>
	private void actionAttackGear(Sequence seq)
	{
		Vector3 transPos =	new Vector3 (10f, this.baseY, 0);
		if (Random.Range (0, 2) == 0) {
			transPos =	new Vector3 (-10f, this.baseY, 0);
		}
		transform.position = transPos;
		this.seqFlip (seq);

		seq.Append(transform.DOMove (this.applyDireX(new Vector3 (-8f, this.baseY, 0)), 0.5f).SetEase(Ease.Linear));

		seq.AppendInterval (0.5f);
		this.createEnemyGear(seq);

		seq.AppendInterval (0.5f);
		seq.Append (transform.DOJump (this.applyDireX(new Vector3 (-4f, this.baseY, 0)), 1f, 1, 0.5f));
		seq.AppendCallback (() => {
			this.mainController.moveCameraForShakeSmall();
		});
		seq.AppendInterval (1f);

		seq.Append (transform.DOJump (this.applyDireX(new Vector3 (-2f, this.baseY, 0)), 1f, 1, 0.5f));
		seq.AppendCallback (() => {
			this.mainController.moveCameraForShakeSmall();
		});
		seq.AppendInterval (1f);

		seq.Append (transform.DOJump (this.applyDireX(new Vector3 (-0.1f, this.baseY, 0)), 1f, 1, 0.5f));
		seq.AppendCallback (() => {
			this.mainController.moveCameraForShakeSmall();
		});
		seq.AppendInterval (1f);
	}

	private void createEnemyGear(Sequence seq)
	{
		// Deferred with AppendCallback so the gear appears when the sequence reaches this step,
		// not when this method is called; the gear then starts its own move().
		seq.AppendCallback (() => {
			Enemy gear =  this.mainController.createEnemy (EventEnemy.EnemyId.Gear, this.applyDireX(new Vector3 (-8f, this.baseY - 1, 0)));
			gear.move();
		});
	}
	/**
	 * ジャンプ攻撃.
	 */
	private void actionJump(Sequence seq)
	{
		Vector3 transPos =	new Vector3 (10f, this.baseY, 0);
		if (Random.Range (0, 2) == 0) {
			transPos =	new Vector3 (-10f, this.baseY, 0);
		}
		transform.position = transPos;
		this.seqFlip (seq);

		seq.Append(transform.DOJump (this.applyDireX(new Vector3 (-5f, this.baseY, 0)), 15f, 1, 0.5f));
		seq.AppendCallback (() => {
			this.mainController.moveCameraForShakeSmall();
		});
		seq.AppendInterval (1.5f);

		seq.Append (transform.DOJump (this.applyDireX(new Vector3 (-2f, this.baseY, 0)), 1f, 1, 0.5f));
		seq.AppendCallback (() => {
			this.mainController.moveCameraForShakeSmall();
		});
		seq.AppendInterval (1f);

		seq.Append (transform.DOJump (this.applyDireX(new Vector3 (-0.1f, this.baseY, 0)), 1f, 1, 0.5f));
		seq.AppendCallback (() => {
			this.mainController.moveCameraForShakeSmall();
		});
		seq.AppendInterval (1f);
	}

	/**
	 * 攻撃モーション.
	 */
	private void actionAttack(Sequence seq)
	{
		Vector3 transPos =	new Vector3 (10f, this.baseY, 0);
		if (Random.Range (0, 2) == 0) {
			transPos =	new Vector3 (-10f, this.baseY, 0);
		}
		transform.position = transPos;
		this.seqFlip (seq);

		// Four hops to -8, -4, -2 and -0.1, each landing followed by a small camera shake and a
		// one-second wait.
		seq.Append(transform.DOJump (this.applyDireX(new Vector3 (-8f, this.baseY, 0)), 1f, 1, 0.5f));
		seq.AppendCallback (() => {
			this.mainController.moveCameraForShakeSmall();
		});
		seq.AppendInterval (1f);

		seq.Append (transform.DOJump (this.applyDireX(new Vector3 (-4f, this.baseY, 0)), 1f, 1, 0.5f));
		seq.AppendCallback (() => {
			this.mainController.moveCameraForShakeSmall();
		});
		seq.AppendInterval (1f);

		seq.Append (transform.DOJump (this.applyDireX(new Vector3 (-2f, this.baseY, 0)), 1f, 1, 0.5f));
		seq.AppendCallback (() => {
			this.mainController.moveCameraForShakeSmall();
		});
		seq.AppendInterval (1f);

		seq.Append (transform.DOJump (this.applyDireX(new Vector3 (-0.1f, this.baseY, 0)), 1f, 1, 0.5f));
		seq.AppendCallback (() => {
			this.mainController.moveCameraForShakeSmall();
		});
		seq.AppendInterval (1f);

		// timeScale applies to the whole sequence, including the steps appended above: 1.4 when
		// isDamagePer(50) holds, otherwise 1.2 when isDamagePer(80) holds, otherwise normal speed.
		if (this.isDamagePer (50)) {
			seq.timeScale = 1.4f;
		} else if (this.isDamagePer(80)) {
			seq.timeScale = 1.2f;
		}
	}

	/**
	 * 拘束時のアクション.
	 */
	public override void actionGirlBindCore(Sequence seq)
	{
		// Hops outward from -2 to -12 in five steps, the reverse of the approach in actionAttack;
		// hard mode plays them at double speed.
		seq.Append (transform.DOJump (this.applyDireX(new Vector3 (-2f, this.baseY, 0)), 1f, 1, 0.5f));
		seq.AppendCallback (() => {
			this.mainController.moveCameraForShakeSmall();
		});
		seq.AppendInterval (1f);

		seq.Append (transform.DOJump (this.applyDireX(new Vector3 (-4f, this.baseY, 0)), 1f, 1, 0.5f));
		seq.AppendCallback (() => {
			this.mainController.moveCameraForShakeSmall();
		});
		seq.AppendInterval (1f);

		seq.Append (transform.DOJump (this.applyDireX(new Vector3 (-5f, this.baseY, 0)), 1f, 1, 0.5f));
		seq.AppendCallback (() => {
			this.mainController.moveCameraForShakeSmall();
		});
		seq.AppendInterval (1f);

		seq.Append (transform.DOJump (this.applyDireX(new Vector3 (-8f, this.baseY, 0)), 1f, 1, 0.5f));
		seq.AppendCallback (() => {
			this.mainController.moveCameraForShakeSmall();
		});
		seq.AppendInterval (1f);

		seq.Append (transform.DOJump (this.applyDireX(new Vector3 (-12f, this.baseY, 0)), 1f, 1, 0.5f));
		seq.AppendCallback (() => {
			this.mainController.moveCameraForShakeSmall();
		});
		seq.AppendInterval (1f);

		if (GameManager.modeHard) {
			seq.timeScale = 2f;
		}
	}

	/**
	 * 退場時のアクション固有.
	 */
	protected override void actionCancelCustome(Sequence seq)
	{
		seq.Append(gameObject.transform.DOJump(new Vector3 (0, 0, 0), 2f, 5, 0.5f, false).SetRelative());

		// Captured now, so a spawned gear appears where the enemy stood when this method ran; the
		// relative zero-offset bounce ends at that same spot.
		Vector3 pos = transform.position;

		if (this.isDamagePer(90)) {
			// Random.Range(0, per) returns 0 with chance 1/per: one in two normally, and every
			// time on hard mode.
			int per = 2;
			if (GameManager.modeHard) {
				per = 1;
			}
			if (UnityEngine.Random.Range (0, per) == 0) {
				seq.AppendCallback (() => {
					Enemy gear =  this.mainController.createEnemy (EventEnemy.EnemyId.Gear, pos);
					gear.move();
				});
			}
		}


		int endX = -10;

		// Leaves toward the nearer edge: from x=3 the relative move adds 10 to reach 13; from x=-3
		// or x=0 it subtracts 10.
		if (transform.position.x > 0) {
			endX = 10;
		}
		seq.Append(gameObject.transform.DOMove(new Vector3 (endX, 0, 0), 0.5f, false).SetRelative());
	}

}
