/*
 * Plays audio clips, 2D ones through a pool of AudioSources on this object and 3D ones on a source
 * the caller passes in, and scales both by one master volume kept between 0 and 1.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	private static SoundManager instance;

	public int sources2D = 8;

	private AudioSourcePool pool;
	private float volume = 1f;

	/// <summary>
	/// Gives the scene's SoundManager, or makes a persistent one if none is found.
	/// </summary>
	public static SoundManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<SoundManager>();
				if (instance == null)
				{
					GameObject go = new GameObject("SoundManager");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<SoundManager>();
				}
			}
			return instance;
		}
	}

	public void Play2DSound(AudioClip _clip)
	{
		if (_clip == null)
			return;
		// The pool is built on the first 2D play, so sources2D must be set before then.
		if (pool == null)
			pool = new AudioSourcePool(sources2D, gameObject, false);
		AudioSource source = pool.getAudioSource();
		source.clip = _clip;
		source.volume = volume;
		source.Play();
	}

	public void Play3DSound(AudioClip _clip, AudioSource _source, float _volume = 1f)
	{
		if (_clip == null || _source == null)
			return;
		_source.clip = _clip;
		// For example, _volume 0.5 with a master volume of 0.8 plays at 0.4.
		_source.volume = _volume * volume;
		_source.Play();
	}

	public void setVolume(float _volume)
	{
		volume = Mathf.Clamp01(_volume);
	}
}
