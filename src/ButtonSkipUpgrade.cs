/*
 * Counts down to a delivery time on a text, firing onTimeFinished once when the local clock passes
 * it. Touches on the skip button are forwarded as onSkipClicked.
 */
using UnityEngine;
using System;

public class ButtonSkipUpgrade : MonoBehaviour
{
	public delegate void ButtonHandler();
	public event ButtonHandler onTimeFinished;
	public event ButtonHandler onSkipClicked;

	public BoundingBoxButton skipButton;
	public BravoText timeText;
	public BravoText costText;

	private long deliveryTicks;
	private bool counting;
	private bool subscribed;

	void Awake()
	{
		Subscribe();
	}

	public void Set(long _deliveryTicks, int _skipCost)
	{
		// Set may run before Awake on an inactive object. Awake then runs on SetActive, and the
		// subscribed flag keeps the handler from being added twice.
		Subscribe();
		deliveryTicks = _deliveryTicks;
		counting = true;
		gameObject.SetActive(true);
		if (costText != null)
			costText.SetText(_skipCost);
		ShowTime();
	}

	void Update()
	{
		if (!counting)
			return;
		ShowTime();
		if (DateTime.Now.Ticks >= deliveryTicks)
		{
			counting = false;
			if (onTimeFinished != null)
				onTimeFinished();
		}
	}

	private void ShowTime()
	{
		if (timeText == null)
			return;
		TimeSpan left = new TimeSpan(Math.Max(0L, deliveryTicks - DateTime.Now.Ticks));
		// Hours are total hours, so 1 day 3 h 5 min 9 s shows 27:05:09. Past the deadline it shows
		// 00:00:00.
		timeText.SetText(string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds));
	}

	private void Subscribe()
	{
		if (subscribed)
			return;
		subscribed = true;
		skipButton.onTouch += OnSkipButtonTouch;
	}

	private void OnSkipButtonTouch(BoundingBoxButton _button)
	{
		if (onSkipClicked != null)
			onSkipClicked();
	}
}
