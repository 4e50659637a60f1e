// Stand-in for the engine's static services: Time (simulated, a fixed step a frame), Debug (standard
// output), Application, PlayerPrefs (a file in the save folder), Input (the keys the player presses),
// SceneManager, GUIUtility and the assets (art is a blank placeholder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.Host;

namespace UnityEngine
{
	public static class Time
	{
		private static float s_Time, s_Unscaled;
		private static int s_Frame;

		public static float timeScale { get; set; } = 1f;
		public static float time { get { return s_Time; } }
		public static float deltaTime { get { return Engine.FrameStep * timeScale; } }
		public static float unscaledDeltaTime { get { return Engine.FrameStep; } }
		public static float unscaledTime { get { return s_Unscaled; } }
		/// <summary>
		/// Like unscaledTime, this counts frames times FrameStep, unlike Unity's, which counts real
		/// elapsed time.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_Unscaled; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get { return s_Frame; } }

		internal static void Advance(float step)
		{
			s_Frame++;
			s_Unscaled += step;
			s_Time += step * timeScale;
		}

		internal static void Reset()
		{
			s_Time = s_Unscaled = 0f;
			s_Frame = 0;
			timeScale = 1f;
		}
	}

	public static class Debug
	{
		private static void Write(string text)
		{
			Engine.Log.Add(text);
			Console.WriteLine(text);
		}

		public static void Log(object message) { Write(message?.ToString() ?? "Null"); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message)
		{
			Engine.Errors.Add(message?.ToString());
			Write("Error: " + message);
		}
		public static void LogException(Exception exception)
		{
			Engine.Errors.Add(exception.ToString());
			Write("Exception: " + exception);
		}
	}

	/// <summary>
	/// Only five of Unity's languages, numbered from zero, so their numbers differ from Unity's.
	/// </summary>
	public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, Unknown }

	public enum RuntimePlatform { Android, IPhonePlayer, LinuxPlayer }

	public static class Application
	{
		/// <summary>The save folder: the setting GAME_DATA_DIR, else a `save` folder in the working directory.</summary>
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.CurrentDirectory, "save");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		/// <summary>The device language: the setting GAME_SYSTEM_LANGUAGE (a SystemLanguage name), English by default.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				string s = Environment.GetEnvironmentVariable("GAME_SYSTEM_LANGUAGE");
				return Enum.TryParse(s, out SystemLanguage lang) ? lang : SystemLanguage.English;
			}
		}

		/// <summary>
		/// Always Android, whatever machine runs the game.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.SendToAll("OnApplicationQuit", null);
			Engine.FlushAll();
			Engine.QuitRequested = true;
		}

		/// <summary>
		/// Only logs the link, unlike Unity, which opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		[Obsolete("Use SceneManager.LoadScene")]
		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
	}

	public static class PlayerPrefs
	{
		private sealed class Store
		{
			/// <summary>
			/// One dictionary per type, so one key can hold an int, a float and a string at once,
			/// each read only by its own getter; Unity keeps one value per key, and the last Set
			/// replaces it.
			/// </summary>
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		private static Store s_Store;
		private static string s_Path;

		private static Store Data
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "playerprefs.json");
				if (s_Store == null || s_Path != path)
				{
					s_Path = path;
					s_Store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
				}
				return s_Store;
			}
		}

		internal static void Reload() { s_Store = null; }

		public static void Save() { File.WriteAllText(s_Path ?? Path.Combine(Application.persistentDataPath, "playerprefs.json"), JsonSerializer.Serialize(Data)); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
		/// <summary>
		/// Every Set and DeleteKey writes the file at once, unlike Unity, which writes on Save or
		/// at quit.
		/// </summary>
		public static void SetInt(string key, int value) { Data.ints[key] = value; Save(); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Data.floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static void SetFloat(string key, float value) { Data.floats[key] = value; Save(); }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Data.strings[key] = value; Save(); }
		public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key); }
		public static void DeleteKey(string key) { Data.ints.Remove(key); Data.floats.Remove(key); Data.strings.Remove(key); Save(); }
		public static void DeleteAll() { s_Store = new Store(); Save(); }
	}

	public enum KeyCode { None, Escape, Return, Space, Backspace }

	public static class Input
	{
		private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();

		public static bool multiTouchEnabled { get; set; } = true;
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		/// <summary>
		/// GetKey is true only in the frame after Press, the same as GetKeyDown, unlike Unity,
		/// where it stays true while the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }

		/// <summary>The player's `key` command: the key is down for the next frame and up the frame after.</summary>
		public static void Press(KeyCode key) { s_Down.Add(key); }

		internal static void EndFrame()
		{
			s_Up.Clear();
			s_Up.UnionWith(s_Down);
			s_Down.Clear();
		}

		internal static void Reset() { s_Down.Clear(); s_Up.Clear(); }
	}

	public sealed class GUIUtility
	{
		/// <summary>The clipboard. Internal as in the engine versions whose internals are reached by reflection.</summary>
		internal static string systemCopyBuffer { get; set; } = string.Empty;
	}

	// Assets. Art has no files here: what the game loads or the scene holds is a blank placeholder.
	public class Sprite : Object { }
	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Font : Object { }
	public class AudioClip : Object { }

	public class Material : Object
	{
		private readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		public void SetTexture(string propertyName, Texture value) { m_Textures[propertyName] = value; }
		public Texture GetTexture(string propertyName) { return m_Textures.TryGetValue(propertyName, out Texture t) ? t : null; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; } = string.Empty;
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
		public override string ToString() { return text; }
	}

	/// <summary>Plays nothing; keeps what it was told to play.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool mute { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }
		public AudioClip lastOneShot { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop, since no clip ever ends here, unlike Unity, where a
		/// clip that doesn't loop stops by itself.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip oneShot) { lastOneShot = oneShot; }
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
	}

	public class Canvas : Behaviour
	{
		public int sortingOrder { get; set; }
	}

	public class CanvasGroup : Component
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}

	public class Animation : Behaviour { }

	public class Collider2D : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public bool IsValid() { return !string.IsNullOrEmpty(name); }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveSceneName }; }

		/// <summary>Loads at the end of the frame: the roots not kept by DontDestroyOnLoad go, the named scene is built.</summary>
		public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
	}
}
