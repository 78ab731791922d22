/*
 * Runs an endless mouse loop: it flips via seqFlip, pauses, dashes to x = -8 on the girl's row,
 * waits, then runs out to x = 10.
 */
using UnityEngine;
using DG.Tweening;

public class EnemyMouse : Enemy
{
	public override void move()
	{
		seqMove = DOTween.Sequence();
		seqFlip (seqMove);
		seqMove.AppendInterval (0.5f);
		seqMove.Append(gameObject.transform.DOMove(applyDireX(new Vector3(-8, GameDefine.GIRL_POSITION.y, 0)), 0.5f).SetEase(Ease.Linear));
		seqMove.AppendInterval (1.5f);
		seqMove.Append(gameObject.transform.DOMove(applyDireX(new Vector3(10, GameDefine.GIRL_POSITION.y, 0)), 1.2f).SetEase(Ease.Linear));
		// Calling move() again at the end builds a fresh sequence on every pass, so the
		// dash-and-retreat cycle keeps repeating.
		seqMove.AppendCallback (() => move());
	}
}
