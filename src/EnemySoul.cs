using System;
using DG.Tweening;
using UnityEngine;

public class EnemySoul : Enemy
{
	public bool attack = false;

	public override void move()
	{
		seqMove = DOTween.Sequence();
		seqMove.Append( transform.DOMove( new Vector3(0, 2, 0), 1).SetRelative() );

		// Attacking souls get dangerMax 3 and home in on the girl; others wander.
		if (attack) {
			dangerMax = 3;
			moveGirlAttack();
		} else {
			moveRandom();
		}
	}

	private void moveRandom(){
		seqFlip (seqMove);

		// Random.Range with ints excludes the upper bound: x in -9..8, y in -2..2.
		int x = UnityEngine.Random.Range(-9,9);
		int y = UnityEngine.Random.Range(-2,+3);
		seqMove.Append(gameObject.transform.DOMove(applyDireX(new Vector3(x, y, 0)), 1));

		// The first step follows the rise appended in move(); each later step goes on a fresh
		// sequence, as the finished one is playing and takes no more.
		seqMove.AppendCallback (() => { seqMove = DOTween.Sequence(); moveRandom(); });
	}

	private void moveGirlAttack(){
		seqFlip (seqMove);

		seqMove.Append(gameObject.transform.DOMove(applyDireX(new Vector3(-0.5f,GameDefine.GIRL_POSITION.y, 0)), 3.5f));
	}
}
