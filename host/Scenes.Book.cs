using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// The bestiary: the list of entries, the detail panel with the open and story buttons, the
	/// story panel (a ScrollRect) and the status panel.
	/// </summary>
	static void buildBook()
	{
		BookController c = controller<BookController>("BookController");
		// The price and the open button show only on the unopened panel, the detail text with
		// the story button and the image toggle on the opened one.
		c.textMoney.transform.SetParent(c.goOpen.transform);
		c.buttonOpen.transform.SetParent(c.goOpen.transform);
		c.textDetail.transform.SetParent(c.goDetail.transform);
		c.buttonStory.transform.SetParent(c.goDetail.transform);
		c.buttonChange.transform.SetParent(c.goDetail.transform);
		// The story panel scrolls the story text and has the close button. The mode button stays
		// outside it: selectBook relabels it while the panel is hidden, which needs it active.
		c.storyPanel.AddComponent<ScrollRect>();
		c.storyPanel.transform.SetParent(c.storyPanelBase.transform);
		c.textStory.transform.SetParent(c.storyPanel.transform);
		c.buttonCloseStory.transform.SetParent(c.storyPanelBase.transform);
		c.statusPanel = fill(add<StatusPanel>("statusPanel", c.transform.parent.gameObject));
		GameObject item = EngineHost.newPrefab("BookListItem");
		c.preBookItem = fill(item.AddComponent<BookListItem>());
		wire(c.buttonOpen, c.openBookInfo);
		wire(c.buttonChange, c.change);
		wire(c.buttonStory, c.loadStory);
		wire(c.buttonCloseStory, c.closeStoryPanel);
		wire(c.buttonChangeStory, c.changeStoryMode);
		button("goBack", c.gameObject, c.goBack);
	}
}
