/*
 * Drives a boss whose move() builds one sequence per call. It picks a phase by testing isDamagePer
 * against 30, 50 and 75 in that order, and each phase chains walking, leaping, attacking or
 * Dog-spawning helpers onto the same sequence. Every helper except actionWalf first teleports the
 * boss to a random side at x = ±12 on baseY, then calls seqFlip, so facing follows the chosen
 * side.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class EnemyWalfBoss : Enemy
{

	/// <summary>
	/// baseY is the ground height shared by all of the boss's positions.
	/// </summary>
	private float baseY = -2.5f;

	public override void move()
	{
		seqMove = DOTween.Sequence();


		// The first threshold that returns true wins, so the order of these checks matters. If
		// none of them passes, the boss only walks.
		if ( isDamagePer(30) )
		{
			if ( UnityEngine.Random.Range(0,2) == 0 )
			{
				actionWalk ( seqMove );
			}
			else
			{
				actionRotateBind ( seqMove );
			}
			// In hard mode this branch waits 4 s and then spawns a Dog at x = -12.
			seqMove.AppendInterval (4);
			if ( GameManager.modeHard )
			{
				actionWalf ( seqMove, -12 );
			}
		}
		else if ( isDamagePer(50) )
		{
			// This spawns a Dog at -12 and another at +12 with a 5 s gap between them. Hard mode
			// adds a Dog from the opposite side each time, and a charge attack follows.
			actionWalf ( seqMove, -12 );
			if ( GameManager.modeHard )
			{
				actionWalf ( seqMove, +12 );
			}
			seqMove.AppendInterval (5);
			actionWalf ( seqMove, +12 );
			if ( GameManager.modeHard )
			{
				actionWalf ( seqMove, -12 );
			}
			seqMove.AppendInterval (5);
			actionAttack ( seqMove );
		}
		else if ( isDamagePer(75) )
		{
			actionRotateBind ( seqMove );
		}
		else
		{
			actionWalk ( seqMove );
		}
	}

	/// <summary>
	/// The boss retreats 10 units backwards along x, bounding in 10 low hops over 2 s.
	/// </summary>
	public override void actionGirlBindCore( Sequence seq )
	{
		Vector3 v = applyDireX(new Vector3( -10, 0, 0));
		seq.Append ( transform.DOJump(v, 1, 10, 2 ).SetRelative() );
	}

	private void actionWalk( Sequence seq )
	{
		initTransform ();

		transform.position = new Vector3 ( -12, baseY, 0);

		// Range(0,2) with ints yields 0 or 1, which gives an even chance of starting on the right
		// instead of the left.
		if ( UnityEngine.Random.Range(0,2) == 0 )
		{
			transform.position = new Vector3 ( +12, baseY, 0);
		}

		seqFlip (seq);
		seq.Append( transform.DOJump ( applyDireX(new Vector3( -1, baseY, 0 )), 1, 10, 3) );
	}

	private void actionRotateBind( Sequence seq )
	{
		initTransform ();

		transform.position = new Vector3 ( -12, baseY, 0);

		if ( UnityEngine.Random.Range(0,2) == 0 )
		{
			transform.position = new Vector3 ( +12, baseY, 0);
		}

		seqFlip (seq);

		seq.AppendInterval (0.5f);

		// It makes one high leap (height 5) to x = 8 in 1 s while the sprite spins three turns.
		seq.Append( transform.DOJump ( applyDireX(new Vector3( 8, baseY, 0 )), 5, 1, 1 ) );
		seq.Join( sprites.transform.DORotate(applyDireZ(new Vector3(0, 0, 360*3)), 1, RotateMode.Fast).SetRelative() );

		// The callback flips the boss again once the leap ends, before the short move to x = 1.
		seq.AppendCallback (() => {
			seqFlip (seq);
		});
		seq.Append( transform.DOMove ( applyDireX(new Vector3( 1, baseY, 0 )), 0.5f ) );
	}

	private void actionAttack( Sequence seq )
	{
		initTransform ();

		transform.position = new Vector3 ( -12, baseY, 0);

		if ( UnityEngine.Random.Range(0,2) == 0 )
		{
			transform.position = new Vector3 ( +12, baseY, 0);
		}

		seqFlip (seq);
		seq.Append( transform.DOMove ( applyDireX(new Vector3( -8, baseY, 0 )), 0.5f ) );

		// The zero relative offset makes the boss hop in place 5 times over 1 s.
		seq.Append( transform.DOJump ( Vector3.zero, 1, 5, 1 ).SetRelative() );

		seq.Append( transform.DOMove ( applyDireX(new Vector3( -1, baseY, 0)), 0.5f ) );
		// The sprite tilts -45 degrees during the final 0.5 s dash to x = -1.
		seq.Join( sprites.transform.DORotate( new Vector3(0, 0, -45), 0.5f ).SetRelative() );

		seq.Append( transform.DOJump ( Vector3.zero, 1, 5, 1 ).SetRelative() );
	}

	private void actionJumpAttack( Sequence seq )
	{

	}

	private void actionWalf( Sequence seq, int sx )
	{
		// The Dog is created when playback reaches this point, not when the sequence is built, so
		// any intervals appended earlier delay the spawn.
		seq.AppendCallback (() => {
			Enemy e = mainController.createEnemy( EventEnemy.EnemyId.Dog, new Vector3( sx, GameDefine.GIRL_POSITION.y, 0) );
			e.move();
		});
	}

	private void actionMoonSault( Sequence seq )
	{

	}

	protected override void actionCancelCustome( Sequence seq )
	{
		// After a hop in place, the boss leaves 10 units toward the nearer edge. At exactly x = 0
		// it goes left.
		seq.Append( transform.DOJump(new Vector3(0, 0, 0), 2, 5, 0.5f).SetRelative());

		int sign = -10;
		if ( transform.position.x > 0 ) {
			sign = 10;
		}
		seq.Append( gameObject.transform.DOMove(new Vector3( sign, 0, 0), 0.5f).SetRelative());
	}
}
