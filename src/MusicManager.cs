/*
 * Singleton, found or created on first access, that plays one looping music clip on a single
 * AudioSource. An instance it creates persists across scene loads, and an AudioSource is added if
 * the object lacks one.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	private static MusicManager instance;

	private AudioSource source;

	public static MusicManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<MusicManager>();
				if (instance == null)
				{
					GameObject go = new GameObject("MusicManager");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<MusicManager>();
				}
			}
			return instance;
		}
	}

	public void Play(AudioClip _music)
	{
		AudioSource s = GetSource();
		// A null clip is ignored, and asking for the clip already playing does not restart it.
		if (_music == null || (s.clip == _music && s.isPlaying))
			return;
		s.clip = _music;
		s.loop = true;
		s.Play();
	}

	public void Stop()
	{
		GetSource().Stop();
	}

	public void SetVolume(float _volume)
	{
		GetSource().volume = Mathf.Clamp01(_volume);
	}

	private AudioSource GetSource()
	{
		if (source == null)
		{
			source = GetComponent<AudioSource>();
			if (source == null)
			{
				source = gameObject.AddComponent<AudioSource>();
				source.playOnAwake = false;
			}
		}
		return source;
	}
}
