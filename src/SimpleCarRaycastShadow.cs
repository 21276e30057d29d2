using UnityEngine;

public class SimpleCarRaycastShadow:MonoBehaviour {
	public float maxDist;
	public float offset;
	public SimpleCar car;
	public Vector3 originalScale;
	
	void Start() {
		originalScale = transform.localScale;
	}

	void LateUpdate() {
		if(car.floorHit.distance < maxDist) {
			transform.position = car.floorHit.point + car.floorHit.normal * offset;
			transform.localScale = originalScale * (1 - (transform.parent.position.y - transform.position.y) / maxDist);
			Vector3 fwd = BravoMaths.VectorProjectionOverPlane(transform.parent.forward, car.floorHit.normal);
			//Esto absolutamente nunca deberia de ocurrir, pero ha sido un mecanismo de seguridad para que no produzca errores si lo hace;
			if(fwd != Vector3.zero)
				transform.rotation = Quaternion.LookRotation(fwd);
		}
		else {
			transform.localScale = Vector3.zero;
		}
	}
}
