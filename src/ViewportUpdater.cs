/*
 * Fits this camera's viewport to the screen area between two markers as seen by cam2D, recomputing
 * only when a marker moves.
 */
using UnityEngine;

public class ViewportUpdater : MonoBehaviour {
	public Transform	topLeft;
	public Transform	bottomRight;
	public Camera		cam2D;
	Vector3				topLeftPos;
	Vector3				bottomRightPos;
	Camera				cam;
	
	void Start() {
		cam = GetComponent<Camera>();
	}

	void LateUpdate() {
		if(topLeft.position != topLeftPos || bottomRight.position != bottomRightPos) {
			Vector3			local2Dpos0 = cam2D.WorldToViewportPoint(topLeft.position);
			Vector3			local2Dpos1 = cam2D.WorldToViewportPoint(bottomRight.position);
			// Viewport origin is bottom-left, so y comes from the bottom-right marker and height
			// from the top-left one.
			cam.rect = new Rect(local2Dpos0.x,
								local2Dpos1.y,
								local2Dpos1.x - local2Dpos0.x,
								local2Dpos0.y - local2Dpos1.y);
			
			topLeftPos = topLeft.position;
			bottomRightPos = bottomRight.position;
		}
	}
}
