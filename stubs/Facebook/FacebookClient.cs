/*
 * Stand-in for the Facebook sign-in library's clients (selrilio.social.facebook): the connection
 * that FacebookService is given, native (DefaultFacebookClient) or through the web page's
 * JavaScript (JSFacebookClient, driven by a MonoBehaviour). The service stand-in never connects,
 * so the clients hold nothing.
 */
using UnityEngine;

namespace selrilio.social.facebook
{
	public interface FacebookClient
	{
	}

	public class DefaultFacebookClient : FacebookClient
	{
	}

	public class JSFacebookClient : FacebookClient
	{
		public JSFacebookClient(MonoBehaviour host)
		{
		}
	}
}
