/*
 * Every 0.5 s, this light fires a ring of 16 LightBullets from the sun, 22.5° apart (16 × 22.5 =
 * 360), offset by the sun's current angle. Each bullet flies 20 units in 2.5 s while growing to
 * 2.5, then is destroyed. Unlike the 3-way light, firing does not check whether the sun rotates.
 */
using System.Linq;
using UnityEngine;
using DG.Tweening;

/**
 * 太陽ライト
 */
public class SunLightFlare : SunLight {

	// 光玉プレハブ
	public LightBullet ballet;
	// 発射時刻管理
	private CountTimer ctBallet;

	/**
	 * スタート時の派生処理
	 */
	override protected void startExe() {
		ctBallet = new CountTimer(0.5f);
	}

	/**
	 * 更新時の派生処理
	 */
	override protected void updateExe() {

		// 玉を作成する
		ctBallet.update(Time.deltaTime);
		
		if(ctBallet.isTimeout()) {
			ctBallet.reset();
			// 全部で1週
			for(int i=0;i<16;i++) {
				LightBullet bullet = Instantiate (ballet, this.transform.parent.position, Quaternion.identity) as LightBullet;
				bullet.sun = sun;

				bullet.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);

				// ベクトルを作る
				Vector3 start = new Vector3 (0, -20, 0);
				Vector3 rot = Quaternion.Euler (0, 0, 22.5f * i + sun.transform.localEulerAngles.z) * start;

				// ちょっと待ってから光玉をとっとこ走らせる
				Sequence seqBullet = DOTween.Sequence ();
				seqBullet.AppendInterval (0.1f);
				seqBullet.Append(bullet.transform.DOMove(rot, 2.5F).SetRelative().SetEase(Ease.Linear));
				seqBullet.Join(bullet.transform.DOScale(new Vector3(2.5f, 2.5f, 2.0f), 2.5F).SetEase(Ease.Linear));

				// 到着したら削除
				seqBullet.AppendCallback (() => {
					Destroy(bullet.gameObject);
				});
			}
		}
	}

	/**
	 * 更新時の派生処理
	 */
	override protected void updateStopExe() {
		// Pushes the next ring 9999 s away once the light times out.
		ctBallet.max = 9999;
	}
}
