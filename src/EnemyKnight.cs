/*
 * Hops toward its target in five low jumps over 5 s, and when bound it hops away in twenty jumps
 * over 10 s.
 */
using UnityEngine;
using DG.Tweening;

public class EnemyKnight : Enemy {
	
	
	public override void move() {
		
		seqMove = DOTween.Sequence ();
		
		seqFlip (seqMove);

		// There is no SetRelative here, so the applyDireX result is an absolute target.
		seqMove.Append (
			gameObject.transform.DOJump (applyDireX(new Vector3(-1, -3, 0)), 1f, 5, 5f)
			.SetEase(Ease.Linear) 
		);

	}

	public override void actionGirlBindCore(Sequence seq) {

		var newPosi = applyDireX (new Vector3 (10f, transform.position.y, 0));

		seqMove.Append (
			gameObject.transform.DOJump (newPosi, 1f, 20, 10)
			.SetEase(Ease.Linear)
		);

		if (GameManager.modeHard)
			seqMove.timeScale = 1.5f;

	}

}
