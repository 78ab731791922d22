using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// The battle: MainController with its sound controller, status panel and light panel, the
	/// camera, the sun with its five lights, the girl, the enemy layer, the story text and buttons.
	/// </summary>
	static void buildMain()
	{
		if (EngineHost.findPrefab("Prefab/Enemy/EnemyBat") == null) registerMainPrefabs();

		Camera cam = add<Camera>("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		cam.gameObject.AddComponent<CameraAspectFit>();

		GameObject canvas = obj("Canvas");
		canvas.AddComponent<Canvas>();
		MainController c = add<MainController>("MainController", canvas);
		c.mainCamera = cam;
		c.soundController = fill(add<SoundController>("SoundController"));
		c.statusPanel = fill(add<StatusPanel>("StatusPanel", canvas));
		c.preMoney = spritePrefab("Money");
		c.preMoon = spritePrefab("Moon");
		c.gameObjectEnemyLayer = obj("EnemyLayer");
		c.panelPause = obj("panelPause", c.gameObject);
		c.btnPauseBack = button("btnPauseBack", c.panelPause);

		// The light panel: one LightItem per light under contentsLight, buttonOpen buys the chosen one.
		StatusController lp = add<StatusController>("lightPanel", canvas);
		lp.mainController = c;
		lp.preItemLight = fill(EngineHost.newPrefab("LightItem").AddComponent<LightItem>());
		fill(lp);
		wire(lp.buttonOpen, lp.openLight);
		button("cancel", lp.gameObject, lp.cancel);
		c.lightPanel = lp;

		Sun sun = add<Sun>("Sun");
		sun.gameObject.AddComponent<Rigidbody2D>();
		sun.mainController = c;
		sun.spriteFace = obj("spriteFace", sun.gameObject);
		SpriteRenderer face = sun.spriteFace.AddComponent<SpriteRenderer>();
		LightBullet bullet = EngineHost.newPrefab("LightBullet").AddComponent<LightBullet>();
		CircleCollider2D ball = bullet.gameObject.AddComponent<CircleCollider2D>();
		ball.isTrigger = true;
		ball.radius = 0.3f;
		// A beam: a thin box from the sun down past the ground (the light part grows to scale 1.5).
		float[] down = { 0.4f, 8f, 0f, -4f };
		float[] up = { 0.4f, 8f, 0f, 4f }, left = { 8f, 0.4f, -4f, 0f }, right = { 8f, 0.4f, 4f, 0f };
		sun.sunLightNormal = sunLight<SunLight>("SunLightNormal", down);
		sun.sunLightCross = sunLight<SunLight>("SunLightCross", down, up, left, right);
		SunLight3way way3 = sunLight<SunLight3way>("SunLight3way");
		way3.ballet = bullet;
		sun.sunLight3way = way3;
		SunLightFlare flare = sunLight<SunLightFlare>("SunLightFlare");
		flare.ballet = bullet;
		sun.sunLightFlare = flare;
		sun.sunLightSignal = sunLight<SunLightSignal>("SunLightSignal", down);
		fill(sun);
		face.sprite = sun.spriteFaceNormal;
		sun.transform.position = new Vector3(0, 5, 0);
		c.sun = sun;

		Girl girl = add<Girl>("Girl");
		girl.tag = "Girl";
		CircleCollider2D body = girl.gameObject.AddComponent<CircleCollider2D>();
		body.isTrigger = true;
		body.radius = 0.5f;
		girl.maxHp = 100;
		girl.girlKasa = sprite("girlKasa", girl.gameObject);
		girl.girlNormal = sprite("girlNormal", girl.gameObject);
		girl.girlDead = sprite("girlDead", girl.gameObject);
		girl.shadow = sprite("shadow", girl.gameObject);
		fill(girl);
		girl.transform.position = new Vector3(0, -3, 0);
		c.girl = girl;

		fill(c);
		wire(c.btnPause, c.showStatusScene);
		wire(c.btnQuick, c.quickEvent);
		wire(c.btnNext, c.nextStep);
		wire(c.btnPauseBack, c.pauseOut);
	}

	/// <summary>
	/// An object with a SpriteRenderer showing a placeholder sprite of its name.
	/// </summary>
	static GameObject sprite(string name, GameObject parent)
	{
		GameObject go = obj(name, parent);
		go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
		return go;
	}

	static GameObject spritePrefab(string name)
	{
		GameObject go = EngineHost.newPrefab(name);
		go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
		return go;
	}

	/// <summary>
	/// A light prefab: laceObject with its SpriteRenderer, lightObject with a trigger box for each
	/// {width, height, offsetX, offsetY}.
	/// </summary>
	static T sunLight<T>(string name, params float[][] boxes) where T : SunLight
	{
		T light = fill(EngineHost.newPrefab(name).AddComponent<T>());
		light.laceObject.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "lace" };
		light.lightObject.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "light" };
		foreach (float[] b in boxes)
		{
			BoxCollider2D box = light.lightObject.AddComponent<BoxCollider2D>();
			box.isTrigger = true;
			box.size = new Vector2(b[0], b[1]);
			box.offset = new Vector2(b[2], b[3]);
		}
		return light;
	}

	/// <summary>
	/// The prefabs MainController loads by Resources path: every enemy createEnemy names, and the
	/// stage of each chapter.
	/// </summary>
	static void registerMainPrefabs()
	{
		// hp, money, moon %, break damage, danger time, damage on touching the girl, radius
		GameObject bat = enemy<EnemyBat>("EnemyBat", 10, 10, 5, -1, 5, 0, 0.7f).gameObject;
		enemy<EnemyBatfat>("EnemyBatfat", 30, 20, 10, 20, 4, 0, 0.8f);
		enemy<EnemyMouse>("EnemyMouse", 10, 10, 5, -1, 5, 10, 0.6f);
		enemy<EnemySnake>("EnemySnake", 15, 15, 5, -1, 4, 10, 0.6f);
		enemy<EnemyDog>("EnemyDog", 20, 15, 5, 10, 4, 0, 0.7f);
		enemy<EnemyKnight>("EnemyKnight", 40, 20, 5, 20, 5, 0, 0.8f);
		enemy<EnemyGear>("EnemyGear", 15, 10, 5, -1, 5, 10, 0.6f);
		enemy<EnemyHasami>("EnemyHasami", 20, 10, 0, -1, 5, 0, 0.7f);
		enemy<EnemyZombie>("EnemyZombie", 20, 15, 5, -1, 5, 0, 0.7f);
		enemy<EnemySoul>("EnemySoul", 5, 5, 10, -1, 5, 0, 0.5f);
		enemy<EnemySoul>("EnemySoulRed", 5, 5, 10, -1, 3, 10, 0.5f);
		enemy<EnemyStar>("EnemyStar", 5, 5, 5, -1, 5, 5, 0.5f);
		enemy<EnemyMeteo>("EnemyMeteo", 10, 10, 10, -1, 5, 20, 0.8f);
		enemy<EnemyAkuma>("EnemyAkuma", 200, 100, 0, 40, 3, 0, 1f);
		enemy<EnemyButler>("EnemyButler", 200, 100, 0, 40, 3, 0, 1f);
		enemy<EnemyFather>("EnemyFather", 300, 150, 0, 40, 3, 0, 1f, f => f.preEnemyBat = bat);
		enemy<EnemyWalfBoss>("EnemyWalfBoss", 300, 150, 0, 40, 3, 0, 1f);
		enemy<EnemyAutomata>("EnemyAutomata", 400, 200, 0, 60, 3, 0, 1.2f);
		enemy<EnemyMajo>("EnemyMajo", 400, 200, 0, 40, 3, 0, 1f);
		enemy<EnemyMoon>("EnemyMoon", 300, 300, 0, -1, 3, 0, 1.5f, m =>
		{
			Transform sprites = m.transform.Find("Sprites");
			sprite("SpEyeOpen", sprites.gameObject);
			sprite("SpEyeClose", sprites.gameObject);
			sprite("SpEyeOpenBoy", sprites.gameObject);
			m.sleepRing = spritePrefab("SleepRing");
		});
		for (int i = 1; i <= 7; i++) EngineHost.registerPrefab("Prefab/Stage/Stage0" + i, EngineHost.newPrefab("Stage0" + i));
	}

	/// <summary>
	/// An enemy prefab registered as Prefab/Enemy/name: tagged Enemy, a circle trigger, a Sprites
	/// child, the script with its stats; setup runs before the blank fields are filled.
	/// </summary>
	static T enemy<T>(string name, int hp, int money, int moonPer, int breakDamage, float danger, int touch, float radius, Action<T> setup = null) where T : Enemy
	{
		GameObject root = EngineHost.newPrefab(name);
		root.tag = "Enemy";
		CircleCollider2D col = root.AddComponent<CircleCollider2D>();
		col.isTrigger = true;
		col.radius = radius;
		sprite("Sprites", root).GetComponent<SpriteRenderer>().sprite = new Sprite { name = name };
		T e = root.AddComponent<T>();
		e.maxHp = hp;
		e.dropMoney = money;
		e.dropMoonPer = moonPer;
		e.breakDamage = breakDamage;
		e.dangerMax = danger;
		e.touchGirlDamage = touch;
		if (setup != null) setup(e);
		fill(e);
		EngineHost.registerPrefab("Prefab/Enemy/" + name, root);
		return e;
	}
}
