/*
 * Turns itself into a 3.5-radius trigger sphere on the NitroRadar layer at its parent's position.
 * It passes each entering TurboTrigger to the parent's CarIA.
 */
using UnityEngine;

public class NitroRadar : MonoBehaviour {

	CarIA car ;

	void Start() {
		this.gameObject.layer = LayerMask.NameToLayer("NitroRadar");
		transform.position = transform.parent.position;
		SphereCollider sphere = gameObject.AddComponent<SphereCollider>();
		sphere.radius = 3.5f;
		sphere.isTrigger = true;
		car = transform.parent.GetComponent<CarIA>();

	}

	public void OnTriggerEnter(Collider _other) {
		TurboTrigger nitro = _other.gameObject.GetComponent<TurboTrigger>();
		if(nitro != null)
		{	
			car.OnNitroDetected(nitro );

		}

	}
}
