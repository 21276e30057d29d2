// Stand-in for the Unity engine: AudioSource, AudioClip, AudioListener and AudioRolloffMode, records of what plays (no sound).
namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic,
		Linear,
		Custom
	}

	public class AudioClip : Object
	{
		public int samples;
		public int channels = 1;
		public int frequency = 44100;

		public float length
		{
			get { return frequency > 0 ? (float)samples / frequency : 0f; }
		}

		public static AudioClip Create(string _name, int _lengthSamples, int _channels, int _frequency, bool _stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = _name;
			clip.samples = _lengthSamples;
			// The stream flag is ignored here, and the clip holds no sample data.
			clip.channels = _channels;
			clip.frequency = _frequency;
			return clip;
		}
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		public float volume = 1f;
		public float pitch = 1f;
		/// <summary>
		/// These values are only stored; no distance attenuation is applied, unlike Unity's 3D
		/// sound.
		/// </summary>
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;

		bool playing;
		float startedAt;
		float offset;

		public float time
		{
			get
			{
				if (!playing)
				{
					return offset;
				}
				float t = offset + (Time.unscaledTime - startedAt) * Mathf.Abs(pitch);
				float length = clip != null ? clip.length : 0f;
				return loop && length > 0f ? Mathf.Repeat(t, length) : Mathf.Min(t, length);
			}
			set
			{
				offset = value;
				startedAt = Time.unscaledTime;
			}
		}

		public bool isPlaying
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy)
				{
					return false;
				}
				if (playing && !loop && (clip == null || offset + (Time.unscaledTime - startedAt) * Mathf.Abs(pitch) >= clip.length))
				{
					playing = false;
					offset = 0f;
				}
				return playing;
			}
		}

		void OnEnable()
		{
			if (playOnAwake && clip != null)
			{
				Play();
			}
		}

		void OnDisable()
		{
			Stop();
		}

		public void Play()
		{
			playing = clip != null;
			offset = 0f;
			startedAt = Time.unscaledTime;
		}

		public void Stop()
		{
			playing = false;
			offset = 0f;
		}

		public void Pause()
		{
			if (isPlaying && playing)
			{
				offset = time;
				playing = false;
			}
		}
	}
}
