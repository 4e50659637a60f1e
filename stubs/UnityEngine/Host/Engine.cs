// Part of the engine stand-in: the objects alive in the loaded scenes, the frame loop, the end-of-
// frame destroys and scene changes, and the scene list that the player registers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Host
{
	/// <summary>A scene as the player registers it: the game components at its root and the serialized values no code sets.</summary>
	public sealed class SceneDefinition
	{
		public string Name;
		/// <summary>The game components at the scene's root; the first is the scene's own controller, which no other scene holds.</summary>
		public readonly List<Type> Roots = new List<Type>();
		/// <summary>Array lengths by (component type, field name): the filler makes that many elements.</summary>
		public readonly Dictionary<(Type, string), int> ArrayLengths = new Dictionary<(Type, string), int>();
		/// <summary>Serialized values set on each built component of a type before Awake, as the scene holds them.</summary>
		public readonly List<(Type, Action<Component>)> Values = new List<(Type, Action<Component>)>();

		public SceneDefinition(string name, params Type[] roots)
		{
			Name = name;
			Roots.AddRange(roots);
		}

		/// <summary>Element types by (component type, field name), for an array whose elements are of several game types.</summary>
		public readonly Dictionary<(Type, string), Type[]> ArrayTypes = new Dictionary<(Type, string), Type[]>();

		public SceneDefinition Array<T>(string field, int length)
		{
			ArrayLengths[(typeof(T), field)] = length;
			return this;
		}

		/// <summary>An array of game components whose elements are these types, in order.</summary>
		public SceneDefinition Array<T>(string field, params Type[] elementTypes)
		{
			ArrayLengths[(typeof(T), field)] = elementTypes.Length;
			ArrayTypes[(typeof(T), field)] = elementTypes;
			return this;
		}

		public SceneDefinition Set<T>(Action<T> set) where T : Component
		{
			Values.Add((typeof(T), c => set((T)c)));
			return this;
		}
	}

	/// <summary>The main thread's task scheduler: queued tasks run at the start of the next frame.</summary>
	internal sealed class MainThreadScheduler : System.Threading.Tasks.TaskScheduler
	{
		private int m_Running;

		public void Run(Action action)
		{
			var task = new System.Threading.Tasks.Task(action);
			m_Running++;
			try { task.RunSynchronously(this); }
			finally { m_Running--; }
			if (task.IsFaulted) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
		}

		protected override void QueueTask(System.Threading.Tasks.Task task) { Engine.Post(() => TryExecuteTask(task)); }

		protected override bool TryExecuteTaskInline(System.Threading.Tasks.Task task, bool taskWasPreviouslyQueued)
		{
			return m_Running > 0 && TryExecuteTask(task);
		}

		protected override IEnumerable<System.Threading.Tasks.Task> GetScheduledTasks() { return null; }
	}

	public static class Engine
	{
		private static readonly MainThreadScheduler MainThread = new MainThreadScheduler();
		public const float FrameStep = 1f / 30f;

		private static readonly List<GameObject> s_Objects = new List<GameObject>();
		private static readonly List<(Object obj, float at)> s_DestroyQueue = new List<(Object, float)>();
		private static readonly Dictionary<string, SceneDefinition> s_Scenes = new Dictionary<string, SceneDefinition>();
		private static string s_PendingScene;
		private static bool s_InFrame;
		private static readonly List<Action> s_Posted = new List<Action>();
		internal static SceneDefinition s_Current;

		/// <summary>Errors and exceptions logged since the last Reset (tests read them).</summary>
		public static readonly List<string> Errors = new List<string>();

		/// <summary>Everything Debug.Log printed since the last Reset.</summary>
		public static readonly List<string> Log = new List<string>();

		public static bool QuitRequested { get; internal set; }

		/// <summary>Called once a frame after Update and the coroutines (the tween engine hangs here).</summary>
		public static event Action FrameUpdate;

		public static string ActiveSceneName { get { return s_Current?.Name ?? string.Empty; } }

		/// <summary>Drops every object, the scene list, the saved-prefs cache and the clock: a fresh start.</summary>
		public static void Reset()
		{
			Flush?.Invoke();
			foreach (GameObject go in s_Objects.ToList()) DestroyNow(go, false);
			s_Objects.Clear();
			s_DestroyQueue.Clear();
			s_Scenes.Clear();
			s_PendingScene = null;
			s_Posted.Clear();
			s_Current = null;
			s_InFrame = false;
			Errors.Clear();
			Log.Clear();
			QuitRequested = false;
			FrameUpdate = null;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reload();
			Resources.Reset();
			Lifecycle.s_Deferred.Clear();
			Lifecycle.s_Deferring = 0;
			ResetHooks?.Invoke();
		}

		/// <summary>Stand-ins that keep static state clear it here.</summary>
		public static event Action ResetHooks;

		/// <summary>Stand-ins that keep unsaved state write it here: at the end of each frame, at Quit and before a Reset.</summary>
		public static event Action Flush;

		internal static void FlushAll() { Flush?.Invoke(); }

		public static void RegisterScene(SceneDefinition scene) { s_Scenes[scene.Name] = scene; }

		public static bool HasScene(string name) { return s_Scenes.ContainsKey(name); }

		internal static void Register(GameObject go) { s_Objects.Add(go); }

		internal static bool IsRootOfOtherScene(Type type)
		{
			return s_Scenes.Values.Any(d => d != s_Current && d.Roots.Count > 0 && d.Roots[0] == type);
		}

		internal static IEnumerable<GameObject> LiveObjects() { return s_Objects.Where(g => !g.m_Destroyed).ToList(); }

		/// <summary>The loaded instance of a type, preferring active ones (how `tap` and `show` find their target).</summary>
		public static Component FindInstance(Type type) { return FindInstances(type).FirstOrDefault(); }

		/// <summary>The loaded instances of a type: the active ones first, each group in the order they were made.</summary>
		public static List<Component> FindInstances(Type type)
		{
			var found = LiveObjects().SelectMany(go => go.m_Components.Where(c => !c.m_Destroyed && c.GetType() == type).Select(c => (go, c))).ToList();
			return found.Where(x => x.go.activeInHierarchy).Concat(found.Where(x => !x.go.activeInHierarchy)).Select(x => x.c).ToList();
		}

		internal static void RequestScene(string name)
		{
			if (!s_Scenes.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			s_PendingScene = name;
			if (!s_InFrame) MainThread.Run(LoadPendingScene);
		}

		private static void LoadPendingScene()
		{
			SceneDefinition def = s_Scenes[s_PendingScene];
			s_PendingScene = null;
			foreach (GameObject go in s_Objects.Where(g => g.transform.m_Parent == null && !g.m_DontDestroy).ToList())
				DestroyNow(go);
			s_Current = def;
			Lifecycle.BeginDeferring();
			try
			{
				foreach (Type t in def.Roots)
				{
					var go = new GameObject(t.Name);
					Component c = go.AddComponent(t);
					Filler.Fill(c, null);
				}
			}
			finally { Lifecycle.EndDeferring(); }
			Debug.Log("Scene loaded: " + def.Name);
		}

		/// <summary>The serialized values the scene list gives for a component just built, set before its Awake.</summary>
		internal static void ApplySceneValues(Component c)
		{
			if (s_Current == null) return;
			foreach ((Type type, Action<Component> set) in s_Current.Values)
				if (type == c.GetType()) set(c);
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count && !QuitRequested; i++) RunFrame();
		}

		public static void RunSeconds(float seconds) { RunFrames(Mathf.Max(1, Mathf.RoundToInt(seconds / FrameStep))); }

		public static void RunFrame() { MainThread.Run(Frame); }

		/// <summary>
		/// Runs game code on the main thread's task scheduler, as a tap or a frame does: a task
		/// continuation the code starts (ContinueWith) then runs at the start of the next frame.
		/// </summary>
		public static void Invoke(Action action) { MainThread.Run(action); }

		private static void Frame()
		{
			s_InFrame = true;
			try
			{
				Time.Advance(FrameStep);
				List<Action> posted;
				lock (s_Posted) { posted = s_Posted.ToList(); s_Posted.Clear(); }
				foreach (Action action in posted) action();
				List<MonoBehaviour> behaviours = Behaviours();
				// Start before the first Update; behaviours added by a Start get theirs in the same pass.
				for (int pass = 0; pass < 10; pass++)
				{
					List<MonoBehaviour> toStart = behaviours.Where(b => !b.m_Started && b.m_Awoken && Running(b)).ToList();
					if (toStart.Count == 0) break;
					foreach (MonoBehaviour mb in toStart)
					{
						if (mb.m_Started || !Running(mb)) continue;
						mb.m_Started = true;
						Lifecycle.Call(mb, "Start");
					}
					behaviours = Behaviours();
				}
				foreach (MonoBehaviour mb in behaviours) if (mb.m_Started && Running(mb)) Lifecycle.Call(mb, "Update");
				foreach (MonoBehaviour mb in Behaviours()) mb.RunDueInvokes();
				foreach (MonoBehaviour mb in Behaviours())
					foreach (Coroutine co in mb.m_Coroutines.ToArray()) co.Step(Coroutine.Phase.Frame);
				foreach (MonoBehaviour mb in behaviours) if (mb.m_Started && Running(mb)) Lifecycle.Call(mb, "LateUpdate");
				FrameUpdate?.Invoke();
				foreach (MonoBehaviour mb in Behaviours())
					foreach (Coroutine co in mb.m_Coroutines.ToArray()) co.Step(Coroutine.Phase.EndOfFrame);
				Input.EndFrame();
				ProcessDestroys();
				if (s_PendingScene != null) LoadPendingScene();
				Flush?.Invoke();
			}
			finally { s_InFrame = false; }
		}

		private static bool Running(MonoBehaviour mb) { return !mb.m_Destroyed && mb.m_Enabled && mb.gameObject.activeInHierarchy; }

		private static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in s_Objects)
				if (!go.m_Destroyed)
					foreach (Component c in go.m_Components)
						if (c is MonoBehaviour mb && !mb.m_Destroyed) list.Add(mb);
			return list;
		}

		/// <summary>Runs an action at the start of the next frame, on the main thread (how native callbacks arrive).</summary>
		public static void Post(Action action)
		{
			lock (s_Posted) s_Posted.Add(action);
		}

		/// <summary>UnitySendMessage: calls the method by name on every loaded behaviour that has it, at the start of the next frame.</summary>
		public static void SendMessageToGame(string method, string arg)
		{
			Post(() =>
			{
				bool found = false;
				foreach (MonoBehaviour mb in Behaviours())
				{
					if (!mb.m_Awoken || Lifecycle.Find(mb.GetType(), method) == null) continue;
					found = true;
					Lifecycle.Call(mb, method, arg);
				}
				if (!found) Debug.Log("SendMessage: no receiver for " + method);
			});
		}

		/// <summary>Calls a message such as OnApplicationPause(true) on every loaded behaviour.</summary>
		public static void SendToAll(string message, object arg)
		{
			foreach (MonoBehaviour mb in Behaviours()) if (mb.m_Awoken) Lifecycle.Call(mb, message, arg);
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (Object.IsNull(obj)) return;
			s_DestroyQueue.Add((obj, Time.time + delay));
		}

		private static void ProcessDestroys()
		{
			foreach ((Object obj, float at) in s_DestroyQueue.ToList())
			{
				if (at > Time.time + 1e-4f) continue;
				s_DestroyQueue.Remove((obj, at));
				DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj) { DestroyNow(obj, true); }

		private static void DestroyNow(Object obj, bool callbacks)
		{
			if (Object.IsNull(obj)) return;
			if (obj is GameObject go)
			{
				foreach (GameObject g in go.Walk(true).ToList())
				{
					foreach (Component c in g.m_Components.ToArray())
					{
						if (callbacks && c is MonoBehaviour mb && g.m_Live) Lifecycle.Destroyed(mb);
						c.m_Destroyed = true;
					}
					g.m_Destroyed = true;
					s_Objects.Remove(g);
				}
				go.transform.m_Parent?.m_Children.Remove(go.transform);
			}
			else if (obj is Transform t) DestroyNow(t.gameObject, callbacks);
			else if (obj is Component c)
			{
				if (callbacks && c is MonoBehaviour mb && c.gameObject.m_Live) Lifecycle.Destroyed(mb);
				c.m_Destroyed = true;
				c.gameObject.m_Components.Remove(c);
			}
			else obj.m_Destroyed = true;
		}
	}
}
