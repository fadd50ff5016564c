/*
 * Sends a network request and reports its outcome to the handler, from a cache first when
 * useCache is set and a cached answer exists.
 */
namespace commons.network
{
	public interface NetworkRequestSender
	{
		void Send(NetworkRequest request, NetworkResponseHandler handler, bool useCache);
	}
}
