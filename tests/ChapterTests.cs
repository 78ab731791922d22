/*
 * Covers startup, chapter select, the new-mail badge and the user record kept in the NCMB store.
 * clear marks chapters as cleared before start. writeStore puts one JSON file per class under the
 * data folder's ncmb directory, where the store reads its records. find reads the result straight
 * after FindAsync returns, so it depends on the callback having already run; otherwise it returns
 * null. rows lists the chapter rows currently shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NCMB;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Issue 2: the start, chapter select, the new-mail badge and the user record.
/// </summary>
public class ChapterTests
{
	static void clear(params string[] chapters)
	{
		// Same key scheme as the game: the prefix plus the chapter id.
		foreach (string c in chapters) PlayerPrefs.SetInt("KEY_CHAPTER_CLEAR_" + c, 1);
	}

	static void writeStore(Harness h, string className, string json)
	{
		Directory.CreateDirectory(Path.Combine(h.data, "ncmb"));
		File.WriteAllText(Path.Combine(h.data, "ncmb", className + ".json"), json);
	}

	static List<NCMBObject> find(NCMBQuery<NCMBObject> query)
	{
		List<NCMBObject> found = null;
		// The assert inside the callback fails the test if the query reports an error.
		query.FindAsync((list, e) => { Assert.Null(e); found = list; });
		return found;
	}

	static ChapterListItem[] rows(Harness h)
	{
		return h.find<ChapterController>().contentsLight.GetComponentsInChildren<ChapterListItem>();
	}

	[Fact]
	public void startCountsThePlayAndASecondStartSeesIt()
	{
		using var h = new Harness();
		h.start();
		// Scene loads print a "== Name ==" header, which the tests use to see which scene came up.
		Assert.Contains("== ChapterScene ==", h.run("wait 1.5"));
		Assert.Equal(1, PlayerPrefs.GetInt("KEY_PLAY_CNT"));
		Assert.NotNull(GameManager.chapterList);
		Assert.Equal(5, GameManager.lightInfoList.Count);
		// The restart keeps the data folder, so the play count read back goes from 1 to 2.
		h.restart();
		h.run("wait 1.5");
		Assert.Equal(2, PlayerPrefs.GetInt("KEY_PLAY_CNT"));
	}

	[Fact]
	public void tutorialHidesButtonsAndSelectsTheFirstRow()
	{
		using var h = new Harness();
		h.start();
		// With nothing cleared this is the tutorial: one row, the shop, book and hard-mode
		// controls hidden, and three continues granted.
		h.run("wait 4");
		ChapterController c = h.find<ChapterController>();
		Assert.Single(rows(h));
		Assert.False(c.btnShop.gameObject.activeSelf);
		Assert.False(c.btnBook.gameObject.activeSelf);
		Assert.False(c.goModeHard.activeSelf);
		Assert.Equal(Color.white, rows(h)[0].textChapter.color);
		// Chapter01 is not cleared, so its art uses the "_white" variant.
		Assert.Equal("ChapterImg/" + GameManager.chapterList.chapterInfoList[0].thumbnail + "_white", c.imageChapter.sprite.name);
		Assert.Equal(3, PlayerPrefs.GetInt("KEY_CONTINUE_CNT"));
	}

	[Fact]
	public void selectingARowShowsItsArtworkAndPlayLoadsTheMainScene()
	{
		using var h = new Harness();
		clear("Chapter01", "Chapter02");
		h.start();
		h.run("wait 3");
		ChapterController c = h.find<ChapterController>();
		// Two cleared chapters give three rows: those two plus the next one.
		Assert.Equal(3, rows(h).Length);
		Assert.True(c.btnShop.gameObject.activeSelf);
		Assert.False(c.btnPlay.gameObject.activeSelf);
		// With three rows the list is scrolled to 1 - 1/3, about 0.667, within three decimals.
		Assert.Equal(1f - 1f / 3f, c.scrollView.GetComponent<ScrollRect>().verticalNormalizedPosition, 3);
		// Play is hidden until a row is chosen, so this click leaves no MainScene header.
		h.run("click btnPlay");
		Assert.DoesNotContain("== MainScene ==", h.run("wait 2"));

		// Row 2, Chapter02, is cleared and shows its plain art; row 3, Chapter03, is not cleared
		// and shows the "_white" art.
		h.run("click btnSelect 2", "wait 3");
		string thumb = GameManager.chapterList.chapterInfoList[1].thumbnail;
		Assert.Equal("ChapterImg/" + thumb, c.imageChapter.sprite.name);
		Assert.Equal(Color.white, rows(h)[1].textChapter.color);
		Assert.NotEqual(Color.white, rows(h)[0].textChapter.color);
		h.run("click btnSelect 3", "wait 3");
		Assert.Equal("ChapterImg/" + GameManager.chapterList.chapterInfoList[2].thumbnail + "_white", c.imageChapter.sprite.name);

		// Each click flips the saved language, EN then back to JP.
		h.run("click btnLang");
		Assert.Equal(GameDefine.LANG_EN, PrefUtils.loadLang());
		h.run("click btnLang");
		Assert.Equal(GameDefine.LANG_JP, PrefUtils.loadLang());

		h.run("click btnPlay");
		Assert.Contains("== MainScene ==", h.run("wait 1.5"));
		Assert.False(GameManager.modeHard);
		// Play starts the selected uncleared Chapter03 in normal mode.
		Assert.Equal("Chapter03", GameManager.currentChapterInfo.chapterId);
	}

	[Fact]
	public void hardModeOpensAfterChapter07AndHardPlayFollowsThePreviousHardClear()
	{
		using var h = new Harness();
		// Seven clears open hard mode; only Chapter01 has a hard clear.
		clear("Chapter01", "Chapter02", "Chapter03", "Chapter04", "Chapter05", "Chapter06", "Chapter07");
		PlayerPrefs.SetInt("KEY_CHAPTER_HARD_CLEAR_Chapter01", 1);
		h.start();
		h.run("wait 3");
		ChapterController c = h.find<ChapterController>();
		Assert.Equal(7, rows(h).Length);
		string thumb = GameManager.chapterList.chapterInfoList[0].thumbnail;
		Assert.Equal("ChapterImg/Hard/" + thumb + "_hard", c.imageChapterHard.sprite.name);
		Assert.True(c.btnPlayHard.gameObject.activeInHierarchy);

		// Hard play of Chapter03 would need a Chapter02 hard clear, which is not saved, so hard
		// play and the hard panel hide.
		h.run("click btnSelect 3", "wait 3");
		Assert.False(c.btnPlayHard.gameObject.activeSelf);
		Assert.False(c.goModeHard.activeSelf);
		// Chapter02 follows the saved Chapter01 hard clear, so its hard play is offered.
		h.run("click btnSelect 2", "wait 3");
		Assert.True(c.btnPlayHard.gameObject.activeInHierarchy);
		Assert.EndsWith("_hard_white", c.imageChapterHard.sprite.name);
		h.run("click btnPlayHard");
		Assert.Contains("== MainScene ==", h.run("wait 1.5"));
		Assert.True(GameManager.modeHard);
	}

	/// <summary>
	/// The badge shows when the saved mail version 1.0 is below the store's 1.1; an equal version
	/// or an unreadable store shows none.
	/// </summary>
	[Theory]
	[InlineData("1.0", "[{\"objectId\":\"a\",\"version\":\"1.1\"}]", true)]
	[InlineData("1.1", "[{\"objectId\":\"a\",\"version\":\"1.1\"}]", false)]
	[InlineData("0.0", "not json", false)]
	public void newMailBadgeFollowsTheStore(string storedVersion, string store, bool badge)
	{
		using var h = new Harness();
		clear("Chapter01");
		PlayerPrefs.SetString("KEY_MAIL_VERSION", storedVersion);
		writeStore(h, "topicAndroid", store);
		h.start();
		h.run("wait 3");
		Assert.Equal(badge, h.find<ChapterController>().imageNewMail.gameObject.activeSelf);
		// Only the unreadable store logs the mail error.
		Assert.Equal(store == "not json", h.log.Contains("check mail error"));
	}

	[Fact]
	public void userRecordIsSavedAtTheFirstStartAndUpdatedAfterARun()
	{
		using var h = new Harness();
		clear("Chapter01");
		PlayerPrefs.SetInt("KEY_MONEY", 120);
		h.start();
		h.run("wait 1.5");
		// The first start makes and saves a user id, and the single userrecord uses it as its
		// ObjectId.
		string id = PrefUtils.loadUserId();
		Assert.False(string.IsNullOrEmpty(id));
		NCMBObject first = Assert.Single(find(new NCMBQuery<NCMBObject>("userrecord")));
		Assert.Equal(id, first.ObjectId);
		// chapterNormal holds the number of normal clears (1 here) and statusOrb the money (120).
		Assert.Equal(1L, Convert.ToInt64(first["chapterNormal"]));
		Assert.Equal(120L, Convert.ToInt64(first["statusOrb"]));

		// A finished run raises the flag again; the next chapter select updates the same record.
		clear("Chapter02");
		// Setting the flag and reloading chapter select sends the record again: one record, same
		// id, chapterNormal now 2.
		GameManager.userSendFlg = true;
		EngineHost.loadScene("ChapterScene");
		h.run("wait 0.5");
		NCMBObject again = Assert.Single(find(new NCMBQuery<NCMBObject>("userrecord")));
		Assert.Equal(id, again.ObjectId);
		Assert.Equal(2L, Convert.ToInt64(again["chapterNormal"]));
		Assert.Equal(id, PrefUtils.loadUserId());
	}

	[Fact]
	public void moneyAndContinuesAreClampedAndChapterIndexesFollowTheClears()
	{
		using var h = new Harness();
		// Adding past MONEY_MAX stops at the max and subtracting past zero stops at 0; the
		// continue count is clamped the same way.
		GameManager.addMoney(GameDefine.MONEY_MAX + 10);
		Assert.Equal(GameDefine.MONEY_MAX, GameManager.getMoney());
		GameManager.subMoney(GameDefine.MONEY_MAX + 10);
		Assert.Equal(0, GameManager.getMoney());
		GameManager.addContinueCnt(GameDefine.CONTINUE_MAX + 5);
		Assert.Equal(GameDefine.CONTINUE_MAX, PrefUtils.loadContinueCnt());
		GameManager.addContinueCnt(-GameDefine.CONTINUE_MAX - 5);
		Assert.Equal(0, PrefUtils.loadContinueCnt());

		GameManager.loadChapterList();
		// The index counts consecutive clears from Chapter01: 01, 02 and 04 give 2 because 03 is
		// missing; with all seven it is 7.
		Assert.Equal(0, GameManager.clearChapterIndexNormal());
		clear("Chapter01", "Chapter02", "Chapter04");
		Assert.Equal(2, GameManager.clearChapterIndexNormal());
		clear("Chapter03", "Chapter05", "Chapter06", "Chapter07");
		Assert.Equal(7, GameManager.clearChapterIndexNormal());
		Assert.Equal(0, GameManager.clearChapterIndexHard());
	}

	[Fact]
	public void bonusIsOfferedOnlyAfterTheSetHours()
	{
		using var h = new Harness();
		// With no saved time the bonus is offered; right after saving the current time it is not.
		Assert.True(GameManager.isRewardBonas());
		PrefUtils.saveLastBonasTime();
		Assert.False(GameManager.isRewardBonas());
		// A time REWARD_BONAS_HOURS plus 0.1 hour in the past, in the saved yyyyMMddHHmmss format,
		// makes the bonus due again.
		PlayerPrefs.SetString("KEY_LAST_BONAS_TIME", DateTime.Now.AddHours(-GameDefine.REWARD_BONAS_HOURS - 0.1).ToString("yyyyMMddHHmmss"));
		Assert.True(GameManager.isRewardBonas());
	}
}
