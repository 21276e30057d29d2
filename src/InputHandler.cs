/*
 * Merges touch and mouse input into one touch array that is read at most once per frame. Real
 * touches pass straight through; otherwise the left mouse button becomes a touch with finger id 0,
 * whose phase follows the button and the cursor.
 */
using UnityEngine;

public static class InputHandler
{
	private const int mouseFingerId = 0;

	private static Touch[] touches = new Touch[0];
	private static int lastFrame = -1;
	private static Vector2 lastMousePosition;
	private static bool mouseUpPending;

	public static int TouchCount
	{
		get { return Touches.Length; }
	}

	public static Touch[] Touches
	{
		get
		{
			// Caching per frame keeps repeated reads within one frame consistent and stops
			// ReadTouches from advancing its mouse state twice.
			if (lastFrame != Time.frameCount)
			{
				lastFrame = Time.frameCount;
				touches = ReadTouches();
			}
			return touches;
		}
	}

	private static Touch[] ReadTouches()
	{
		if (Input.touchCount > 0)
			return Input.touches;

		Vector2 mousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		TouchPhase phase;
		if (Input.GetMouseButtonDown(0))
			phase = TouchPhase.Began;
		else if (Input.GetMouseButtonUp(0) || mouseUpPending)
			phase = TouchPhase.Ended;
		else if (Input.GetMouseButton(0))
			phase = mousePosition != lastMousePosition ? TouchPhase.Moved : TouchPhase.Stationary;
		else
		{
			// The position is still tracked while the button is up, so the first Moved check after
			// a press compares against a fresh position.
			lastMousePosition = mousePosition;
			return new Touch[0];
		}

		// A press and release in the same frame give Began on this frame and Ended on the next
		// one.
		mouseUpPending = phase == TouchPhase.Began && Input.GetMouseButtonUp(0);
		Touch mouse = new Touch();
		mouse.fingerId = mouseFingerId;
		mouse.position = mousePosition;
		mouse.phase = phase;
		lastMousePosition = mousePosition;
		return new Touch[] { mouse };
	}
}
