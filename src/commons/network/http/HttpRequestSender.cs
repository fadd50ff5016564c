/*
 * Builds a query URL from the server URL, the service name and the request parameters in list
 * order, then has the factory create a request and start it.
 */
using commons.utils;
using System.Collections.Generic;

namespace commons.network.http
{
	public class HttpRequestSender : NetworkRequestSender
	{
		private HttpRequestFactory _requestFactory;

		private string _serverUrl;

		public HttpRequestSender(HttpRequestFactory requestFactory, string serverUrl)
		{
			_requestFactory = requestFactory;
			_serverUrl = serverUrl;
		}

		public void Send(NetworkRequest request, NetworkResponseHandler handler, bool useCache)
		{
			List<NetworkRequest.NetworkRequestParameter> parameters = request.GetParameters();
			string url = _serverUrl + request.serviceName;
			if (parameters.Count > 0)
			{
				// The first parameter gets "?" and later ones "&", so a=1 and b="x y" give
				// "<server><service>?a=1&b=x+y".
				string separator = "?";
				foreach (NetworkRequest.NetworkRequestParameter parameter in parameters)
				{
					// Concatenating with the empty string turns the value into text, and a null
					// value into an empty one. Only the value is URL-encoded, not the name.
					url = url + separator + parameter.name + "=" + UrlEncoder.UrlEncode(string.Empty + parameter.value);
					separator = "&";
				}
			}
			HttpRequest httpRequest = _requestFactory.CreateRequest(url, handler, useCache);
			httpRequest.Start();
		}
	}
}
