/*
 * Rises and falls in ten identical cycles along its own tilted axis and damages the sun by 3 once
 * per cycle.
 */
using UnityEngine;
using DG.Tweening;

public class EnemyHasami : Enemy {
	
	
	public override void move() {
		
		seqMove = DOTween.Sequence ();

		// Each offset is turned by the current z angle, so a rotation set before move() tilts the
		// whole path.
		Vector3 top = Quaternion.Euler(0,0,transform.localEulerAngles.z) * new Vector3(0, 14, 0);
		Vector3 bottom = Quaternion.Euler(0,0,transform.localEulerAngles.z) * new Vector3(0, -2, 0);
		
		var mini = Quaternion.Euler(0,0,transform.localEulerAngles.z) * new Vector3(0, 6f, 0);
		var bottoms = Quaternion.Euler(0,0,transform.localEulerAngles.z) * new Vector3(0, -18, 0);
		
		// The offsets 14, -2, 6 and -18 sum to zero, so each 9.6 s cycle ends where it began, and
		// ten cycles last 96 s.
		for (int i = 0; i < 10; i++) {
			
			seqMove.Append (
				gameObject.transform.DOMove (top, 0.5f).SetRelative ()
				
				.SetEase(Ease.Linear)	
			);
			seqMove.Append (
				gameObject.transform.DOMove (bottom, 0.1f).SetRelative ()
				
				.SetEase(Ease.Linear)	
			);
	
			seqMove.AppendInterval (2f);
			
			seqMove.Append (
				gameObject.transform.DOMove (mini, 0.5f).SetRelative ()
				
				.SetEase(Ease.Linear)	
			);
	
			seqMove.AppendCallback(() => {
	
				mainController.sun.addDamage(3);
				mainController.soundController.seDamage.Play();
			});
			
			seqMove.AppendInterval (0.5f);
			
			seqMove.Append (
				gameObject.transform.DOMove (bottoms, 1f).SetRelative ()
				
				.SetEase(Ease.Linear)	
			);
	
			seqMove.AppendInterval (5f);
		}
	}
	
}
