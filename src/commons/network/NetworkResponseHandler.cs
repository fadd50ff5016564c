/*
 * Receives the raw outcome of a request: a cached answer, the fresh answer, or an error with its
 * status code (-1 when there is none) and message.
 */
namespace commons.network
{
	public interface NetworkResponseHandler
	{
		void OnError(int status, string message);

		void OnSuccess(byte[] data);

		void OnCache(byte[] data);
	}
}
