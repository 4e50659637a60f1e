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
	/// out the typed commands (tap, type, wait, key, pause, resume, show, quit) as a player's taps.
	/// </summary>
	public class Session
	{
		public string Channel { get; private set; }

		private Servers.ServerHost servers;

		/// <summary>The handlers only a payment reaches (ShopListener.PaySuccess and what it delivers through): `tap` refuses them.</summary>
		private static readonly HashSet<string> PaidDeliveries = new HashSet<string>
		{
			"ShopListener.PaySuccess",
			"RTPurchasePanel.buyGem50Success", "RTPurchasePanel.buyGem300Success", "RTPurchasePanel.buyGem800Success",
			"RTPurchasePanel.buyGem68Success", "RTPurchasePanel.buyGem98Success", "RTPurchasePanel.buyGem328Success",
			"RTPurchasePanel.buyGem648Success", "RTPurchasePanel.getGem", "RTPurchasePanel.purchaseVipSuccess",
			"RTPurchasePanel.purchaseIOSVipMonthCardSuccess", "RTPurchasePanel.resumeSuccess", "RTPurchasePanel.resumeSuccessNoMsg",
			"RTPurchasePanel.buyDoubleCoinSuccess", "RTPurchasePanel.buyFondSuccess", "RTPurchasePanel.buySummonSuccess",
			"RTPurchasePanel.purchaseDailyNoviceGiftSuccess", "RTPurchasePanel.purchaseNoviceGiftSuccess",
			"RTSignUpPanel.buyFondSuccess", "RTDoubleCoinPanel.buyDoubleCoinSuccess", "RTSummonPanel.summonSuccess",
			"RTSummonResult.initSummonStone",
		};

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
			try { return Run(words, line); }
			// A command that cannot be run says what was wrong; the session reads the next one.
			catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is OverflowException || e is InvalidCastException)
			{
				return words[0] + ": " + (e is IndexOutOfRangeException ? "an argument is missing" : e.Message);
			}
		}

		private string Run(string[] words, string line)
		{
			switch (words[0])
			{
				case "tap":
					return Tap(words);
				case "type":
					return TypeText(line);
				case "wait":
					Engine.RunSeconds(float.Parse(words[1], CultureInfo.InvariantCulture));
					return string.Empty;
				case "key":
					Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
					Engine.RunFrames(2);
					return string.Empty;
				case "pause":
					// Leaving the app: the focus goes, then the app pauses (no frames run meanwhile).
					Engine.Invoke(() => { Engine.SendToAll("OnApplicationFocus", false); Engine.SendToAll("OnApplicationPause", true); });
					return string.Empty;
				case "resume":
					Engine.Invoke(() => { Engine.SendToAll("OnApplicationPause", false); Engine.SendToAll("OnApplicationFocus", true); });
					Engine.RunSeconds(1f);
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
			if (PaidDeliveries.Contains(target.GetType().Name + "." + methodName)) return methodName + " delivers a paid product: only a payment reaches it, and billing stays unpaid";
			object[] values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
			Engine.Invoke(() =>
			{
				try { method.Invoke(target, values); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			});
			Engine.RunSeconds(1f);
			return string.Empty;
		}

		/// <summary>`type Type.field TEXT`: the text field (or input field) that the field holds gets TEXT, as typing would, and the edit ends.</summary>
		private string TypeText(string line)
		{
			string[] words = line.Trim().Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length < 2 || !words[1].Contains('.')) return "usage: type Type.field TEXT";
			string typeName = words[1].Substring(0, words[1].LastIndexOf('.'));
			string fieldName = words[1].Substring(words[1].LastIndexOf('.') + 1);
			Component target = Find(typeName, out string error);
			if (target == null) return error;
			object value = target.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(target);
			string text = words.Length > 2 ? words[2].Trim() : string.Empty;
			var label = value as UnityEngine.UI.Text;
			// A panel or an object that a field holds: its input field (a placeholder holds one when asked).
			var input = label == null ? (value is Component c ? c.gameObject : value as GameObject)?.GetComponent<UnityEngine.UI.InputField>() : null;
			if (label == null && input == null) return typeName + " holds no text field " + fieldName;
			Engine.Invoke(() =>
			{
				try
				{
					if (label != null) label.text = text;
					else { input.text = text; input.onEndEdit.Invoke(text); }
				}
				catch (Exception e) { Debug.LogException(e); }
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
