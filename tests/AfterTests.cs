using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// The screens after a run: continue, game over, bonus and review.
/// </summary>
public class AfterTests
{
	/// <summary>
	/// Starts as a player past the tutorial with `continues` left, and opens the scene that
	/// MainController opens after a run of Chapter02 that passed a save point; ads load unless
	/// `ready` is false.
	/// </summary>
	static Harness open(string scene, int continues, bool ready = true)
	{
		Harness h = new Harness();
		Advertisement.testReady = ready;
		PlayerPrefs.SetInt("KEY_CHAPTER_CLEAR_Chapter01", 1);
		PlayerPrefs.SetInt("KEY_CONTINUE_CNT", continues);
		h.start();
		h.run("wait 1.1");
		GameManager.currentChapterInfo = GameManager.chapterList.chapterInfoList[1];
		GameManager.currentSaveId = "s1";
		EngineHost.loadScene(scene);
		h.run("wait 0.1");
		return h;
	}

	[Fact]
	public void continueSpendsOneOnceAndReloadsMain()
	{
		using var h = open("ContinueScene", 2);
		Assert.Equal("x2", h.find<ContinueController>().textContinueCnt.text);
		h.run("click btnYes", "click btnYes");
		Assert.Equal(1, PrefUtils.loadContinueCnt());
		Assert.True(GameManager.continueFlg);
		h.run("wait 1");
		Assert.Equal("MainScene", EngineHost.currentScene);
	}

	[Theory]
	[InlineData("ContinueScene", "btnNo")]
	[InlineData("GameoverScene", "back")]
	[InlineData("ReviewScene", "goChapter")]
	public void backGoesToChapterSelect(string scene, string button)
	{
		using var h = open(scene, 0);
		h.run("click " + button, "wait 1");
		Assert.Equal("ChapterScene", EngineHost.currentScene);
	}

	[Theory]
	[InlineData(ShowResult.Finished, "祝您平安", 1, "MainScene")]
	[InlineData(ShowResult.Skipped, "要全部看完", 0, "GameoverScene")]
	[InlineData(ShowResult.Failed, "意料之外", 0, "GameoverScene")]
	public void gameoverRewardAd(ShowResult result, string message, int rewards, string scene)
	{
		using var h = open("GameoverScene", 0);
		GameoverController c = h.find<GameoverController>();
		Assert.True(c.goReward.activeSelf);
		Assert.True(c.goReward.transform.position.y < -300);
		h.run("wait 1");
		Assert.Equal(0f, c.goReward.transform.position.y, 2);
		Advertisement.testShowResult = result;
		h.run("click showReward");
		Assert.Contains(message, c.textRewardMsg.text);
		Assert.Equal(rewards, GameManager.continueRewardCnt);
		Assert.Equal(rewards == 1, GameManager.continueFlg);
		h.run("wait 1");
		Assert.Equal(scene, EngineHost.currentScene);
	}

	/// <summary>
	/// The panel comes only while fewer than three reward continues were used this run and an ad is ready.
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
		using var h = open("ChapterScene", 0);
		GameManager.continueRewardCnt = 3;
		GameManager.continueFlg = true;
		h.run("click btnSelect 2", "click btnPlay");
		Assert.Equal(0, GameManager.continueRewardCnt);
		Assert.False(GameManager.continueFlg);
	}

	[Theory]
	[InlineData(3, 4)]
	[InlineData(999, 999)]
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
	/// Cancel, or three seconds with no ad, go to chapter select and record the bonus time.
	/// </summary>
	[Theory]
	[InlineData(true, "click btnCancel")]
	[InlineData(false, "wait 3")]
	public void bonusLeavesAndRecordsTime(bool ready, string leave)
	{
		using var h = open("BonasScene", 0, ready);
		Assert.True(GameManager.isRewardBonas());
		h.run(leave, "wait 1.1");
		Assert.Equal("ChapterScene", EngineHost.currentScene);
		Assert.False(GameManager.isRewardBonas());
	}

	[Fact]
	public void reviewOpensStoreAndCounts()
	{
		using var h = open("ReviewScene", 0);
		Assert.Contains("open URL " + GameDefine.URL_APP_SUN, h.run("click btnReview"));
		Assert.Equal(1, PrefUtils.loadReviewClicked());
	}
}
