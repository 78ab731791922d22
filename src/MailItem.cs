using UnityEngine;
using UnityEngine.UI;

// メール
public class MailItem : MonoBehaviour
{
	// テキスト
	public Text textMail;

	// リンク
	public Button btnUrl;

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
