/*
 * Sends one request through Unity's WWW and reports the outcome to a response handler. With
 * caching on, the constructor passes any cached bytes for the URL to the handler straight away,
 * before the network request starts. Start creates the WWW object and registers with the updatable
 * service. From then on, Update polls it each frame until it is done, then processes the result,
 * disposes it and unregisters. A successful body refreshes the cache that all instances share and
 * goes to OnSuccess. A failure goes to OnError with the parsed status code, or -1.
 */
using System;
using commons.logging;
using commons.network.http;
using commons.network;
using commons.services;
using UnityEngine;
using game.services;


namespace unity.uCommons.network.http {
	internal class WWWHttpRequest : HttpRequest, Updatable {
		private readonly Logger logger = LoggerManager.GetLogger(typeof(WWWHttpRequest));
		
		/// <summary>
		/// Static, so the stored entries are loaded once and shared by every request.
		/// </summary>
		private static readonly WWWCache _cache = new WWWCache();
		
		private NetworkResponseHandler _responseHandler;
		private string _url;
		private WWW _request;
		
		internal WWWHttpRequest(string url, NetworkResponseHandler responseHandler, bool useCache) : base(url, responseHandler, useCache) {
			_url = url;
			_responseHandler = responseHandler;
			
			if (useCache) {
				byte[] data;
				_cache.Fill(url, out data);
				if (data != null) {
					_responseHandler.OnCache(data);
				}
			}
		}
		
		public override void Start() {
			logger.Debug("sending request : " + _url);
			_request = new WWW(_url);
			
			UpdatableService us = ServiceRepository.GetService<UpdatableService>();
			us.AddUpdatable(this);
		}

		public void Update() {
			// Start must have run first, since it is what sets _request and registers this object
			// for updates.
			if (_request.isDone) {
				OnResponseWWW(_request, _url);
				_request.Dispose();
				
				UpdatableService us = ServiceRepository.GetService<UpdatableService>();
				us.RemoveUpdatable(this);
			}
		}
		
		private void OnResponseWWW(WWW request, string url) {
			logger.Debug("response received for " + url);
			
			try {
				string status;
				request.responseHeaders.TryGetValue("STATUS", out status);
				logger.Debug("status " + (status == null ? "null" : status));
			
				// Without a status line, a failed request has its error alone
				if ((status != null) ? (status.Contains("200") == false) : !string.IsNullOrEmpty(request.error)) {
					logger.Error("Request error (" + url + ") : " + request.error);
					
					// The text after the protocol prefix is cut at its first space. For example,
					// "HTTP/1.1 404 Not Found" becomes "404 Not Found" after Substring(9), and
					// then "404".
					string statusCode = (status != null) ? status.Substring(9) : "-1";
					int endCode = statusCode.IndexOf(' ');
					if (endCode >= 0) statusCode = statusCode.Substring(0, endCode);
					
					_responseHandler.OnError(int.Parse(statusCode), request.error);
				} else {
					logger.Debug("request successful : " + url);
					logger.Debug(request.text);
					
					_cache.Update(url, request.bytes);
					_responseHandler.OnSuccess(request.bytes);
				}
			} catch (Exception e) {
				logger.Error("Request error", e);
				_responseHandler.OnError(-1, e.Message);
			}
		}
	}
}
