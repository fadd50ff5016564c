// Score server round trip, the cache check TestWWWCache, and the rules they rest on:
// the query's building and encoding, the parsing of answers, what the cache keeps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using commons.network;
using commons.network.http;
using commons.services;
using commons.utils;
using game.services;
using game.services.network;
using game.services.networkScore;
using UnityEngine;
using Xunit;

public class NetworkTests : GameTest {
	/// <summary>
	/// ScoreListener writes this answer as RankingEvent: the rank, then each name with its score in
	/// milliseconds. 50120 is parsed to 50.12 s and written back as 50120.
	/// </summary>
	private const string Ranking = "<ranking><rank>2</rank><players name=\"ANNA\" score=\"50120\"/><players name=\"JEAN PAUL\" score=\"61234\"/></ranking>";
	private const string RankingEvent = "#2 ANNA=50120 JEAN PAUL=61234";

	// Lets the network service send what it queued (200 ms of real time apart) and the answer come back.
	internal static void Exchange() {
		// 250 ms covers the 200 ms spacing between sends. The two frames let the request go out
		// and its answer be delivered.
		Thread.Sleep(250);
		Frames(2);
	}

	[Fact]
	public void ScoreRequestCarriesItsParametersAndAnswersReachTheListeners() {
		var constants = new GameObject("ConstantContainer");
		constants.SetActive(false);
		// This prefab supplies the version number sent as the "version" parameter.
		constants.AddComponent<Constants>().versionNumber = "1.0.3";
		EngineHost.resources["ConstantContainer"] = EngineHost.MakePrefab(constants);
		StartGame();
		var listener = new ScoreListener();
		var network = ServiceRepository.GetService<NetworkScoreService>();
		network.AddListener(listener);
		using (var server = new TinyServer(utils.NetworkConstants.GAME_SERVER_URL, Ranking)) {
			// The times go out in whole milliseconds: 61.2345 s as rt 61234 and 700.5 s as tt
			// 700500.
			network.SendRaceScore("3", 61.2345f, 700.5f, "JEAN PAUL");
			Exchange();
			// Changed before the second submission. Its ErrorResponse text reaches the listeners
			// as an error.
			server.answer = "<ErrorResponse>missing parameter name</ErrorResponse>";
			network.SendRaceScore("3", 61.2345f, 700.5f, "");
			Exchange();

			Assert.Equal("/score", server.requests[0].AbsolutePath);
			var query = HttpUtility.ParseQueryString(server.requests[0].Query);
			Assert.Equal(new[] { "3", "61234", "700500", "JEAN PAUL", "1.0.3" }, new[] { "race", "rt", "tt", "name", "version" }.Select(key => query[key]));
			// The values in the order of their names, then the key.
			Assert.Equal(UrlEncoder.ComputeSHA256("JEAN PAUL" + "3" + "61234" + "700500" + "1.0.3" + "HASH_KEY_PLACEHOLDER"), query["hash"]);
		}
		Assert.Equal(new[] { "success " + RankingEvent, "error missing parameter name" }, listener.events);
	}

	[Fact]
	public void SubmissionsAndFailedAnswersAreNotAnsweredFromTheCache() {
		StartGame();
		var listener = new ScoreListener();
		var network = ServiceRepository.GetService<NetworkScoreService>();
		network.AddListener(listener);
		using (var server = new TinyServer(utils.NetworkConstants.GAME_SERVER_URL, Ranking)) {
			// Both submissions reach the server and both succeed; neither is answered from the
			// cache.
			for (int i = 0; i < 2; i++) {
				network.SendRaceScore("3", 61.234f, 700f, "JEAN PAUL");
				Exchange();
			}
			// Each 503 answer becomes an error, and a second ranking request does not fall back to
			// cached data.
			server.status = 503;
			for (int i = 0; i < 2; i++) {
				network.GetGlobalRanking(700f);
				Exchange();
			}
		}
		Assert.Equal(new[] { "success " + RankingEvent, "success " + RankingEvent, "error 503 Service Unavailable", "error 503 Service Unavailable" }, listener.events);
		// with the server gone, the ranking answers from the cache, then with the connection's error, which keeps the cache
		using (var server = new TinyServer(utils.NetworkConstants.GAME_SERVER_URL, Ranking)) {
			// One success is stored in the cache. Once the server is disposed, each request yields
			// the cached ranking plus a connection error.
			network.GetGlobalRanking(600f);
			Exchange();
		}
		for (int i = 0; i < 2; i++) {
			network.GetGlobalRanking(600f);
			Exchange();
		}
		Assert.Equal(new[] { "success " + RankingEvent, "cache " + RankingEvent, "cache " + RankingEvent }, listener.events.Skip(4).Where(e => !e.StartsWith("error ")));
		// The two errors come from the connection, not from parsing an empty answer.
		Assert.Equal(2, listener.events.Skip(4).Count(e => e.StartsWith("error ") && !e.Contains("No info")));
	}

