using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Host;

namespace GamePlayer
{
	/// <summary>
	/// Unity's part: registers the scene list, loads the splash scene and runs the frames, and carries
	/// out the typed commands (tap, wait, key, show, quit) as a player's taps.
	/// </summary>
	public class Session
	{
		public string Channel { get; private set; }

		private Servers.ServerHost servers;

		public Session(string channel = "OFFICIAL")
		{
			Channel = channel;
		}

		/// <summary>Starts the server stand-ins (unless told not to), then the game from its splash scene.</summary>
		public void Start(bool withServers = true)
		{
			Engine.Reset();
			servers?.Dispose();
			servers = withServers ? Servers.ServerHost.Start() : null;
			// Without the stand-ins every request goes to a closed local port and fails, as offline.
			if (!withServers) Environment.SetEnvironmentVariable("GAME_HTTP_BASE", "http://127.0.0.1:9/");
			Scenes.Register(Channel);
			UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.Splash);
			Engine.RunSeconds(1f);
		}

		/// <summary>Stops the server stand-ins.</summary>
		public void Stop()
		{
			servers?.Dispose();
			servers = null;
		}

		/// <summary>Carries out one typed command and returns what it prints.</summary>
		public string Execute(string line)
		{
			string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return string.Empty;
			switch (words[0])
			{
				case "tap":
					return Tap(words);
				case "wait":
					Engine.RunSeconds(float.Parse(words[1], CultureInfo.InvariantCulture));
					return string.Empty;
				case "key":
					Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
					Engine.RunFrames(2);
					return string.Empty;
				case "show":
					return Show(words[1]);
				case "quit":
					Application.Quit();
					Stop();
					return string.Empty;
				default:
					return "unknown command: " + words[0];
			}
		}

		/// <summary>`Type` is the scene's instance (active first); `Type[n]` the n-th, counting from 0 (a row of a list, say).</summary>
		private static Component Find(string typeName, out string error)
		{
			error = null;
			int index = 0;
			int bracket = typeName.IndexOf('[');
			if (bracket > 0 && typeName.EndsWith("]"))
			{
				index = int.Parse(typeName.Substring(bracket + 1, typeName.Length - bracket - 2), CultureInfo.InvariantCulture);
				typeName = typeName.Substring(0, bracket);
			}
			Type type = Resources.TypeByName(typeName);
			if (type == null) { error = "no such component type: " + typeName; return null; }
			List<Component> found = Engine.FindInstances(type);
			if (index >= found.Count) error = "the scene holds " + found.Count + " " + typeName;
			return index < found.Count ? found[index] : null;
		}

		private string Tap(string[] words)
		{
			if (words.Length < 2 || !words[1].Contains('.')) return "usage: tap Type.method [args]";
			string typeName = words[1].Substring(0, words[1].LastIndexOf('.'));
			string methodName = words[1].Substring(words[1].LastIndexOf('.') + 1);
			Component target = Find(typeName, out string error);
			if (target == null) return error;
			string[] args = words.Skip(2).ToArray();
			MethodInfo method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
				.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
			if (method == null) return typeName + " has no public " + methodName + " taking " + args.Length + " argument(s)";
			object[] values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
			Engine.Invoke(() =>
			{
				try { method.Invoke(target, values); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			});
			Engine.RunSeconds(1f);
			return string.Empty;
		}

		private static object Convert(string text, Type type)
		{
			if (type.IsEnum) return Enum.Parse(type, text);
			if (type == typeof(string)) return text;
			return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		/// <summary>The texts under a component's object, as the screen would show them.</summary>
		private string Show(string typeName)
		{
			Component target = Find(typeName, out string error);
			if (target == null) return error;
			var sb = new StringBuilder();
			foreach (UnityEngine.UI.Text text in target.GetComponentsInChildren<UnityEngine.UI.Text>())
				if (text.enabled && text.text.Length > 0) sb.AppendLine(Path(text.transform, target.transform) + ": " + text.text);
			return sb.ToString().TrimEnd();
		}

		private static string Path(Transform t, Transform root)
		{
			string p = t.name;
			for (Transform x = t.parent; x != null && x != root.parent; x = x.parent) p = x.name + "/" + p;
			return p;
		}
	}
}
