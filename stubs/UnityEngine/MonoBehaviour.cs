// Stand-in for the engine's MonoBehaviour: coroutines, Invoke and the yield instructions.
// The lifecycle messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy...) are found by
// name, private ones included, and called by UnityEngine.Host.Lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Host;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_OnEnableCalled;
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
		internal readonly List<Invocation> m_Invokes = new List<Invocation>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (gameObject != null && !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine);
			m_Coroutines.Add(co);
			co.Step(Coroutine.Phase.Start);
			return co;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in m_Coroutines.ToArray())
				if (co.m_Root == routine) co.Stop();
		}

		public void StopCoroutine(Coroutine routine) { routine?.Stop(); }

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in m_Coroutines.ToArray()) co.Stop();
		}

		public void Invoke(string methodName, float time) { m_Invokes.Add(new Invocation(methodName, Time.time + time, -1f)); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			m_Invokes.Add(new Invocation(methodName, Time.time + time, repeatRate));
		}

		public void CancelInvoke() { m_Invokes.Clear(); }

		public void CancelInvoke(string methodName) { m_Invokes.RemoveAll(i => i.Method == methodName); }

		public bool IsInvoking() { return m_Invokes.Count > 0; }

		public bool IsInvoking(string methodName) { return m_Invokes.Exists(i => i.Method == methodName); }

		internal void RunDueInvokes()
		{
			foreach (Invocation inv in m_Invokes.ToArray())
			{
				if (inv.Due > Time.time + 1e-4f || !m_Invokes.Contains(inv) || m_Destroyed) continue;
				if (inv.Repeat > 0f) inv.Due += inv.Repeat; else m_Invokes.Remove(inv);
				Lifecycle.CallByName(this, inv.Method, null);
			}
		}

		internal sealed class Invocation
		{
			public readonly string Method;
			public float Due;
			public readonly float Repeat;
			public Invocation(string method, float due, float repeat) { Method = method; Due = due; Repeat = repeat; }
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private readonly float m_Until;
		public WaitForSecondsRealtime(float time) { m_Until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_Until; } }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return !m_Predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// isDone starts true here, so a coroutine that yields an operation resumes on the next
		/// frame, and progress is only ever 0 or 1. In Unity an operation is done only when its
		/// work ends, and progress rises along the way.
		/// </summary>
		public bool isDone { get; internal set; } = true;
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	/// <summary>A running coroutine: a stack of nested enumerators and what the top one waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Phase { Start, Frame, EndOfFrame }

		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Root;
		private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		private object m_Waiting;
		private float m_WaitUntil;
		private int m_ResumeFrame;
		internal bool m_Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Root = routine;
			m_Stack.Push(routine);
		}

		internal void Stop()
		{
			m_Done = true;
			m_Owner.m_Coroutines.Remove(this);
		}

		private bool Ready(Phase phase)
		{
			object w = m_Waiting;
			if (phase == Phase.Start) return true;
			if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
			if (phase == Phase.EndOfFrame) return false;
			if (Time.frameCount < m_ResumeFrame) return false;
			if (w is WaitForSeconds) return Time.time + 1e-4f >= m_WaitUntil;
			if (w is Coroutine c) return c.m_Done;
			if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
			if (w is AsyncOperation op) return op.isDone;
			if (w is WWW www) return www.isDone;
			// WaitForFixedUpdate, null and any other yielded value resume on the next frame here.
			// Unity resumes after WaitForFixedUpdate only once the next physics step has run.
			return true;
		}

		/// <summary>Runs the coroutine until its next yield, if what it waits for is over.</summary>
		internal void Step(Phase phase)
		{
			if (m_Done || !Ready(phase)) return;
			while (m_Stack.Count > 0)
			{
				IEnumerator top = m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (m_Done) return;
				if (!more) { m_Stack.Pop(); continue; }
				object current = top.Current;
				if (current is IEnumerator nested && !(current is CustomYieldInstruction))
				{
					m_Stack.Push(nested);
					continue;
				}
				m_Waiting = current;
				m_ResumeFrame = Time.frameCount + 1;
				if (current is WaitForSeconds ws) m_WaitUntil = Time.time + ws.m_Seconds;
				if (current is WaitForEndOfFrame) m_ResumeFrame = Time.frameCount;
				return;
			}
			Stop();
		}
	}
}
