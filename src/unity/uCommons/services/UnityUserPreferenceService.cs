/*
 * Stores preference strings in Unity's PlayerPrefs and saves to disk after every write. Byte
 * arrays are kept as Base64 text under the same keys.
 */
using System;
using commons.services;
using UnityEngine;

namespace unity.uCommons.services {
	
	public class UnityUserPreferenceService : UserPreferenceService, Service {
	
		public UnityUserPreferenceService() {
		}

		public void SaveValue(string key, string value) {
			PlayerPrefs.SetString(key, value);
			PlayerPrefs.Save();
		}

		public void SaveValue(string key, byte[] value) {
			SaveValue(key, Convert.ToBase64String(value));
		}

		public string LoadValue(string key) {
			string value = PlayerPrefs.GetString(key);
			// PlayerPrefs returns an empty string for a missing key, so a missing key and a stored
			// empty string both read back as null.
			if( value.Length == 0 ) {
				return null;
			}
			return value;
		}
		
		public byte[] LoadBinaryValue(string key) {
			string value = LoadValue(key);
			if (value == null) {
				return null;
			}
			return Convert.FromBase64String(value);
		}
	}
}
