/*
 * Covers the mail and about screens, reached from chapter select. startAtChapter writes the raw
 * topicAndroid store file, marks Chapter01 cleared to skip the tutorial, starts the host and waits
 * for chapter select. rows returns the mail rows in child order, which is the order shown. The
 * tests check sorting by version, skipping of bad records, the saved mail version, the "open URL"
 * lines printed by buttons, and the about credits.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The mail and about screens, reached from the chapter select with the tutorial cleared.
/// </summary>
public class MailTests
{
	/// <summary>
	/// Welcome has version 1.0 and News the higher 1.2.
	/// </summary>
	const string welcome = "{\"objectId\":\"a1\",\"version\":\"1.0\",\"msg\":\"Welcome\",\"url\":\"https://example.com/welcome\"}";
	const string news = "{\"objectId\":\"a2\",\"version\":\"1.2\",\"msg\":\"News\",\"url\":\"https://example.com/news\"}";

	/// <summary>
	/// Starts past the tutorial with these topicAndroid records (raw JSON of the store file) and
	/// opens the chapter select.
	/// </summary>
	static Harness startAtChapter(string store)
	{
		Harness h = new Harness();
		Directory.CreateDirectory(Path.Combine(h.data, "ncmb"));
		File.WriteAllText(Path.Combine(h.data, "ncmb", "topicAndroid.json"), store);
		PlayerPrefs.SetInt("KEY_CHAPTER_CLEAR_Chapter01", 1);
		h.start();
		h.run("wait 1.5");
		return h;
	}

	static List<MailItem> rows(Harness h)
	{
		List<MailItem> items = new List<MailItem>();
		// Child order of the contents is the order of the list.
		foreach (Transform t in h.find<MailController>().contents.transform) items.Add(t.GetComponent<MailItem>());
		return items;
	}

	[Fact]
	public void mailListsRecordsAndClearsTheBadge()
	{
		using Harness h = startAtChapter("[" + welcome + "," + news + "]");
		// The stored mail version is below the store's highest, so the badge shows.
		Assert.True(h.find<ChapterController>().imageNewMail.gameObject.activeSelf);
		// URL button 1 is on the top row, News.
		string log = h.run("click goMail", "wait 1", "click btnUrl 1");
		Assert.Equal("MailScene", EngineHost.currentScene);
		Assert.Equal(new[] { "News", "Welcome" }, rows(h).Select(r => r.textMail.text));
		Assert.False(h.find<MailController>().textMailMsg.gameObject.activeSelf);
		Assert.Contains("open URL https://example.com/news", log);
		h.run("click goBack", "wait 1.5");
		Assert.Equal("ChapterScene", EngineHost.currentScene);
		// Opening the mail list clears the badge on return.
		Assert.False(h.find<ChapterController>().imageNewMail.gameObject.activeSelf);
	}

	[Fact]
	public void mailRowsFollowTheRecordRules()
	{
		using Harness h = startAtChapter("[" + welcome + ","
			+ "{\"version\":\"1.1\",\"msg\":\"Empty\",\"url\":\"\"},"
			+ "{\"version\":\"1.15\",\"msg\":5,\"url\":\"https://example.com/bad\"},"
			+ "{\"version\":\"0.9\",\"msg\":\"Missing\"}," + news + "]");
		h.run("click goMail", "wait 1");
		List<MailItem> items = rows(h);
		// Highest version first; the bad record (a number for msg) skips only itself.
		Assert.Equal(new[] { "News", "Empty", "Welcome", "Missing" }, items.Select(r => r.textMail.text));
		// The URL button shows only for a non-empty url; an empty or missing url hides it.
		Assert.Equal(new[] { true, false, true, false }, items.Select(r => r.btnUrl.gameObject.activeSelf));
		Assert.Contains("mail error", h.log);
		// The highest listed version, 1.2, is saved as the read mark.
		Assert.Equal("1.2", PrefUtils.loadMailVersion());
		// URL button 2 opens Welcome, since the Empty row between them has its button hidden.
		Assert.Contains("open URL https://example.com/welcome", h.run("click btnUrl 2"));
	}

	[Fact]
	public void unreadableStoreShowsTheFailureMessage()
	{
		using Harness h = startAtChapter("{\"not\":\"an array\"}");
		h.run("click goMail", "wait 1");
		MailController c = h.find<MailController>();
		Assert.True(c.textMailMsg.gameObject.activeSelf);
		Assert.Equal("获取通知失败嗷", c.textMailMsg.text);
		Assert.Empty(rows(h));
		Assert.Equal("0.0", PrefUtils.loadMailVersion());
	}

	[Fact]
	public void mailButtonsOpenStorePagesAndScenes()
	{
		using Harness h = startAtChapter("[]");
		h.run("click goMail", "wait 1");
		// Each button prints its URL in click order; goReview also raises the saved review count
		// to 1.
		string log = h.run("click goApp_tera", "click goApp_uma", "click goApp_kumanta", "click goApp_kumavs", "click goReview");
		Assert.Equal(new[] { GameDefine.URL_APP_TERA, GameDefine.URL_APP_UMA, GameDefine.URL_APP_KUMANTA,
			GameDefine.URL_APP_KUMAVS, GameDefine.URL_APP_SUN }.Select(u => "open URL " + u),
			log.Split('\n').Where(l => l.StartsWith("open URL")).Select(l => l.Trim()));
		Assert.Equal(1, PrefUtils.loadReviewClicked());
		h.run("click goAbout", "wait 1");
		Assert.Equal("AboutScene", EngineHost.currentScene);
	}

	[Fact]
	public void aboutShowsCreditsAndVersion()
	{
		using Harness h = startAtChapter("[]");
		h.run("click btnAbout", "wait 1");
		AboutController c = h.find<AboutController>();
		// The three credit links show their titles in this order.
		Assert.Equal(new[] { "BGM/SE", "レース素材", "製作" },
			new[] { c.linkItemSound, c.linkItemLace, c.linkItemTeam }.Select(l => l.textTitle.text));
		Assert.Equal("Sample Studio", c.linkItemTeam.textName.text);
		Assert.Equal("App Version " + Application.version, c.textAppVersion.text);
		// Each link button prints an "open URL" line.
		string log = h.run("click btnLink 1", "click btnLink 2", "click btnLink 3");
		Assert.Contains("open URL https://maoudamashii.jokersounds.com/", log);
		Assert.Contains("open URL http://da-lace.com/", log);
		Assert.Contains("open URL http://studio.example/", log);
		// The epilogue shortcut is hidden while its debug flag is off; its wiring plays it in hard mode.
		Assert.False(c.btnEnding.gameObject.activeSelf);
		// Invoking onClick directly works even while the button is hidden: it sets hard mode and
		// loads the epilogue.
		c.btnEnding.onClick.Invoke();
		h.run("wait 1");
		Assert.True(GameManager.modeHard);
		Assert.Equal("EpilogueScene", EngineHost.currentScene);
	}

	[Fact]
	public void aboutBackGoesToChapterSelect()
	{
		using Harness h = startAtChapter("[]");
		// Back from About returns to chapter select.
		h.run("click btnAbout", "wait 1", "click goBack", "wait 1.5");
		Assert.Equal("ChapterScene", EngineHost.currentScene);
	}
}
