/*
 * Moves a zombie in two stages. It first hops onto the girl's row at its current x. Then a
 * callback measures the remaining gap and builds a second sequence of one-unit shuffles with
 * pauses. When it dies, it hops and releases one Soul enemy, or three in hard mode.
 */
using DG.Tweening;
using UnityEngine;

public class EnemyZombie : Enemy
{
	public override void move()
	{
		seqMove = DOTween.Sequence();
		seqFlip (seqMove);
		seqMove.AppendInterval (0.5f);
		// The zombie keeps its own x and makes a single jump of height 2 onto the girl's y.
		seqMove.Append( gameObject.transform.DOJump(new Vector3(transform.position.x, GameDefine.GIRL_POSITION.y, 0), 2, 1, 1).SetEase(Ease.Linear) );

		seqMove.AppendInterval (0.3f);

		seqMove.AppendCallback (() => {

			// The gap is read when playback reaches this point, after the hop, not when move()
			// runs.
			Vector3 v = getGirlDistance();

			// For example, a zombie at x = 5.2 gives v.x = -8.5, which truncates to 8 and yields 7
			// shuffles before the final move. A gap under 2 units skips the loop entirely.
			int vInt = Mathf.Abs((int)(v.x)) ;

			// A new sequence is needed because the current one is still running this callback.
			seqMove = DOTween.Sequence();
			for (int i = 0; i < vInt - 1; i++) {
				seqMove.Append(gameObject.transform.DOMove(applyDireX(new Vector3(1, 0, 0)), 1).SetRelative().SetEase(Ease.Linear));
				seqMove.AppendInterval ( 0.5f );
			}
			seqMove.Append(gameObject.transform.DOMove(applyDireX(new Vector3(-1, GameDefine.GIRL_POSITION.y, 0)), 1).SetEase(Ease.Linear));

			
		});
	}

	protected Vector3 getGirlDistance()
	{
		return GameDefine.GIRL_POSITION - transform.position;
	}

	public override void actionGirlBindCore( Sequence seq )
	{
		Vector3 v1 = applyDireX(new Vector3( transform.position.x, -7, 0 ));
		// The sink toward y = -7 takes 4 s, or 2.5 s in hard mode.
		float v2 = 4;
		if ( GameManager.modeHard ) {
			v2 = 2.5f;
		}

		seqMove.Append( gameObject.transform.DOMove(v1, v2));
	}

	protected override void actionDeadCustome( Sequence seq )
	{
		seq.Append( transform.DOJump(new Vector3(0, 0, 0), 2, 10, 1).SetRelative());

		// Each Soul is created at the zombie's position as of the end of the death hop, and starts
		// moving at once.
		seq.AppendCallback (() =>  {
			int num = 1;
			if ( GameManager.modeHard ) {
				num = 3;
			}
			for ( int i=0; i<num; i++ )
			{
				Enemy e = mainController.createEnemy( EventEnemy.EnemyId.Soul, transform.position );
				e.move();
			}
		});
	}
}
