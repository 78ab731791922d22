/*
 * Plays Chapter02 to where the light panel can be used, then checks prices, buying and what each
 * light does. battle seeds prefs, clicks into MainScene and steps frames until it loads. It can
 * also swap the controller's private chapter info for its own events: the sun appears, its light
 * turns on, the battle and light change start, then a still 1000-hp bat. savedInt reads a key from
 * the saved prefs file and gives 0 when it is missing. items and bat read the panel rows and the
 * single enemy.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Issue 4: the light panel (StatusController, LightItem) and the five lights on the sun.
/// </summary>
public class LightTests
{
	static EventInfo trigger(string id)
	{
		// Trigger events 0.1 seconds apart, so the whole set runs within the waits below.
		return new EventInfo { type = EventInfo.Type.Trigger, nextEventTime = 0.1f, eventTrigger = new EventTrigger { triggerId = id } };
	}

	static int savedInt(Harness h, string key)
	{
		using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(h.data, "PlayerPrefs.json")));
		// A key that was never saved reads as 0.
		return doc.RootElement.TryGetProperty(key, out JsonElement v) ? v.GetInt32() : 0;
	}

	/// <summary>
	/// Chapter02 from chapter select with Chapter01 cleared; with events, MainScene plays those
	/// instead: the sun with its light turning, the pause button, a still bat of 1000 hp at (3, 0).
	/// </summary>
	static MainController battle(Harness h, int money, int crossCnt, bool ownEvents)
	{
		PlayerPrefs.SetInt("KEY_CHAPTER_CLEAR_Chapter01", 1);
		PlayerPrefs.SetInt("KEY_MONEY", money);
		PlayerPrefs.SetInt("KEY_LIGHT_CNT_LightCross", crossCnt);
		h.start();
		h.run("wait 2", "click btnSelect 2", "wait 2", "click btnPlay");
		while (EngineHost.currentScene != "MainScene") EngineHost.step();
		EngineHost.step();
		MainController c = h.find<MainController>();
		if (ownEvents)
		{
			EventInfo[] events = {
				trigger("sun_appear"), trigger("sun_lighton"), trigger("battle_start"), trigger("change_light_on"),
				new EventInfo { type = EventInfo.Type.Enemy, nextEventTime = 60, eventEnemy = new EventEnemy { enemyId = EventEnemy.EnemyId.Bat, x = 3, y = 0, hp = 1000, move = false } },
			};
			// Reflection replaces the private chapter info after that first frame; the 5-second
			// wait lets the triggers run and the bat appear.
			typeof(MainController).GetField("currentChapterInfo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(c, new ChapterInfo { eventInfoList = events });
			h.run("wait 5");
		}
		else h.run("wait 14");
		return c;
	}

	static LightItem[] items(MainController c)
	{
		return c.lightPanel.contentsLight.GetComponentsInChildren<LightItem>();
	}

	static Enemy bat(MainController c)
	{
		return c.gameObjectEnemyLayer.GetComponentsInChildren<Enemy>().Single();
	}

	[Fact]
	public void panelBuysWithAFreeUseThenWithMoneyAndCancelKeepsAll()
	{
		using var h = new Harness();
		// 120 orbs and one free Cross use.
		MainController c = battle(h, 120, 1, false);
		h.run("click btnPause", "wait 0.1");
		// The pause opens the panel and stops game time.
		Assert.Equal(0, Time.timeScale);
		LightItem[] list = items(c);
		// Single and Cross (while a free use remains) cost nothing; the other lights show their
		// prices.
		Assert.Equal(new[] { "x0", "x0(剩余1次)", "x150", "x250", "x300" }, list.Select(i => i.textMoney.text));
		// Substring(5) drops the first five characters of each sprite name.
		Assert.Equal(new[] { "lace_normal", "lace_cross", "lace_3way", "lace_signal", "lace_flare" }, list.Select(i => i.btnRace.image.sprite.name.Substring(5)));
		// The selected row is yellow, and Single is selected at first.
		Assert.Equal(Color.yellow, list[0].btnRace.image.color);
		Assert.Equal("Single", c.lightPanel.textLightName.text);

		h.run("click btnRace 3");
		Assert.Equal("3way", c.lightPanel.textLightName.text);
		Assert.EndsWith("\n(旋转速度:4   光强:5   持续秒数:60)", c.lightPanel.textLightDetail.text);
		Assert.Equal(Color.white, list[0].btnRace.image.color);
		Assert.Equal(Color.yellow, list[2].btnRace.image.color);
		// 3way costs 150, more than the 120 held, so open is disabled and its label greyed.
		Assert.False(c.lightPanel.buttonOpen.interactable);
		Assert.Equal(Color.gray, c.lightPanel.buttonOpen.GetComponentInChildren<Text>().color);

		// The free use pays: the money stays, one use fewer is saved, the Cross light comes on.
		h.run("click btnRace 2", "click buttonOpen");
		Assert.False(c.lightPanel.gameObject.activeSelf);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(120, GameManager.getMoney());
		Assert.Equal("x000120", c.statusPanel.textMoney.text);
		Assert.Equal(0, savedInt(h, "KEY_LIGHT_CNT_LightCross"));
		h.run("wait 3");
		Assert.Equal("SunLightCross(Clone)", c.sun.getCurrentSunLight().name);

		// Without free uses it costs its price; the current light is the one selected.
		h.run("click btnPause", "wait 0.1", "click buttonOpen");
		Assert.Equal(20, GameManager.getMoney());
		Assert.Equal("x000020", c.statusPanel.textMoney.text);
		h.run("click btnPause", "wait 0.1");
		Assert.Equal("x100", items(c)[1].textMoney.text);
		Assert.Equal("Cross Garden", c.lightPanel.textLightName.text);
		// 20 orbs are below the 100 price, so the click prints that the button is off.
		Assert.Contains("button buttonOpen is off", h.run("click buttonOpen"));
		// Cancel after picking Single keeps Cross as the current light and keeps the money.
		h.run("click btnRace 1", "click cancel", "wait 2");
		Assert.Equal(1, Time.timeScale);
		Assert.False(c.lightPanel.gameObject.activeSelf);
		Assert.Equal(GameDefine.LIGHT_CROSS, GameManager.currentLightInfo.id);
		Assert.Equal("SunLightCross(Clone)", c.sun.getCurrentSunLight().name);
		Assert.Equal(20, GameManager.getMoney());
	}

	[Theory]
	[InlineData(2, "SunLightCross(Clone)", 1)]
	[InlineData(3, "SunLight3way(Clone)", 5)]
	[InlineData(4, "SunLightSignal(Clone)", 4)]
	[InlineData(5, "SunLightFlare(Clone)", 5)]
	public void eachBoughtLightBurnsWithItsAttack(int item, string light, int attack)
	{
		using var h = new Harness();
		// 1000 orbs pay for any light, and the still bat of 1000 hp makes the damage countable.
		MainController c = battle(h, 1000, 0, true);
		Assert.Equal(1000, bat(c).getHp());
		h.run("click btnPause", "click btnRace " + item, "click buttonOpen", "wait 8");
		Assert.Equal(light, c.sun.getCurrentSunLight().name);
		Assert.Equal(attack, c.sun.getCurrentSunLight().attack);
		int lost = 1000 - bat(c).getHp();
		Assert.True(lost > 0, light + " did not burn the bat");
		// Every hit takes exactly the attack value, so the loss is a whole multiple of it.
		Assert.Equal(0, lost % attack);
	}

	[Fact]
	public void timedLightFadesFlashesAndShutsOffCountingOnlyWhileTheSunTurns()
	{
		using var h = new Harness();
		MainController c = battle(h, 1000, 0, true);
		// Row 5 is the timed Flare; 4 seconds in, its lace alpha is partly faded.
		h.run("click btnPause", "click btnRace 5", "click buttonOpen", "wait 4");
		SunLight flare = c.sun.getCurrentSunLight();
		SpriteRenderer lace = flare.laceObject.GetComponent<SpriteRenderer>();
		float a = lace.color.a;
		Assert.InRange(a, 0.6f, 0.95f);
		// Damaging the sun stops its turning; while it is stopped the alpha stays put, so the
		// timer counts only turning time.
		c.addDamageToSun(2);
		h.run("wait 1.5");
		Assert.False(c.sun.isRotate());
		Assert.Equal(a, lace.color.a);
		h.run("wait 2");
		// Once the sun turns again the fade carries on.
		Assert.InRange(lace.color.a, 0.55f, a - 0.1f);
		h.run("wait 2.5");
		var seen = new System.Collections.Generic.HashSet<float>();
		// Over 30 frames the alpha takes only the values 0.1 and 0.5, so the light is flashing.
		for (int i = 0; i < 30; i++)
		{
			EngineHost.step();
			seen.Add(lace.color.a);
		}
		Assert.Equal(new[] { 0.1f, 0.5f }, seen.OrderBy(x => x));
		h.run("wait 4.5");
		// When time runs out the light and lace scale to zero; after that its bullets are gone and
		// the sun turns again.
		Assert.Equal(0f, flare.lightObject.transform.localScale.x);
		Assert.Equal(0f, flare.laceObject.transform.localScale.x);
		h.run("wait 3");
		Assert.Null(h.find<LightBullet>());
		Assert.True(c.sun.isRotate());
	}
}
