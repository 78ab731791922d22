using UnityEngine;
using DG.Tweening;

/// <summary>
/// カボチャ.
/// </summary>
public class EnemyCabocha : Enemy {


	/**
	 * 移動処理
	 */
	public override void move ()
	{
	}
}
