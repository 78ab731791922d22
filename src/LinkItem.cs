using UnityEngine;
using UnityEngine.UI;

public class LinkItem : MonoBehaviour
{
	public Text textTitle;
	public Text textName;

	public Button btnLink;

	// Use this for initialization
	void Start()
	{

	}
	
	// Update is called once per frame
	void Update()
	{
	}

	// セットアップ
	public void setup( string title, string name, string url )
	{
		textTitle.text = title;
		textName.text = name;

		// A null or empty url leaves the button with no listener, so a click does nothing.
		if ( !string.IsNullOrEmpty( url ) )
		{
			// Each call adds another listener; setting up the same item twice opens the page
			// twice.
			btnLink.onClick.AddListener( delegate{ openBrowser( url ); } );
		}
	}

	// ブラウザを開く
	private void openBrowser( string url )
	{
		Application.OpenURL( url );
	}
}
