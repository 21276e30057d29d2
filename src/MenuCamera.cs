/*
 * Orbits a camera around a target at a fixed distance, with yaw in angle.x and pitch in angle.y.
 * It offsets the camera so the target appears at screenPos in viewport terms rather than at the
 * centre. The placement is recomputed every LateUpdate while a target is set.
 */
using UnityEngine;

public class MenuCamera : MonoBehaviour
{
	public Transform target;

	private float distance = 1.75f;
	private Vector2 angle;
	private Vector2 screenPos = new Vector2(.5f, .5f);
	private float minAngleX = -Mathf.Infinity;
	private float maxAngleX = Mathf.Infinity;

	public Vector2 Angle
	{
		get { return angle; }
		// Pitch is kept within plus or minus 89 degrees. Yaw uses the limits from SetAngleXLim,
		// which Set resets to unbounded.
		set { angle = new Vector2(Mathf.Clamp(value.x, minAngleX, maxAngleX), Mathf.Clamp(value.y, -89f, 89f)); }
	}

	public void Set(Transform _target, float _distance, Vector2 _angle, Vector2 _screenPos)
	{
		target = _target;
		distance = _distance;
		screenPos = _screenPos;
		minAngleX = -Mathf.Infinity;
		maxAngleX = Mathf.Infinity;
		Angle = _angle;

		Place();
	}

	public void SetAngleXLim(float _min, float _max)
	{
		minAngleX = _min;
		maxAngleX = _max;
		Angle = angle;
	}

	void LateUpdate()
	{
		if(target != null)
			Place();
	}

	private void Place()
	{
		Camera _camera = GetComponent<Camera>();
		Quaternion _rotation = Quaternion.Euler(angle.y, angle.x, 0f);

		float _halfH = _camera.orthographic ? _camera.orthographicSize : distance * Mathf.Tan(_camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
		float _halfW = _halfH * _camera.aspect;
		// For example, screenPos (0.75, 0.5) moves the camera left by half the visible half-width,
		// so the target sits right of centre.
		Vector3 _offset = new Vector3((screenPos.x - 0.5f) * 2f * _halfW, (screenPos.y - 0.5f) * 2f * _halfH, distance);

		transform.rotation = _rotation;
		transform.position = target.position - _rotation * _offset;
	}
}
