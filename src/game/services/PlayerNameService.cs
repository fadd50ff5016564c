/*
 * Produces the player names shown in the game. One is a name typed by the user and saved to user
 * preferences; the other is a social name built from the first and last names supplied by
 * SocialService. Names pass through GetFormattedName, which trims, caps the length at
 * MAX_NAME_LENGTH and uppercases. The constructor needs SocialService and UserPreferenceService
 * already registered in ServiceRepository; it subscribes to name changes and builds the first
 * social name at once.
 */
using System;

namespace game.services
{
	public class PlayerNameService : Service
	{
		public static readonly int MAX_NAME_LENGTH = 16;
		public static readonly String GENERIC_PLAYER_NAME = "CHALLENGER";
		private static readonly String PLAYER_NAME_USER_PREF = "PlayerName";

		public event Action<String> socialNameChangedEvent;

		private string _socialName;

		public string socialName
		{
			get { return _socialName; }
		}

		private string _userName;

		public string userName
		{
			get { return _userName; }
			set
			{
				_userName = GetFormattedName(value);
                ServiceRepository.GetService<commons.services.UserPreferenceService>().SaveValue(PLAYER_NAME_USER_PREF, _userName);
			}
		}

		public int maxNameLength
		{
			get { return MAX_NAME_LENGTH; }
		}

		public PlayerNameService()
		{
			SocialService socialService = ServiceRepository.GetService<SocialService>();
			socialService.nameChangedEvent += OnSocialNameChanged;
			OnSocialNameChanged(socialService.firstName, socialService.lastName);

            // The stored value is used as loaded; only the setter formats.
            _userName = ServiceRepository.GetService<commons.services.UserPreferenceService>().LoadValue(PLAYER_NAME_USER_PREF);
		}

        public string GetDisplayableName(string name, string defaultName)
        {
            return GetDisplayableName(name, defaultName, true);
        }

		/// <summary>
		/// When the player is logged in, the passed name is ignored and the social name is shown.
		/// An empty result falls back to defaultName. With trimmed set to false, a name of only
		/// spaces counts as non-empty and is kept.
		/// </summary>
		public string GetDisplayableName(string name, string defaultName, bool trimmed)
		{
			SocialService socialService = ServiceRepository.GetService<SocialService>();
			if (socialService.isLoggedIn)
			{
				name = GetFormattedName(socialName, trimmed);
			}
			else
			{
				name = GetFormattedName(name, trimmed);
			}

			if (string.IsNullOrEmpty(name))
			{
				name = GetFormattedName(defaultName, trimmed);
			}
			return name;
		}

		public string GetDisplayedName(string defaultName)
		{
			return GetDisplayableName(userName, defaultName);
		}

		private void OnSocialNameChanged(String firstName, String lastName)
		{
            firstName = GetFormattedName(firstName);
            lastName = GetFormattedName(lastName);

            bool defaultFirstName = string.IsNullOrEmpty(firstName);
            bool defaultLastName = string.IsNullOrEmpty(lastName);

		    // Fits both names into maxNameLength (16) by shortening in steps. A 4-letter and a
		    // 5-letter name give "AAAA BBBBB" (10 characters). A 9-letter and a 10-letter name
		    // would need 20, so the last name shrinks to its initial and a period, giving 12
		    // characters. A first name too long even for that is used alone, and an empty first
		    // name yields the last name alone.
		    if (defaultFirstName && defaultLastName)
		    {
		        _socialName = string.Empty;
		    }
		    else if (defaultFirstName)
		    {
		        _socialName = lastName;
		    }
		    else if (firstName.Length + 1 + lastName.Length <= maxNameLength)
		    {
		        _socialName = firstName + " " + lastName;
		    }
		    else if (firstName.Length + 3 <= maxNameLength)
		    {
		        _socialName = firstName + " " + lastName[0] + ".";
		    }
		    else
		    {
		        _socialName = firstName;
		    }

		    if (_socialName.Length > maxNameLength)
		    {
		        _socialName = _socialName.Substring(0, maxNameLength);
		    }

		    if (socialNameChangedEvent != null)
			{
				socialNameChangedEvent(_socialName);
			}
		}

        public string GetFormattedName(string name)
        {
            return GetFormattedName(name, true);
        }

        public string GetFormattedName(string name, bool trimmed)
        {
            if (trimmed && !string.IsNullOrEmpty(name))
            {
                name = name.Trim();
            }

            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }

            // Cuts before uppercasing: "  abc  " becomes "ABC", and a 20-character name keeps its
            // first 16.
            return name.Substring(0, Math.Min(name.Length, maxNameLength)).ToUpper();
        }
	}
}
