/*
 * Turns the wheel about the z axis so its local x axis points at the dragged touch point.
 */
using UnityEngine;

public class HUDWheel : UIControl {

	public override void OnTouchMoved(InputManager.TouchCollision _collisionInfo) {
		Vector3 axis = _collisionInfo.touchInfo.collPoint - transform.position;
		float degrees = Mathf.Atan2(axis.y, axis.x) * Mathf.Rad2Deg;

		transform.rotation = Quaternion.Euler(new Vector3(0, 0, degrees));
	}
}
