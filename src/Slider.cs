/*
 * Moves a control along a line or rectangle of extent size, measured from its starting local
 * position, and reports where it sits as a fraction from 0 to 1 on each axis. Both touch drags and
 * Set go through MoveTo, which offsets from an origin that GetOrigin captures on first use.
 */
using UnityEngine;

public class Slider : UIControl
{
	public delegate void SliderHandler(float _xPercent, float _yPercent);
	public event SliderHandler onSliderMoved;

	public Vector2 size = new Vector2(1f, 0f);

	private Vector3 origin;
	private bool originSet;

	/// <summary>
	/// Out-of-range input is clamped, so Set(1.5f) puts the control at the far end.
	/// </summary>
	public void Set(float _xPercent, float _yPercent = 0f)
	{
		MoveTo(Mathf.Clamp01(_xPercent), Mathf.Clamp01(_yPercent));
	}

	public override void OnTouchMoved(InputManager.TouchCollision _collisionInfo)
	{
		Vector3 target = _collisionInfo.touchInfo.collPoint + relativeHitPosition;
		Vector3 local = transform.parent != null ? transform.parent.InverseTransformPoint(target) : target;
		Vector3 start = GetOrigin();
		// For example, with size.x 2, origin x 1 and a touch at local x 2, x is 0.5; an axis whose
		// size is 0 always gives 0.
		float x = size.x != 0f ? Mathf.Clamp01((local.x - start.x) / size.x) : 0f;
		float y = size.y != 0f ? Mathf.Clamp01((local.y - start.y) / size.y) : 0f;
		MoveTo(x, y);
		if (onSliderMoved != null)
			onSliderMoved(x, y);
	}

	private Vector3 GetOrigin()
	{
		// The origin is the first local position seen, so the control must be at fraction 0 when
		// it is first set or dragged.
		if (!originSet)
		{
			origin = transform.localPosition;
			originSet = true;
		}
		return origin;
	}

	private void MoveTo(float _x, float _y)
	{
		Vector3 start = GetOrigin();
		transform.localPosition = new Vector3(start.x + _x * size.x, start.y + _y * size.y, start.z);
	}
}
