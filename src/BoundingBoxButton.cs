/*
 * Raises onTouch only when the touch-up ray hits this object's collider or any collider beneath
 * it, so a release away from all of them does not click. Subclasses can override Clicked.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class BoundingBoxButton : UIControl
{
	public delegate void TouchHandler(BoundingBoxButton _button);
	public event TouchHandler onTouch;

	public override void OnTouchUp(InputManager.TouchCollision _collisionInfo)
	{
		if (IsUnder(_collisionInfo.touchRay))
			Clicked();
	}

	protected virtual void Clicked()
	{
		if (onTouch != null)
			onTouch(this);
	}

	private bool IsUnder(Ray _ray)
	{
		RaycastHit hit;
		foreach (Collider collider in GetComponentsInChildren<Collider>())
		{
			if (collider.Raycast(_ray, out hit, Mathf.Infinity))
				return true;
		}
		return false;
	}
}
