/*
 * Stand-in for the Facebook sign-in library's service (selrilio.social.facebook.FacebookService),
 * the game's SocialService. Facebook cannot be reached here, so the account is available, without
 * single sign-on, and never logged in: names stay empty and there is no avatar, a login request is
 * refused (loginStatusChangedEvent(false)), and a post is refused and written to the log with its
 * text and picture address.
 */
using System;
using UnityEngine;
using game.services;

namespace selrilio.social.facebook
{
	public class FacebookService : SocialService
	{
		public FacebookService(FacebookClient client, string appId)
		{
		}

		public bool isAvailable
		{
			get { return true; }
		}

		public bool isSSOCapable
		{
			get { return false; }
		}

		public bool isLoggedIn
		{
			get { return false; }
		}

		public string firstName
		{
			get { return string.Empty; }
		}

		public string lastName
		{
			get { return string.Empty; }
		}

		public Texture2D smallAvatar
		{
			get { return null; }
		}

		public Texture2D largeAvatar
		{
			get { return null; }
		}

		public event Action<bool> loginStatusChangedEvent;

		// Never raised: the names and avatars never change.
		public event Action<string, string> nameChangedEvent { add { } remove { } }

		public event Action<Texture2D> smallAvatarChangedEvent { add { } remove { } }

		public event Action<Texture2D> largeAvatarChangedEvent { add { } remove { } }

		public void Login()
		{
			Debug.Log("Facebook: login refused");
			if (loginStatusChangedEvent != null)
			{
				loginStatusChangedEvent(false);
			}
		}

		public void PostMessage(string message, string pictureUrl)
		{
			Debug.Log("Facebook: post refused, not logged in: \"" + message + "\" picture " + pictureUrl);
		}
	}
}
