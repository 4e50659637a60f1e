// Stand-in for the engine's Component, Transform, RectTransform and Behaviour.
// Positions are plain offsets (no rotation): position = parent's position + localPosition.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform { get { return m_GameObject?.m_Transform; } }

		public override string name
		{
			get { return m_GameObject != null ? m_GameObject.name : m_Name; }
			set { if (m_GameObject != null) m_GameObject.name = value; else m_Name = value; }
		}

		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public bool CompareTag(string t) { return m_GameObject.CompareTag(t); }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }

		public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }

		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }

		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }

		public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }

		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }

		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }

		public void BroadcastMessage(string methodName) { m_GameObject.BroadcastMessage(methodName); }

		public void BroadcastMessage(string methodName, object parameter) { m_GameObject.BroadcastMessage(methodName, parameter); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		private Vector3 m_LocalPosition;
		private Vector3 m_LocalScale = Vector3.one;
		private Quaternion m_LocalRotation = Quaternion.identity;

		public Transform parent { get { return m_Parent; } set { SetParent(value); } }

		public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }

		public int childCount { get { return m_Children.Count; } }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

		public Vector3 position
		{
			// A parent's scale is ignored as well, unlike Unity, which scales the local offset by
			// the parent's scale before adding it, so nested scaled objects sit elsewhere there.
			get { return m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition; }
			set { m_LocalPosition = m_Parent == null ? value : value - m_Parent.position; }
		}

		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 lossyScale
		{
			get
			{
				Vector3 p = m_Parent == null ? Vector3.one : m_Parent.lossyScale;
				return new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z);
			}
		}

		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }

		/// <summary>
		/// The local rotation alone; Unity's rotation combines every parent's rotation.
		/// </summary>
		public Quaternion rotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_Parent) return;
			Vector3 world = position;
			bool wasActive = gameObject.activeInHierarchy;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null) p.m_Children.Add(this);
			if (worldPositionStays) position = world;
			if (gameObject.m_Live && wasActive != gameObject.activeInHierarchy)
				Host.Lifecycle.ActiveChanged(gameObject, gameObject.activeInHierarchy);
		}

		public Transform GetChild(int index) { return m_Children[index]; }

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.m_Children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		/// <summary>
		/// A root answers 0, and SetSiblingIndex leaves a root where it is, unlike Unity, which
		/// ranks and reorders root objects among the scene's roots.
		/// </summary>
		public int GetSiblingIndex() { return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this); }

		public void SetSiblingIndex(int index)
		{
			if (m_Parent == null) return;
			m_Parent.m_Children.Remove(this);
			m_Parent.m_Children.Insert(Math.Max(0, Math.Min(index, m_Parent.m_Children.Count)), this);
		}

		public void SetAsFirstSibling() { SetSiblingIndex(0); }

		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.m_Parent) if (t == p) return true;
			return false;
		}

		public IEnumerator GetEnumerator() { return m_Children.ToList().GetEnumerator(); }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }

		public Vector2 anchoredPosition
		{
			// Only localPosition's x and y here; Unity measures anchoredPosition from the anchors,
			// so the two agree there only when the anchor point sits at the parent's pivot.
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb && gameObject != null && gameObject.m_Live && gameObject.activeInHierarchy)
					Host.Lifecycle.EnabledChanged(mb, value);
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }
	}
}
