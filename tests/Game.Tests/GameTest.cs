using System;
using System.IO;
using System.Linq;
using GamePlayer;
using UnityEngine;
using UnityEngine.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Each test starts the game as the player does, with a save folder of its own.</summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		protected Session Session;

		protected GameTest()
		{
			Directory.CreateDirectory(DataDir);
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
			Engine.Reset();
		}

		protected void StartGame(string channel = "OFFICIAL", bool withServers = true)
		{
			Session = new Session(channel);
			Session.Start(withServers);
		}

		/// <summary>Starts the game and enters the home scene, as the start button does (on OBMELIO, logged in and
		/// through the start-up sync to a new kingdom).</summary>
		protected void StartHome(string channel = "OFFICIAL", bool withServers = true)
		{
			StartGame(channel, withServers);
			if (channel == "OBMELIO") Run("tap RTGooglePlayManager.loginZY");
			Run("tap RTStartScene.startBtnTapped");
			if (channel == "OBMELIO") Run("type RTStartScene.kingdomNamePanel Camelot");
		}

		protected static SDDataManager DM { get { return PersistentSingleton<SDDataManager>.Instance; } }

		protected static SDGameManager GM { get { return PersistentSingleton<SDGameManager>.Instance; } }

		/// <summary>The scene's instance of a component type, as `tap` finds it.</summary>
		protected static T Find<T>() where T : Component { return (T)Engine.FindInstance(typeof(T)); }

		protected string Run(string command) { return Session.Execute(command); }

		protected static bool Logged(string text) { return Engine.Log.Any(l => l.Contains(text)); }

		public virtual void Dispose()
		{
			Session?.Stop();
			Engine.Reset();
			Environment.SetEnvironmentVariable("GAME_HTTP_BASE", null);
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
			try { Directory.Delete(DataDir, true); } catch (IOException) { }
		}
	}
}
