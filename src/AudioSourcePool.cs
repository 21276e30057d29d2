/*
 * Hands out AudioSources from a fixed set added to one owner. It scans round-robin from a cursor
 * for one that is not playing, and when all are busy it reuses the one at the cursor.
 */
using UnityEngine;

public class AudioSourcePool
{
	private AudioSource[] sources;
	private int next;

	public AudioSourcePool(int _size, GameObject _owner, bool _spatial)
	{
		sources = new AudioSource[Mathf.Max(1, _size)];
		for (int i = 0; i < sources.Length; i++)
		{
			sources[i] = _owner.AddComponent<AudioSource>();
			sources[i].playOnAwake = false;
			sources[i].loop = false;
			if (_spatial)
				sources[i].rolloffMode = AudioRolloffMode.Logarithmic;
		}
	}

	public AudioSource getAudioSource()
	{
		for (int i = 0; i < sources.Length; i++)
		{
			AudioSource source = sources[(next + i) % sources.Length];
			if (!source.isPlaying)
			{
				// The cursor moves past the source handed out. For example, with 4 sources, next
				// at 1 and sources 1 and 2 playing, source 3 is returned and next becomes 0.
				next = (next + i + 1) % sources.Length;
				return source;
			}
		}
		AudioSource oldest = sources[next];
		next = (next + 1) % sources.Length;
		return oldest;
	}
}
