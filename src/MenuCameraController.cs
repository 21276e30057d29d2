/*
 * Turns drags on its collider into camera orbit: each move's local-space delta, scaled by
 * degreesPerUnit, is added to the menu camera's angle, with vertical movement inverted.
 */
using UnityEngine;

public class MenuCameraController : UIControl
{
	public MenuCamera menuCamera;
	public float degreesPerUnit = 0.5f;

	private Vector3 lastPoint;

	public override void OnTouchDown(InputManager.TouchCollision _collision)
	{
		lastPoint = transform.InverseTransformPoint(_collision.touchInfo.collPoint);
	}

	public override void OnTouchMoved(InputManager.TouchCollision _collision)
	{
		Vector3 _point = transform.InverseTransformPoint(_collision.touchInfo.collPoint);
		Vector3 _delta = _point - lastPoint;
		lastPoint = _point;

		menuCamera.Angle += new Vector2(_delta.x, -_delta.y) * degreesPerUnit;
	}
}
