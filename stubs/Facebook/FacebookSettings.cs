/*
 * Stand-in for the Facebook sign-in library's settings (selrilio.social.facebook.FacebookSettings):
 * the application id that the game hands to FacebookService. No application is registered here.
 */
namespace selrilio.social.facebook
{
	public static class FacebookSettings
	{
		public static readonly string appId = string.Empty;
	}
}
