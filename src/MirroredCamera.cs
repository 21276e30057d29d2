/*
 * Each frame, mirrors the target camera across the y = 0 plane by negating its height and pitch
 * and flipping its projection vertically.
 */
using UnityEngine;

public class MirroredCamera : MonoBehaviour {

	public Camera target;
	
	void LateUpdate(){
		// Multiplying on the right negates view-space y before projection.
		GetComponent<Camera>().projectionMatrix = target.projectionMatrix * Matrix4x4.Scale (new Vector3(1,-1,1));
		transform.position = new Vector3(target.transform.position.x, -target.transform.position.y, target.transform.position.z);
		transform.rotation = Quaternion.Euler(-target.transform.rotation.eulerAngles.x, target.transform.rotation.eulerAngles.y, target.transform.rotation.eulerAngles.z);
	}
}
