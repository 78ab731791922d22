/*
 * Shows the chapter label, money and remaining continues, reading money from GameManager and the
 * continue count from PrefUtils on each refresh. Start fills both counters, and the Anime variants
 * can also pulse the text.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

// 情報表示
public class StatusPanel : MonoBehaviour
{
	// 章情報
	public Text textChapter;

	// 所持金
	public Text textMoney;

	// いのち
	public Text textLife;

	// Use this for initialization
	void Awake()
	{
		// Starts blank; no member of this class fills it.
		textChapter.text = string.Empty;
	}

	// Use this for initialization
	void Start()
	{
		updateTextMoney();

		updateTextLife();
	}

	// Update is called once per frame
	void Update()
	{
	}

	// 所持金表示
	public void updateTextMoney()
	{
		updateTextMoneyAnime( false );
	}

	// アニメーション付所持金表示
	public void updateTextMoneyAnime( bool anime )
	{
		int money = GameManager.getMoney();
		// Zero-padded to six digits: 1234 shows as x001234, and larger values print in full.
		textMoney.text = "x" + string.Format( "{0:000000}", money );

		if ( anime )
		{
			// Grows to 1.2 over 0.5 s and back over 0.5 s, a 1 s pulse.
			Sequence seq = DOTween.Sequence();

			seq.Append( textMoney.transform.DOScale( new Vector3( 1.2f, 1.2f, 1.0f ), 0.5f ) );
			seq.Append( textMoney.transform.DOScale( new Vector3( 1.0f, 1.0f, 1.0f ), 0.5f ) );
		}
	}

	// いのち表示
	public void updateTextLife()
	{
		int cnt = PrefUtils.loadContinueCnt();

		// Three digits: 7 shows as x007.
		textLife.text = "x" + string.Format( "{0:000}", cnt );
	}

	// アニメーション付いのち表示
	public void updateTextLifeAnime( bool anime )
	{
		int cnt = PrefUtils.loadContinueCnt();

		textLife.text = "x" + string.Format( "{0:000}", cnt );

		if ( anime )
		{
			Sequence seq = DOTween.Sequence();

			seq.Append( textLife.transform.DOScale( new Vector3( 1.2f, 1.2f, 1.0f ), 0.5f ) );
			seq.Append( textLife.transform.DOScale( new Vector3( 1.0f, 1.0f, 1.0f ), 0.5f ) );
		}
	}
}
