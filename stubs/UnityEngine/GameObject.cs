// Stand-in for the engine's GameObject: a node with components, an active flag and a transform.
// A placeholder stands for a scene object whose components are unknown: asking it for a game
// component (or an engine component such as a Button) adds that component the first time, as the
// scene would have held it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Host;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsPlaceholder;
		internal bool m_DontDestroy;
		/// <summary>False for prefab assets: they have no lifecycle until instantiated.</summary>
		internal bool m_Live;
		internal string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool live)
		{
			m_Name = name;
			// Every object gets a RectTransform, unlike Unity, where a new GameObject has a plain
			// Transform, so GetComponent<RectTransform>() never gives null here.
			m_Transform = new RectTransform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			m_Live = live;
			if (live) Engine.Register(this);
		}

		public Transform transform { get { return m_Transform; } }

		public GameObject gameObject { get { return this; } }

		public string tag { get { return m_Tag; } set { m_Tag = value; } }

		public int layer { get; set; }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf) return false;
				Transform p = m_Transform.m_Parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		[Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public bool CompareTag(string t) { return m_Tag == t; }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool wasActive = activeInHierarchy;
			m_ActiveSelf = value;
			if (m_Live && wasActive != activeInHierarchy) Lifecycle.ActiveChanged(this, activeInHierarchy);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			Component c = Lifecycle.CreateComponent(componentType);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (m_Live) Lifecycle.Added(c);
			return c;
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			if (m_IsPlaceholder && Filler.IsPlaceholderComponentType(type)) return Filler.AddToPlaceholder(this, type);
			return null;
		}

		public T GetComponent<T>() { return (T)(object)FindComponent(typeof(T)); }

		public Component GetComponent(Type type) { return FindComponent(type); }

		public Component GetComponent(string type)
		{
			return m_Components.FirstOrDefault(c => !c.m_Destroyed && c.GetType().Name == type);
		}

		public T[] GetComponents<T>() { return m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			foreach (GameObject go in Walk(includeInactive))
			{
				Component c = go.m_Components.FirstOrDefault(x => !x.m_Destroyed && x is T);
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Walk(includeInactive).SelectMany(go => go.m_Components.Where(c => !c.m_Destroyed).OfType<T>()).ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				Component c = t.gameObject.m_Components.FirstOrDefault(x => !x.m_Destroyed && x is T);
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}

		internal IEnumerable<GameObject> Walk(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform child in m_Transform.m_Children.ToArray())
				foreach (GameObject go in child.gameObject.Walk(includeInactive))
					yield return go;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour mb) Lifecycle.CallByName(mb, methodName, value);
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null); }

		public void BroadcastMessage(string methodName, object parameter)
		{
			foreach (GameObject go in Walk(false).ToList()) go.SendMessage(methodName, parameter);
		}

		public static GameObject Find(string name)
		{
			// Matches the name alone: a path such as "Canvas/Panel" finds nothing unless an object
			// has that exact name, unlike Unity, which follows such a path through children.
			return Engine.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		}
	}
}
