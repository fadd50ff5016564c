/*
 * Stand-in for the game's online score server (utils.NetworkConstants.GAME_SERVER_URL), answering
 * the services that game.services.networkScore.NetworkScoreService calls from the scores it was
 * sent, kept in memory (times in milliseconds):
 *   score?race=&rt=&tt=&name=   keeps the player's best time of the race and best total, then
 *                               answers that race's ranking for the player's kept time
 *   ranking/race?race=&rt=      the rank rt takes among the kept times of the race, and those times
 *   ranking/total?tt=           the same over the kept totals
 * An answer is <ranking><rank>N</rank><players name="..." score="ms"/>...</ranking>, best first; a
 * missing or empty parameter gets <ErrorResponse>reason</ErrorResponse> (status 200, as the game's
 * XmlResponseHandler reads it). version and hash are accepted unchecked.
 * Usage: ScoreServer [port]   (listens on 127.0.0.1, port 8642 by default)
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;

public static class Program
{
	// race id -> player name -> best race time; player name -> best total time
	private static readonly Dictionary<string, Dictionary<string, int>> _raceTimes = new Dictionary<string, Dictionary<string, int>>();
	private static readonly Dictionary<string, int> _totalTimes = new Dictionary<string, int>();

	private class RequestError : Exception
	{
		public RequestError(string reason) : base(reason) { }
	}

	public static void Main(string[] args)
	{
		string prefix = "http://127.0.0.1:" + (args.Length > 0 ? int.Parse(args[0]) : 8642) + "/";
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(prefix);
		listener.Start();
		Console.WriteLine("Score server listening on " + prefix);

		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			Uri url = context.Request.Url;
			string summary;
			string answer;
			try
			{
				answer = Answer(url.AbsolutePath.Trim('/'), ParseQuery(url.Query), out summary);
			}
			catch (RequestError error)
			{
				answer = "<ErrorResponse>" + SecurityElement.Escape(error.Message) + "</ErrorResponse>";
				summary = "ErrorResponse: " + error.Message;
			}
			Console.WriteLine(context.Request.HttpMethod + " " + url.PathAndQuery + " -> " + summary);

			byte[] body = Encoding.UTF8.GetBytes(answer);
			context.Response.ContentType = "text/xml; charset=utf-8";
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	private static string Answer(string service, Dictionary<string, string> parameters, out string summary)
	{
		switch (service)
		{
			case "score":
			{
				string race = GetParameter(parameters, "race");
				int raceTime = GetTime(parameters, "rt");
				int totalTime = GetTime(parameters, "tt");
				string name = GetParameter(parameters, "name");
				Keep(GetRaceTimes(race), name, raceTime);
				Keep(_totalTimes, name, totalTime);
				return Ranking(GetRaceTimes(race), GetRaceTimes(race)[name], out summary);
			}
			case "ranking/race":
				return Ranking(GetRaceTimes(GetParameter(parameters, "race")), GetTime(parameters, "rt"), out summary);
			case "ranking/total":
				return Ranking(_totalTimes, GetTime(parameters, "tt"), out summary);
			default:
				throw new RequestError("unknown service " + service);
		}
	}

	private static Dictionary<string, int> GetRaceTimes(string race)
	{
		Dictionary<string, int> times;
		if (!_raceTimes.TryGetValue(race, out times))
		{
			times = new Dictionary<string, int>();
			_raceTimes[race] = times;
		}
		return times;
	}

	private static void Keep(Dictionary<string, int> times, string name, int time)
	{
		int kept;
		if (!times.TryGetValue(name, out kept) || time < kept)
		{
			times[name] = time;
		}
	}

	private static string Ranking(Dictionary<string, int> times, int time, out string summary)
	{
		int rank = 1 + times.Values.Count(kept => kept < time);
		StringBuilder xml = new StringBuilder("<ranking>\n<rank>" + rank + "</rank>\n");
		foreach (KeyValuePair<string, int> entry in times.OrderBy(entry => entry.Value))
		{
			xml.Append("<players name=\"" + SecurityElement.Escape(entry.Key) + "\" score=\"" + entry.Value + "\"/>\n");
		}
		summary = "rank " + rank + " of " + times.Count + " kept";
		return xml.Append("</ranking>\n").ToString();
	}

	private static string GetParameter(Dictionary<string, string> parameters, string name)
	{
		string value;
		if (!parameters.TryGetValue(name, out value) || value.Length == 0)
		{
			throw new RequestError("missing parameter " + name);
		}
		return value;
	}

	private static int GetTime(Dictionary<string, string> parameters, string name)
	{
		int time;
		if (!int.TryParse(GetParameter(parameters, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out time))
		{
			throw new RequestError("parameter " + name + " is not a time in milliseconds");
		}
		return time;
	}

	// "?a=1&b=x+y" -> {a: "1", b: "x y"}, decoded as the game's UrlEncoder encodes
	private static Dictionary<string, string> ParseQuery(string query)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		foreach (string pair in query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int equals = pair.IndexOf('=');
			string key = WebUtility.UrlDecode(equals < 0 ? pair : pair.Substring(0, equals));
			parameters[key] = equals < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(equals + 1));
		}
		return parameters;
	}
}
