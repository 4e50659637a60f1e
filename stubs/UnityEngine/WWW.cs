// Stand-in for the engine's legacy WWW: a real HTTP request. When the setting GAME_HTTP_BASE is set,
// the request goes to that base with the URL's path and query instead of the host the code names.
// The request completes in the constructor, so a coroutine that yields it resumes on the next frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		public string url { get; }
		public string text { get; private set; } = string.Empty;
		public string error { get; private set; }
		public bool isDone { get; private set; }

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			try
			{
				HttpResponseMessage response = form == null
					? Host.Http.Client.GetAsync(Host.Http.Rewrite(url)).Result
					: Host.Http.Client.PostAsync(Host.Http.Rewrite(url), new FormUrlEncodedContent(form.m_Fields)).Result;
				text = response.Content.ReadAsStringAsync().Result;
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = (e.InnerException ?? e).Message;
			}
			isDone = true;
		}

		public void Dispose() { }
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}
}

namespace UnityEngine.Host
{
	/// <summary>The HTTP all stand-ins share: GAME_HTTP_BASE replaces the scheme and host of every URL.</summary>
	public static class Http
	{
		public static readonly System.Net.Http.HttpClient Client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public static string Rewrite(string url)
		{
			string baseUrl = Environment.GetEnvironmentVariable("GAME_HTTP_BASE");
			if (string.IsNullOrEmpty(baseUrl)) return url;
			var u = new Uri(url);
			return baseUrl.TrimEnd('/') + u.PathAndQuery;
		}
	}
}
