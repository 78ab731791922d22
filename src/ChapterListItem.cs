using UnityEngine;
using UnityEngine.UI;

public class ChapterListItem : MonoBehaviour
{
	public Text textChapter;
	public Text textTitle;

	public string chapterId;

	public Button btnSelect;

	// Use this for initialization
	void Awake()
	{
		selectChapter( false );
	}

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	// 選択
	public void selectChapter( bool select )
	{
		if ( select )
		{
			textChapter.color = Color.white;
			textTitle.color = Color.white;
		}
		else
		{
			// Light blue for unselected; selected entries turn white.
			Color c = new Color( 0.729f, 0.831f, 1.0f, 1.0f );

			textChapter.color = c;
			textTitle.color = c;
		}
	}
}
