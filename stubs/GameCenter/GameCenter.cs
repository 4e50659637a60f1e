// Stand-in for the Game Center plugin (GameCenterManager, ISN_Result; namespace GameCenterPlugin is
// only imported): a signed-in local player whose id is the setting GAME_USER_ID ("local-user").
using System;

public static class GameCenterManager
{
	public static bool IsPlayerAuthenticated { get { return true; } }

	public static GK_Player Player { get { return new GK_Player(UserId); } }

	private static string UserId
	{
		get
		{
			string id = Environment.GetEnvironmentVariable("GAME_USER_ID");
			return string.IsNullOrEmpty(id) ? "local-user" : id;
		}
	}
}

/// <summary>The local player (the code only reads Id).</summary>
public class GK_Player
{
	public string Id { get; }

	internal GK_Player(string id) { Id = id; }
}

/// <summary>The result of a sign-in, passed to OnAuthFinished handlers.</summary>
public class ISN_Result
{
	public bool IsSucceeded { get; }

	public ISN_Result(bool isSucceeded) { IsSucceeded = isSucceeded; }
}

namespace GameCenterPlugin { internal static class NamespaceMarker { } }
