/*
 * Builds a flipped sequence of five linear hops over five seconds toward applyDireX(-1, -3).
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Bat
/// </summary>
public class EnemyBat : Enemy {


	/**
	 * 移動処理
	 */
	public override void move ()
	{
		this.seqMove = DOTween.Sequence ();
		this.seqFlip (this.seqMove);
		this.seqMove.Append(gameObject.transform.DOJump(this.applyDireX(new Vector3 (-1f, -3f, 0)), 1f, 5, 5.0f, false).SetEase(Ease.Linear));
	}

}
