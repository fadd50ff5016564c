/*
 * Creates HTTP requests for a sender but does not start them.
 */
namespace commons.network.http
{
	public class HttpRequestFactory
	{
		public virtual HttpRequest CreateRequest(string url, NetworkResponseHandler handler, bool useCache)
		{
			return new HttpRequest(url, handler, useCache);
		}
	}
}
