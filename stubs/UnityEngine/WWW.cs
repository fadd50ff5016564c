// Stands in for the Unity engine's WWW: a real HTTP GET, waited for in the constructor so that runs
// repeat exactly (the answer is there on the next frame, as on a fast network). Once isDone, bytes and
// text hold the body, responseHeaders the headers (names upper-cased) and a "STATUS" line such as
// "HTTP/1.1 200 OK", error the failure ("404 Not Found", or the connection's error). A coroutine may
// yield it. Dispose lets the answer go.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWW : IDisposable {
		private static readonly HttpClient _client = new HttpClient();
		private volatile bool _done;

		public WWW(string url) {
			Task.Run(() => Get(url)).Wait();
		}

		public bool isDone {
			get { return _done; }
		}

		public byte[] bytes { get; private set; } = new byte[0];

		public string text {
			get { return Encoding.UTF8.GetString(bytes); }
		}

		public string error { get; private set; }

		public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();

		public void Dispose() {
			bytes = new byte[0];
			responseHeaders.Clear();
		}

		private async Task Get(string url) {
			try {
				using (HttpResponseMessage response = await _client.GetAsync(url)) {
					foreach (var header in response.Headers.Concat(response.Content.Headers)) {
						responseHeaders[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
					}
					responseHeaders["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				error = e.Message;
			}
			_done = true;
		}
	}
}
