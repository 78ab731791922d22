using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// The scenes of the build, made in code: each builder gives every field the objects its scene
/// would give it, and wires the buttons as the editor does.
/// </summary>
public static class Scenes
{
	static readonly Type[] blankTypes = {
		typeof(GameObject), typeof(Text), typeof(Image), typeof(Button), typeof(Slider), typeof(ScrollRect),
		typeof(InputField), typeof(ParticleSystem), typeof(AudioSource), typeof(SpriteRenderer), typeof(Camera),
	};

	public static void register()
	{
		EngineHost.registerScene("SplashScene", buildSplash);
		EngineHost.registerScene("ChapterScene", buildChapter);
		EngineHost.registerScene("MainScene", buildMain);
		EngineHost.registerScene("ContinueScene", buildContinue);
		EngineHost.registerScene("GameoverScene", buildGameover);
		EngineHost.registerScene("BonasScene", buildBonas);
		EngineHost.registerScene("ReviewScene", buildReview);
		EngineHost.registerScene("ShopScene", buildShop);
		EngineHost.registerScene("PresentScene", buildPresent);
		EngineHost.registerScene("BookScene", buildBook);
		EngineHost.registerScene("MailScene", buildMail);
		EngineHost.registerScene("AboutScene", buildAbout);
		EngineHost.registerScene("EpilogueScene", buildEpilogue);
		EngineHost.registerScene("RollScene", buildRoll);
		EngineHost.registerScene("EndingScene", buildEnding);
		EngineHost.registerScene("FinishScene", buildFinish);
		EngineHost.registerScene("ShareScene", buildShare);
		EngineHost.registerScene("OpenScene", buildOpen);
	}

