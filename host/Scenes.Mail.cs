using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// The mail list: MailController with the MailItem prefab, its back/about/review buttons and one
	/// button per other app.
	/// </summary>
	static void buildMail()
	{
		MailController c = controller<MailController>("MailController");
		GameObject item = EngineHost.newPrefab("MailItem");
		c.preMailItem = fill(item.AddComponent<MailItem>());
		button("goBack", c.gameObject, c.goBack);
		button("goAbout", c.gameObject, c.goAbout);
		button("goReview", c.gameObject, c.goReview);
		foreach (string tag in new[] { "tera", "uma", "kumanta", "kumavs" })
		{
			button("goApp_" + tag, c.gameObject, () => c.goApp(tag));
		}
	}

	/// <summary>
	/// The about screen: AboutController with its three LinkItems, the epilogue shortcut and back.
	/// </summary>
	static void buildAbout()
	{
		AboutController c = controller<AboutController>("AboutController");
		c.linkItemSound = fill(add<LinkItem>("linkItemSound", c.gameObject));
		c.linkItemLace = fill(add<LinkItem>("linkItemLace", c.gameObject));
		c.linkItemTeam = fill(add<LinkItem>("linkItemTeam", c.gameObject));
		wire(c.btnEnding, c.goEpilogue);
		button("goBack", c.gameObject, c.goBack);
	}
}
