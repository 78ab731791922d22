// Stand-in for Unity's PlayerPrefs: small saved settings by key. Here they live in
// <persistentDataPath>/PlayerPrefs.json, read on first use; the setters change memory only, and
// Save writes the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string fileName = "PlayerPrefs.json";

		// Values are int or string; null until first use.
		static Dictionary<string, object> values;

		static string filePath
		{
			get { return Path.Combine(Application.persistentDataPath, fileName); }
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			if (load().TryGetValue(key, out v) && v is int) return (int)v;
			return defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			load()[key] = value;
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			if (load().TryGetValue(key, out v) && v is string) return (string)v;
			return defaultValue;
		}

		public static void SetString(string key, string value)
		{
			load()[key] = value ?? "";
		}

		/// <summary>
		/// Writes every value in memory to the file.
		/// </summary>
		public static void Save()
		{
			Dictionary<string, object> all = load();
			try
			{
				Directory.CreateDirectory(Application.persistentDataPath);
				using (MemoryStream buffer = new MemoryStream())
				{
					using (Utf8JsonWriter w = new Utf8JsonWriter(buffer, new JsonWriterOptions { Indented = true }))
					{
						w.WriteStartObject();
						foreach (KeyValuePair<string, object> kv in all)
						{
							if (kv.Value is int) w.WriteNumber(kv.Key, (int)kv.Value);
							else w.WriteString(kv.Key, (string)kv.Value);
						}
						w.WriteEndObject();
					}
					File.WriteAllBytes(filePath, buffer.ToArray());
				}
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				Debug.LogError("PlayerPrefs: cannot save " + filePath + ": " + e.Message);
			}
		}

		/// <summary>
		/// Forgets the values in memory; the file is read again on next use.
		/// </summary>
		internal static void reset()
		{
			values = null;
		}

		static Dictionary<string, object> load()
		{
			if (values != null) return values;
			values = new Dictionary<string, object>();
			string path = filePath;
			if (!File.Exists(path)) return values;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllBytes(path)))
				{
					if (doc.RootElement.ValueKind != JsonValueKind.Object) return values;
					foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					{
						int n;
						if (p.Value.ValueKind == JsonValueKind.Number && p.Value.TryGetInt32(out n)) values[p.Name] = n;
						else if (p.Value.ValueKind == JsonValueKind.String) values[p.Name] = p.Value.GetString();
					}
				}
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException)
			{
				Debug.LogError("PlayerPrefs: cannot read " + path + ": " + e.Message);
			}
			return values;
		}
	}
}
