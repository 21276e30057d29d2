/*
 * Shows a number that counts linearly toward whatever GetValue returns over two seconds, starting
 * from the value currently displayed and playing any attached audio while counting.
 */
using UnityEngine;

public abstract class ValueUpdater : MonoBehaviour {
#region Variables
	public		BravoText		text;
	private		float			currentValue;
	private		float			cachedValueStart;
	private		float			cachedValue;
	private		float			remainingTime;

	public bool update = true;
	#endregion

#region Abstract functions
	abstract public float		GetValue();
	#endregion

	/// <summary>
	/// Jumps straight to the value with no animation and cancels any count in progress.
	/// </summary>
	public void Set(float _value) {
		currentValue = _value;
		cachedValue = _value;
		cachedValueStart = _value;
		remainingTime = 0;
		text.SetText("" + Mathf.RoundToInt(cachedValue));
	}

#region Monobehavior
	float length = 2.0f;

	protected void Awake() {
		Set(GetValue());
	}

	void Update() {
		if(update) {
			// A change mid-count restarts the timer from the value now shown, so the display never
			// jumps.
			if(cachedValue != GetValue()) {
				remainingTime = length;
				cachedValue = GetValue();
				cachedValueStart = currentValue;

				AudioSource	audio = GetComponent<AudioSource>();
				if(audio != null && audio.isPlaying == false)
					audio.Play();
			}

			if(remainingTime > 0.0f) {
				remainingTime = Mathf.Clamp(remainingTime - Time.deltaTime, 0.0f, length);
				// t runs from 0 to 1; with 0.5 s left, t = 1 - 0.5/2 = 0.75.
				float t = 1.0f - remainingTime / length;
				currentValue = Mathf.Lerp(cachedValueStart, cachedValue, t);
				text.SetText("" + Mathf.RoundToInt(currentValue));

				if(remainingTime <= 0.0f) {
					AudioSource	audio = GetComponent<AudioSource>();
					if(audio != null) {
						audio.Stop();
					}
				}
			}
		}
	}
	#endregion
}
