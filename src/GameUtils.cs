/*
 * An extension on a DOTween sequence queues a callback. When the sequence reaches it, the callback
 * activates the direct children of go named name and deactivates every other direct child.
 */
using UnityEngine;
using DG.Tweening;

/**
 * ゲームユーティリティクラス
 */
public static class GameUtils {

	/**
	 * スプライトゲームオブジェクト配下の画像入れ替えシーケンシャル処理をセットする
	 */
	public static void showSimpleSprite(this Sequence seq, GameObject go, string name) {
		seq.AppendCallback (() => {
			// 使わないスプライトは非表示に
			foreach (Transform child in go.transform) {
				if (child.gameObject.name == name) {
					child.gameObject.SetActive (true);
				} else {
					child.gameObject.SetActive (false);
				}
			}
		});
	}
}
