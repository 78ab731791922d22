// Stand-in for Unity's camera, screenshot, sound and effect components: Camera, ScreenCapture,
// AudioSource, AudioListener, ParticleSystem and SpriteRenderer. Nothing is drawn or heard on
// this machine; each keeps the state the scripts set and read.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// A 2D camera: its orthographicSize is half the height of the world it shows.
	/// </summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		/// <summary>
		/// The first active, enabled camera on an object tagged MainCamera, or null.
		/// </summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.sceneObjects())
				{
					if (!go.activeInHierarchy || go.tag != "MainCamera") continue;
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled) return cam;
				}
				return null;
			}
		}
	}

	/// <summary>
	/// Screenshots. There is no renderer here, so a shot is a blank image of the screen's size.
	/// </summary>
	public static class ScreenCapture
	{
		/// <summary>
		/// Writes a blank PNG image named filename in persistentDataPath.
		/// </summary>
		public static void CaptureScreenshot(string filename)
		{
			string path = Path.Combine(Application.persistentDataPath, filename);
			try
			{
				string dir = Path.GetDirectoryName(Path.GetFullPath(path));
				Directory.CreateDirectory(dir);
				File.WriteAllBytes(path, blankPng(Math.Max(1, Screen.width), Math.Max(1, Screen.height)));
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				Debug.LogError("ScreenCapture: cannot write " + path + ": " + e.Message);
			}
		}

		/// <summary>
		/// A white, opaque RGB PNG image of the given size.
		/// </summary>
		static byte[] blankPng(int width, int height)
		{
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A });

			byte[] header = new byte[13];
			putInt(header, 0, width);
			putInt(header, 4, height);
			header[8] = 8;	// bits per channel
			header[9] = 2;	// colour type: RGB
			header[10] = 0;	// compression: deflate
			header[11] = 0;	// filter method
			header[12] = 0;	// no interlace
			chunk(png, "IHDR", header);

			MemoryStream pixels = new MemoryStream();
			using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + width * 3];
				for (int i = 1; i < row.Length; i++) row[i] = 0xFF;	// row[0] = 0: no filter
				for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
			}
			chunk(png, "IDAT", pixels.ToArray());
			chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void chunk(Stream s, string type, byte[] data)
		{
			byte[] length = new byte[4];
			putInt(length, 0, data.Length);
			s.Write(length);
			byte[] typeAndData = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type, 0, 4, typeAndData, 0);
			Array.Copy(data, 0, typeAndData, 4, data.Length);
			s.Write(typeAndData);
			byte[] crc = new byte[4];
			putInt(crc, 0, (int)crc32(typeAndData));
			s.Write(crc);
		}

		static void putInt(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		static uint crc32(byte[] data)
		{
			uint c = 0xFFFFFFFFu;
			foreach (byte b in data)
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xFFFFFFFFu;
		}
	}

	/// <summary>
	/// Plays a clip. Nothing is heard here: it keeps whether it is playing.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;

		// Not copied by Instantiate: a copy starts silent.
		bool playing;

		/// <summary>
		/// True from Play until Stop (the placeholder clips have no length to run out).
		/// </summary>
		public bool isPlaying
		{
			get { return playing && isActiveAndEnabled; }
		}

		/// <summary>
		/// Starts the clip from its beginning; a source that is off or has no clip stays silent.
		/// </summary>
		public void Play()
		{
			if (!isActiveAndEnabled)
			{
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			playing = clip != null;
		}

		public void Stop()
		{
			playing = false;
		}
	}

	/// <summary>
	/// The ear of the scene; its volume is the game's master volume.
	/// </summary>
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	/// <summary>
	/// A particle effect. Nothing is drawn: it keeps whether it is emitting. A new one plays at
	/// once, as the editor's default does.
	/// </summary>
	public class ParticleSystem : Component
	{
		// Not copied by Instantiate: a copy starts playing like any new one.
		bool playing = true;

		public void Play()
		{
			playing = true;
		}

		public void Stop()
		{
			playing = false;
		}

		public bool isStopped
		{
			get { return !playing; }
		}
	}

	/// <summary>
	/// Draws a sprite in the world, tinted by color.
	/// </summary>
	public class SpriteRenderer : Component
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}
	}
}
