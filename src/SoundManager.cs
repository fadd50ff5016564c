/*
 * Owns registered AudioSources and fades their volume by unscaled real time, so fades continue
 * while Time.timeScale is 0. Each sound sits in one of three lists: _innerSources while fading in,
 * _playingSources at full volume, and _outerSources while fading out until its GameObject is
 * destroyed. AddAudioSource adds a sound to the fade-in list. Update promotes sounds once they
 * reach full volume and fades out those that RemoveAudioSource moved. Every applied volume is the
 * sound's own level times the persisted master level.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof (AudioListener))]
public class SoundManager : MonoBehaviour
{
    private const string MASTER_LEVEL_PREF = "SoundMasterLevel";

    /// <summary>
    /// volume is the current fade level, from 0 up to maxVolume, which is the source's configured
    /// volume at registration. Durations are in seconds, and 0 means an instant jump.
    /// </summary>
    private class Sound
    {
        public AudioSource source;
        public float volume;
        public float maxVolume;
        public float fadeInDuration;
        public float fadeOutDuring;
    }

    private float _lastRealTimeSinceStartup;
    private float _masterLevel = 1f;
    private List<Sound> _innerSources = new List<Sound>();
    private List<Sound> _playingSources = new List<Sound>();
    private List<Sound> _outerSources = new List<Sound>();
    /// <summary>
    /// Scratch list of indexes shared by the methods below; each one clears it before use.
    /// </summary>
    private List<int> _indexesToRemove = new List<int>();

    public float masterLevel
    {
        get
        {
            return _masterLevel;
        }
        set
        {
            _masterLevel = value;
            
            // Only full-volume sounds are updated here. Sounds still fading in or out apply the
            // new level on their next fade step.
            for(int i=0; i<_playingSources.Count; i++)
            {
                _playingSources[i].source.volume = _masterLevel * _playingSources[i].volume;
            }

            // Persisted so Awake restores it in the next session, with 1 as the default.
            PlayerPrefs.SetFloat(MASTER_LEVEL_PREF, value);
        }
    }

    public static SoundManager GetInstance()
    {
        return FindObjectOfType(typeof(SoundManager)) as SoundManager;
    }

    public static SoundManager GetInstanceOrCreateIt()
    {
        SoundManager soundManager = GetInstance();
        
        if (soundManager == null)
        {
            GameObject soundManagerGO = new GameObject("SoundManager");
            // AddComponent also adds the AudioListener required by RequireComponent.
            soundManager = soundManagerGO.AddComponent(typeof(SoundManager)) as SoundManager;
        }
        
        return soundManager;
    }

    public void Awake()
    {
        _masterLevel = PlayerPrefs.GetFloat(MASTER_LEVEL_PREF, 1f);
        _lastRealTimeSinceStartup = Time.realtimeSinceStartup;
    }

    public AudioSource AddAudioSource(AudioSource audioSource, float appearDuring, float disappearDuring)
    {
        // Looping sounds that play on awake are deduplicated by clip: the new source's GameObject
        // is destroyed and the existing source is returned, so callers must keep the returned
        // source. A copy that was fading out goes back to the fade-in list and rises again from
        // its current volume.
        if (audioSource.loop && audioSource.playOnAwake)
        {
            Sound innerSource = SearchSoundFromAudioClip(_innerSources, audioSource);
            Sound playingSource = SearchSoundFromAudioClip(_playingSources, audioSource);
            Sound outerSource = SearchSoundFromAudioClip(_outerSources, audioSource);
            // Do not create and destroy AudioSource if the sound is a loop and already exists
            if (innerSource != null || playingSource != null || outerSource != null)
            {
                Destroy(audioSource.gameObject);

                if(innerSource != null)
                {
                    return innerSource.source;
                }
                else if(playingSource != null)
                {
                    return playingSource.source;
                }
                else if(outerSource != null)
                {
                    _innerSources.Add(outerSource);
                    _outerSources.Remove(outerSource);
                    return outerSource.source;
                }
            }
        }

        Sound sound = new Sound();
        sound.source = audioSource;
        // The configured volume becomes the fade target and the sound starts silent; a source set
        // to 0.8 with appearDuring 2 reaches 0.8 after two seconds of playing.
        sound.maxVolume = audioSource.volume;
        sound.fadeInDuration = appearDuring;
        sound.fadeOutDuring = disappearDuring;
        sound.volume = 0f;

        // Reparenting ties the source's lifetime to the manager's object instead of its original
        // parent.
        audioSource.transform.parent = this.gameObject.transform;
        audioSource.volume = sound.volume * _masterLevel;

        _innerSources.Add(sound);

        return audioSource;
    }

    private Sound SearchSoundFromAudioClip(List<Sound> list, AudioSource audiosource)
    {
        for (int i = 0; i < list.Count; i++)
        {
            Sound sound = list[i];
            // Matches on the clip, not the source, and returns the first match in list order.
            if (sound.source.clip.Equals(audiosource.clip))
            {
                return sound;
            }
        }

        return null;
    }

    public void RemoveAudioSource(AudioSource source)
    {
        _indexesToRemove.Clear();

        // Only the first matching entry in each list is moved to the fade-out list; an
        // unregistered source is ignored.
        for (int i = 0; i < _innerSources.Count; i++)
        {
            if (_innerSources[i].source.Equals(source))
            {
                _outerSources.Add(_innerSources[i]);
                _indexesToRemove.Add(i);
                break;
            }
        }

        ListRemove(_indexesToRemove, _innerSources);
        _indexesToRemove.Clear();

        for (int i = 0; i < _playingSources.Count; i++)
        {
            if (_playingSources[i].source.Equals(source))
            {
                _outerSources.Add(_playingSources[i]);
                _indexesToRemove.Add(i);
                break;
            }
        }

        ListRemove(_indexesToRemove, _playingSources);
    }

    public void Update()
    {
        float now = Time.realtimeSinceStartup;
        // Real time elapsed since the previous Update, independent of Time.timeScale.
        float elapsed = now - _lastRealTimeSinceStartup;
        UpdateAppearSound(elapsed);
        UpdateDisappearSound(elapsed);
        _lastRealTimeSinceStartup = now;
    }

    private void UpdateAppearSound(float dt)
    {
        _indexesToRemove.Clear();

        for(int i=0; i<_innerSources.Count; i++)
        {
            Sound sound = _innerSources[i];

            // A sound that is not yet playing stays silent in the fade-in list, so its fade starts
            // when playback starts.
            if (sound.source.isPlaying)
            {
                if (sound.fadeInDuration > 0f)
                {
                    // Linear ramp: a maxVolume of 0.8 over 2 s adds 0.4 per second, or 0.2 for a
                    // 0.5 s frame.
                    sound.volume += dt * (sound.maxVolume / sound.fadeInDuration);
                }
                else
                {
                    sound.volume = sound.maxVolume;
                }

                // Clamped to maxVolume and promoted to the playing list; its index is removed
                // after the loop.
                if (sound.volume >= sound.maxVolume)
                {
                    sound.volume = sound.maxVolume;
                    _playingSources.Add(sound);
                    _indexesToRemove.Add(i);
                }

                sound.source.volume = sound.volume * _masterLevel;
            }
        }

        ListRemove(_indexesToRemove, _innerSources);
    }

    private void UpdateDisappearSound(float dt)
    {
        _indexesToRemove.Clear();

        for (int i = 0; i < _outerSources.Count; i++)
        {
            Sound sound = _outerSources[i];
            // Fade-out runs whether or not the source is playing. From 0.8 with disappearDuring 2,
            // it reaches 0 after 2 s.
            if (sound.fadeOutDuring > 0f)
            {
                sound.volume -= (dt * (sound.maxVolume / sound.fadeOutDuring));
            }
            else
            {
                sound.volume = 0f;
            }

            if (sound.volume > 0f)
            {
                sound.source.volume = sound.volume * _masterLevel;
            }
            else
            {
                _indexesToRemove.Add(i);
                // Once the sound is silent, the whole GameObject holding the source is destroyed,
                // not just the component.
                Destroy(sound.source.gameObject);
            }
        }

        ListRemove(_indexesToRemove, _outerSources);
    }

    void ListRemove(List<int> indexes, List<Sound> list)
    {
        // Indexes are collected in ascending order, so removing from the end keeps the earlier
        // ones valid: [1, 3] removes 3, then 1.
        for(int i=indexes.Count - 1; i>=0; i--)
        {
            list.RemoveAt(indexes[i]);
        }
    }
}
