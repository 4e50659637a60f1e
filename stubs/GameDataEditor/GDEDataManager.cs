// Stand-in for the GameDataEditor plugin's runtime (GDEDataManager and the base of its generated
// record classes). Defaults come from Resources/gde_data.json: "items" holds the named records' values,
// "schemas" the defaults of every record of a schema. What the game sets is kept in one saved store,
// written to PlayerPrefs at the end of each frame, at Save and at Quit, so a restart reads it back.
// Lists are cached on their record: Set_x() writes one, Save() writes every live list.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.Host;

namespace GameDataEditor
{
	public static class GDEDataManager
	{
		private const string SaveKey = "GDE_SAVED_DATA";
		private const string BackupKey = "GDE_SAVED_DATA_BACKUP";
		private const string DownloadingBackupKey = "GDE_SAVED_DATA_DOWNLOADING_BACKUP";

		private static JsonObject s_Items = new JsonObject();
		private static JsonObject s_Schemas = new JsonObject();
		private static JsonObject s_Saved = new JsonObject();
		private static readonly Dictionary<string, GDERecord> s_Live = new Dictionary<string, GDERecord>();
		private static bool s_Dirty;
		private static bool s_Hooked;

		public static bool Init(string dataFile, bool encrypted = false)
		{
			if (!s_Hooked)
			{
				s_Hooked = true;
				Engine.Flush += Flush;
				Engine.ResetHooks += () => { s_Live.Clear(); s_Dirty = false; s_Saved = new JsonObject(); };
			}
			var text = Resources.Load(dataFile) as TextAsset;
			if (text == null) return false;
			JsonObject data = JsonNode.Parse(text.text).AsObject();
			s_Items = data["items"]?.AsObject() ?? new JsonObject();
			s_Schemas = data["schemas"]?.AsObject() ?? new JsonObject();
			s_Saved = Parse(PlayerPrefs.GetString(SaveKey, string.Empty));
			s_Live.Clear();
			s_Dirty = false;
			return true;
		}

		private static JsonObject Parse(string saved)
		{
			return string.IsNullOrEmpty(saved) ? new JsonObject() : JsonNode.Parse(saved).AsObject();
		}

		/// <summary>Writes every live list into the save, then the save to disk.</summary>
		public static void Save()
		{
			foreach (GDERecord r in s_Live.Values.ToList()) r.SaveLists();
			s_Dirty = true;
			Flush();
		}

		private static void Flush()
		{
			if (!s_Dirty) return;
			s_Dirty = false;
			PlayerPrefs.SetString(SaveKey, s_Saved.ToJsonString());
		}

		public static void SaveBackup() { Save(); PlayerPrefs.SetString(BackupKey, s_Saved.ToJsonString()); }

		/// <summary>Keeps a copy of the local save before a download replaces it.</summary>
		public static void SaveDownloadingBackup() { Save(); PlayerPrefs.SetString(DownloadingBackupKey, s_Saved.ToJsonString()); }

		/// <summary>Every saved value: records back to their defaults.</summary>
		public static void ClearSaved()
		{
			s_Saved = new JsonObject();
			s_Live.Clear();
			s_Dirty = true;
			Flush();
		}

		/// <summary>The whole save as one string (what the cloud save uploads).</summary>
		public static string GetSavedData()
		{
			Save();
			return s_Saved.ToJsonString();
		}

		/// <summary>Replaces the local save with a downloaded one; an empty string leaves an empty save.</summary>
		public static void SaveByLeanCloudDData(string data)
		{
			s_Saved = Parse(data);
			s_Live.Clear();
			s_Dirty = true;
			Flush();
		}

		internal static void Register(GDERecord record) { s_Live[record.Key] = record; }

		internal static JsonNode Get(string key, string schema, string field)
		{
			if (s_Saved.TryGetPropertyValue(key + "." + field, out JsonNode v)) return v;
			if (s_Items[key] is JsonObject item && item.TryGetPropertyValue(field, out v)) return v;
			if (s_Schemas[schema] is JsonObject defaults && defaults.TryGetPropertyValue(field, out v)) return v;
			return null;
		}

		internal static bool Has(string key, string schema, string field)
		{
			return s_Saved.ContainsKey(key + "." + field) || (s_Items[key] as JsonObject)?.ContainsKey(field) == true
				|| (s_Schemas[schema] as JsonObject)?.ContainsKey(field) == true;
		}

		internal static void Set(string key, string field, JsonNode value)
		{
			s_Saved[key + "." + field] = value;
			s_Dirty = true;
		}

		internal static void Remove(string key, string field)
		{
			s_Saved.Remove(key + "." + field);
			s_Dirty = true;
		}

		internal static void RemoveAll(string key)
		{
			foreach (string name in s_Saved.Select(p => p.Key).Where(k => k.StartsWith(key + ".", StringComparison.Ordinal)).ToList())
				s_Saved.Remove(name);
			s_Dirty = true;
		}
	}

	/// <summary>The base of the record classes: each field reads and writes the saved store under the record's key.</summary>
	public abstract class GDERecord
	{
		private readonly string m_Schema;
		private readonly Dictionary<string, object> m_Lists = new Dictionary<string, object>();
		private readonly Dictionary<string, GDERecord> m_Refs = new Dictionary<string, GDERecord>();

