// Part of the engine stand-in: fills the unset serialized fields of a component the way its scene
// or prefab would have (see the README, "Scenes and placeholders"), and copies object
// trees for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Host
{
	internal static class Filler
	{
		private static readonly Type[] s_Art = { typeof(Sprite), typeof(Texture), typeof(Material), typeof(Font), typeof(AudioClip), typeof(TextAsset) };

		/// <summary>A MonoBehaviour of the game (not of the stand-ins).</summary>
		internal static bool IsGameComponentType(Type t)
		{
			return typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && t.Assembly != typeof(Filler).Assembly;
		}

		/// <summary>What a placeholder adds when asked for it: a game component, or an engine component (UI and the like).</summary>
		internal static bool IsPlaceholderComponentType(Type t)
		{
			return IsGameComponentType(t) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !typeof(Transform).IsAssignableFrom(t));
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField));
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) yield return f;
		}

		internal static Component AddToPlaceholder(GameObject go, Type type)
		{
			Lifecycle.BeginDeferring();
			try
			{
				Component c = go.AddComponent(type);
				Fill(c, go.m_Live ? null : go.transform.root);
				return c;
			}
			finally { Lifecycle.EndDeferring(); }
		}

		/// <summary>Fills a game component's unset serialized fields. scope is null in a scene, or the prefab's root.</summary>
		internal static void Fill(Component c, Transform scope)
		{
			if (!IsGameComponentType(c.GetType())) return;
			foreach (FieldInfo f in SerializedFields(c.GetType()))
			{
				object value = f.GetValue(c);
				Type ft = f.FieldType;
				if (ft == typeof(string))
				{
					if (value == null) f.SetValue(c, string.Empty);
					continue;
				}
				if (value is Object o ? !Object.IsNull(o) : value != null) continue;
				if (ft.IsArray)
				{
					int length = 0;
					Type[] types = null;
					SceneDefinition def = scope == null ? Engine.s_Current : null;
					for (Type t = c.GetType(); def != null && t != null; t = t.BaseType)
						if (def.ArrayLengths.TryGetValue((t, f.Name), out length))
						{
							def.ArrayTypes.TryGetValue((t, f.Name), out types);
							break;
						}
					Array array = Array.CreateInstance(ft.GetElementType(), length);
					for (int i = 0; i < length; i++)
						array.SetValue(Make(types == null ? ft.GetElementType() : types[i], f.Name + i, c, scope, false), i);
					f.SetValue(c, array);
				}
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(c, Activator.CreateInstance(ft));
				else if (typeof(Object).IsAssignableFrom(ft))
					f.SetValue(c, Make(ft, f.Name, c, scope, true));
				else if (ft.IsClass && ft.IsDefined(typeof(SerializableAttribute)) && ft.GetConstructor(Type.EmptyTypes) != null && !ft.IsAbstract)
					f.SetValue(c, Activator.CreateInstance(ft));
			}
			if (scope == null) Engine.ApplySceneValues(c);
		}

		private static object Make(Type type, string fieldName, Component owner, Transform scope, bool reuse)
		{
			if (s_Art.Any(a => a.IsAssignableFrom(type)) && !type.IsAbstract)
			{
				var art = (Object)Activator.CreateInstance(type, true);
				art.name = fieldName;
				return art;
			}
			if (IsGameComponentType(type))
			{
				if (reuse)
				{
					Component existing = Existing(type, scope);
					if (existing != null) return existing;
				}
				// Another scene's own controller is not in this one: a reference to it stays unset.
				if (scope == null && Engine.IsRootOfOtherScene(type)) return null;
				GameObject child = Child(fieldName, owner);
				Component c = child.AddComponent(type);
				Fill(c, scope);
				return c;
			}
			if (type == typeof(GameObject)) return Child(fieldName, owner);
			if (typeof(Transform).IsAssignableFrom(type)) return Child(fieldName, owner).transform;
			if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
				return Child(fieldName, owner).AddComponent(type);
			return null;
		}

		private static GameObject Child(string name, Component owner)
		{
			var go = new GameObject(name, owner.gameObject.m_Live) { m_IsPlaceholder = true };
			go.transform.SetParent(owner.transform, false);
			return go;
		}

		private static Component Existing(Type type, Transform scope)
		{
			IEnumerable<GameObject> objects = scope == null ? Engine.LiveObjects() : scope.gameObject.Walk(true);
			foreach (GameObject go in objects)
				foreach (Component c in go.m_Components)
					if (!c.m_Destroyed && c.GetType() == type) return c;
			return null;
		}
	}

	/// <summary>Instantiate: a deep copy of a GameObject tree; references inside the tree point at the copies.</summary>
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			// Any Object that is neither a GameObject nor a Component, such as a Material or a
			// ScriptableObject, ends here with this exception. Unity's Instantiate copies such
			// objects on their own as well.
			if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Lifecycle.BeginDeferring();
			try
			{
				GameObject copy = CopyTree(source, map);
				copy.m_Name = source.name + "(Clone)";
				if (parent != null) copy.transform.SetParent(parent, false);
				foreach (KeyValuePair<object, object> pair in map.ToList())
					if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
				return (Object)map[original];
			}
			finally { Lifecycle.EndDeferring(); }
		}

		private static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			var dst = new GameObject(src.name, true) { m_ActiveSelf = src.m_ActiveSelf, m_IsPlaceholder = src.m_IsPlaceholder, m_Tag = src.m_Tag };
			map[src] = dst;
			map[src.transform] = dst.transform;
			// Only the local position, the local scale and the RectTransform's size delta carry
			// over to the copy. Unity copies every serialized value of the transform, including
			// rotation, anchors and pivot.
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localScale = src.transform.localScale;
			((RectTransform)dst.transform).sizeDelta = ((RectTransform)src.transform).sizeDelta;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component copy = Lifecycle.CreateComponent(c.GetType());
				copy.m_GameObject = dst;
				dst.m_Components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.m_Children)
				CopyTree(child.gameObject, map).transform.SetParent(dst.transform, false);
			foreach (Component c in dst.m_Components) Lifecycle.Added(c);
			return dst;
		}

		private static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			if (src is Behaviour b) ((Behaviour)dst).m_Enabled = b.m_Enabled;
			IEnumerable<FieldInfo> fields = Filler.IsGameComponentType(src.GetType())
				? Filler.SerializedFields(src.GetType())
				: AllFields(src.GetType());
			foreach (FieldInfo f in fields) f.SetValue(dst, CloneValue(f.GetValue(src), map, 0));
		}

		private static IEnumerable<FieldInfo> AllFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly) yield return f;
		}

		private static object CloneValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (map.TryGetValue(v, out object mapped)) return mapped;
			// Past nesting depth 4, the copy keeps the original's object instead of getting its
			// own. Unity copies serialized data down to its depth limit of 10.
			if (v is Object || depth > 4) return v;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v) list.Add(CloneValue(item, map, depth + 1));
				return list;
			}
			if (t.IsDefined(typeof(SerializableAttribute)) && t.GetConstructor(Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly) f.SetValue(copy, CloneValue(f.GetValue(v), map, depth + 1));
				return copy;
			}
			return v;
		}
	}
}
