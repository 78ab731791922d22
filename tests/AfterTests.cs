using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// Issue 5: the screens after a run: continue, game over, bonus and review.
/// </summary>
public class AfterTests
{
	static readonly string[] bosses = { "Akuma", "Butler", "Father" };

	/// <summary>
	/// A start with the given chapters cleared and `continues` left.
	/// </summary>
	static Harness begin(int continues, params string[] cleared)
	{
		Harness h = new Harness();
		foreach (string c in cleared) PlayerPrefs.SetInt("KEY_CHAPTER_CLEAR_" + c, 1);
		PlayerPrefs.SetInt("KEY_CONTINUE_CNT", continues);
		h.start();
		h.run("wait 1.1");
		return h;
	}

	/// <summary>
	/// Opens the scene as MainController does after a run of Chapter02 past a save point, with
	/// `continues` left; ads load unless `ready` is false.
	/// </summary>
	static Harness open(string scene, int continues, bool ready = true)
	{
		Harness h = begin(continues, "Chapter01");
		Advertisement.testReady = ready;
		GameManager.currentChapterInfo = GameManager.chapterList.chapterInfoList[1];
		GameManager.currentSaveId = "wave1";
		EngineHost.loadScene(scene);
		h.run("wait 0.1");
		return h;
	}

	/// <summary>
	/// Selects chapter `row` and plays it until the main scene is left: with `idle` the pointer
	/// stays up (a loss); else every 0.1 s it turns the light toward the enemy nearest the girl
	/// (the boss when the nearest is far), as a player would.
	/// </summary>
	static void play(Harness h, int row, bool idle = false)
	{
		h.run("wait 5", "click btnSelect " + row, "click btnPlay", "wait 1.1");
		for (int i = 0; i < 6000 && EngineHost.currentScene == "MainScene"; i++)
		{
			Transform sun = h.find<Sun>().transform, girl = h.find<Girl>().transform;
			Transform near = null, boss = null;
			float best = float.MaxValue;
			foreach (GameObject go in EngineHost.sceneObjects())
			{
				Vector3 p = go.transform.position;
				if (idle || go.GetComponent<Enemy>() == null || Math.Abs(p.x) > 10 || Math.Abs(p.y) > 5) continue;
				float d = (p.x - girl.position.x) * (p.x - girl.position.x) + (p.y - girl.position.y) * (p.y - girl.position.y);
				if (d < best) { best = d; near = go.transform; }
				if (bosses.Any(b => go.name.Contains(b))) boss = go.transform;
			}
			Transform t = boss != null && best > 4 ? boss : near;
			if (t != null)
			{
				double ang = Math.Atan2(t.position.x - sun.position.x, sun.position.y - t.position.y) * 180 / Math.PI;
				EngineHost.pointerDown = ((ang - sun.rotation.eulerAngles.z + 540) % 360) - 180 > 0;
			}
			h.run("wait 0.1");
		}
		h.run("release", "wait 1.1");
	}

	/// <summary>
	/// A loss past the boss's save point in the tutorial (three continues) offers a continue; yes
	/// spends one, once, and the run resumes at the boss with the sun back and no pause button.
	/// </summary>
	[Fact]
	public void continueResumesTheRunAtTheSavePoint()
	{
		using var h = begin(0);
		play(h, 1, true);
		Assert.Equal("ContinueScene", EngineHost.currentScene);
		Assert.Equal("boss", GameManager.currentSaveId);
		Assert.Equal("x3", h.find<ContinueController>().textContinueCnt.text);
		h.run("click btnYes", "click btnYes", "wait 1");
		Assert.Equal(2, PrefUtils.loadContinueCnt());
		Assert.Equal("MainScene", EngineHost.currentScene);
		h.run("wait 8");
		Assert.Equal(5f, h.find<Sun>().transform.position.y, 2);
		Assert.NotNull(h.find<EnemyAkuma>());
		for (int i = 0; i < 300 && !GameManager.battleFlg; i++) h.run("wait 0.1");
		Assert.True(GameManager.battleFlg);
		Assert.False(h.find<MainController>().btnPause.gameObject.activeSelf);
		h.restart();
		Assert.Equal(2, PrefUtils.loadContinueCnt());
	}

	[Fact]
	public void resumeBeforeTheBossShowsPause()
	{
		using var h = open("MainScene", 1);
		h.run("wait 4");
		Assert.Equal(5f, h.find<Sun>().transform.position.y, 2);
		Assert.True(h.find<MainController>().btnPause.gameObject.activeSelf);
	}

	[Theory]
	[InlineData("ContinueScene", "btnNo")]
	[InlineData("GameoverScene", "back")]
	public void backGoesToChapterSelect(string scene, string button)
	{
		using var h = open(scene, 1);
		h.run("click " + button, "wait 1");
		Assert.Equal("ChapterScene", EngineHost.currentScene);
	}