		protected GDERecord(string key, string schema)
		{
			Key = key;
			m_Schema = schema;
			GDEDataManager.Register(this);
		}

		public string Key { get; }

		private JsonNode Node(string field) { return GDEDataManager.Get(Key, m_Schema, field); }

		protected int GetInt(string field) { return Node(field)?.GetValue<int>() ?? 0; }
		protected void SetInt(string field, int value) { GDEDataManager.Set(Key, field, value); }
		protected bool GetBool(string field) { return Node(field)?.GetValue<bool>() ?? false; }
		protected void SetBool(string field, bool value) { GDEDataManager.Set(Key, field, value); }
		protected float GetFloat(string field) { return Node(field)?.GetValue<float>() ?? 0f; }
		protected void SetFloat(string field, float value) { GDEDataManager.Set(Key, field, value); }
		/// <summary>A string field; "" when neither the save nor the defaults hold it.</summary>
		protected string GetString(string field)
		{
			JsonNode node = Node(field);
			return node == null ? (GDEDataManager.Has(Key, m_Schema, field) ? null : string.Empty) : node.GetValue<string>();
		}
		protected void SetString(string field, string value) { GDEDataManager.Set(Key, field, value); }

		/// <summary>A list field: the same live list on every read, so the game's in-place writes are kept.</summary>
		protected List<T> GetList<T>(string field)
		{
			if (m_Lists.TryGetValue(field, out object cached)) return (List<T>)cached;
			JsonNode node = Node(field);
			List<T> list = node == null && !GDEDataManager.Has(Key, m_Schema, field) ? new List<T>()
				: node?.AsArray().Select(n => n.GetValue<T>()).ToList();
			m_Lists[field] = list;
			return list;
		}

		protected void SetList<T>(string field, List<T> value)
		{
			m_Lists[field] = value;
			SaveList<T>(field);
		}

		/// <summary>Set_x(): writes the live list.</summary>
		protected void SaveList<T>(string field)
		{
			List<T> list = GetList<T>(field);
			GDEDataManager.Set(Key, field, list == null ? null : new JsonArray(list.Select(x => (JsonNode)JsonValue.Create(x)).ToArray()));
		}

		/// <summary>A record field: the key of the record it holds.</summary>
		protected T GetCustom<T>(string field, Func<string, T> make) where T : GDERecord
		{
			string key = Node(field)?.GetValue<string>();
			if (string.IsNullOrEmpty(key)) return null;
			if (m_Refs.TryGetValue(field, out GDERecord r) && r.Key == key) return (T)r;
			T record = make(key);
			m_Refs[field] = record;
			return record;
		}

		protected void SetCustom(string field, GDERecord value)
		{
			if (value == null) m_Refs.Remove(field); else m_Refs[field] = value;
			GDEDataManager.Set(Key, field, value?.Key);
		}

		/// <summary>A list of records: the same live list on every read; saved as the records' keys.</summary>
		protected List<T> GetCustomList<T>(string field, Func<string, T> make) where T : GDERecord
		{
			if (m_Lists.TryGetValue(field, out object cached)) return (List<T>)cached;
			JsonNode node = Node(field);
			List<T> list = node == null && !GDEDataManager.Has(Key, m_Schema, field) ? new List<T>()
				: node?.AsArray().Select(n => make(n.GetValue<string>())).ToList();
			m_Lists[field] = list;
			return list;
		}

		protected void SetCustomList<T>(string field, List<T> value) where T : GDERecord
		{
			m_Lists[field] = value;
			SaveCustomList<T>(field);
		}

		protected void SaveCustomList<T>(string field) where T : GDERecord
		{
			var list = (List<T>)m_Lists.GetValueOrDefault(field);
			GDEDataManager.Set(Key, field, list == null ? null : new JsonArray(list.Select(r => (JsonNode)JsonValue.Create(r?.Key)).ToArray()));
		}

		/// <summary>Reset_x(): the field back to its default; a record field's record back to its defaults too.</summary>
		protected void ResetField(string field)
		{
			if (m_Refs.TryGetValue(field, out GDERecord r)) r.ResetAll();
			m_Refs.Remove(field);
			m_Lists.Remove(field);
			GDEDataManager.Remove(Key, field);
		}

		/// <summary>Every field of this record back to its default.</summary>
		public void ResetAll()
		{
			foreach (GDERecord r in m_Refs.Values.ToList()) r.ResetAll();
			m_Refs.Clear();
			m_Lists.Clear();
			GDEDataManager.RemoveAll(Key);
		}

		internal void SaveLists()
		{
			foreach (KeyValuePair<string, object> pair in m_Lists.ToList())
			{
				if (pair.Value == null) continue;
				Type item = pair.Value.GetType().GetGenericArguments()[0];
				JsonArray array = typeof(GDERecord).IsAssignableFrom(item)
					? new JsonArray(((System.Collections.IEnumerable)pair.Value).Cast<GDERecord>().Select(r => (JsonNode)JsonValue.Create(r?.Key)).ToArray())
					: JsonSerializer.SerializeToNode(pair.Value).AsArray();
				GDEDataManager.Set(Key, pair.Key, array);
			}
		}
	}
}
