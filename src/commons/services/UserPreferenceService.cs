/*
 * Stores text and binary values under text keys so that they survive a restart. A key with no
 * saved value loads as null.
 */
namespace commons.services
{
	public interface UserPreferenceService : Service
	{
		void SaveValue(string key, string value);
		void SaveValue(string key, byte[] value);

		string LoadValue(string key);
		byte[] LoadBinaryValue(string key);
	}
}
