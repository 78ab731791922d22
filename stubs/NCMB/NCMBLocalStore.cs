// Stands in for the NCMB (NIFCLOUD mobile backend) server's data store, which NCMBObject and
// NCMBQuery talk to. Each class is one JSON array in <Application.persistentDataPath>/ncmb/
// <className>.json; a record is a JSON object with "objectId", "createDate", "updateDate" (UTC,
// ISO 8601) and the fields that were saved. A missing file is a class with no records. A file that
// cannot be read, is not a JSON array of objects, or cannot be written is an NCMBException.
// Values read back as string, long (whole numbers), double, bool, null, List<object> (arrays) or
// Dictionary<string, object> (objects).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace NCMB
{
	/// <summary>
	/// Each save loads the whole class file, adds or merges the record and writes the whole file
	/// back, with nothing sent over the network; the NCMB SDK instead sends each object to the
	/// NIFCLOUD backend over its REST API, where the records are held on the server.
	/// </summary>
	internal static class NCMBLocalStore
	{
		const string KEY_OBJECT_ID = "objectId";
		const string KEY_CREATE_DATE = "createDate";
		const string KEY_UPDATE_DATE = "updateDate";

		internal static readonly IComparer<object> valueOrder = Comparer<object>.Create(compareForOrder);

		static string pathOf(string className)
		{
			return Path.Combine(Application.persistentDataPath, "ncmb", className + ".json");
		}

		// The records of a class, in the order they were created.
		internal static List<Dictionary<string, object>> load(string className)
		{
			string path = pathOf(className);
			try {
				if (!File.Exists(path)) {
					return new List<Dictionary<string, object>>();
				}
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path))) {
					if (doc.RootElement.ValueKind != JsonValueKind.Array) {
						throw new NCMBException("store " + path + " is not a JSON array");
					}
					var records = new List<Dictionary<string, object>>();
					foreach (JsonElement element in doc.RootElement.EnumerateArray()) {
						if (element.ValueKind != JsonValueKind.Object) {
							throw new NCMBException("store " + path + " holds something other than a record");
						}
						records.Add((Dictionary<string, object>)fromJson(element));
					}
					return records;
				}
			} catch (NCMBException) {
				throw;
			} catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException
				|| e is ArgumentException || e is NotSupportedException) {
				throw new NCMBException("cannot read store " + path + ": " + e.Message, e);
			}
		}

		// Creates a record (no objectId) or updates the record with that objectId with the given
		// fields; returns the record's objectId. Nothing changes when it fails.
		internal static string save(string className, string objectId, Dictionary<string, object> fields)
		{
			List<Dictionary<string, object>> records = load(className);
			string now = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'");
			Dictionary<string, object> record;
			if (string.IsNullOrEmpty(objectId)) {
				objectId = newObjectId(records);
				record = new Dictionary<string, object>();
				record[KEY_OBJECT_ID] = objectId;
				record[KEY_CREATE_DATE] = now;
				record[KEY_UPDATE_DATE] = now;
				records.Add(record);
			} else {
				record = records.Find(r => r.ContainsKey(KEY_OBJECT_ID) && r[KEY_OBJECT_ID] as string == objectId);
				if (record == null) {
					throw new NCMBException("no data: " + className + " has no record " + objectId);
				}
			}
			foreach (KeyValuePair<string, object> field in fields) {
				if (field.Key != KEY_OBJECT_ID && field.Key != KEY_CREATE_DATE && field.Key != KEY_UPDATE_DATE) {
					record[field.Key] = field.Value;
				}
			}
			record[KEY_UPDATE_DATE] = now;
			write(className, records);
			return objectId;
		}

		internal static NCMBObject toObject(string className, Dictionary<string, object> record)
		{
			var obj = new NCMBObject(className);
			foreach (KeyValuePair<string, object> field in record) {
				if (field.Key == KEY_OBJECT_ID) {
					obj.ObjectId = field.Value as string;
				} else if (field.Key != KEY_CREATE_DATE && field.Key != KEY_UPDATE_DATE) {
					obj[field.Key] = field.Value;
				}
			}
			return obj;
		}

		static string newObjectId(List<Dictionary<string, object>> records)
		{
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
			while (true) {
				var id = new char[16];
				for (int i = 0; i < id.Length; i++) {
					id[i] = chars[System.Security.Cryptography.RandomNumberGenerator.GetInt32(chars.Length)];
				}
				string candidate = new string(id);
				if (!records.Exists(r => r.ContainsKey(KEY_OBJECT_ID) && r[KEY_OBJECT_ID] as string == candidate)) {
					return candidate;
				}
			}
		}

		static void write(string className, List<Dictionary<string, object>> records)
		{
			string path = pathOf(className);
			try {
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				using (var stream = new MemoryStream()) {
					using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true })) {
						writeValue(writer, records);
					}
					File.WriteAllBytes(path, stream.ToArray());
				}
			} catch (Exception e) when (e is IOException || e is UnauthorizedAccessException
				|| e is ArgumentException || e is NotSupportedException) {
				throw new NCMBException("cannot write store " + path + ": " + e.Message, e);
			}
		}

		static object fromJson(JsonElement element)
		{
			switch (element.ValueKind) {
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				long whole;
				return element.TryGetInt64(out whole) ? (object)whole : element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			case JsonValueKind.Array:
				var list = new List<object>();
				foreach (JsonElement item in element.EnumerateArray()) {
					list.Add(fromJson(item));
				}
				return list;
			case JsonValueKind.Object:
				var dict = new Dictionary<string, object>();
				foreach (JsonProperty property in element.EnumerateObject()) {
					dict[property.Name] = fromJson(property.Value);
				}
				return dict;
			default:
				return null;
			}
		}

		static void writeValue(Utf8JsonWriter writer, object value)
		{
			switch (value) {
			case null:
				writer.WriteNullValue();
				break;
			case string s:
				writer.WriteStringValue(s);
				break;
			case bool b:
				writer.WriteBooleanValue(b);
				break;
			case float f:
				writer.WriteNumberValue(f);
				break;
			case double d:
				writer.WriteNumberValue(d);
				break;
			case decimal m:
				writer.WriteNumberValue(m);
				break;
			case ulong u:
				writer.WriteNumberValue(u);
				break;
			case sbyte _: case byte _: case short _: case ushort _: case int _: case uint _: case long _:
				writer.WriteNumberValue(Convert.ToInt64(value));
				break;
			case IDictionary dict:
				writer.WriteStartObject();
				foreach (DictionaryEntry entry in dict) {
					writer.WritePropertyName(entry.Key.ToString());
					writeValue(writer, entry.Value);
				}
				writer.WriteEndObject();
				break;
			case IEnumerable items:
				writer.WriteStartArray();
				foreach (object item in items) {
					writeValue(writer, item);
				}
				writer.WriteEndArray();
				break;
			default:
				writer.WriteStringValue(value.ToString());
				break;
			}
		}

		static bool isNumber(object value)
		{
			return value is sbyte || value is byte || value is short || value is ushort || value is int
				|| value is uint || value is long || value is ulong || value is float || value is double
				|| value is decimal;
		}

		internal static bool equal(object stored, object wanted)
		{
			if (stored == null || wanted == null) {
				return stored == null && wanted == null;
			}
			if (isNumber(stored) && isNumber(wanted)) {
				return Convert.ToDouble(stored) == Convert.ToDouble(wanted);
			}
			if (stored is string && wanted is string) {
				return string.Equals((string)stored, (string)wanted, StringComparison.Ordinal);
			}
			if (stored is bool && wanted is bool) {
				return (bool)stored == (bool)wanted;
			}
			return false;
		}

		internal static bool greaterThan(object stored, object bound)
		{
			if (isNumber(stored) && isNumber(bound)) {
				return Convert.ToDouble(stored) > Convert.ToDouble(bound);
			}
			if (stored is string && bound is string) {
				return string.CompareOrdinal((string)stored, (string)bound) > 0;
			}
			return false;
		}

		// Orders values of one kind among themselves (false before true, numbers by value, strings
		// ordinally) and the kinds as null, bool, number, string, anything else.
		static int compareForOrder(object a, object b)
		{
			int kindA = kindOf(a), kindB = kindOf(b);
			if (kindA != kindB) {
				return kindA.CompareTo(kindB);
			}
			switch (kindA) {
			case 1:
				return ((bool)a).CompareTo((bool)b);
			case 2:
				return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
			case 3:
				return string.CompareOrdinal((string)a, (string)b);
			default:
				return 0;
			}
		}

		static int kindOf(object value)
		{
			if (value == null) {
				return 0;
			}
			if (value is bool) {
				return 1;
			}
			if (isNumber(value)) {
				return 2;
			}
			if (value is string) {
				return 3;
			}
			return 4;
		}
	}
}
