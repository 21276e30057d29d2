/*
 * Arrow that follows a vehicle's position each frame and faces the latest steer vector flattened
 * onto the horizontal plane; boats get their marker pushed 1.75 units forward.
 */
using UnityEngine;

public class DirectionMarker : MonoBehaviour {

	public Transform marker;
	private Transform vehicle;

	public void SetVehicle(IVehicle _vehicle) {
		vehicle = _vehicle.transform;

		if (_vehicle.GetComponent<SimpleBoat>() != null) {
			marker.localPosition = Vector3.forward * 1.75f;
		}
	}

	public void SetSteerVector(Vector3 _steerVector) {
		transform.rotation = Quaternion.LookRotation(
			BravoMaths.VectorProjectionOverPlane(_steerVector, Vector3.up)
		);
	}

	void Update () {
        if (vehicle != null) {
			transform.position = vehicle.position;
		}
	}
}
