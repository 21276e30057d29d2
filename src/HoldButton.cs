/*
 * UI control that turns touch down and touch up into onButtonDown and onButtonReleased events
 * carrying the button itself.
 */
using UnityEngine;

public class HoldButton : UIControl
{
	public delegate void HoldHandler(HoldButton _button);
	public event HoldHandler onButtonDown;
	public event HoldHandler onButtonReleased;

	public override void OnTouchDown(InputManager.TouchCollision _collisionInfo)
	{
		if (onButtonDown != null)
			onButtonDown(this);
	}

	public override void OnTouchUp(InputManager.TouchCollision _collisionInfo)
	{
		if (onButtonReleased != null)
			onButtonReleased(this);
	}
}
