// Stand-in for the engine's Resources: files under the Resources folder copied next to the binaries.
// .csv/.json/.txt load as TextAsset; a .prefab is a plain description of a prefab's game components
// (see below); art with no file is a blank placeholder named after its path.
//
// Prefab description: one line a game object, `Type Type ...` for the root, `path/to/child: Type ...`
// for a named child. Blank lines and lines starting with # are skipped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Host;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		private static readonly string[] s_TextExtensions = { ".csv", ".json", ".txt", ".bytes", ".xml" };

		/// <summary>The Resources folder next to the binaries.</summary>
		public static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		internal static void Reset() { s_Cache.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type type)
		{
			string key = type.Name + ":" + path;
			if (s_Cache.TryGetValue(key, out Object cached)) return cached;
			Object result = null;
			string file = Path.Combine(Root, path);
			if ((type == typeof(Object) || type == typeof(GameObject)) && File.Exists(file + ".prefab"))
				result = BuildPrefab(path, File.ReadAllLines(file + ".prefab"));
			else if (type == typeof(Object) || type == typeof(TextAsset))
			{
				string ext = s_TextExtensions.FirstOrDefault(e => File.Exists(file + e));
				if (ext != null) result = new TextAsset(File.ReadAllText(file + ext)) { name = Path.GetFileName(path) };
			}
			else if (typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
			{
				result = (Object)Activator.CreateInstance(type, true);
				result.name = Path.GetFileName(path);
			}
			if (result != null) s_Cache[key] = result;
			return result;
		}

		private static GameObject BuildPrefab(string path, string[] lines)
		{
			var root = new GameObject(Path.GetFileName(path), false);
			var built = new List<Component>();
			foreach (string raw in lines)
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				GameObject target = root;
				int colon = line.IndexOf(':');
				if (colon >= 0)
				{
					foreach (string part in line.Substring(0, colon).Trim().Split('/'))
					{
						Transform child = target.transform.Find(part);
						if (child == null)
						{
							child = new GameObject(part, false).transform;
							child.SetParent(target.transform, false);
						}
						target = child.gameObject;
					}
					line = line.Substring(colon + 1);
				}
				foreach (string typeName in line.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries))
				{
					Type t = TypeByName(typeName) ?? throw new InvalidOperationException("Prefab " + path + ": unknown component " + typeName);
					built.Add(target.AddComponent(t));
				}
			}
			foreach (Component c in built) Filler.Fill(c, root.transform);
			return root;
		}

		private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		/// <summary>A component type by its name, from the game or the stand-ins.</summary>
		public static Type TypeByName(string name)
		{
			lock (s_Types)
			{
				if (s_Types.TryGetValue(name, out Type t)) return t;
				foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
					t = types.FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x));
					if (t != null) break;
				}
				if (t != null) s_Types[name] = t;
				return t;
			}
		}
	}
}