	/// <summary>
	/// A new object, under parent when one is given.
	/// </summary>
	public static GameObject obj(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform);
		return go;
	}

	/// <summary>
	/// A new object with the component T, under parent.
	/// </summary>
	public static T add<T>(string name, GameObject parent = null) where T : Component
	{
		return obj(name, parent).AddComponent<T>();
	}

	/// <summary>
	/// A button as Unity's default one: an Image, the Button and a child Text.
	/// </summary>
	public static Button button(string name, GameObject parent)
	{
		GameObject go = obj(name, parent);
		go.AddComponent<Image>();
		Button b = go.AddComponent<Button>();
		add<Text>("Text", go);
		return b;
	}

	/// <summary>
	/// A button named after the method it calls.
	/// </summary>
	public static Button button(string name, GameObject parent, UnityAction action)
	{
		Button b = button(name, parent);
		b.onClick.AddListener(action);
		return b;
	}

	public static void wire(Button b, UnityAction action)
	{
		b.onClick.AddListener(action);
	}

	/// <summary>
	/// Gives the component's still-empty public fields of engine types a blank child object named
	/// after the field, and its empty Sprite fields a blank placeholder Sprite.
	/// </summary>
	public static T fill<T>(T c) where T : Component
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			object v = f.GetValue(c);
			if (v is UnityEngine.Object o && o != null) continue;
			if (f.FieldType == typeof(Sprite))
			{
				f.SetValue(c, new Sprite { name = f.Name });
			}
			else if (f.FieldType == typeof(GameObject))
			{
				f.SetValue(c, obj(f.Name, c.gameObject));
			}
			else if (f.FieldType == typeof(Button))
			{
				f.SetValue(c, button(f.Name, c.gameObject));
			}
			else if (Array.IndexOf(blankTypes, f.FieldType) >= 0)
			{
				f.SetValue(c, obj(f.Name, c.gameObject).AddComponent(f.FieldType));
			}
		}
		return c;
	}

	/// <summary>
	/// A controller on its own object under a canvas, its fields filled.
	/// </summary>
	public static T controller<T>(string name) where T : Component
	{
		GameObject canvas = obj("Canvas");
		canvas.AddComponent<Canvas>();
		return fill(add<T>(name, canvas));
	}

	/// <summary>
	/// The first scene: loads the lists and counts the play.
	/// </summary>
	static void buildSplash()
	{
		add<SplashController>("SplashController");
	}

	/// <summary>
	/// Chapter select: the rows, the normal and hard artwork and play buttons, the menu buttons.
	/// </summary>
	static void buildChapter()
	{
		ChapterController c = controller<ChapterController>("ChapterController");
		c.scrollView.AddComponent<ScrollRect>();
		// The hard artwork and its play button sit on the hard-mode panel.
		c.imageChapterHard.transform.SetParent(c.goModeHard.transform);
		c.btnPlayHard.transform.SetParent(c.goModeHard.transform);
		c.imagePlayHard.transform.SetParent(c.goModeHard.transform);
		GameObject item = EngineHost.newPrefab("ChapterListItem");
		c.preChapterListItem = fill(item.AddComponent<ChapterListItem>());
		wire(c.btnPlay, () => c.goMainScene(false));
		wire(c.btnPlayHard, () => c.goMainScene(true));
		wire(c.btnLang, c.switchLang);
		wire(c.btnShop, c.goShop);
		wire(c.btnAbout, c.goAbout);
		wire(c.btnBook, c.goBook);
		button("goMail", c.gameObject, c.goMail);
	}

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
	/// An object with a SpriteRenderer showing a placeholder sprite of its name, at position in its parent.
	/// </summary>
	static GameObject sprite(string name, GameObject parent, Vector3 position = default)
	{
		GameObject go = obj(name, parent);
		go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
		go.transform.localPosition = position;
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

	/// <summary>
	/// The continue prompt after a game over past a save point: the count, yes and no.
	/// </summary>
	static void buildContinue()
	{
		ContinueController c = controller<ContinueController>("ContinueController");
		wire(c.btnYes, c.goContinue);
		wire(c.btnNo, c.goBack);
	}

	/// <summary>
	/// The game-over screen: the reward panel (its message and the ad button) and back.
	/// </summary>
	static void buildGameover()
	{
		GameoverController c = controller<GameoverController>("GameoverController");
		c.textRewardMsg.transform.SetParent(c.goReward.transform);
		button("showReward", c.goReward, c.showReward);
		button("back", c.gameObject, c.back);
	}

	/// <summary>
	/// The bonus screen: the offer (message, OK, cancel), the cover panel over it, the status panel
	/// and the item sound on the controller.
	/// </summary>
	static void buildBonas()
	{
		BonasController c = controller<BonasController>("BonasController");
		c.panelOver.AddComponent<Image>();
		c.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "seItem" };
		c.statusPanel = fill(add<StatusPanel>("statusPanel", c.transform.parent.gameObject));
		wire(c.btnOk, c.showReward);
		wire(c.btnCancel, c.goChapter);
	}

	/// <summary>
	/// The review prompt: review and back.
	/// </summary>
	static void buildReview()
	{
		ReviewController c = controller<ReviewController>("ReviewController");
		wire(c.btnReview, c.goReview);
		button("goChapter", c.gameObject, c.goChapter);
	}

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

	/// <summary>
	/// The bestiary: the list of entries, the detail panel with the open and story buttons, the
	/// story panel (a ScrollRect) and the status panel.
	/// </summary>
	static void buildBook()
	{
		BookController c = controller<BookController>("BookController");
		// The price and the open button show only on the unopened panel, the detail text with
		// the story button and the image toggle on the opened one.
		c.textMoney.transform.SetParent(c.goOpen.transform);
		c.buttonOpen.transform.SetParent(c.goOpen.transform);
		c.textDetail.transform.SetParent(c.goDetail.transform);
		c.buttonStory.transform.SetParent(c.goDetail.transform);
		c.buttonChange.transform.SetParent(c.goDetail.transform);
		// The story panel scrolls the story text and has the close button. The mode button stays
		// outside it: selectBook relabels it while the panel is hidden, which needs it active.
		c.storyPanel.AddComponent<ScrollRect>();
		c.storyPanel.transform.SetParent(c.storyPanelBase.transform);
		c.textStory.transform.SetParent(c.storyPanel.transform);
		c.buttonCloseStory.transform.SetParent(c.storyPanelBase.transform);
		c.statusPanel = fill(add<StatusPanel>("statusPanel", c.transform.parent.gameObject));
		GameObject item = EngineHost.newPrefab("BookListItem");
		c.preBookItem = fill(item.AddComponent<BookListItem>());
		wire(c.buttonOpen, c.openBookInfo);
		wire(c.buttonChange, c.change);
		wire(c.buttonStory, c.loadStory);
		wire(c.buttonCloseStory, c.closeStoryPanel);
		wire(c.buttonChangeStory, c.changeStoryMode);
		button("goBack", c.gameObject, c.goBack);
	}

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

	/// <summary>
	/// The epilogue: the sun (its faces, particles and a light with lace and beam) over the girl and
	/// the sleeping boy, and SoundSE with the music, each on its own root as the scripts keep them.
	/// </summary>
	static void buildEpilogue()
	{
		EpilogueController c = add<EpilogueController>("EpilogueController");
		c.soundSE = add<SoundSE>("SoundSE");
		c.soundSE.bgm = add<AudioSource>("bgm", c.soundSE.gameObject);
		c.soundSE.bgm.clip = new AudioClip { name = "bgm" };
		c.sun = sprite("sun", null, new Vector3(0, 5, 0));
		c.sunFace = endPoses("sunFace", c.sun, "Bimyo", "Normal", "Ganbaru");
		c.sunParticle = add<ParticleSystem>("sunParticle", c.sun);
		c.sunLight = endLight(c.sun);
		c.girl = endPoses("girl", null, "Front", "Back", "FrontKasa");
		c.girl.transform.position = new Vector3(0, -3, 0);
		c.boy = endPoses("boy", null, "Sleep", "SleepWakeup", "Wakeup", "Standup");
		c.boy.transform.position = new Vector3(2, -3, 0);
	}

	/// <summary>
	/// The credits: the line, the name and the picture.
	/// </summary>
	static void buildRoll()
	{
		controller<RollController>("RollController");
	}

	/// <summary>
	/// The ending: the camera level with the sun, the moon and the sun (faces and light) to the
	/// left up high, the boy and the girl on the ground.
	/// </summary>
	static void buildEnding()
	{
		EndingController c = add<EndingController>("EndingController");
		c.camera = add<Camera>("Main Camera");
		c.camera.tag = "MainCamera";
		c.moon = sprite("moon", null, new Vector3(-26, 15, 0));
		c.sun = sprite("sun", null, new Vector3(-20, 15, 0));
		c.sunFace = endPoses("sunFace", c.sun, "Normal", "Huseme", "Kiduku", "Happy", "Happy2");
		c.sunLight = endLight(c.sun);
		c.girl = endPoses("girl", null, "Back", "BackKasa", "BackHand");
		c.girl.transform.position = new Vector3(0.5f, -3, 0);
		c.boy = endPoses("boy", null, "BackLight", "Yoko", "BackNoLight", "Back", "BackHand");
		c.boy.transform.position = new Vector3(-0.5f, -3, 0);
	}

	/// <summary>
	/// The finish screen.
	/// </summary>
	static void buildFinish()
	{
		controller<FinishController>("FinishController");
	}

	/// <summary>
	/// The share screen: the normal and hard pictures, the message, share and back.
	/// </summary>
	static void buildShare()
	{
		ShareController c = controller<ShareController>("ShareController");
		wire(c.btnShare, c.share);
		wire(c.btnBack, c.back);
	}

	/// <summary>
	/// The opening: the message over a screen-wide background with the raster scroll.
	/// </summary>
	static void buildOpen()
	{
		OpenController c = controller<OpenController>("OpenController");
		c.textMsg.text = "Hard mode is now open";
		GameObject bg = obj("background", c.transform.parent.gameObject);
		bg.AddComponent<Canvas>();
		Image image = bg.AddComponent<Image>();
		image.sprite = new Sprite { name = "background" };
		image.size = new Vector2(Screen.width, Screen.height);
		bg.AddComponent<RasterScroll>();
	}

	/// <summary>
	/// An object whose children are the named poses that GameUtils.showSimpleSprite switches.
	/// </summary>
	static GameObject endPoses(string name, GameObject parent, params string[] names)
	{
		GameObject go = obj(name, parent);
		go.transform.localPosition = Vector3.zero;
		foreach (string n in names) sprite(n, go, Vector3.zero);
		return go;
	}

	/// <summary>
	/// The sun's light: a SunLight under the sun with its lace (a SpriteRenderer) and beam.
	/// </summary>
	static SunLight endLight(GameObject sun)
	{
		SunLight light = add<SunLight>("sunLight", sun);
		light.transform.localPosition = Vector3.zero;
		light.laceObject = sprite("laceObject", light.gameObject, Vector3.zero);
		light.lightObject = sprite("lightObject", light.gameObject, Vector3.zero);
		return light;
	}
}
