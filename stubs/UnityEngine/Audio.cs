// Stands in for the Unity engine's audio (AudioSource, AudioClip, AudioListener): nothing is heard;
// a source keeps its settings and plays its clip for the clip's length in game time (for ever when
// looping), starting on Awake when playOnAwake is set.
namespace UnityEngine {

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;

		private bool _playing;
		private float _startTime;

		void Awake() {
			if (playOnAwake) Play();
		}

		public bool isPlaying {
			get { return _playing && clip != null && (loop || Time.time - _startTime < clip.length); }
		}

		public void Play() {
			_playing = true;
			_startTime = Time.time;
		}

		public void Stop() {
			_playing = false;
		}
	}

	public class AudioClip : Object {
		public float length { get; private set; }

		private AudioClip() {
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) {
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioListener : Behaviour {
	}
}
