using System;

namespace utils {
	
	public static class NetworkConstants {
		
		/// <summary>
		/// The score server's address, ending in "/" as the service name is appended to it. Set by
		/// the environment variable GAME_SERVER_URL; this machine on port 8642 by default.
		/// </summary>
		public static readonly string GAME_SERVER_URL = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8642/";
	}
}
