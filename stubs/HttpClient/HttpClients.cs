// Stand-in for the HttpClient plugin (namespace HttpClient) that RTObmeLioPay and RTOnlineParam use:
// a real, synchronous form POST through the engine stand-in's HTTP, so GAME_HTTP_BASE sends it to
// the server stand-ins. A request that reaches no server throws, as the plugin does.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace HttpClient
{
	public class HttpClients
	{
		/// <summary>Posts the form (form-urlencoded) and waits for the reply. headers may be null.</summary>
		public ResultResponse OpenPostUrl(string url, Dictionary<string, string> headers, Dictionary<string, string> form)
		{
			var request = new HttpRequestMessage(HttpMethod.Post, UnityEngine.Host.Http.Rewrite(url));
			request.Content = new FormUrlEncodedContent(form ?? new Dictionary<string, string>());
			if (headers != null)
				foreach (KeyValuePair<string, string> header in headers) request.Headers.TryAddWithoutValidation(header.Key, header.Value);
			try
			{
				HttpResponseMessage response = UnityEngine.Host.Http.Client.SendAsync(request).Result;
				return new ResultResponse(response.Content.ReadAsByteArrayAsync().Result);
			}
			catch (AggregateException e)
			{
				// The connection failed or timed out: the cause is thrown, not the task's wrapper.
				throw e.InnerException ?? e;
			}
		}
	}

	public class ResultResponse
	{
		private readonly byte[] m_Content;

		internal ResultResponse(byte[] content) { m_Content = content; }

		/// <summary>The reply body decoded with the named encoding ("utf-8").</summary>
		public string GetContent(string encoding) { return Encoding.GetEncoding(encoding).GetString(m_Content); }
	}
}
