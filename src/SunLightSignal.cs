/*
 * startExe starts a looping beam pulse. Each cycle waits 1 s, widens the beam to 2 over 1.6 s,
 * holds for 1 s and shrinks it to nothing over 1.6 s, and its closing callback starts the next
 * cycle. updateStopExe kills the current cycle when the limit runs out.
 */
using System.Linq;
using UnityEngine;
using DG.Tweening;

/**
 * 太陽ライト
 */
public class SunLightSignal : SunLight {

	// アニメーションシーケンス
	private Sequence seq;

	/**
	 * スタート時の派生処理
	 */
	override protected void startExe() {
		lightScaleAction ();
	}

	/**
	 * ライトのサイズ変化アクション
	 */
	private void lightScaleAction() {
		// 回転してない場合はやらない
		if (!updateFlg) {
			// A light whose updateFlg is false never starts the loop.
			return;
		}

		// 若干待って
		seq = DOTween.Sequence ();
		seq.AppendInterval (1f);
		// 小さく
		seq.Append(lightObject.transform.DOScale(new Vector3(0, 2, 0), 0.1f));
		// 大きく
		seq.Append(lightObject.transform.DOScale(new Vector3(2, 2, 0), 1.5F));

		// 若干待って
		seq.AppendInterval (1f);

		// 小さく
		seq.Append(lightObject.transform.DOScale(new Vector3(0, 2, 0), 1.5f));
		// もっと小さく
		seq.Append(lightObject.transform.DOScale(new Vector3(0, 0, 0), 0.1F));

		// おんなじことをする
		seq.AppendCallback (() => {
			lightScaleAction();
		});
	}

	/**
	 * 更新時の派生処理
	 */
	override protected void updateStopExe() {
		seq.Kill (false);
	}
}
