/*
 * Holds one light's data and drives its list button: setupItem chooses the used look, grey and
 * disabled, or the open look, white with the price text and icon shown, and selectItem turns the
 * button yellow.
 */
using UnityEngine;
using UnityEngine.UI;

public class LightInfo
{
	public string id;

	public string name = string.Empty;

	public string detail = string.Empty;

	public float speed;

	public int attack;

	public int time;

	public int money;

	public string img;

	public bool used;
};

public class LightItem : MonoBehaviour
{
	public Text textMoney;

	public Image raceImage;
	public Image moneyImage;

	public Button btnRace;

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	// 初期化設定
	public void setupItem( bool used )
	{
		if ( used )
		{
			usedItem();
		}
		else
		{
			openItem();
		}
	}

	// アイテム開放処理
	private void openItem()
	{
		btnRace.image.color = Color.white;

		textMoney.gameObject.SetActive(true);
		moneyImage.gameObject.SetActive(true);
	}

	// アイテム使用中処理
	private void usedItem()
	{
		// 灰色
		btnRace.image.color = Color.gray;
		// With the component disabled, the button no longer responds to clicks.
		btnRace.enabled = false;
	}

	// アイテムクローズ
	private void closeItem()
	{
		btnRace.image.color = Color.gray;
	}

	// 選択中
	public void selectItem()
	{
		btnRace.image.color = Color.yellow;
	}
}
