/*
 * A social network account the player may sign in to: its login status, the player's names and
 * avatars, with events raised when they change, a login request (answered through
 * loginStatusChangedEvent) and a post of a message with a picture.
 */
using System;
using UnityEngine;

namespace game.services
{
	public interface SocialService : Service
	{
		bool isLoggedIn { get; }

		string firstName { get; }

		string lastName { get; }

		Texture2D smallAvatar { get; }

		Texture2D largeAvatar { get; }

		event Action<string, string> nameChangedEvent;

		event Action<bool> loginStatusChangedEvent;

		event Action<Texture2D> smallAvatarChangedEvent;

		event Action<Texture2D> largeAvatarChangedEvent;

		void Login();

		void PostMessage(string message, string pictureUrl);
	}
}
