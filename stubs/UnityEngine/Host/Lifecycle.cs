// Part of the engine stand-in: calls the MonoBehaviour messages (Awake, OnEnable, Start, Update,
// OnDisable, OnDestroy and the rest) by name, private ones included, as the engine does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Host
{
	public static class Lifecycle
	{
		private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>While a scene, a prefab copy or a placeholder's component is being built, Awake waits for the whole tree.</summary>
		internal static int s_Deferring;
		internal static readonly List<Component> s_Deferred = new List<Component>();

		internal static MethodInfo Find(Type type, string name)
		{
			lock (s_Methods)
			{
				if (s_Methods.TryGetValue((type, name), out MethodInfo m)) return m;
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod)
						.OrderBy(x => x.GetParameters().Length).FirstOrDefault();
					if (m != null) break;
				}
				s_Methods[(type, name)] = m;
				return m;
			}
		}

		/// <summary>Calls a message if the behaviour has it; an exception is logged, as the engine does, and the frame goes on.</summary>
		internal static void Call(MonoBehaviour mb, string message, object arg = null)
		{
			MethodInfo m = Find(mb.GetType(), message);
			if (m == null) return;
			Invoke(mb, m, arg);
		}

		internal static void CallByName(MonoBehaviour mb, string method, object arg)
		{
			MethodInfo m = Find(mb.GetType(), method);
			if (m == null) return;
			Invoke(mb, m, arg);
		}

		private static void Invoke(MonoBehaviour mb, MethodInfo m, object arg)
		{
			object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
			try
			{
				object result = m.Invoke(mb, args);
				if (result is System.Collections.IEnumerator routine && m.Name == "Start" && mb.gameObject.activeInHierarchy)
					mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
		}

		internal static Component CreateComponent(Type type)
		{
			return (Component)Activator.CreateInstance(type, true);
		}

		internal static void Added(Component c)
		{
			if (!(c is MonoBehaviour mb)) return;
			if (s_Deferring > 0) { s_Deferred.Add(c); return; }
			if (c.gameObject.activeInHierarchy) Wake(mb);
		}

		private static void Wake(MonoBehaviour mb)
		{
			if (mb.m_Destroyed) return;
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Call(mb, "Awake");
			}
			if (mb.m_Enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.m_OnEnableCalled = true;
				Call(mb, "OnEnable");
			}
		}

		internal static void BeginDeferring() { s_Deferring++; }

		/// <summary>Ends a build: Awake and OnEnable for every behaviour added meanwhile whose object is active.</summary>
		internal static void EndDeferring()
		{
			if (--s_Deferring > 0) return;
			List<Component> pending = s_Deferred.ToList();
			s_Deferred.Clear();
			foreach (Component c in pending)
				if (c is MonoBehaviour mb && c.gameObject.m_Live && c.gameObject.activeInHierarchy) Wake(mb);
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (s_Deferring > 0) return;
			foreach (GameObject g in go.Walk(true).ToList())
			{
				if (active && !g.activeInHierarchy) continue;
				foreach (Component c in g.m_Components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
					if (active) Wake(mb);
					else Disable(mb);
				}
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb, bool enabled)
		{
			if (enabled) Wake(mb);
			else Disable(mb);
		}

		private static void Disable(MonoBehaviour mb)
		{
			if (mb.gameObject != null && !mb.gameObject.activeInHierarchy) mb.StopAllCoroutines();
			if (!mb.m_OnEnableCalled) return;
			mb.m_OnEnableCalled = false;
			Call(mb, "OnDisable");
		}

		internal static void Destroyed(MonoBehaviour mb)
		{
			Disable(mb);
			mb.StopAllCoroutines();
			mb.m_Invokes.Clear();
			if (mb.m_Awoken) Call(mb, "OnDestroy");
		}
	}
}
