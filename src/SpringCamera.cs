/*
 * Follows a target each physics step, easing its rotation toward the target's with a blend that
 * grows with the angle between them. Frozen axes are zeroed, and the camera then tilts by angle
 * and moves back by dist and up by height in its own frame.
 */
using UnityEngine;

public class SpringCamera : MonoBehaviour
{
	public Transform target;
	
	public float dist;
	public float angle;
	public float height;
	
	public float spring;
	public float damp;

	public bool freezeX = false;
	public bool freezeY = false;
	public bool freezeZ = false;

	private Quaternion cachedRotation = Quaternion.identity;
	
	void FixedUpdate()
	{
		if (target != null)
		{
			transform.position = target.position;
			transform.rotation = cachedRotation;

			float targetAngle = Quaternion.Angle( transform.rotation, target.rotation );
			float blend = spring * targetAngle;
			transform.rotation = Quaternion.Lerp( transform.rotation, target.rotation, blend - damp * blend );
			transform.rotation = Quaternion.Euler(freezeX ? 0.0f : transform.rotation.eulerAngles.x, freezeY ? 0.0f : transform.rotation.eulerAngles.y, freezeZ ? 0.0f : transform.rotation.eulerAngles.z);
			// Cached before the tilt so the next step blends from the untilted rotation.
			cachedRotation = transform.rotation;

			transform.Rotate(Vector3.right, angle, Space.Self);
			transform.Translate(new Vector3(0.0f, height, -dist), Space.Self);
		}
	}
}
