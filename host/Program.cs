/*
 * Drives the game from a console with no engine window. Main reads paired settings, and start
 * applies them to EngineHost, seeds Random, registers the built scenes and loads SplashScene. Each
 * line from standard input then goes through command, which can advance frames, press or release
 * the pointer, tap buttons, fill an input field or print the scene through show. The session ends
 * on quit or at the end of input, and both paths save PlayerPrefs through quit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The console host that plays Unity's part: reads the settings, registers the scenes, loads the
/// first scene and runs the typed commands.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string data = "save";
		int seed = 0;
		int width = 1136, height = 640;
		// Settings come in name/value pairs, so a last name with no value is ignored.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--data") data = args[i + 1];
			else if (args[i] == "--seed") seed = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
			else if (args[i] == "--screen")
			{
				// "--screen 800x600" gives 800 by 600; a value with no 'x' throws when wh[1] is
				// read.
				string[] wh = args[i + 1].Split('x');
				width = int.Parse(wh[0], CultureInfo.InvariantCulture);
				height = int.Parse(wh[1], CultureInfo.InvariantCulture);
			}
			else
			{
				Console.Error.WriteLine("unknown setting " + args[i]);
				// Exit code 2 tells a caller that a setting name was not recognised, and nothing
				// has been loaded yet.
				return 2;
			}
		}
		start(data, seed, width, height);
		string line;
		while ((line = Console.In.ReadLine()) != null)
		{
			// The quit command has already called quit, so the loop returns at once to save only
			// once.
			if (!command(line)) return 0;
		}
		// Reached only when input runs out without a quit command.
		quit();
		return 0;
	}

	/// <summary>
	/// Applies the settings and loads the first scene of the build.
	/// </summary>
	public static void start(string data, int seed, int width, int height)
	{
		EngineHost.dataPath = data;
		EngineHost.screenWidth = width;
		EngineHost.screenHeight = height;
		// Seeding before any scene loads makes the same seed give the same random sequence on
		// every run.
		UnityEngine.Random.InitState(seed);
		Scenes.register();
		EngineHost.loadScene("SplashScene");
	}

	/// <summary>
	/// Runs one typed line; false once the session ends.
	/// </summary>
	public static bool command(string line)
	{
		line = line.Trim();
		// Blank lines and lines starting with # are skipped and not echoed.
		if (line.Length == 0 || line.StartsWith("#")) return true;
		Console.WriteLine("> " + line);
		// The split keeps everything after the first space together, so "type hello world" gives
		// rest "hello world".
		string[] words = line.Split(' ', 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "wait":
				wait(float.Parse(rest, CultureInfo.InvariantCulture));
				break;
			case "hold":
				EngineHost.pointerDown = true;
				break;
			case "release":
				EngineHost.pointerDown = false;
				break;
			case "click":
				click(rest);
				break;
			case "type":
				// The first active InputField in EngineHost.sceneObjects order receives the text.
				InputField field = activeComponents<InputField>().FirstOrDefault();
				if (field == null) Console.WriteLine("no input field");
				else field.text = rest;
				break;
			case "show":
				Console.Write(show());
				break;
			case "quit":
				quit();
				return false;
			default:
				Console.WriteLine("unknown command " + words[0]);
				break;
		}
		return true;
	}

	public static void quit()
	{
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Runs S seconds of real time in frames of EngineHost.frameTime.
	/// </summary>
	public static void wait(float seconds)
	{
		// The frame count is rounded, so if frameTime were 0.02, 0.5 seconds would run 25 steps,
		// and a wait shorter than half a frame runs none.
		int frames = (int)Math.Round(seconds / EngineHost.frameTime);
		for (int i = 0; i < frames; i++) EngineHost.step();
	}

	static IEnumerable<T> activeComponents<T>() where T : Component
	{
		foreach (GameObject go in EngineHost.sceneObjects())
		{
			// activeInHierarchy also skips objects whose parent is inactive.
			if (!go.activeInHierarchy) continue;
			T c = go.GetComponent<T>();
			if (c != null) yield return c;
		}
	}

	/// <summary>
	/// Taps the Nth active button named NAME; its onClick runs only when it could be tapped in Unity.
	/// </summary>
	static void click(string rest)
	{
		string[] parts = rest.Split(' ');
		string name = parts[0];
		// N counts from 1 and defaults to 1, so "click goBack 2" taps the second active button
		// named goBack.
		int n = parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : 1;
		Button button = activeComponents<Button>().Where(b => b.gameObject.name == name).Skip(n - 1).FirstOrDefault();
		if (button == null)
		{
			Console.WriteLine("no button " + rest);
			return;
		}
		// Mirrors Unity, where a disabled or non-interactable button ignores taps; show reports
		// the same state as "off".
		if (!button.enabled || !button.interactable)
		{
			Console.WriteLine("button " + rest + " is off");
			return;
		}
		try
		{
			button.onClick.Invoke();
		}
		catch (Exception e)
		{
			// As in Unity's console: the handler's error is logged and the session goes on.
			Debug.LogError(e.Message);
		}
	}

	static string path(Transform t)
	{
		string p = t.gameObject.name;
		// Walks up to the root and prepends each parent, e.g. "Canvas/ShopController/back".
		for (Transform a = t.parent; a != null; a = a.parent) p = a.gameObject.name + "/" + p;
		return p;
	}

	static bool isProjectScript(MonoBehaviour m)
	{
		// Scripts in the global namespace count as the game's own, while engine types with a
		// namespace and FadeManager are left out.
		return m.GetType().Namespace == null && !(m is FadeManager);
	}

	static string num(float v)
	{
		// Prints at most two decimals with no trailing zeros, so 1.5 gives "1.5", 2 gives "2" and
		// 1.234 gives "1.23".
		return v.ToString("0.##", CultureInfo.InvariantCulture);
	}

	static string color(Color c)
	{
		return "color=" + num(c.r) + "," + num(c.g) + "," + num(c.b) + "," + num(c.a);
	}

	/// <summary>
	/// One line per active object that carries a project script or something visible.
	/// </summary>
	public static string show()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("-- " + EngineHost.currentScene + " --\n");
		foreach (GameObject go in EngineHost.sceneObjects())
		{
			if (!go.activeInHierarchy) continue;
			List<string> parts = new List<string>();
			foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>())
			{
				if (isProjectScript(m)) parts.Add("[" + m.GetType().Name + "]");
			}
			Text text = go.GetComponent<Text>();
			// Newlines are escaped so that each object stays on one output line.
			if (text != null) parts.Add("text=\"" + (text.text ?? "").Replace("\n", "\\n") + "\"");
			Image image = go.GetComponent<Image>();
			if (image != null) parts.Add("sprite=" + (image.sprite != null ? image.sprite.name : "none"));
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			if (sr != null) parts.Add("sprite=" + (sr.sprite != null ? sr.sprite.name : "none"));
			Slider slider = go.GetComponent<Slider>();
			if (slider != null) parts.Add("slider=" + num(slider.value) + "/" + num(slider.maxValue));
			Button button = go.GetComponent<Button>();
			if (button != null) parts.Add("button=" + (button.enabled && button.interactable ? "interactable" : "off"));
			Camera cam = go.GetComponent<Camera>();
			if (cam != null) parts.Add("camera=" + num(cam.orthographicSize));
			foreach (AudioSource audio in go.GetComponents<AudioSource>())
			{
				if (audio.isPlaying) parts.Add("playing=" + audio.clip.name);
			}
			// Only the entries above decide whether an object is listed, so colour, scale and
			// position alone never make it appear.
			if (parts.Count == 0) continue;
			Graphic g = go.GetComponent<Graphic>();
			// White is left out as the usual default, so only tinted graphics show a colour.
			if (g != null && !g.color.Equals(Color.white)) parts.Add(color(g.color));
			if (sr != null && !sr.color.Equals(Color.white)) parts.Add(color(sr.color));
			if (g != null && g.mesh.Count > 6) parts.Add("mesh=" + g.mesh.Count + " x0=" + num(g.mesh[0].position.x));
			Vector3 s = go.transform.localScale;
			if (s.x != 1f || s.y != 1f) parts.Add("scale=" + num(s.x) + "," + num(s.y));
			Vector3 p = go.transform.position;
			// Only the z angle is printed, in degrees, since a 2D scene turns only about z.
			float z = go.transform.rotation.eulerAngles.z;
			sb.Append(path(go.transform) + " (" + num(p.x) + ", " + num(p.y) + ") " + num(z) + " " + string.Join(" ", parts) + "\n");
		}
		return sb.ToString();
	}
}
