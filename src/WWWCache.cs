/*
 * Keeps response bytes in memory keyed by URL and mirrors them into the user preference service so
 * they outlive the process. The constructor reads an index entry that lists every stored URL, then
 * loads each URL's bytes from its own entry. Update stores the bytes in memory, writes them to the
 * URL's entry and then rewrites the whole index. Each entry holds a length followed by the bytes,
 * and the index holds a count followed by the key strings.
 */
using System.Collections;
using commons.services;
using game.services;
using UnityEngine;

public class WWWCache {
    
    private const string USER_PREF_PREFIX = "WWWCache_";
    private const string KEYS_PREFIX = "Dictionnary_";
    private const int VERSION_FORMAT = 1;

    private Hashtable _dictionnary = new Hashtable();
    
    public WWWCache() {
        LoadDictionnary();
    }
    
    /// <summary>
    /// When the URL is not in the table, data stays null, so callers test for null rather than for
    /// an empty array.
    /// </summary>
    public void Fill(string url, out byte[] data) {
        data = null;
        if (_dictionnary.ContainsKey(url)) {
            data = (byte[])_dictionnary[url];
        }
    }
    
    public void Update(string url, byte[] data) {
        _dictionnary[url] = data;
        SaveLocalNewEntry(url, data);
    }
    
    private void SaveLocalNewEntry(string url, byte[] data) {
        UserPreferenceService entryPreferences = ServiceRepository.GetService<UserPreferenceService>();
        // The preference key is the prefix followed by the full URL, so each URL gets its own
        // slot.
        var entryWriter = UserPreferencesBinaryHelper.GetWriter(entryPreferences, USER_PREF_PREFIX + url, VERSION_FORMAT);
        entryWriter.WriteInt(data.Length);
        entryWriter.WriteBytes(data);
        entryWriter.Save();
        
        UserPreferenceService keysPreferences = ServiceRepository.GetService<UserPreferenceService>();
        var keysWriter = UserPreferencesBinaryHelper.GetWriter(keysPreferences, USER_PREF_PREFIX + KEYS_PREFIX, VERSION_FORMAT);
        // The index is rebuilt from the in-memory table, which already holds the new URL because
        // Update stores it before calling this method.
        keysWriter.WriteInt(_dictionnary.Count);
        foreach (string key in _dictionnary.Keys) {
            keysWriter.WriteString(key);
        }
        keysWriter.Save();
    }
    
    private void LoadDictionnary()
    {
        UserPreferenceService keysPreferences = ServiceRepository.GetService<UserPreferenceService>();
        var keysReader = UserPreferencesBinaryHelper.GetReader(keysPreferences, USER_PREF_PREFIX + KEYS_PREFIX, VERSION_FORMAT);
        // A null reader means no index has been saved yet, and the cache starts empty.
        if (keysReader != null) {
            int length = keysReader.ReadInt();
            for (int i=0 ; i<length ; i++) {
                string key = keysReader.ReadString();
                UserPreferenceService entryPreferences = ServiceRepository.GetService<UserPreferenceService>();
                var entryReader = UserPreferencesBinaryHelper.GetReader(entryPreferences, USER_PREF_PREFIX + key, VERSION_FORMAT);
                int dataLength = entryReader.ReadInt();
                byte[] data = entryReader.ReadBytes(dataLength); 
                
                _dictionnary.Add(key, data);
            }
        }
    }
}