	[Fact]
	public void TestWWWCacheGetsItsRankFromTheCacheThenFromTheServer() {
		// TestWWWCache prints its results to the console, so the output is captured and restored
		// in finally.
		TextWriter console = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try {
			// The fixed loopback port TestWWWCache sends its request to.
			using (var server = new TinyServer("http://127.0.0.1:8887/", "<ranking><rank>4</rank></ranking>")) {
				var first = Build<TestWWWCache>("TestWWWCache");
				Frames(3);
				// A second run: the scene again, with its services.
				UnityEngine.Object.Destroy(first.gameObject);
				// Removing these services lets the second TestWWWCache register new ones, as a new
				// run would. The cached answer survives this.
				ServiceRepository.UnregisterService(ServiceRepository.GetService<UpdatableService>());
				ServiceRepository.UnregisterService(ServiceRepository.GetService<UserPreferenceService>());
				ServiceRepository.UnregisterService(ServiceRepository.GetService<NetworkService>());
				ServiceRepository.UnregisterService(ServiceRepository.GetService<NetworkScoreService>());
				server.answer = "<ranking><rank>7</rank></ranking>";
				Build<TestWWWCache>("TestWWWCache");
				Frames(3);
				Assert.Equal("/test.xml", server.requests[1].AbsolutePath);
			}
		} finally {
			Console.SetOut(console);
		}
		string[] printed = output.ToString().Split('\n').Select(line => line.Trim()).Where(line => line.StartsWith("On")).ToArray();
		// The second run prints the cached 4 before the server's new 7.
		Assert.Equal(new[] { "OnSuccess : 4", "OnCache : 4", "OnSuccess : 7" }, printed);
	}

	[Fact]
	public void TheQueryIsBuiltFromEncodedValuesInOrder() {
		var factory = new RecordingFactory();
		var sender = new HttpRequestSender(factory, "http://server/");
		var request = new NetworkRequest("ranking/race");
		request.AddParameter("name", "JEAN PAUL");
		request.AddParameter("club", "Île & Mer\n");
		request.AddParameter("none", null);
		sender.Send(request, null, false);
		sender.Send(new NetworkRequest("score"), null, false);
		// Spaces become "+", non-ASCII text is sent as percent-encoded UTF-8 bytes in upper-case
		// hex, "&" becomes %26 and the newline %0A. A null value gives "none=", and a request with
		// no parameters gets no "?".
		Assert.Equal(new[] { "http://server/ranking/race?name=JEAN+PAUL&club=%C3%8Ele+%26+Mer%0A&none=", "http://server/score" }, factory.urls);
		// Unreserved characters pass through unchanged.
		Assert.Equal("-_.!~*'()azAZ09", UrlEncoder.UrlEncode("-_.!~*'()azAZ09"));
		// SHA-256 of "abc", the standard test vector, in upper-case hex.
		Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD", UrlEncoder.ComputeSHA256("abc"));
	}

