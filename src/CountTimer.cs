/**
 * カウンタタイマー
 */
public class CountTimer {
	/// <summary>
	/// Time accumulated by update; reset puts it back to zero.
	/// </summary>
	public float cnt;
	public float max;

	/**
	 * コンストラクタ
	 */
	public CountTimer(float max) {
		this.cnt = 0;
		this.max = max;
	}

	/**
	 * 時刻チェック
	 */
	public bool isTimeout() {
		// True once the accumulated time reaches max, so a max of 0 or less counts as timed out
		// immediately.
		return max <= cnt;
	}
	
	/**
	 * リセット
	 */
	public void reset() {
		cnt = 0;
	}
	
	/**
	 * 時計を回す
	 */
	public void update(float dt) {
		cnt += dt;
	}
}
