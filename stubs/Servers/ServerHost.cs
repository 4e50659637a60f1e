// Stand-in for the outside servers the game calls over HTTP: one HttpListener on 127.0.0.1 (a free
// port) serving each service's paths. The player starts it and points GAME_HTTP_BASE at it, so no
// run reaches the hosts the code names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Servers
{
	public sealed class ServerHost : IDisposable
	{
		private readonly HttpListener m_Listener = new HttpListener();
		private readonly Dictionary<string, Func<HttpListenerRequest, string, string>> m_Routes = new Dictionary<string, Func<HttpListenerRequest, string, string>>();

		public string BaseUrl { get; }

		private ServerHost()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			BaseUrl = "http://127.0.0.1:" + port + "/";
			m_Listener.Prefixes.Add(BaseUrl);
		}

		/// <summary>Starts every service stand-in and sets GAME_HTTP_BASE to this server.</summary>
		public static ServerHost Start()
		{
			var host = new ServerHost();
			TimeService.Register(host);
			OnlineParamService.Register(host);
			PayService.Register(host);
			host.m_Listener.Start();
			new Thread(host.Serve) { IsBackground = true, Name = "Servers" }.Start();
			Environment.SetEnvironmentVariable("GAME_HTTP_BASE", host.BaseUrl);
			return host;
		}

		/// <summary>A service's path; the handler gets the request and its body and answers the response text.</summary>
		public void Route(string path, Func<HttpListenerRequest, string, string> handler) { m_Routes[path] = handler; }

		private void Serve()
		{
			while (m_Listener.IsListening)
			{
				HttpListenerContext context;
				try { context = m_Listener.GetContext(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Answer(context));
			}
		}

		private void Answer(HttpListenerContext context)
		{
			try
			{
				string body;
				using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
				string reply = m_Routes.TryGetValue(context.Request.Url.AbsolutePath, out var handler) ? handler(context.Request, body) : null;
				if (reply == null) context.Response.StatusCode = 404;
				byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "not found");
				context.Response.ContentType = "text/plain; charset=utf-8";
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			}
			finally { context.Response.Close(); }
		}

		public void Dispose()
		{
			if (Environment.GetEnvironmentVariable("GAME_HTTP_BASE") == BaseUrl) Environment.SetEnvironmentVariable("GAME_HTTP_BASE", null);
			m_Listener.Close();
		}
	}
}
