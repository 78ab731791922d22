/*
 * The dog starts at x=-10 (through applyDireX) at the girl's height, slides 3 units, then leaps
 * toward x=-1 while tilting its sprite. When bound it retreats 10 units over five seconds. On exit
 * it bounces, then runs to the nearer edge while spinning.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// EnemyDog 犬キャラクラス
/// </summary>
public class EnemyDog : Enemy {


	/**
	 * 移動処理
	 */
	public override void move ()
	{
		this.seqMove = DOTween.Sequence ();
		this.seqFlip (this.seqMove);

		this.initTransform ();
		transform.position = this.applyDireX(new Vector3 (-10f, GameDefine.GIRL_POSITION.y, 0));

		this.seqMove.Append(gameObject.transform.DOMove (this.applyDireX(new Vector3 (3f, 0, 0)), 1.0f).SetRelative());
		this.seqMove.Append(transform.DOJump (this.applyDireX(new Vector3 (-1f, GameDefine.GIRL_POSITION.y, 0)), 3f, 1, 1.0f, false));
		// Join runs the tilt of -30 times dire degrees alongside the one-second jump.
		this.seqMove.Join (sprites.transform.DORotate (new Vector3(0, 0, -30*this.dire), 1.0f));
	}

	/**
	 * 拘束時のアクション.
	 */
	public override void actionGirlBindCore(Sequence seq)
	{
		Vector3 pos = this.applyDireX(new Vector3 (-10f, 0, 0));
		this.seqMove.Append(gameObject.transform.DOMove (pos, 5f, false).SetRelative());
	}

	/**
	 * 退場時のアクション固有.
	 */
	protected override void actionCancelCustome(Sequence seq)
	{
		seq.Append(gameObject.transform.DOJump(new Vector3 (0, 0, 0), 2f, 5, 0.5f, false).SetRelative());

		Vector3 endPos = new Vector3 (-10, -3, 0);

		if (transform.position.x > 0) {
			endPos = new Vector3 (10, -3, 0);
		}
		seq.Append(gameObject.transform.DOMove(endPos, 0.5f, false));
		// Two full relative turns during the half-second run; the next step returns the sprite to
		// zero rotation.
		seq.Join (sprites.transform.DORotate (new Vector3(0, 0, 720), 0.5f).SetRelative());
		seq.Append(sprites.transform.DORotate (new Vector3(0, 0, 0), 0.5f));
	}
}
