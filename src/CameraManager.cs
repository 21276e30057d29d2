/*
 * Blends this camera from its pose at the last MoveToTarget call to the target camera's current
 * position, rotation and field of view over a set time. It keeps following the target after the
 * blend ends.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
	public Camera target;

	private float duration;
	private float elapsed;
	private Vector3 startPosition;
	private Quaternion startRotation;
	private float startFieldOfView;

	void Start()
	{
		if(target != null)
			MoveToTarget(target, 0f);
	}

	public void MoveToTarget(Camera _target, float _time)
	{
		Camera _camera = GetComponent<Camera>();

		target = _target;
		duration = _time;
		elapsed = 0f;
		startPosition = transform.position;
		startRotation = transform.rotation;
		startFieldOfView = _camera.fieldOfView;

		// Projection type and orthographic size are copied at once, not blended.
		_camera.orthographic = _target.orthographic;
		_camera.orthographicSize = _target.orthographicSize;
	}

	void LateUpdate()
	{
		if(target == null)
			return;

		elapsed += Time.deltaTime;

		// A zero duration jumps straight to the target. The value is smoothstepped, so a quarter
		// of the time gives 0.15625 of the way.
		float _t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		_t = _t * _t * (3f - 2f * _t);

		transform.position = Vector3.Lerp(startPosition, target.transform.position, _t);
		transform.rotation = Quaternion.Slerp(startRotation, target.transform.rotation, _t);
		GetComponent<Camera>().fieldOfView = Mathf.Lerp(startFieldOfView, target.fieldOfView, _t);
	}
}
