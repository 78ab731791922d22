/*
 * Spawns a star by growing it from nothing while it spins, then sends it straight at the girl
 * while it spins three more turns.
 */
using UnityEngine;
using DG.Tweening;

public class EnemyStar : Enemy
{
	public override void move()
	{
		// It starts at zero scale so the 0.8 s grow to 1.2 reads as a pop-in, and the 0.2 s shrink
		// back to 1 reads as a settle.
		transform.localScale = new Vector3 (0, 0, 0);

		seqMove = DOTween.Sequence();

		seqMove.Append( transform.DOScale(new Vector3(1.2f, 1.2f, 1), 0.8f) );
		// Join runs the turn alongside the grow. The turn takes 1 s against the grow's 0.8 s, so
		// the next Append starts at 1 s.
		seqMove.Join( sprites.transform.DORotate(new Vector3(0, 0, 360), 1, RotateMode.Fast).SetRelative().SetEase(Ease.Linear) );
		seqMove.Append( transform.DOScale(new Vector3(1, 1, 1), 0.2f) );
		seqMove.AppendInterval(0.5f);
		seqMove.Append( transform.DOMove(GameDefine.GIRL_POSITION, 2).SetEase(Ease.Linear));
		seqMove.Join( sprites.transform.DORotate(new Vector3(0, 0, 360*3), 2, RotateMode.Fast).SetRelative().SetEase(Ease.Linear) );

		if ( GameManager.modeHard )
		{
			// The approach phase alone lasts about 3.5 s, which drops to roughly 2.7 s at 1.3x.
			seqMove.timeScale = 1.3f;
		}
	}

}
