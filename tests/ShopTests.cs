/*
 * Exercises the shop and present scenes through the harness, with the data folder standing in for
 * the NCMB store and saved prefs. Backend classes are seeded by writing JSON files, and results
 * are read back with NCMBQuery and from PlayerPrefs.json on disk. `openShop` always marks
 * Chapter01 cleared before starting, because the shop is reached from chapter select.
 * `IAPStore.testPayNext` makes only the next purchase paid, and any other buy fails. The present
 * scene opens after three goPresent clicks in the shop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using NCMB;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Issue 6: the shop (catalog items, purchases and their records, the bear, the present entry) and
/// the present codes.
/// </summary>
public class ShopTests
{
	static void writeStore(Harness h, string className, string json)
	{
		Directory.CreateDirectory(Path.Combine(h.data, "ncmb"));
		// One file per class, so a test can seed records before the scene starts.
		File.WriteAllText(Path.Combine(h.data, "ncmb", className + ".json"), json);
	}

	static List<NCMBObject> records(string className)
	{
		List<NCMBObject> found = null;
		// Relies on the callback having run before the return; otherwise null comes back.
		new NCMBQuery<NCMBObject>(className).FindAsync((list, e) => { Assert.Null(e); found = list; });
		return found;
	}

	static int savedInt(Harness h, string key)
	{
		using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(h.data, "PlayerPrefs.json")));
		// Reads the file rather than the in-memory prefs, so a value counts only once written to
		// disk; a missing key reads as 0.
		return doc.RootElement.TryGetProperty(key, out JsonElement v) ? v.GetInt32() : 0;
	}

	/// <summary>Starts with Chapter01 cleared and opens the shop from chapter select.</summary>
	static ShopController openShop(Harness h)
	{
		PlayerPrefs.SetInt("KEY_CHAPTER_CLEAR_Chapter01", 1);
		h.start();
		h.run("wait 2");
		// `run` returns the log text, where each scene announces itself with a banner.
		Assert.Contains("== ShopScene ==", h.run("click btnShop", "wait 1"));
		return h.find<ShopController>();
	}

	[Fact]
	public void shopListsTheCatalogAndAnUnpaidBuyFailsWithARecord()
	{
		using var h = new Harness();
		ShopController c = openShop(h);
		ShopItem[] items = c.itemList.GetComponentsInChildren<ShopItem>();
		Assert.Equal(new[] { "Orb x1000", "Continue x10", "Continue x30" }, Array.ConvertAll(items, i => i.textName.text));
		Assert.Equal("Item/item_continue_plus_a", items[1].image.sprite.name);
		Assert.Equal("¥360", items[2].btnBuy.GetComponentInChildren<UnityEngine.UI.Text>().text);
		Assert.Equal(440f, items[2].transform.localPosition.x);

		// No payment is queued, so the store reports PurchasingUnavailable and a failed record is
		// stored.
		Assert.Contains("PurchaseFailureReason: PurchasingUnavailable", h.run("click btnBuy 1"));
		Assert.Contains("(PurchasingUnavailable)", c.textKumaMsg.text);
		NCMBObject r = Assert.Single(records("shoprecord"));
		Assert.Equal("orb_plus_a", r["productId"]);
		Assert.Equal(false, r["result"]);
		Assert.Equal(PrefUtils.loadUserId(), r["userId"]);
		Assert.Equal(0, GameManager.getMoney());
	}

	[Fact]
	public void failureRecordLeavesOutTheUserIdWhenNoneIsStored()
	{
		using var h = new Harness();
		// With userrecord seeded as an empty object no user id is loaded, and the failure record
		// has no userId.
		writeStore(h, "userrecord", "{}");
		ShopController c = openShop(h);
		Assert.Equal("", PrefUtils.loadUserId());
		h.run("click btnBuy 3");
		NCMBObject r = Assert.Single(records("shoprecord"));
		Assert.Null(r["userId"]);
		Assert.Equal(false, r["result"]);
	}

	[Theory]
	[InlineData(1, "orb_plus_a", 1000, 0, "三文鱼切片")]
	[InlineData(2, "continue_plus_a", 0, 10, "鲑鱼饭团")]
	[InlineData(3, "continue_plus_b", 0, 30, "新鲜三文鱼")]
	public void paidPurchaseGivesItsProduct(int n, string id, int money, int continues, string msg)
	{
		using var h = new Harness();
		PlayerPrefs.SetInt("KEY_CONTINUE_CNT", 5);
		ShopController c = openShop(h);
		// Only the next purchase is answered as paid.
		IAPStore.testPayNext();
		h.run("click btnBuy " + n, "wait 0.5");
		Assert.Equal(money, GameManager.getMoney());
		Assert.Equal(5 + continues, PrefUtils.loadContinueCnt());
		Assert.Equal(money, savedInt(h, "KEY_MONEY"));
		Assert.Equal(5 + continues, savedInt(h, "KEY_CONTINUE_CNT"));
		Assert.Contains(msg, c.textKumaMsg.text);
		// A money product enlarges the money text and a continue product enlarges the life text.
		UnityEngine.UI.Text animated = money > 0 ? c.statusPanel.textMoney : c.statusPanel.textLife;
		Assert.True(animated.transform.localScale.x > 1.1f);
		Assert.True(c.GetComponent<AudioSource>().isPlaying);
		NCMBObject r = Assert.Single(records("shoprecord"));
		Assert.Equal(id, r["productId"]);
		Assert.Equal(true, r["result"]);
		Assert.NotNull(r["receipt"]);
		// The store answers paid only once.
		h.run("click btnBuy " + n);
		Assert.Equal(money, GameManager.getMoney());
		Assert.Equal(2, records("shoprecord").Count);
	}

	[Fact]
	public void unknownPaidProductIsLoggedAndGivesNothing()
	{
		using var h = new Harness();
		ShopController c = openShop(h);
		const BindingFlags inner = BindingFlags.NonPublic | BindingFlags.Instance;
		// Builds ProductDefinition and Product through their non-public constructors, for an id
		// "gem" that the catalog lacks, with receipt "r".
		object def = Activator.CreateInstance(typeof(ProductDefinition), inner, null, new object[] { "gem", "gem" }, null);
		var p = (Product)Activator.CreateInstance(typeof(Product), inner, null, new object[] { def, "r" }, null);
		h.run("wait 0.1");
		// Saves the log so that only output from the call below is searched.
		string before = h.log;
		c.onPurchaseSucceed(p);
		Assert.Contains("Unrecognized productId \"gem\"", h.log.Substring(before.Length));
		Assert.Equal(0, GameManager.getMoney());
		Assert.Equal(true, Assert.Single(records("shoprecord"))["result"]);
	}

	[Fact]
	public void bearCyclesItsLinesAndButtonsLeaveTheShop()
	{
		using var h = new Harness();
		ShopController c = openShop(h);
		var lines = new List<string>();
		for (int i = 0; i < 27; i++)
		{
			h.run("click pressKuma");
			lines.Add(c.textKumaMsg.text);
		}
		Assert.Equal("好痛！", lines[0]);
		Assert.Equal("即便如此 您还是要打吗", lines[24]);
		// The 26th press shows the first line again, so the bear cycles through 25 lines.
		Assert.Equal(lines[0], lines[25]);
		Assert.Equal("非、非常抱歉，大小姐", lines[26]);
		// Two goPresent clicks do not open the present scene; the third does.
		Assert.DoesNotContain("PresentScene", h.run("click goPresent", "click goPresent", "wait 1"));
		Assert.Contains("== PresentScene ==", h.run("click goPresent", "wait 1"));
		h.run("click goBack", "wait 1.5");
		Assert.Contains("== ShopScene ==", h.run("click btnShop", "wait 1"));
		Assert.Contains("== ChapterScene ==", h.run("click back", "wait 1.5"));
	}

	/// <summary>
	/// Code pA is unused and code pB is already used.
	/// </summary>
	const string presents = "[{\"objectId\": \"pA\", \"passcode\": \"00001111\", \"used\": 0},"
		+ " {\"objectId\": \"pB\", \"passcode\": \"00002222\", \"used\": 1}]";

	static PresentController openPresent(Harness h)
	{
		openShop(h);
		h.run("click goPresent", "click goPresent", "click goPresent", "wait 1");
		return h.find<PresentController>();
	}

	[Fact]
	public void serverCodeIsRedeemedOnce()
	{
		using var h = new Harness();
		writeStore(h, "present", presents);
		PresentController c = openPresent(h);
		Assert.Equal("请输入代码嗷", c.textMsg.text);
		h.run("type 00001111", "click inputOk", "wait 0.5");
		Assert.Equal("核对完成了嗷！", c.textMsg.text);
		Assert.Equal(1000, savedInt(h, "KEY_MONEY"));
		Assert.Equal(30, savedInt(h, "KEY_CONTINUE_CNT"));
		Assert.True(c.statusPanel.textMoney.transform.localScale.x > 1.1f);
		Assert.True(c.statusPanel.textLife.transform.localScale.x > 1.1f);
		NCMBObject r = records("present").Find(o => o.ObjectId == "pA");
		// Redeeming marks pA used on the server, read back as a long.
		Assert.Equal(1L, r["used"]);
		// The input still holds the same code, which is now refused and gives nothing more.
		h.run("click inputOk");
		Assert.Equal("非常抱歉，这个代码无法使用嗷(c0002)", c.textMsg.text);
		Assert.Equal(1000, GameManager.getMoney());
	}

	[Theory]
	[InlineData("00001111", "{\"used\": 0}", "非常抱歉，这个代码无法使用嗷(c0001)")]
	[InlineData("1111", presents, "这个代码无法使用嗷")]
	public void codeIsRefused(string code, string store, string msg)
	{
		using var h = new Harness();
		writeStore(h, "present", store);
		PresentController c = openPresent(h);
		h.run("type " + code, "click inputOk");
		Assert.Equal(msg, c.textMsg.text);
		Assert.Equal(0, GameManager.getMoney());
	}

	[Fact]
	public void reservedCodeGivesCrossLightOnce()
	{
		using var h = new Harness();
		PresentController c = openPresent(h);
		h.run("type " + GameDefine.CODE_YOYAKU, "click inputOk", "wait 1.5");
		Assert.Equal("非常感谢嗷！！", c.textMsg.text);
		Assert.Equal(1f, c.imagePresent.transform.localScale.x, 2);
		// The reserved code gives 10 cross lights.
		Assert.Equal(10, savedInt(h, "KEY_LIGHT_CNT_" + GameDefine.LIGHT_CROSS));
		// The count is changed to 3 so the refusal below can be shown to add nothing.
		PlayerPrefs.SetInt("KEY_LIGHT_CNT_" + GameDefine.LIGHT_CROSS, 3);
		h.run("click inputOk");
		Assert.Equal("这个代码已经使用过了嗷", c.textMsg.text);
		Assert.Equal(3, PrefUtils.loadLightCnt(GameDefine.LIGHT_CROSS));
	}
}
