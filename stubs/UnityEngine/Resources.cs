// Stand-in for Unity's Resources folder and its assets (TextAsset, Sprite, AudioClip) and for
// JsonUtility. Text files come from the Resources folder copied beside the game assembly; prefabs
// are the ones the host registers; art and sound are missing, so sprites and clips are blank
// placeholders named by their path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	/// <summary>
	/// A text file loaded from Resources.
	/// </summary>
	public class TextAsset : Object
	{
		readonly string content;

		public TextAsset(string text)
		{
			content = text ?? "";
		}

		public string text
		{
			get { return content; }
		}
	}

	/// <summary>
	/// An image; here a blank placeholder known by its name.
	/// </summary>
	public class Sprite : Object
	{
		public Sprite()
		{
		}
	}

	/// <summary>
	/// A sound; here a blank placeholder known by its name.
	/// </summary>
	public class AudioClip : Object
	{
		public AudioClip()
		{
		}
	}

	public static class Resources
	{
		/// <summary>
		/// The Resources folder beside the game assembly.
		/// </summary>
		static string folder
		{
			get
			{
				string location = typeof(Resources).Assembly.Location;
				string dir = string.IsNullOrEmpty(location) ? AppContext.BaseDirectory : Path.GetDirectoryName(location);
				return Path.Combine(dir, "Resources");
			}
		}

		/// <summary>
		/// The asset at path of any type: a registered prefab, else a text file, else null.
		/// </summary>
		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		/// <summary>
		/// The asset at path of the given type, or null when there is none.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null || systemTypeInstance == null) return null;
			Type type = systemTypeInstance;
			if (type.IsAssignableFrom(typeof(GameObject)))
			{
				GameObject prefab = EngineHost.findPrefab(path);
				if (prefab != null) return prefab;
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				TextAsset text = loadText(path);
				if (text != null) return text;
			}
			if (type == typeof(Sprite)) return new Sprite { name = path };
			if (type == typeof(AudioClip)) return new AudioClip { name = path };
			return null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		/// <summary>
		/// The file Resources/&lt;path&gt;.* (any extension) as a TextAsset, or null.
		/// </summary>
		static TextAsset loadText(string path)
		{
			try
			{
				string full = Path.Combine(folder, path);
				string dir = Path.GetDirectoryName(full);
				string name = Path.GetFileName(full);
				if (name.Length == 0 || !Directory.Exists(dir)) return null;
				string file = Directory.EnumerateFiles(dir)
					.Where(f => Path.GetFileNameWithoutExtension(f) == name && Path.GetExtension(f).Length > 0)
					.OrderBy(f => f, StringComparer.Ordinal)
					.FirstOrDefault();
				if (file == null) return null;
				return new TextAsset(File.ReadAllText(file)) { name = path };
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
			{
				return null;
			}
		}
	}

	/// <summary>
	/// Reads JSON into the game's data classes as Unity's serializer sees them: public fields and
	/// [SerializeField] non-public fields (no properties), names as they are, enums as numbers.
	/// Like Unity's serializer it leaves no saved field null: a missing string is empty, a missing
	/// array or list is empty, a missing [Serializable] object is a new one.
	/// </summary>
	public static class JsonUtility
	{
		// Unity's serializer stops nesting plain objects at a fixed depth; so does the filling here.
		const int maxDepth = 10;

		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { serializedFields } },
		};

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json)) return default(T);
			T result = JsonSerializer.Deserialize<T>(json, options);
			if (result != null) fill(result, 0);
			return result;
		}

		/// <summary>
		/// The fields a data class saves, in declaration order, base classes after.
		/// </summary>
		static List<FieldInfo> savedFields(Type type)
		{
			List<FieldInfo> fields = new List<FieldInfo>();
			HashSet<string> names = new HashSet<string>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					if (names.Add(f.Name)) fields.Add(f);
				}
			}
			return fields;
		}

		static void serializedFields(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object) return;
			info.Properties.Clear();
			foreach (FieldInfo f in savedFields(info.Type))
			{
				FieldInfo field = f;
				JsonPropertyInfo p = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
				p.Get = o => field.GetValue(o);
				p.Set = (o, v) => field.SetValue(o, v);
				info.Properties.Add(p);
			}
			if (info.CreateObject == null && !info.Type.IsAbstract
				&& info.Type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null) != null)
			{
				Type type = info.Type;
				info.CreateObject = () => Activator.CreateInstance(type, true);
			}
		}

		/// <summary>
		/// Gives the saved fields left null an empty value, as Unity's serializer does.
		/// </summary>
		static void fill(object obj, int depth)
		{
			if (obj == null || depth > maxDepth) return;
			Type type = obj.GetType();
			if (type.IsArray)
			{
				foreach (object item in (Array)obj) fill(item, depth + 1);
				return;
			}
			if (obj is IList && type.IsGenericType)
			{
				foreach (object item in (IList)obj) fill(item, depth + 1);
				return;
			}
			// The top object is filled whatever its type; nested ones only when [Serializable].
			if (depth == 0 ? !(type.IsClass && !typeof(Object).IsAssignableFrom(type)) : !isDataClass(type)) return;
			foreach (FieldInfo f in savedFields(type))
			{
				object value = f.GetValue(obj);
				if (value == null)
				{
					value = emptyValue(f.FieldType, depth);
					if (value == null) continue;
					f.SetValue(obj, value);
				}
				fill(value, depth + 1);
			}
		}

		static bool isDataClass(Type type)
		{
			return type.IsClass && !type.IsAbstract && type != typeof(string)
				&& !typeof(Object).IsAssignableFrom(type)
				&& type.IsDefined(typeof(SerializableAttribute), false);
		}

		static object emptyValue(Type type, int depth)
		{
			if (type == typeof(string)) return "";
			if (type.IsArray && type.GetArrayRank() == 1) return Array.CreateInstance(type.GetElementType(), 0);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
			if (depth < maxDepth && isDataClass(type) && type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(type, true);
			}
			return null;
		}
	}
}
