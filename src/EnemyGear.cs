/*
 * Builds one seqMove: a hop of random height 3 or 4 with a quick sprite spin, a 2 s slide to the
 * girl's position while spinning, then 5 s of spinning in place.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class EnemyGear : Enemy {

	
	public override void move() {

		seqMove = DOTween.Sequence ();
		
		seqFlip (seqMove);
		
		var rand = UnityEngine.Random.Range (3, 5);

		// This is the offset from the current y to -3, used as the jump's relative y. For example,
		// from y = 2 it is -5.
		var floorDy = -3f - this.transform.position.y;
		
		seqMove.Append (
			gameObject.transform.DOJump (applyDireX(new Vector3(-1, floorDy, 0)), rand, 1, 1f).SetRelative ()
		);
		
		seqMove.Join (
			sprites.transform.DORotate (new Vector3(0,0,360), 0.3f, RotateMode.Fast).SetRelative()	
		);

		moveGear ();
	}

	private void moveGear () {
		
		seqMove.Append (
			gameObject.transform.DOMove(GameDefine.GIRL_POSITION, 2)	
		);

		// Join runs the 1080 * dire degree spin during the 2 s move instead of after it.
		seqMove.Join (
			sprites.transform.DORotate (new Vector3(0,0,1080*dire), 2f, RotateMode.Fast).SetRelative()
				.SetEase(Ease.Linear)	
		);
		
		seqMove.Append (
			sprites.transform.DORotate (new Vector3(0,0,3600*dire), 5f, RotateMode.Fast).SetRelative()
				.SetEase(Ease.Linear)	
		);
	}
	
	public override void actionGirlBindCore(Sequence seq) {
		
		seqMove.Append (
			gameObject.transform.DOMove (applyDireX(new Vector3(11, GameDefine.GIRL_POSITION.y, 0)), 5f)
			.SetEase(Ease.Linear)	
		);
		seqMove.Join (
			sprites.transform.DORotate (new Vector3(0,0,1080), 5f, RotateMode.Fast).SetRelative ()
				.SetEase(Ease.Linear)	
		);

		// timeScale speeds up all of seqMove, so the 5 s move takes about 3.3 s in hard mode.
		if (GameManager.modeHard)
			seqMove.timeScale = 1.5f;
	}

}
