/*
 * Runs an HttpListener on a free loopback port and serves requests one at a time on a background
 * task. Each path is logged, looked up in answers, and answered with that body and 200, or with an
 * empty 404 if no answer is set. The answers, asked and requests collections are shared with the
 * test thread, so tests lock answers before touching them.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// The game server for a test, on this machine: answers each path with the JSON set for it.
/// </summary>
public sealed class TestServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	public readonly Dictionary<string, string> answers = new Dictionary<string, string>();
	public readonly List<string> asked = new List<string>();
	public readonly List<Uri> requests = new List<Uri>();
	public readonly string url;

	public TestServer()
	{
		// Port 0 lets the system pick a free port. The probe is stopped so HttpListener can bind
		// that port.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		url = "http://localhost:" + port + "/";
		listener.Prefixes.Add(url);
		listener.Start();
		Task.Run(Serve);
	}

	async Task Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = await listener.GetContextAsync(); }
			catch (Exception) { return; }
			string body;
			lock (answers)
			{
				asked.Add(context.Request.Url.AbsolutePath);
				requests.Add(context.Request.Url);
				answers.TryGetValue(context.Request.Url.AbsolutePath, out body);
			}
			context.Response.StatusCode = body == null ? 404 : 200;
			byte[] data = Encoding.UTF8.GetBytes(body ?? "");
			context.Response.OutputStream.Write(data, 0, data.Length);
			context.Response.Close();
		}
	}

	public void Dispose() { listener.Close(); }
}
