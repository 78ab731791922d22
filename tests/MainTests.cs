/*
 * Plays chapters in MainScene through the test harness and checks the results. Each test starts
 * the host, clicks through chapter select and, through `enter`, usually swaps the controller's
 * chapter events for a short scripted list built by the factory helpers. Clear flags, language and
 * continue counts are seeded in PlayerPrefs before `enter`, because they decide which play buttons
 * and texts appear. The tests then advance time with harness waits or single `EngineHost.step`
 * frames. They check UI text, the enemies under the enemy layer, the sun's rotation, saved prefs
 * and the scene that follows.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Id = EventEnemy.EnemyId;

/// <summary>
/// Issue 3: playing a chapter in MainScene, its events, enemies, the girl, clear and game over.
/// </summary>
public class MainTests
{
	/// <summary>
	/// Builds a Story event whose English text is the given text plus "-en", so a test can tell
	/// from the shown string which language was chosen. `next` is the delay before the following
	/// event, 2 seconds by default.
	/// </summary>
	static EventInfo story(EventStory.Mode mode, string text, float next = 2)
	{
		return new EventInfo { type = EventInfo.Type.Story, nextEventTime = next, eventStory = new EventStory { mode = mode, text = text, textEn = text + "-en" } };
	}

	/// <summary>
	/// Builds a Trigger event that passes on after 0.1 s. `delete` becomes `deleteEnemyId` and
	/// `save` becomes `saveId`, and null leaves the save point unset.
	/// </summary>
	static EventInfo trigger(string id, Id delete = Id.None, string save = null)
	{
		return new EventInfo { type = EventInfo.Type.Trigger, nextEventTime = 0.1f, saveId = save, eventTrigger = new EventTrigger { triggerId = id, deleteEnemyId = delete } };
	}

	/// <summary>
	/// Builds an Enemy event; hp 0 leaves the enemy at its own hit points, as the mode test's
	/// expected 10 and 13 show.
	/// </summary>
	static EventInfo enemy(Id id, int x, int y, bool hard = false, bool boss = false, bool move = true, int hp = 0)
	{
		return new EventInfo { type = EventInfo.Type.Enemy, nextEventTime = 2, eventEnemy = new EventEnemy { enemyId = id, x = x, y = y, hard = hard, boss = boss, move = move, hp = hp } };
	}

	/// <summary>
	/// Picks chapter 1 and presses play, so every test that uses it first marks Chapter01 cleared
	/// with `clear(1)`.
	/// </summary>
	const string replay = "click btnSelect 1;click btnPlay";

	/// <summary>
	/// Three triggers 0.1 s apart that show the sun, switch its light on without rotation and start
	/// the battle, shared by the burn and game-over tests.
	/// </summary>
	static readonly EventInfo[] lightDown = { trigger("sun_appear"), trigger("sun_lighton_norotate"), trigger("battle_start") };

	/// <summary>
	/// Starts the host, presses the play commands at chapter select and, once MainScene has
	/// started, gives its controller the events (none: the chapter's own).
	/// </summary>
	static MainController enter(Harness h, string play, params EventInfo[] events)
	{
		h.start();
		// Gives the title 1.5 s to reach chapter select before the play commands are clicked.
		h.run("wait 1.5");
		h.run(play.Split(';'));
		// Steps at most 90 frames while the scene changes, and the assert below fails the test if
		// MainScene never arrives.
		for (int i = 0; i < 90 && EngineHost.currentScene != "MainScene"; i++) EngineHost.step();
		Assert.Equal("MainScene", EngineHost.currentScene);
		// One more frame so the scene's objects exist before the controller is looked up.
		EngineHost.step();
		MainController c = h.find<MainController>();
		// Overwrites the private `currentChapterInfo`, so the scripted list replaces the chapter's
		// own events; with no events the chapter plays as saved.
		if (events.Length > 0) typeof(MainController).GetField("currentChapterInfo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(c, new ChapterInfo { eventInfoList = events });
		return c;
	}

	static void clear(int upTo)
	{
		// Marks Chapter01 to Chapter0{upTo} cleared; e.g. `clear(7)` sets Chapter01 through
		// Chapter07. The key holds one leading zero, so upTo stays below 10.
		for (int i = 1; i <= upTo; i++) PlayerPrefs.SetInt("KEY_CHAPTER_CLEAR_Chapter0" + i, 1);
	}

	static float angle(MainController c)
	{
		// The sun's z rotation in degrees, which Unity reports within 0 to 360.
		return c.sun.transform.rotation.eulerAngles.z;
	}

	static Enemy[] enemies(MainController c)
	{
		return c.gameObjectEnemyLayer.GetComponentsInChildren<Enemy>();
	}

	[Fact]
	public void tutorialPlaysWithTheTurningLight()
	{
		using var h = new Harness();
		// No clear flags are set, so btnPlay starts the first chapter with its own events: 200 hp
		// and three lives.
		MainController c = enter(h, "click btnPlay");
		Assert.Equal(200, c.girl.maxHp);
		Assert.Equal("x003", c.statusPanel.textLife.text);
		Assert.Equal("Chapter01", c.statusPanel.textChapter.text);
		h.run("wait 30");
		Assert.NotEmpty(enemies(c));
		float a = angle(c);
		h.run("hold", "wait 0.5");
		// Wraps the turn into 0 to 360; e.g. a = 350 and then 30 gives (30 - 350 + 360) % 360 =
		// 40.
		Assert.InRange((angle(c) - a + 360) % 360, 39f, 41f);
		h.run("release", "wait 0.5");
		// The extra degree keeps a return just short of `a` near 0; e.g. a - 0.5 gives (-0.5 +
		// 361) % 360 = 0.5 rather than 359.5.
		Assert.InRange((angle(c) - a + 361) % 360, 0f, 2f);
		h.run("wait 20");
		Assert.True(GameManager.getMoney() > 0);
		Assert.Equal("x" + GameManager.getMoney().ToString("000000"), c.statusPanel.textMoney.text);
		h.run("wait 15");
		Assert.NotEmpty(enemies(c).OfType<EnemyAkuma>());
		Assert.True(c.soundController.bgmBoss01.isPlaying);
		Assert.False(c.soundController.bgmStage01.isPlaying);
	}

	[Theory]
	[InlineData(false, "Japanese", "n b end", 1, 10)]
	[InlineData(true, "English", "h-en b-en end-en", 2, 13)]
	public void storyAndEnemiesFollowTheModeAndLanguage(bool hard, string lang, string texts, int count, int hp)
	{
		using var h = new Harness();
		clear(7);
		PlayerPrefs.SetString("KEY_LANG", lang);
		// The Normal story shows only in normal mode and the Hard story only in hard mode, while
		// OK stories show in both. The bat marked hard spawns only in hard mode, giving 1 or 2
		// enemies.
		MainController c = enter(h, hard ? "click btnPlayHard" : "click btnPlay",
			story(EventStory.Mode.Normal, "n"), story(EventStory.Mode.Hard, "h"), story(EventStory.Mode.OK, "b"),
			enemy(Id.Bat, 8, 2, hard: true), enemy(Id.Bat, -8, 2), story(EventStory.Mode.OK, "end", 30));
		var shown = new System.Collections.Generic.List<string>();
		// Records each new non-empty story text once, in order, so the joined list shows exactly
		// which stories appeared.
		for (int i = 0; i < 300; i++)
		{
			EngineHost.step();
			string t = c.textStory.text;
			if (t != "" && (shown.Count == 0 || shown[shown.Count - 1] != t)) shown.Add(t);
		}
		Assert.Equal(texts, string.Join(" ", shown));
		Assert.Equal(count, enemies(c).Length);
		Assert.All(enemies(c), e => Assert.Equal(hp, e.maxHp));
	}

	[Fact]
	public void nextQuickAndPauseButtons()
	{
		using var h = new Harness();
		clear(1);
		// The scripted events only enable the quick button, show the lit sun and then two stories.
		MainController c = enter(h, replay, trigger("quick_on"), trigger("sun_appear"), trigger("sun_lighton"),
			trigger("change_light_on"), story(EventStory.Mode.OK, "a", 10), story(EventStory.Mode.OK, "b", 30));
		h.run("wait 5");
		Assert.Equal("a", c.textStory.text);
		// btnNext skips the rest of story "a"'s 10 s delay.
		h.run("click btnNext", "wait 0.2");
		Assert.Equal("b", c.textStory.text);
		h.run("click btnQuick");
		// Quick runs time at 25x and hides btnNext.
		Assert.Equal(25, Time.timeScale);
		Assert.False(c.btnNext.gameObject.activeSelf);
		h.run("click btnPause");
		Assert.Equal(0, Time.timeScale);
		Assert.True(c.lightPanel.gameObject.activeSelf);
		float sun = angle(c);
		h.run("wait 1");
		// With timeScale at 0 the sun does not turn during a one-second wait.
		Assert.Equal(sun, angle(c));
		h.run("click cancel");
		Assert.Equal(1, Time.timeScale);
		Assert.False(c.lightPanel.gameObject.activeSelf);
	}

	[Fact]
	public void bossEventWaitsForItsPercentageAndDeleteTriggerForAnEmptyLayer()
	{
		using var h = new Harness();
		clear(1);
		// The immovable boss bat has 100 hp, and the Boss event holds the next event until the
		// boss has lost 50 percent of it.
		MainController c = enter(h, replay, trigger("battle_start"), enemy(Id.Bat, 8, 2, boss: true, move: false, hp: 100),
			new EventInfo { type = EventInfo.Type.Boss, nextEventTime = 0.5f, eventBoss = new EventBoss { damagePer = 50 } },
			story(EventStory.Mode.OK, "half"), trigger("battle_stop", Id.Bat), story(EventStory.Mode.OK, "after", 30));
		h.run("wait 3");
		Enemy boss = enemies(c).Single();
		Assert.Equal("", c.textStory.text);
		// 60 damage leaves 40 hp, 60 percent lost, which passes the 50 percent mark, so "half"
		// follows.
		boss.addDamage(60);
		h.run("wait 1");
		Assert.Equal(40, boss.getHp());
		Assert.Equal("half", c.textStory.text);
		h.run("wait 3");
		// Three seconds later the battle is still on: the trigger that deletes bats has not fired
		// while the bat lives.
		Assert.True(GameManager.battleFlg);
		// Killing the bat empties the layer, after which the trigger stops the battle and "after"
		// is shown.
		boss.addDamage(40);
		h.run("wait 3");
		Assert.False(GameManager.battleFlg);
		Assert.Equal("after", c.textStory.text);
	}

	[Theory]
	[InlineData(0, 10, 0)]
	[InlineData(100, 0, 1)]
	public void lightBurnsEnemiesAndTheGirlWithoutUmbrella(int moonPer, int money, int continues)
	{
		using var h = new Harness();
		clear(1);
		// The immovable bat is placed at (0, -1), in the light switched on by `lightDown`.
		MainController c = enter(h, replay, lightDown.Append(enemy(Id.Bat, 0, -1, move: false)).Append(story(EventStory.Mode.OK, "x", 30)).ToArray());
		h.run("wait 3.2");
		Enemy bat = enemies(c).Single();
		// With 0 the burned bat drops 10 money; with 100 it drops a continue instead, raising the
		// count from 0 to 1.
		bat.dropMoonPer = moonPer;
		h.run("wait 4");
		Assert.Empty(enemies(c));
		Assert.Equal(money, GameManager.getMoney());
		Assert.Equal(continues, PrefUtils.loadContinueCnt());
		Assert.Equal("x00" + continues, c.statusPanel.textLife.text);
		Assert.Equal(c.girl.maxHp, c.girl.getHp());
		// Called with 0, yet a second later hp must be below max: the check is on damage taken
		// after this call.
		c.girl.forceDamageGirl(0);
		h.run("wait 1");
		Assert.True(c.girl.getHp() < c.girl.maxHp);
	}

	[Fact]
	public void damageComesInBatchesAndBreakKnocksBack()
	{
		using var h = new Harness();
		clear(1);
		MainController c = enter(h, replay, trigger("battle_start"), enemy(Id.Batfat, 3, 2), story(EventStory.Mode.OK, "x", 30));
		h.run("wait 0.5");
		Enemy e = enemies(c).Single();
		// 3 and 4 fall in one batch and only the 4 counts, so 26 here implies a starting hp of 30.
		e.addDamage(3);
		e.addDamage(4);
		h.run("wait 0.034");
		Assert.Equal(26, e.getHp());
		// The next hit waits for the end of the 0.1 s batch; only the last one in it counts.
		e.addDamage(9);
		e.addDamage(20);
		h.run("wait 0.034");
		Assert.Equal(26, e.getHp());
		float x = e.transform.position.x;
		h.run("wait 0.1");
		// Of 9 and 20 only the 20 counts: 26 - 20 = 6.
		Assert.Equal(6, e.getHp());
		// This hit breaks the enemy: it takes no damage while knocked back more than 4 units along
		// x for about a second.
		Assert.False(e.isApplyDamage());
		h.run("wait 1.2");
		Assert.True(e.transform.position.x > x + 4);
		Assert.True(e.isApplyDamage());
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void enemyBindsAndCarriesTheGirlUnlessBurned(bool rescue)
	{
		using var h = new Harness();
		clear(1);
		// The bat starts at (3, -3) with 60 s before the next event, so nothing else interferes.
		MainController c = enter(h, replay, trigger("battle_start"), enemy(Id.Bat, 3, -3), story(EventStory.Mode.OK, "x", 60));
		h.run("wait 6");
		Enemy bat = enemies(c).Single();
		Assert.True(c.girl.girlNormal.activeSelf);
		Assert.NotEqual(bat.transform, c.girl.transform.parent);
		h.run("wait 5");
		// Between 6 and 11 s the bat has caught the girl and she is parented to it.
		Assert.Equal(bat.transform, c.girl.transform.parent);
		if (!rescue)
		{
			h.run("wait 11");
			// Left alone, she is dead 11 s after being caught.
			Assert.True(c.girl.isDead());
			return;
		}
		// 99 damage kills the bat, which releases her back to (0, -3, 0) and later shows her
		// umbrella.
		bat.addDamage(99);
		h.run("wait 2");
		Assert.Equal(new Vector3(0, -3, 0), c.girl.transform.position);
		h.run("wait 3.5");
		Assert.True(c.girl.girlKasa.activeSelf);
	}

	[Theory]
	[InlineData(1, false, 0, "ShopScene")]
	[InlineData(3, false, 0, "ReviewScene")]
	[InlineData(3, false, 1, "ChapterScene")]
	[InlineData(2, false, 0, "BonasScene")]
	[InlineData(7, false, 0, "EpilogueScene")]
	[InlineData(1, true, 0, "ShopScene")]
	public void clearSavesTheRankAndGoesOn(int chapter, bool hard, int review, string next)
	{
		using var h = new Harness();
		// Hard mode needs seven chapters cleared; normal clears only those before the chosen one.
		clear(hard ? 7 : chapter - 1);
		// The review flag and last bonus time steer which scene follows chapter 3.
		PlayerPrefs.SetInt("KEY_REVIEW_CLICKED", review);
		if (review > 0) PrefUtils.saveLastBonasTime();
		EventInfo last = enemy(Id.Bat, 8, 2, move: false);
		last.nextEventTime = 0.1f;
		MainController c = enter(h, hard ? "click btnPlayHard" : "click btnSelect " + chapter + ";click btnPlay", story(EventStory.Mode.OK, "end", 0.1f), last);
		h.run("wait 0.5");
		// The last event runs once: after it the chapter is cleared, not played on.
		Assert.Single(enemies(c));
		// The clear is saved under the hard or normal key for that chapter, and it counts as a
		// first clear only in normal mode.
		Assert.Equal(1, PlayerPrefs.GetInt((hard ? "KEY_CHAPTER_HARD_CLEAR_Chapter0" : "KEY_CHAPTER_CLEAR_Chapter0") + chapter));
		Assert.Equal(!hard, GameManager.currentChapterFirstClear);
		h.run("wait 3");
		// After 3 s the next scene depends on the chapter and review state, e.g. chapter 3 goes to
		// ReviewScene, or to ChapterScene once review was clicked.
		Assert.Equal(next, EngineHost.currentScene);
	}

	[Fact]
	public void soulRisesThenWandersAndMoonMeteorsComeEachCycle()
	{
		using var h = new Harness();
		clear(1);
		MainController c = enter(h, replay, enemy(Id.Soul, 3, 0), enemy(Id.Moon, 0, 10, boss: true, move: false), trigger("moon_start"), story(EventStory.Mode.OK, "x", 60));
		h.run("wait 0.2");
		Enemy soul = enemies(c).Single();
		h.run("wait 0.8");
		Assert.Equal(3f, soul.transform.position.x);
		// After a second the soul has risen straight up to between 1.5 and 2 while keeping x at 3.
		Assert.InRange(soul.transform.position.y, 1.5f, 2f);
		h.run("wait 1.5");
		enemies(c).OfType<EnemyMoon>().Single().addDamage(230);
		// A set, so each meteor object counts once however many frames it lives.
		var meteors = new System.Collections.Generic.HashSet<Enemy>();
		for (int i = 0; i < 30 * 20; i++)
		{
			EngineHost.step();
			meteors.UnionWith(enemies(c).OfType<EnemyMeteo>());
		}
		Assert.True(meteors.Count > 6, meteors.Count + " meteors");
		// The meteor cycle never logs "already started" over the 600 frames.
		Assert.DoesNotContain("already started", h.log);
	}

	[Theory]
	[InlineData(null, 2, "ChapterScene")]
	[InlineData("s", 2, "ContinueScene")]
	[InlineData("s", 0, "GameoverScene")]
	public void gameOverDropsTheSunAndGoesByTheSavePoint(string save, int continues, string next)
	{
		using var h = new Harness();
		clear(1);
		// The continue count and the save point together pick the scene after game over.
		PlayerPrefs.SetInt("KEY_CONTINUE_CNT", continues);
		MainController c = enter(h, replay, lightDown.Append(trigger("quick_off", save: save)).Append(story(EventStory.Mode.OK, "x", 30)).ToArray());
		h.run("wait 4");
		c.girl.forceDamageGirl(999);
		h.run("wait 5.5");
		// After the girl dies the sun falls below y = -10.
		Assert.True(c.sun.transform.position.y < -10);
		h.run("wait 2");
		Assert.Equal(next, EngineHost.currentScene);
	}

	[Theory]
	[InlineData(960, 5.92f)]
	public void cameraFitsTheScreen(int width, float size)
	{
		using var h = new Harness();
		// A 960 by 640 screen should give an orthographic size of 5.92 to two decimals.
		h.start(width, 640);
		h.run("wait 1.5", "click btnPlay", "wait 1.5");
		Assert.Equal(size, Camera.main.orthographicSize, 2);
	}
}
