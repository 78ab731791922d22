using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// The shop: the bear and its message, the item list with the ShopItem prefab (its buy button
	/// an IAPButton wired to the controller's purchase handlers, the price in the button's Text),
	/// the status panel, and the item sound on the controller.
	/// </summary>
	static void buildShop()
	{
		ShopController c = controller<ShopController>("ShopController");
		c.statusPanel = fill(add<StatusPanel>("statusPanel", c.transform.parent.gameObject));
		c.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "seItem" };
		GameObject item = EngineHost.newPrefab("ShopItem");
		c.shopItemPrefab = fill(item.AddComponent<ShopItem>());
		IAPButton iap = c.shopItemPrefab.btnBuy.gameObject.AddComponent<IAPButton>();
		iap.onPurchaseComplete.AddListener(c.onPurchaseSucceed);
		iap.onPurchaseFailed.AddListener(c.OnPurchaseFailed);
		button("pressKuma", c.gameObject, c.pressKuma);
		button("goPresent", c.gameObject, c.goPresent);
		button("back", c.gameObject, c.back);
	}

	/// <summary>
	/// The present-code screen: the code field, the message, the present image and the status panel.
	/// </summary>
	static void buildPresent()
	{
		PresentController c = controller<PresentController>("PresentController");
		c.statusPanel = fill(add<StatusPanel>("statusPanel", c.transform.parent.gameObject));
		button("inputOk", c.gameObject, c.inputOk);
		button("goBack", c.gameObject, c.goBack);
	}
}
