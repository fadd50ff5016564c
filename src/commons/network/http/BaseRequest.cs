/*
 * Holds the response handler and cache flag shared by requests. Subclasses send the request when
 * Start is called.
 */
using UnityEngine;

namespace commons.network.http
{
	public abstract class BaseRequest
	{
		public readonly NetworkResponseHandler handler;

		public readonly bool useCache;

		public enum Method
		{
			GET = 0,
			POST = 1,
		}

		public BaseRequest(NetworkResponseHandler handler, bool useCache)
		{
			this.handler = handler;
			this.useCache = useCache;
		}

		public abstract void Start();
	}
}
