/*
 * A slower bat: 20 linear hops over ten seconds toward applyDireX(-1, -3), and a matching hop away
 * when bound.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Batfat
/// </summary>
public class EnemyBatfat : Enemy {


	/**
	 * 移動処理
	 */
	public override void move ()
	{
		this.seqMove = DOTween.Sequence ();
		this.seqFlip (this.seqMove);
		this.seqMove.Append(gameObject.transform.DOJump(this.applyDireX(new Vector3 (-1f, -3f, 0)), 1f, 20, 10.0f, false).SetEase(Ease.Linear));
	}

	/**
	 * 拘束時のアクション.
	 */
	public override void actionGirlBindCore(Sequence seq)
	{
		Vector3 pos = this.applyDireX(new Vector3 (10f, 0, 0));
		// Appends to the seqMove field, not to the seq argument, targeting the absolute position
		// applyDireX(10, 0); hard mode doubles its speed.
		this.seqMove.Append(gameObject.transform.DOJump(pos, 1f, 20, 10.0f, false).SetEase(Ease.Linear));

		if (GameManager.modeHard) {
			this.seqMove.timeScale = 2f;
		}
	}

}
