/*
 * Runs a local HTTP server and checks the request helper and the ad config load. GET and POST
 * results reach their callbacks within one engine frame, an AdColony answer clears
 * run_unity_first, and a failed load is logged to standard error and retried five seconds later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// An HTTP server on 127.0.0.1 that answers each request, given its path and body, with a status and a text.
sealed class LocalServer : IDisposable
{
	readonly HttpListener _listener = new HttpListener();
	public readonly string Url;

	public LocalServer(Func<string, string, (int, string)> answer)
	{
		// Binding port 0 lets the system choose a free port, and the probe is stopped so that the
		// HttpListener can take that port.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		_listener.Prefixes.Add(Url);
		_listener.Start();
		// Requests are answered one at a time on a background task while the listener is
		// listening.
		Task.Run(async () =>
		{
			while (_listener.IsListening)
			{
				var context = await _listener.GetContextAsync();
				var (status, text) = answer(context.Request.Url.AbsolutePath, new StreamReader(context.Request.InputStream).ReadToEnd());
				context.Response.StatusCode = status;
				await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(text));
				context.Response.Close();
			}
		});
	}

	public void Dispose() => _listener.Close();
}

public class NetworkTests
{
	const string AdColony = "{\"ad_service\":{\"service\":\"ADCOLONY\"}}", Unity = "{\"ad_service\":{\"service\":\"UNITY\"}}";

	[Fact]
	public void GetCallsBackWithTheBodyOrTheError()
	{
		using var server = new LocalServer((path, body) => path == "/ok" ? (200, "hello") : (404, "gone"));
		EngineLoop.Load(() => { });
		string text = null, error = null, refused = null;
		bool? success = null;
		NetworkRequestHelper.Get(server.Url + "ok", s => text = s);
		NetworkRequestHelper.Get(server.Url + "missing", (ok, s) => (success, error) = (ok, s));
		NetworkRequestHelper.Get(Play.NoAds, s => refused = s);
		EngineLoop.Frame();

		Assert.Equal("hello", text);
		Assert.False(success);
		// The error text is the status code followed by its reason phrase.
		Assert.Equal("404 Not Found", error);
		Assert.Contains("refused", refused);
	}

	[Fact]
	public void PostSendsTheFieldsAsAForm()
	{
		using var server = new LocalServer((path, body) => (200, body));
		EngineLoop.Load(() => { });
		var fields = new Dictionary<string, string> { ["name"] = "Maya", ["item"] = "photo 1" };
		string text = null, echoed = null;
		bool success = false;
		NetworkRequestHelper.Post(server.Url, fields, s => text = s);
		NetworkRequestHelper.Post(server.Url, fields, (ok, s) => (success, echoed) = (ok, s));
		EngineLoop.Frame();

		// The fields arrive URL-encoded as a form, with the space in photo 1 sent as a plus.
		Assert.Equal("name=Maya&item=photo+1", text);
		Assert.True(success);
		Assert.Equal(text, echoed);
	}

	[Fact]
	public void AnAdColonyConfigPutsUnityAdsSecond()
	{
		using var server = new LocalServer((path, body) => (200, AdColony));
		VideoPriority.run_unity_first = true;
		// The server answers every path with the AdColony config, so the file name in the URL does
		// not change the answer.
		Play.Level(server.Url + "ad_service.json").Frame("");

		Assert.False(VideoPriority.run_unity_first);
	}

	[Fact]
	public void AFailedLoadIsLoggedAndTriedAgainFiveSecondsLater()
	{
		int requests = 0;
		using var server = new LocalServer((path, body) => ++requests == 1 ? (500, "") : (200, Unity));
		var log = new StringWriter();
		var stderr = Console.Error;
		// Standard error is captured in a writer and restored in finally, so the log can be
		// checked after the level has run.
		Console.SetError(log);
		try
		{
			VideoPriority.run_unity_first = false;
			var level = Play.Level(server.Url);
			// After 4.9 seconds only the failed first request has been made; by 5.2 seconds the
			// retry has fetched the Unity config.
			level.For(4.9f);
			Assert.Equal(1, requests);
			Assert.False(VideoPriority.run_unity_first);

			level.For(0.3f);
			Assert.Equal(2, requests);
			Assert.True(VideoPriority.run_unity_first);
		}
		finally
		{
			Console.SetError(stderr);
		}
		Assert.Contains("Json Load failed with 500 Internal Server Error", log.ToString());
	}
}
