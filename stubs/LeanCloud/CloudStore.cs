// Stand-in for the LeanCloud service itself (the cloud store behind AVObject, AVQuery, AVUser and
// AVCloud): every class's records are kept in one JSON file, leancloud.json in the save folder
// (Application.persistentDataPath). The file is read again for each operation and written back
// after each change, so two game sessions see each other's uploads. Layout: an object with one
// array a class, each record a flat object with "objectId", "createdAt", "updatedAt" (ISO 8601, UTC)
// and the fields the game set; numbers that fit an int read back as int.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace LeanCloud
{
	internal static class CloudStore
	{
		internal const string FileName = "leancloud.json";
		internal const string DateFormat = "yyyy-MM-dd'T'HH:mm:ss.fff'Z'";

		private static readonly object s_Lock = new object();

		internal static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

		/// <summary>Runs an operation of the service: a failure is a faulted task carrying an AVException.</summary>
		internal static Task Run(Action op)
		{
			try
			{
				op();
				return Task.CompletedTask;
			}
			catch (Exception ex)
			{
				return Task.FromException(Wrap(ex));
			}
		}

		internal static Task<T> Run<T>(Func<T> op)
		{
			try
			{
				return Task.FromResult(op());
			}
			catch (Exception ex)
			{
				return Task.FromException<T>(Wrap(ex));
			}
		}

		private static AVException Wrap(Exception ex)
		{
			AVException av = ex as AVException ?? new AVException(1, "Internal server error. " + ex.Message);
			AVClient.Trace("LeanCloud error " + av.Code + ": " + av.Message);
			return av;
		}

		/// <summary>Reads the file, lets the operation look at and change the classes, and writes them back if it says so.</summary>
		internal static T Locked<T>(Func<Dictionary<string, List<Dictionary<string, object>>>, (T result, bool changed)> op)
		{
			lock (s_Lock)
			{
				string path = FilePath;
				Dictionary<string, List<Dictionary<string, object>>> classes = Read(path);
				(T result, bool changed) = op(classes);
				if (changed) Write(path, classes);
				return result;
			}
		}

		/// <summary>The records of a class that match every condition, copied.</summary>
		internal static List<Dictionary<string, object>> Find(string className, IList<KeyValuePair<string, object>> where)
		{
			return Locked(classes =>
			{
				var found = new List<Dictionary<string, object>>();
				if (classes.TryGetValue(className, out List<Dictionary<string, object>> records))
					foreach (Dictionary<string, object> record in records)
						if (Matches(record, where)) found.Add(new Dictionary<string, object>(record));
				return (found, false);
			});
		}

		/// <summary>Adds a record to a class; returns it with its new objectId, createdAt and updatedAt.</summary>
		internal static Dictionary<string, object> Insert(Dictionary<string, List<Dictionary<string, object>>> classes, string className, IDictionary<string, object> fields)
		{
			if (!classes.TryGetValue(className, out List<Dictionary<string, object>> records))
			{
				records = new List<Dictionary<string, object>>();
				classes[className] = records;
			}
			string now = DateTime.UtcNow.ToString(DateFormat, CultureInfo.InvariantCulture);
			var record = new Dictionary<string, object>();
			record["objectId"] = NewObjectId();
			record["createdAt"] = now;
			record["updatedAt"] = now;
			foreach (KeyValuePair<string, object> pair in fields) record[pair.Key] = pair.Value;
			records.Add(record);
			return new Dictionary<string, object>(record);
		}

		internal static Dictionary<string, object> Insert(string className, IDictionary<string, object> fields)
		{
			return Locked(classes => (Insert(classes, className, fields), true));
		}

		/// <summary>Sets the given fields on a stored record; returns its new updatedAt. A missing record is error 101.</summary>
		internal static string Update(string className, string objectId, IDictionary<string, object> changes)
		{
			return Locked(classes =>
			{
				Dictionary<string, object> record = null;
				if (classes.TryGetValue(className, out List<Dictionary<string, object>> records))
					record = records.FirstOrDefault(r => r.TryGetValue("objectId", out object id) && (id as string) == objectId);
				if (record == null) throw new AVException(101, "Object not found.");
				foreach (KeyValuePair<string, object> pair in changes) record[pair.Key] = pair.Value;
				string now = DateTime.UtcNow.ToString(DateFormat, CultureInfo.InvariantCulture);
				record["updatedAt"] = now;
				return (now, true);
			});
		}

		private static string NewObjectId()
		{
			return Guid.NewGuid().ToString("N").Substring(0, 24);
		}

		internal static bool Matches(Dictionary<string, object> record, IList<KeyValuePair<string, object>> where)
		{
			foreach (KeyValuePair<string, object> condition in where)
			{
				record.TryGetValue(condition.Key, out object stored);
				if (!ValuesEqual(stored, condition.Value)) return false;
			}
			return true;
		}

		/// <summary>Equality as the service sees it: numbers by value whatever their type, strings by their characters.</summary>
		internal static bool ValuesEqual(object a, object b)
		{
			a = Normalize(a);
			b = Normalize(b);
			if (a == null || b == null) return a == null && b == null;
			if (IsNumber(a) && IsNumber(b))
			{
				if (a is double || b is double) return Convert.ToDouble(a, CultureInfo.InvariantCulture) == Convert.ToDouble(b, CultureInfo.InvariantCulture);
				return Convert.ToInt64(a, CultureInfo.InvariantCulture) == Convert.ToInt64(b, CultureInfo.InvariantCulture);
			}
			if (a is string sa && b is string sb) return string.Equals(sa, sb, StringComparison.Ordinal);
			return a.Equals(b);
		}

		private static bool IsNumber(object v) { return v is int || v is long || v is double; }

		/// <summary>
		/// A value as the store keeps it: whole numbers as int (long when they do not fit), other numbers
		/// as double, strings and bools as they are; any other value (the game's Number, a date) as its text.
		/// </summary>
		internal static object Normalize(object value)
		{
			switch (value)
			{
				case null: return null;
				case string _: return value;
				case bool _: return value;
				case int _: return value;
				case byte b: return (int)b;
				case sbyte sb: return (int)sb;
				case short s: return (int)s;
				case ushort us: return (int)us;
				case uint ui: return ui <= int.MaxValue ? (object)(int)ui : (long)ui;
				case long l: return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
				case ulong ul: return ul <= int.MaxValue ? (object)(int)ul : ul <= long.MaxValue ? (object)(long)ul : (double)ul;
				case float f: return (double)f;
				case double _: return value;
				case decimal m: return (double)m;
				case char c: return c.ToString();
				case DateTime d: return d.ToUniversalTime().ToString(DateFormat, CultureInfo.InvariantCulture);
				case IFormattable fm: return fm.ToString(null, CultureInfo.InvariantCulture);
				default: return value.ToString();
			}
		}

		/// <summary>Get&lt;T&gt;: a stored value converted to T (numbers between number types, anything to its text); a missing one is default.</summary>
		internal static T ConvertTo<T>(object value)
		{
			if (value == null) return default(T);
			if (value is T same) return same;
			Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			if (target == typeof(string))
				return (T)(object)(value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : value.ToString());
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
				return (T)Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
			throw new InvalidCastException("LeanCloud: cannot read a " + value.GetType().Name + " as " + typeof(T).Name);
		}

		internal static DateTime? ParseDate(object value)
		{
			if (value is string s && DateTime.TryParseExact(s, DateFormat, CultureInfo.InvariantCulture,
				DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out DateTime d))
				return d;
			return null;
		}

		/// <summary>The conditions as the service's "where" JSON, e.g. {"userName":"13800000000"}.</summary>
		internal static string DescribeWhere(IList<KeyValuePair<string, object>> where)
		{
			using (var stream = new MemoryStream())
			{
				using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				{
					writer.WriteStartObject();
					foreach (KeyValuePair<string, object> pair in where)
					{
						writer.WritePropertyName(pair.Key);
						WriteValue(writer, Normalize(pair.Value));
					}
					writer.WriteEndObject();
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private static Dictionary<string, List<Dictionary<string, object>>> Read(string path)
		{
			var classes = new Dictionary<string, List<Dictionary<string, object>>>();
			if (!File.Exists(path)) return classes;
			string text = File.ReadAllText(path);
			if (string.IsNullOrWhiteSpace(text)) return classes;
			JsonDocument doc;
			try
			{
				doc = JsonDocument.Parse(text);
			}
			catch (JsonException ex)
			{
				throw new AVException(1, "Internal server error. " + FileName + " is not valid JSON: " + ex.Message);
			}
			using (doc)
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Object)
					throw new AVException(1, "Internal server error. " + FileName + " does not hold an object of classes.");
				foreach (JsonProperty cls in doc.RootElement.EnumerateObject())
				{
					var records = new List<Dictionary<string, object>>();
					if (cls.Value.ValueKind == JsonValueKind.Array)
						foreach (JsonElement item in cls.Value.EnumerateArray())
						{
							if (item.ValueKind != JsonValueKind.Object) continue;
							var record = new Dictionary<string, object>();
							foreach (JsonProperty field in item.EnumerateObject()) record[field.Name] = ReadValue(field.Value);
							records.Add(record);
						}
					classes[cls.Name] = records;
				}
			}
			return classes;
		}

		private static object ReadValue(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					if (e.TryGetInt32(out int i)) return i;
					if (e.TryGetInt64(out long l)) return l;
					return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				case JsonValueKind.Null:
				case JsonValueKind.Undefined: return null;
				default: return e.GetRawText();
			}
		}

		private static void Write(string path, Dictionary<string, List<Dictionary<string, object>>> classes)
		{
			string temp = path + ".tmp";
			using (FileStream stream = File.Create(temp))
			using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				writer.WriteStartObject();
				foreach (KeyValuePair<string, List<Dictionary<string, object>>> cls in classes)
				{
					writer.WriteStartArray(cls.Key);
					foreach (Dictionary<string, object> record in cls.Value)
					{
						writer.WriteStartObject();
						foreach (KeyValuePair<string, object> field in record)
						{
							writer.WritePropertyName(field.Key);
							WriteValue(writer, field.Value);
						}
						writer.WriteEndObject();
					}
					writer.WriteEndArray();
				}
				writer.WriteEndObject();
			}
			File.Move(temp, path, true);
		}

		private static void WriteValue(Utf8JsonWriter writer, object value)
		{
			switch (value)
			{
				case null: writer.WriteNullValue(); break;
				case string s: writer.WriteStringValue(s); break;
				case bool b: writer.WriteBooleanValue(b); break;
				case int i: writer.WriteNumberValue(i); break;
				case long l: writer.WriteNumberValue(l); break;
				case double d: writer.WriteNumberValue(d); break;
				default: writer.WriteStringValue(Normalize(value).ToString()); break;
			}
		}
	}
}