	/// <summary>
	/// A loss with no continues left: the reward panel slides in; a finished ad continues the run.
	/// </summary>
	[Fact]
	public void gameoverRewardContinuesTheRun()
	{
		using var h = begin(0, "Chapter01");
		play(h, 2, true);
		Assert.Equal("GameoverScene", EngineHost.currentScene);
		GameoverController c = h.find<GameoverController>();
		Assert.True(c.goReward.activeSelf);
		Assert.Equal(0f, c.goReward.transform.position.y, 2);
		h.run("click showReward");
		Assert.StartsWith("祝您平安", c.textRewardMsg.text);
		Assert.Equal(1, GameManager.continueRewardCnt);
		h.run("wait 1", "wait 4");
		Assert.Equal("MainScene", EngineHost.currentScene);
		Assert.True(GameManager.battleFlg);
	}

	[Theory]
	[InlineData(ShowResult.Skipped, "要全部看完")]
	[InlineData(ShowResult.Failed, "意料之外")]
	public void gameoverUnfinishedAdOnlyTells(ShowResult result, string message)
	{
		using var h = open("GameoverScene", 0);
		Advertisement.testShowResult = result;
		h.run("wait 1", "click showReward", "wait 1");
		Assert.Contains(message, h.find<GameoverController>().textRewardMsg.text);
		Assert.Equal(0, GameManager.continueRewardCnt);
		Assert.False(GameManager.continueFlg);
		Assert.Equal("GameoverScene", EngineHost.currentScene);
	}

	/// <summary>
	/// The panel comes only while fewer than three reward continues were used this run and an ad
	/// is ready.
	/// </summary>
	[Theory]
	[InlineData(2, true, true)]
	[InlineData(3, true, false)]
	[InlineData(0, false, false)]
	public void gameoverRewardPanel(int used, bool ready, bool panel)
	{
		using var h = open("ChapterScene", 0, ready);
		GameManager.continueRewardCnt = used;
		EngineHost.loadScene("GameoverScene");
		h.run("wait 1");
		Assert.Equal(panel, h.find<GameoverController>().goReward.activeSelf);
	}

	[Fact]
	public void rewardCountResetsWhenAChapterStarts()
	{
		using var h = begin(0, "Chapter01");
		GameManager.continueRewardCnt = 3;
		GameManager.continueFlg = true;
		h.run("click btnSelect 2", "click btnPlay");
		Assert.Equal(0, GameManager.continueRewardCnt);
		Assert.False(GameManager.continueFlg);
	}

	[Theory]
	[InlineData(3, 4)]
	public void bonusFinishedAdAddsContinue(int before, int after)
	{
		using var h = open("BonasScene", before);
		BonasController c = h.find<BonasController>();
		h.run("wait 1");
		Assert.Equal(Vector3.zero, c.panelOver.transform.localScale);
		h.run("click btnOk", "wait 0.5");
		Assert.Equal(after, PrefUtils.loadContinueCnt());
		Assert.False(c.btnOk.gameObject.activeSelf);
		Assert.StartsWith("获得了", c.textMsg.text);
		Assert.Equal("x" + after.ToString("000"), c.statusPanel.textLife.text);
		Assert.True(c.statusPanel.textLife.transform.localScale.x > 1.1f);
		Assert.True(c.GetComponent<AudioSource>().isPlaying);
		Assert.Equal("BonasScene", EngineHost.currentScene);
	}

	/// <summary>
	/// Three seconds with no ad go to chapter select and record the bonus time.
	/// </summary>
	[Theory]
	[InlineData(false, "wait 3")]
	public void bonusLeavesAndRecordsTime(bool ready, string leave)
	{
		using var h = open("BonasScene", 0, ready);
		Assert.True(GameManager.isRewardBonas());
		h.run(leave, "wait 1.1");
		Assert.Equal("ChapterScene", EngineHost.currentScene);
		Assert.False(GameManager.isRewardBonas());
	}

	/// <summary>
	/// A clear more than the set hours after the last bonus offers it; leaving records the time,
	/// so the next clear goes straight to chapter select.
	/// </summary>
	[Fact]
	public void bonusOnlyOnceWithinTheHours()
	{
		using var h = begin(0, "Chapter01");
		play(h, 2);
		Assert.Equal("BonasScene", EngineHost.currentScene);
		h.run("wait 0.1", "click btnCancel", "wait 1.1");
		play(h, 2);
		Assert.Equal("ChapterScene", EngineHost.currentScene);
	}

	/// <summary>
	/// The first clear of Chapter03 asks for a review; reviewing opens the store page and counts,
	/// so the next clear offers the bonus instead.
	/// </summary>
	[Fact]
	public void reviewAfterChapter03Once()
	{
		using var h = begin(0, "Chapter01", "Chapter02");
		play(h, 3);
		Assert.Equal("ReviewScene", EngineHost.currentScene);
		Assert.Contains("open URL " + GameDefine.URL_APP_SUN, h.run("click btnReview"));
		Assert.Equal(1, PrefUtils.loadReviewClicked());
		h.run("click goChapter", "wait 1");
		Assert.Equal("ChapterScene", EngineHost.currentScene);
		play(h, 3);
		Assert.Equal("BonasScene", EngineHost.currentScene);
	}
}
