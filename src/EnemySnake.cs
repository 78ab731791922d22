/*
 * Builds a one-pass snake approach along its own row, made of relative forward lunges with short
 * pull-backs, ending with a move onto the girl's row.
 */
using UnityEngine;
using DG.Tweening;

public class EnemySnake : Enemy
{	
	public override void move()
	{
		seqMove = DOTween.Sequence();
		seqFlip (seqMove);

		// The relative steps add up to +3 -1 +3 -1 +2 = +6 units along x, before applyDireX.
		seqMove.Append( transform.DOMove(applyDireX(new Vector3(3, 0, 0)), 1).SetRelative().SetEase(Ease.Linear));
		seqMove.Append( transform.DOMove(applyDireX(new Vector3(-1, 0, 0)), 0.5f).SetRelative().SetEase(Ease.Linear));
		seqMove.Append( transform.DOMove(applyDireX(new Vector3(3, 0, 0)), 1).SetRelative().SetEase(Ease.Linear));
		seqMove.Append( transform.DOMove(applyDireX(new Vector3(-1, 0, 0)), 0.5f).SetRelative().SetEase(Ease.Linear));

		seqMove.Append( transform.DOMove(applyDireX(new Vector3(2, 0, 0)), 1).SetRelative().SetEase(Ease.Linear));
		// This last step is absolute, not relative, so it lands at x = -1 on the girl's row
		// wherever the lunges ended.
		seqMove.Append( gameObject.transform.DOMove(applyDireX(new Vector3(-1, GameDefine.GIRL_POSITION.y, 0)), 0.5f).SetEase(Ease.Linear));

		if ( GameManager.modeHard )
		{
			// The six steps last 4.5 s in total, so at 1.5x the whole pass takes about 3 s.
			seqMove.timeScale = 1.5f;
		}
	}

}
