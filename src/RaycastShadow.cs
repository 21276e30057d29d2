/*
 * Each late frame casts down from the parent up to maxDist. On a hit the shadow sits on the
 * surface, lifted by offset and facing the parent's projected forward; on a miss zero scale hides
 * it.
 */
using UnityEngine;

public class RaycastShadow:MonoBehaviour {
	public float maxDist;
	private Vector3 originalScale;
	public float offset;
	public LayerMask layers = 1 << 0;
	
	void Start() {
		originalScale = transform.localScale;
	}

	void LateUpdate() {
		if(transform.parent != null) {
			Ray ray = new Ray(transform.parent.position, -Vector3.up * maxDist);
			RaycastHit hitInfo;
			if(Physics.Raycast(ray, out hitInfo, maxDist, layers)) {
				transform.position = hitInfo.point + hitInfo.normal * offset;
				// Scale falls linearly with height: at half maxDist above the shadow it is half
				// size.
				transform.localScale = originalScale * (1 - (transform.parent.position.y - transform.position.y) / maxDist);
				transform.rotation = Quaternion.LookRotation(BravoMaths.VectorProjectionOverPlane(transform.parent.forward, hitInfo.normal));
			}
			else {
				transform.localScale = Vector3.zero;
			}
		}
	}
}
