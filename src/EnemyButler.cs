/*
 * Rises from below the screen at x=8 or x=-8, releases a bat, crosses the screen, releases a bat
 * or a fat bat, then glides along a curved path to applyDireX(-1, -3). Each spawn happens inside a
 * callback, so it uses the butler's position at that moment of playback. Hard mode plays the whole
 * sequence 1.3 times faster.
 */
using UnityEngine;

using DG.Tweening;

/// <summary>
/// 執事
/// </summary>
public class EnemyButler : Enemy {


	/**
	 * 移動処理
	 */
	public override void move ()
	{
		this.seqMove = DOTween.Sequence ();

		Vector3 pos = new Vector3 (8f, -10, 0);
		if (UnityEngine.Random.Range (0, 2) == 0) {
			pos = new Vector3 (-8f, -10, 0);
		}
		transform.position = pos;

		seqFlip (this.seqMove);

		this.seqMove.Append(transform.DOMove (this.applyDireX(new Vector3 (8f, -9f, 0)), 0.5f, false));
		this.seqMove.Append(transform.DOMove (this.applyDireX(new Vector3 (8f, -2.5f, 0)), 0.5f, false));
		this.seqMove.AppendInterval (1f);
		this.seqMove.AppendCallback (() => {
			Enemy enemyEvent =  this.mainController.createEnemy (EventEnemy.EnemyId.Bat, gameObject.transform.position);
			enemyEvent.move();
		});

		this.seqMove.Append(transform.DOMove (this.applyDireX(new Vector3 (-8f, 3, 0)), 1f, false));
		this.seqMove.AppendInterval (1f);
		this.seqMove.AppendCallback (() => {
			// A Batfat appears only when isDamagePer(50) holds and a coin flip also lands on 0;
			// otherwise a plain Bat appears.
			if (isDamagePer(50) && UnityEngine.Random.Range(0, 2) == 0) {
				Enemy enemyEvent =  this.mainController.createEnemy (EventEnemy.EnemyId.Batfat, gameObject.transform.position);
				enemyEvent.move();
			} else {
				Enemy enemyEvent =  this.mainController.createEnemy (EventEnemy.EnemyId.Bat, gameObject.transform.position);
				enemyEvent.move();
			}
		});

		Vector3[] path = {
			this.applyDireX(new Vector3 (-4f, -5, 0)),
			this.applyDireX(new Vector3 (-1f, -3, 0))
		};


		// Catmull-Rom path through two points over 2 seconds, with a resolution of 10 per segment
		// and linear easing.
		this.seqMove.Append(transform.DOLocalPath (path, 2, PathType.CatmullRom, PathMode.Full3D, 10, null).SetEase(Ease.Linear));


		if (GameManager.modeHard) {
			this.seqMove.timeScale = 1.3f;
		}

	}

	/**
	 * 拘束時のアクション.
	 */
	public override void actionGirlBindCore(Sequence seq)
	{
		Vector3 pos = this.applyDireX(new Vector3 (-10f, 5, 0));
		this.seqMove.Append(gameObject.transform.DOMove (pos, 5f).SetRelative());

		if (GameManager.modeHard) {
			this.seqMove.timeScale = 1.3f;
		}
	}

	/**
	 * 退場時のアクション固有.
	 */
	protected override void actionCancelCustome(Sequence seq)
	{
		seq.Append(gameObject.transform.DOJump(new Vector3 (0, 0, 0), 2f, 5, 0.5f, false).SetRelative());
		// After bouncing in place, drops 10 units so it leaves through the bottom.
		seq.Append(gameObject.transform.DOMove(new Vector3 (0, -10, 0), 0.5f, false).SetRelative());
	}
}
