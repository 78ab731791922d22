using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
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
		c.sun = endSprite("sun", null, new Vector3(0, 5, 0));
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
		c.moon = endSprite("moon", null, new Vector3(-26, 15, 0));
		c.sun = endSprite("sun", null, new Vector3(-20, 15, 0));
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
	/// An object with a SpriteRenderer showing a placeholder sprite of its name.
	/// </summary>
	static GameObject endSprite(string name, GameObject parent, Vector3 position)
	{
		SpriteRenderer sr = add<SpriteRenderer>(name, parent);
		sr.sprite = new Sprite { name = name };
		sr.transform.localPosition = position;
		return sr.gameObject;
	}

	/// <summary>
	/// An object whose children are the named poses that GameUtils.showSimpleSprite switches.
	/// </summary>
	static GameObject endPoses(string name, GameObject parent, params string[] names)
	{
		GameObject go = obj(name, parent);
		go.transform.localPosition = Vector3.zero;
		foreach (string n in names) endSprite(n, go, Vector3.zero);
		return go;
	}

	/// <summary>
	/// The sun's light: a SunLight under the sun with its lace (a SpriteRenderer) and beam.
	/// </summary>
	static SunLight endLight(GameObject sun)
	{
		SunLight light = add<SunLight>("sunLight", sun);
		light.transform.localPosition = Vector3.zero;
		light.laceObject = endSprite("laceObject", light.gameObject, Vector3.zero);
		light.lightObject = endSprite("lightObject", light.gameObject, Vector3.zero);
		return light;
	}
}
