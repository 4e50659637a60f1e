// Stand-in for the online-param service RTOnlineParam asks (/gamestudio/params/cross): it answers the
// three remote switches key1..key3 of the requested channel from the settings file online_params.json
// next to the binaries (or the file the setting GAME_ONLINE_PARAMS names), read on every request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Servers
{
	public static class OnlineParamService
	{
		/// <summary>The settings file: GAME_ONLINE_PARAMS, else online_params.json next to the binaries.</summary>
		public static string FilePath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_ONLINE_PARAMS");
				return string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "online_params.json") : path;
			}
		}

		internal static void Register(ServerHost host)
		{
			// The form names the app, platform, language and channel; the file holds each channel's
			// keys. {"resultCode":0,"key1":..,"key2":..,"key3":..} when the channel is held; a channel
			// it does not hold gets {"resultCode":1}, which the code treats as not set (defaultShowState).
			host.Route("/gamestudio/params/cross", (request, body) =>
			{
				Dictionary<string, string> form = Form(body);
				form.TryGetValue("channel", out string channel);
				JsonObject values = Load()?[channel ?? string.Empty] as JsonObject;
				var reply = new JsonObject();
				reply["resultCode"] = values == null ? 1 : 0;
				if (values != null)
					foreach (string key in new[] { "key1", "key2", "key3" })
						if (values[key] != null) reply[key] = values[key].ToString();
				return reply.ToJsonString();
			});
		}

		private static JsonObject Load()
		{
			try
			{
				return File.Exists(FilePath) ? JsonNode.Parse(File.ReadAllText(FilePath)) as JsonObject : null;
			}
			catch (JsonException)
			{
				return null;
			}
		}

		internal static Dictionary<string, string> Form(string body)
		{
			var form = new Dictionary<string, string>();
			foreach (string pair in (body ?? string.Empty).Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				form[key] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
			return form;
		}
	}
}
