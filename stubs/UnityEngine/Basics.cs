// Stand-in for Unity's small engine services: Color, Time, Input, Random, Debug, Application,
// Screen, RuntimePlatform, the script attributes (SerializeField, Range, RequireComponent) and the
// UnityEngine.Rendering namespace. Written from what the game's scripts and the host call.
using System;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// A colour as four floats from 0 to 1.
	/// </summary>
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color yellow { get { return new Color(1f, 1f, 0f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
	}

	/// <summary>
	/// Frame time. The host's EngineHost.step() advances it once at the start of every frame.
	/// </summary>
	public static class Time
	{
		/// <summary>Seconds of game time the current frame covers: real frame time x timeScale.</summary>
		public static float deltaTime { get; private set; }

		/// <summary>Game time since the start: the sum of every frame's deltaTime.</summary>
		public static float time { get; private set; }

		/// <summary>How fast game time runs: 0 pauses, 1 is real time.</summary>
		public static float timeScale { get; set; } = 1f;

		/// <summary>Real seconds of the current frame, whatever timeScale is.</summary>
		internal static float unscaledDeltaTime;

		internal static void advance(float realDt)
		{
			unscaledDeltaTime = realDt;
			deltaTime = realDt * timeScale;
			time += deltaTime;
		}

		internal static void reset()
		{
			deltaTime = 0f;
			time = 0f;
			timeScale = 1f;
			unscaledDeltaTime = 0f;
		}
	}

	/// <summary>
	/// The pointer: the host's hold/release set EngineHost.pointerDown.
	/// </summary>
	public static class Input
	{
		/// <summary>True while the given button is held; button 0 is the pointer.</summary>
		public static bool GetMouseButton(int button)
		{
			return button == 0 && EngineHost.pointerDown;
		}
	}

	/// <summary>
	/// The game's random numbers; the host seeds them with InitState.
	/// </summary>
	public static class Random
	{
		static System.Random rng = new System.Random();

		public static void InitState(int seed)
		{
			rng = new System.Random(seed);
		}

		/// <summary>An int from min up to max, max excluded; min itself when the two are equal.</summary>
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min < max) return rng.Next(min, max);
			// Bounds given the other way round: still the second one is excluded.
			return rng.Next(max + 1, min + 1);
		}
	}

	/// <summary>
	/// The console: each call prints its message as one line on standard output.
	/// </summary>
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine(text(message));
		}

		public static void LogWarning(object message)
		{
			Console.Out.WriteLine(text(message));
		}

		public static void LogError(object message)
		{
			Console.Out.WriteLine(text(message));
		}

		static string text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}

	/// <summary>
	/// The platforms the scripts compare against, and the one this machine is.
	/// </summary>
	public enum RuntimePlatform
	{
		LinuxPlayer,
		Android,
		IPhonePlayer,
	}

	/// <summary>
	/// The running application.
	/// </summary>
	public static class Application
	{
		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.LinuxPlayer; }
		}

		/// <summary>The game assembly's version (Game.csproj's &lt;Version&gt;).</summary>
		public static string version
		{
			get
			{
				Assembly game = typeof(Application).Assembly;
				AssemblyInformationalVersionAttribute info = game.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
				if (info != null && !string.IsNullOrEmpty(info.InformationalVersion))
				{
					// The SDK may append "+<source revision>"; the version is what comes before.
					string v = info.InformationalVersion;
					int plus = v.IndexOf('+');
					return plus >= 0 ? v.Substring(0, plus) : v;
				}
				Version assemblyVersion = game.GetName().Version;
				return assemblyVersion != null ? assemblyVersion.ToString() : "";
			}
		}

		/// <summary>Where saved data lives: the host's --data folder.</summary>
		public static string persistentDataPath
		{
			get { return EngineHost.dataPath; }
		}

		/// <summary>There is no browser here: prints the address instead.</summary>
		public static void OpenURL(string url)
		{
			Console.Out.WriteLine("open URL " + url);
		}
	}

	/// <summary>
	/// The screen size in pixels: the host's --screen setting.
	/// </summary>
	public static class Screen
	{
		public static int width
		{
			get { return EngineHost.screenWidth; }
		}

		public static int height
		{
			get { return EngineHost.screenHeight; }
		}
	}

	/// <summary>
	/// Marks a non-public field as saved with its component: Instantiate copies it, and
	/// JsonUtility reads it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	/// <summary>
	/// The editor's slider range for a number field; a plain marker here.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max)
		{
		}
	}

	/// <summary>
	/// Names a component the script expects on its GameObject; a plain marker here.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent)
		{
		}
	}
}

// Stand-in for Unity's rendering namespace: a script imports it but uses nothing from it.
namespace UnityEngine.Rendering
{
}
