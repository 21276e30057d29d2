/*
 * Mirrors a target camera on this object's camera: Set copies its pose, projection, clip planes
 * and viewport once, and Update then follows only its orthographic size.
 */
using UnityEngine;

public class TutorialCamera : MonoBehaviour {

	private Camera cameraTarget;

	public void Set(Camera _cam) {
		cameraTarget = _cam;
		transform.position = _cam.transform.position;
		transform.rotation = _cam.transform.rotation;
		GetComponent<Camera>().orthographic = _cam.orthographic;
		GetComponent<Camera>().orthographicSize = _cam.orthographicSize;

		GetComponent<Camera>().nearClipPlane = _cam.nearClipPlane;
		GetComponent<Camera>().farClipPlane = _cam.farClipPlane;
		GetComponent<Camera>().rect = _cam.rect;
	}

	public void Update() {
		// Does nothing until Set has run.
		if(cameraTarget != null) {
			GetComponent<Camera>().orthographicSize = cameraTarget.orthographicSize;
		}
	}
}
