/*
 * An HTTP request for a fixed URL. Start creates a new scene object carrying a coroutine router
 * and runs the send coroutine on it, passing this request along.
 */
using UnityEngine;

namespace commons.network.http
{
	public class HttpRequest : BaseRequest
	{
		public readonly string url;

		public HttpRequest(string url, NetworkResponseHandler handler, bool useCache)
			: base(handler, useCache)
		{
			this.url = url;
		}

		public override void Start()
		{
			GameObject gameObject = new GameObject("HttpRequest");
			CoroutineRouter coroutineRouter = gameObject.AddComponent<CoroutineRouter>();
			coroutineRouter.StartCoroutine(HttpRequestCoroutine.Send(url, this));
		}

		public override string ToString()
		{
			return url;
		}
	}
}
