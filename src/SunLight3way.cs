/*
 * While the sun rotates, this light fires three LightBullets every 0.4 s from the sun's position.
 * They form a fan turned with the sun: a large one straight along the sun's rotated downward axis
 * and two smaller ones at ±20°. Each bullet travels 20 units in 1.5 s while it grows, then is
 * destroyed.
 */
using System.Linq;
using UnityEngine;
using DG.Tweening;

/**
 * 太陽ライト
 */
public class SunLight3way : SunLight {

	// 光玉プレハブ
	public LightBullet ballet;
	// 発射時刻管理
	private CountTimer ctBallet;

	/**
	 * スタート時の派生処理
	 */
	override protected void startExe() {
		ctBallet = new CountTimer(0.4f);
	}

	/**
	 * 更新時の派生処理
	 */
	override protected void updateExe() {

		if (!sun.isRotate()) {
			return;
		}

		// 玉を作成する
		ctBallet.update(Time.deltaTime);

		if(ctBallet.isTimeout()) {
			ctBallet.reset();
			makeBullet(20, 0.5f);
			makeBullet(0, 1.3f);
			makeBullet(-20, 0.5f);
		}
	}

	/**
	 * 弾を作成するぜ
	 */
	private void makeBullet(int rotate, float scale) {
		LightBullet bullet = Instantiate (ballet, this.transform.parent.position, Quaternion.identity) as LightBullet;
		bullet.sun = sun;

		bullet.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);

		// ベクトルを作る
		Vector3 start = new Vector3 (0, -20, 0);
		// Adding the sun's z angle aims the fan where the sun currently faces; a rotate of 20
		// turns that bullet 20° counter-clockwise.
		Vector3 rot = Quaternion.Euler (0, 0, rotate + sun.transform.localEulerAngles.z) * start;

		// ちょっと待ってから光玉をとっとこ走らせる
		Sequence seqBullet = DOTween.Sequence ();
		seqBullet.AppendInterval (0.1f);
		seqBullet.Append(bullet.transform.DOMove(rot, 1.5F).SetRelative().SetEase(Ease.Linear));
		seqBullet.Join(bullet.transform.DOScale(new Vector3(scale, scale, 2.0f), 1.5F).SetEase(Ease.Linear));

		// 到着したら削除
		seqBullet.AppendCallback (() => {
			Destroy(bullet.gameObject);
		});
	}

	/**
	 * 更新時の派生処理
	 */
	override protected void updateStopExe() {
		// Pushes the next volley 9999 s away once the light times out.
		ctBallet.max = 9999;
	}
}
