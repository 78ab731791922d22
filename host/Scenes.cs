using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The scenes of the build, made in code: each builder gives every field the objects its scene
/// would give it, and wires the buttons as the editor does.
/// </summary>
public static partial class Scenes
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

	static void buildSplash()
	{
		add<SplashController>("SplashController");
	}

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
}