	[Fact]
	public void AnswersAreParsedAndErrorAnswersBecomeErrors() {
		var listener = new ScoreListener();
		var handler = new XmlResponseHandler(new NetworkScoreResponseHandler(listener.OnSuccess, listener.OnError, listener.OnCache));
		handler.OnSuccess(Encoding.UTF8.GetBytes(Ranking));
		handler.OnCache(Encoding.UTF8.GetBytes(Ranking));
		handler.OnSuccess(Encoding.UTF8.GetBytes("<ErrorResponse>bad hash</ErrorResponse>"));
		handler.OnCache(Encoding.UTF8.GetBytes("<ErrorResponse>bad hash</ErrorResponse>"));
		// A rank without players, and players without a rank, both give the "No info" error.
		handler.OnSuccess(Encoding.UTF8.GetBytes("<ranking><rank>1</rank></ranking>"));
		handler.OnSuccess(Encoding.UTF8.GetBytes("<ranking><players name=\"ANNA\" score=\"1\"/></ranking>"));
		handler.OnError(404, "404 Not Found");
		// Truncated XML gives some error. Only its prefix is checked, and it makes the seventh and
		// last event.
		handler.OnSuccess(Encoding.UTF8.GetBytes("<ranking><rank>"));
		Assert.Equal(new[] { "success " + RankingEvent, "cache " + RankingEvent, "error bad hash", "error Error : No info retreived",
			"error Error : No info retreived", "error 404 Not Found" }, listener.events.Take(6));
		Assert.StartsWith("error ", listener.events[6]);
		Assert.Equal(7, listener.events.Count);
	}

	// Writes down what the score service's listeners get: "success|cache #rank name=ms ..." or "error message".
	private class ScoreListener : NetworkScoreServiceListener {
		public readonly List<string> events = new List<string>();

		public void OnSuccess(List<RankingElement> ranking, int playerRank) {
			events.Add("success " + Describe(ranking, playerRank));
		}

		public void OnCache(List<RankingElement> ranking, int playerRank) {
			events.Add("cache " + Describe(ranking, playerRank));
		}

		public void OnError(string errorMessage) {
			events.Add("error " + errorMessage);
		}

		private static string Describe(List<RankingElement> ranking, int playerRank) {
			// Seconds are turned back into rounded milliseconds, so a parsed 50.12 s is written as
			// 50120.
			return "#" + playerRank + string.Concat(ranking.Select(e => " " + e.name + "=" + (int)Math.Round(e.time * 1000)));
		}
	}

	// Keeps the URLs the sender asks for, sending nothing.
	private class RecordingFactory : HttpRequestFactory {
		public readonly List<string> urls = new List<string>();

		/// <summary>
		/// Records the URL and returns a request whose Start does nothing, so no connection is
		/// made.
		/// </summary>
		public override HttpRequest CreateRequest(string url, NetworkResponseHandler handler, bool useCache) {
			urls.Add(url);
			return new UnsentRequest(url);
		}
	}

	private class UnsentRequest : HttpRequest {
		public UnsentRequest(string url) : base(url, null, false) {
		}

		public override void Start() {
		}
	}
}

// A tiny HTTP server on a loopback prefix: keeps each request's URL and answers with answer and status.
internal sealed class TinyServer : IDisposable {
	/// <summary>
	/// GetContext blocks on this listener. Closing it in Dispose makes GetContext throw, which ends
	/// the Serve loop.
	/// </summary>
	private readonly HttpListener _listener = new HttpListener();
	/// <summary>
	/// Written by the Serve task and read by the test thread after the exchanges it waits for.
	/// </summary>
	public readonly List<Uri> requests = new List<Uri>();
	/// <summary>
	/// Read anew for each request, so changing it or status between requests changes only the later
	/// answers.
	/// </summary>
	public string answer;
	public int status = 200;

	public TinyServer(string prefix, string answer) {
		this.answer = answer;
		_listener.Prefixes.Add(prefix);
		_listener.Start();
		// Serves requests in the background, one at a time in a loop, until the listener is
		// closed.
		Task.Run(Serve);
	}

	private void Serve() {
		try {
			while (true) {
				HttpListenerContext context = _listener.GetContext();
				requests.Add(context.Request.Url);
				byte[] body = Encoding.UTF8.GetBytes(answer);
				context.Response.StatusCode = status;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		} catch (Exception) {
			// closed
		}
	}

	public void Dispose() {
		_listener.Close();
	}
}
