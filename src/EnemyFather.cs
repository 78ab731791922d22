/*
 * Drives a boss that picks one attack per move() call from isDamagePer checks and builds the whole
 * attack into a fresh seqMove sequence before any of it plays. Random choices are rolled while the
 * sequence is built, so an attack's spots and bat types are fixed when move() returns.
 * sunAttackFlg carries state between calls: a sun attack sets it, and the next pass through either
 * of the first two branches spends it on a non-sun attack.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class EnemyFather : Enemy {

	private CountTimer ctWarp;
	public GameObject preEnemyBat;
	private bool sunAttackFlg = false;
	
	public override void move() {

		seqMove = DOTween.Sequence ();

		// The chain is tested from 25 upward, so the first threshold that passes picks the attack
		// set, and if none passes the object falls back to the warping bat attack.
		if (isDamagePer (25)) {

			// Range(0, 3) returns 0, 1 or 2, so with no pending flag this is a 1-in-3 summon and a
			// 2-in-3 repeat of the sun attack.
			if (UnityEngine.Random.Range (0, 3) == 0 || sunAttackFlg) {		
				sunAttackFlg = false;
				actionSummonAndBind (seqMove);
			} else {
				actionSunAttack (seqMove);
			}

		} else if (isDamagePer (50)) {

			if (UnityEngine.Random.Range (0, 3) == 0 || sunAttackFlg) {		
				sunAttackFlg = false;
				actionWarpBat (seqMove);
			} else {
				actionSunAttack (seqMove);
			}

		} else if (isDamagePer (70)) {

			actionBindHigh (seqMove);

		} else {
			
			actionWarpBat (seqMove);
		}
	}

	private void actionSummonAndBind(Sequence seq) {
		
		warpPosition (seq, new Vector3 (0, 0, 0));

		seq.AppendInterval (0.5f);

		// SetRelative with a zero target makes this a single hop of height 1 that lands where it
		// began.
		seq.Append (
			gameObject.transform.DOJump (new Vector3 (0, 0), 1, 1, 0.5f).SetRelative ()
			.SetEase(Ease.Linear)
		);

		createBat (seq, new Vector3 (-10, 2, 0));

		seq.Append (
			gameObject.transform.DOJump (new Vector3 (0, 0), 1, 1, 0.5f).SetRelative ()
			.SetEase(Ease.Linear)
		);

		// Hard mode makes the two right-hand bats fat, and the left-hand ones stay plain.
		if (GameManager.modeHard)
			createBatFat (seq, new Vector3 (10, 2, 0));
		else
			createBat (seq, new Vector3 (10, 2, 0));

		seq.Append (
			gameObject.transform.DOJump (new Vector3 (0, 0), 1, 1, 0.5f).SetRelative ()
			.SetEase(Ease.Linear)
		);

		createBat (seq, new Vector3 (-10, -2, 0));

		seq.Append (
			gameObject.transform.DOJump (new Vector3 (0, 0), 1, 1, 0.5f).SetRelative ()
			.SetEase(Ease.Linear)
		);

		if (GameManager.modeHard)
			createBatFat (seq, new Vector3 (10, -2, 0));
		else
			createBat (seq, new Vector3 (10, -2, 0));

		seq.AppendInterval (1f);
	}

	private void actionSunAttack(Sequence seq) {

		sunAttackFlg = true;
		
		Vector3 firstPosi = new Vector3 (8, 1, 0);

		if (UnityEngine.Random.Range (0, 2) == 0)
			firstPosi = new Vector3 (-8, 3, 0);

		warpPosition (seq, firstPosi);
		seq.AppendInterval (0.5f);

		// The three relative moves go up 1, down 2 and up 1, so the object ends where the warp
		// left it just before the thunder callback runs.
		seq.Append (
			gameObject.transform.DOMove (new Vector3 (0, 1), 0.7f).SetRelative ()
			
			.SetEase(Ease.Linear)
		);
		seq.Append (
			gameObject.transform.DOMove (new Vector3 (0, -2), 0.3f).SetRelative ()
			
			.SetEase(Ease.Linear)
		);
		seq.Append (
			gameObject.transform.DOMove (new Vector3 (0, 1), 0.1f).SetRelative ()
			
			.SetEase(Ease.Linear)
		);
		seq.AppendCallback (() => {

			mainController.effectThunder ();

			float damage = 3f;
			if (GameManager.modeHard)
				damage = 4f;

			mainController.addDamageToSun(damage);

			mainController.soundController.seThunder.Play();
		});
		seq.AppendInterval (0.5f);

		warpPosition (seq, new Vector3 (0, 0, 0));
		seq.AppendInterval (1f);

		// This is an absolute target, unlike the moves above, so the object ends at (0, -3)
		// wherever it was.
		seq.Append (
			gameObject.transform.DOMove (new Vector3 (0, -3), 1f)
			
			.SetEase(Ease.Linear)
		);
	}

	private void actionBindHigh(Sequence seq) {

		warpPosition (seq, new Vector3 (0, 1, 0));
		seq.AppendInterval (0.5f);

		Vector3 firstPosi = new Vector3 (9, 0, 0);

		if (UnityEngine.Random.Range (0, 2) == 0)
			firstPosi = new Vector3 (-9, 0, 0);

		seq.Append (
			gameObject.transform.DOMove (firstPosi, 0.5f)
			
			.SetEase(Ease.Linear)
		);
		seq.Append (
			gameObject.transform.DOMove (new Vector3 (0, -3), 0.5f)
			
			.SetEase(Ease.Linear)
		);
	}

	private void actionWarpBat(Sequence seq) {

		seq.Append (
			gameObject.transform.DOScale (new Vector3 (0, 0), 0.01f)
			
			.SetEase(Ease.Linear)
		);
		seq.Append (
			gameObject.transform.DOScale (new Vector3 (1, 1, 1), 0.25f)
			
			.SetEase(Ease.Linear)
		);


		// There are five hops, each a 1 s wait plus a 1.5 s warp, and each hop queues one bat at
		// its new spot.
		for (int i = 0; i < 5; i++) {
			seq.AppendInterval (1f);

			Vector3 newPosition = warp (seq);

			// A fat bat has a 1-in-7 chance, or 1-in-4 in hard mode.
			int batMax = 7;
			if (GameManager.modeHard)
				batMax = 4;
			if (UnityEngine.Random.Range (0, batMax) == 0)
				createBatFat (seq, newPosition);
			else
				createBatSimple (seq, newPosition);
		}
		warpPosition (seq, new Vector3 (0, 0, 0));

		seq.AppendInterval (1f);

		seq.Append (
			gameObject.transform.DOMove (new Vector3 (0, -3), 1f)
			
			.SetEase(Ease.Linear)
		);
	}


	private void createBatSimple(Sequence seq, Vector3 v) {
		createBat (seq, v);
	}

	private void createBat(Sequence seq, Vector3 firstPosi) {
		// The spawn and its move() run inside the callback, so the bat appears when playback
		// reaches this point, not when the sequence is built.
		seq.AppendCallback (() => {
			
			var enemy = mainController.createEnemy(EventEnemy.EnemyId.Bat, firstPosi);
			enemy.move ();
		});
	}

	private void createBatFat(Sequence seq, Vector3 firstPosi) {
		seq.AppendCallback (() => {
			
			var enemy = mainController.createEnemy(EventEnemy.EnemyId.Batfat, firstPosi);
			enemy.move ();
		});
	}

	/// <summary>
	/// With (-8, 4, 8) the first roll gives -8 to -5, because min + middle is -4 and Range's max is
	/// exclusive. A coin flip may replace it with 4 to 7.
	/// </summary>
	private int randomX(int min, int middle, int max) {
		var x = UnityEngine.Random.Range (min, min + middle);

		if (UnityEngine.Random.Range(0,2) == 0)
			x = UnityEngine.Random.Range (middle, max);

		return x;
	}

	private Vector3 warp (Sequence seq) {

		var x = randomX (-8, 4, 8);
		var y = UnityEngine.Random.Range (-3, 2);

		if (-3 < x && x < 3)
			y = 0;

		var newPosition = new Vector3 (x, y, 0);
		warpPosition (seq, newPosition);

		return newPosition;
	}

	/// <summary>
	/// Appends to the seqMove field: a 0.25 s shrink, a 1 s move to the absolute destPosi, then a
	/// 0.25 s regrow.
	/// </summary>
	private void warpPosition(Sequence seq, Vector3 destPosi) {

		seqMove.Append (
			gameObject.transform.DOScale (new Vector3 (0, 0), 0.25f)
			
			.SetEase(Ease.Linear)
		);
		seqMove.Append (
			gameObject.transform.DOMove (destPosi, 1f)
			
			.SetEase(Ease.Linear)
		);
		seqMove.Append (
			gameObject.transform.DOScale (new Vector3 (1, 1, 1), 0.25f)
			
			.SetEase(Ease.Linear)
		);
	}
	
	public override void actionGirlBindCore(Sequence seq) {

		var newPosi = applyDireX (new Vector3 (-11, 5, 0));
		if (UnityEngine.Random.Range (0, 2) == 0)
			newPosi = applyDireX (new Vector3 (11, 5, 0));
		
		seqMove.Append (
			gameObject.transform.DOMove (newPosi, 3.5f).SetRelative ()
		);
	}
}
