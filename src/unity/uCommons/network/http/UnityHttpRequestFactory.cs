/*
 * Provides the HttpRequestFactory that builds WWWHttpRequest objects, passing the URL, response
 * handler and cache flag through unchanged.
 */
using commons.network.http;
using UnityEngine;
using commons.network;

namespace unity.uCommons.network.http {
	internal class UnityHttpRequestFactory : HttpRequestFactory {
		
		#region commons.network.http.HttpRequestFactory implementation
		public override HttpRequest CreateRequest (string url, NetworkResponseHandler responseHandler, bool useCache)
		{
			return new WWWHttpRequest(url,responseHandler,useCache);
		}
		#endregion
	}
}
