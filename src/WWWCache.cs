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
        UserPreferenceService up = ServiceRepository.GetService<UserPreferenceService>();
        var bw = UserPreferencesBinaryHelper.GetWriter(up, USER_PREF_PREFIX + url, VERSION_FORMAT);
        bw.WriteInt(data.Length);
        bw.WriteBytes(data);
        bw.Save();
        
        UserPreferenceService up2 = ServiceRepository.GetService<UserPreferenceService>();
        var bw2 = UserPreferencesBinaryHelper.GetWriter(up2, USER_PREF_PREFIX + KEYS_PREFIX, VERSION_FORMAT);
        bw2.WriteInt(_dictionnary.Count);
        foreach (string key in _dictionnary.Keys) {
            bw2.WriteString(key);
        }
        bw2.Save();
    }
    
    private void LoadDictionnary()
    {
        UserPreferenceService up2 = ServiceRepository.GetService<UserPreferenceService>();
        var br2 = UserPreferencesBinaryHelper.GetReader(up2, USER_PREF_PREFIX + KEYS_PREFIX, VERSION_FORMAT);
        if (br2 != null) {
            int length = br2.ReadInt();
            for (int i=0 ; i<length ; i++) {
                string key = br2.ReadString();
                UserPreferenceService up = ServiceRepository.GetService<UserPreferenceService>();
                var br = UserPreferencesBinaryHelper.GetReader(up, USER_PREF_PREFIX + key, VERSION_FORMAT);
                int dataLength = br.ReadInt();
                byte[] data2 = br.ReadBytes(dataLength); 
                
                _dictionnary.Add(key, data2);
            }
        }
    }
}
