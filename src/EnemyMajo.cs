/*
 * Runs a boss whose move() picks an attack, queues it on a fresh seqMove and ends with a callback
 * that calls move() again, so the cycle repeats. The pick depends on isDamagePer thresholds and on
 * two one-way flags that allow the scissor summon at most twice. Most spawns happen in callbacks
 * at playback time. warp and warpPosition give the shared squash-move-regrow reposition.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class EnemyMajo : Enemy {

	private bool hasami01Used = false;
	private bool hasami02Used = false;

	public override void move() {

		initTransform ();

		seqMove = DOTween.Sequence ();

		// Once the second summon has run, this branch wins on every later call, so none of the
		// later branches are reached again.
		if (hasami02Used) {

			var randMax = 4;

			var rand = UnityEngine.Random.Range (0, randMax);
			// The four outcomes are equally likely. Hard mode raises the snake odds per hop from 1
			// in 5 to 1 in 2 and the soul count from 2 to 6.
			if (rand == 0) {

				int snakeMax = 5;
				if (GameManager.modeHard)
					snakeMax = 2;

				actionWarp (snakeMax);
			} else if (rand == 1) {

				int soulMax = 2;
				if (GameManager.modeHard)
					soulMax = 6;

				actionSoulAttack (soulMax);
			} else if (rand == 2) {
				actionWarpZombie (seqMove);
			} else {
				actionZombieCenter ();
			}

		} else if (isDamagePer (30) && !hasami02Used) {

			hasami02Used = true;

			actionHasami ();

		} else if (hasami01Used) {

			var eval = UnityEngine.Random.Range (0, 4);

			if (eval == 0)
				actionWarp (3);
			else if (eval == 1)
				actionZombieCenter ();
			else if (eval == 2)
				actionSoulAttack (2);
			else
				actionWarpZombie (seqMove);

		} else if (isDamagePer (70) && !hasami01Used) {
			
			hasami01Used = true;

			actionHasami ();
			
		} else if (isDamagePer (97)) {

			var eval = UnityEngine.Random.Range (0, 4);

			if (eval == 0)
				actionWarp (6);
			else if (eval == 1)
				actionZombieCenter ();
			else
				actionWarpZombie (seqMove);

		} else {
			
			actionZombieCenter ();
		}

		seqMove.AppendCallback (() => {
			move ();
		});
	}

	private void actionSoulAttack(int max) {

		warpPosition (seqMove, new Vector3 (0, 0, 0));

		for (int i = 0; i < max; i++) {

			seqMove.Append(
				sprites.transform.DORotate (new Vector3(0,0,180), 0.5f).SetRelative()
			);
			
			// Declared inside the loop so each callback captures its own value. At i = 0 the soul
			// spawns 6 right of the boss's position at that moment, at i = 1 it spawns 6 left, and
			// so on, alternating.
			int rightleft = 1;
			if (i % 2 == 0)
				rightleft = -1;

			seqMove.AppendCallback (() => {
			
				var enemy = mainController.createEnemy (EventEnemy.EnemyId.SoulRed, gameObject.transform.position + new Vector3(-6 * rightleft, 0));
				var redSoul = (EnemySoul)enemy;
				redSoul.attack = true;
				enemy.move();

				mainController.soundController.seDamage.Play();
			});

			seqMove.AppendInterval (0.3f);
		}

		seqMove.AppendInterval (1.5f);

		actionZombieCenter ();
	}

	private void actionHasamiToGirl() {

	}

	private void actionHasami() {
		
		warpPosition (seqMove, new Vector3 (0, -20, 0));

		seqMove.AppendCallback (() => {
			
			var enemy = mainController.createEnemy (EventEnemy.EnemyId.Hasami, new Vector3(15,-10,0));
			// Rotation is set before move() because EnemyHasami.move reads localEulerAngles.z to
			// aim its path. The four come in at 45, 20, -20 and -45 degrees, mirrored about x = 0.
			enemy.gameObject.transform.Rotate (new Vector3(0,0,45));
			enemy.move ();
		});
		seqMove.AppendInterval (0.3f);
		seqMove.AppendCallback (() => {

			var enemy = mainController.createEnemy (EventEnemy.EnemyId.Hasami, new Vector3(7,-15,0));
			enemy.gameObject.transform.Rotate (new Vector3(0,0,20));
			enemy.move ();
		});
		seqMove.AppendInterval (0.3f);
		seqMove.AppendCallback (() => {
			
			var enemy = mainController.createEnemy (EventEnemy.EnemyId.Hasami, new Vector3(-7,-15,0));
			enemy.gameObject.transform.Rotate (new Vector3(0,0,-20));
			enemy.move ();
		});
		seqMove.AppendInterval (0.3f);
		seqMove.AppendCallback (() => {
			
			var enemy = mainController.createEnemy (EventEnemy.EnemyId.Hasami, new Vector3(-15,-10,0));
			enemy.gameObject.transform.Rotate (new Vector3(0,0,-45));
			enemy.move ();
		});

		seqMove.AppendInterval (1f);
	}


	private void actionZombieCenter() {
		
		warpPosition (seqMove, new Vector3 (0, 0, 0));

		seqMove.AppendInterval (1f);

		seqMove.Append (
			gameObject.transform.DOJump (new Vector3 (0, 0), 0.5f, 2, 0.5f).SetRelative ()
		);

		// Zombies spawn at x = ±startX. It is 8 by default, 7 or 6 when the 80 or 60 check passes,
		// and 5 or 4 for the 40 or 30 check in hard mode only, with checks taken in the order
		// written.
		var startX = 8;
		if (isDamagePer (30) && GameManager.modeHard) {
			startX = 4;
		} else if (isDamagePer (40) && GameManager.modeHard) {
			startX = 5;
		} else if (isDamagePer (60)) {
			startX = 6;
		} else if (isDamagePer (80)) {
			startX = 7;
		}

		seqMove.AppendCallback (() => {
			
			var enemy = mainController.createEnemy (EventEnemy.EnemyId.Zombie, new Vector3 (startX, -5, 0));
			enemy.move ();
		});
		
		seqMove.AppendCallback (() => {
			
			var enemy = mainController.createEnemy (EventEnemy.EnemyId.Zombie, new Vector3 (-startX, -5, 0));
			enemy.move ();
		});

		seqMove.AppendInterval (3f);
	}

	private void actionWarp(int snakeMax) {

		for (int i = 0; i < 4; i++) {
			seqMove.AppendInterval (0.7f);
			
			Vector3 newPosition = warp (seqMove);
			var rand = UnityEngine.Random.Range (0, snakeMax);
			// The snake is created right away while the sequence is built, not in a callback, so
			// it appears when move() runs rather than at this hop.
			if (rand == 0) {
				var firstPosi = new Vector3 (-10f, -4, 0);
				if (UnityEngine.Random.Range (0, 2) == 0)
					firstPosi = new Vector3 (10f, -4, 0);
				
				var enemy = mainController.createEnemy (EventEnemy.EnemyId.Snake, firstPosi);
				enemy.move ();
			}
		}

		actionWarpZombie (seqMove);
	}

	private void actionWarpZombie (Sequence seq) {

		for (int i = 0; i < 5; i++) {
			seq.AppendInterval (1f);

			var newVector = warp (seq);

			// After each warp comes a 1 s pause and an in-place hop with negative power, then a
			// zombie spawns at y = -5 under the hop's x.
			seqMove.AppendInterval (1f);

			seqMove.Append (
				gameObject.transform.DOJump (new Vector3 (0, 0), -1f, 1, 0.5f).SetRelative ()
			);
	
			seqMove.AppendCallback (() => {
	
				var enemy = mainController.createEnemy (EventEnemy.EnemyId.Zombie, new Vector3(newVector.x, -5, 0));
				enemy.move ();
			});
		}
	}
	
	private void warpPosition(Sequence seq, Vector3 destPosi) {

		// Squashes only x to 0 and keeps y, then moves to the absolute destPosi in 1 s and
		// regrows, 1.5 s in all.
		seqMove.Append (
			gameObject.transform.DOScale (new Vector3 (0, 1), 0.25f)
			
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

	private Vector3 warp (Sequence seq) {

		// y is always 0, so hops stay on the centre line, and randomX gives -8 to -5 or 4 to 7.
		var x = randomX (-8, 4, 8);
		var newPosition = new Vector3 (x, 0, 0);
		warpPosition (seq, newPosition);

		return newPosition;
	}


	private int randomX(int min, int middle, int max) {
		var x = UnityEngine.Random.Range (min, min + middle);

		if (UnityEngine.Random.Range(0,2) == 0)
			x = UnityEngine.Random.Range (middle, max);

		return x;
	}

	private void actionSoulFire() {
		
	}
}
