/*
 * Lays the node transforms on a curve from a rigidbody to a target point, then yaws each node to
 * face the next one; it needs at least two nodes.
 */
using UnityEngine;

public class FingerMarker : MonoBehaviour {

	public Transform[] nodes;

	public void Set(Rigidbody _source, Vector3 _target) {
		Vector3 targetDir = _target - _source.position;
		float distance = targetDir.magnitude;
		targetDir.Normalize();
		
		Vector3 forward;
		IVehicle vehicle = _source.GetComponent<IVehicle>();
		if(vehicle != null) {
			forward = Quaternion.AngleAxis(vehicle.GetSteerAngle(), _source.transform.up) * _source.transform.forward * _source.GetComponent<Rigidbody>().velocity.magnitude / 30.0f;
		}
		else {
			forward = _source.transform.forward * _source.velocity.magnitude / 30.0f;
		}

		for(int i = 0; i < nodes.Length; i++) {
			float factor = 1.0f / (nodes.Length - 1.0f) * i;
			// Each node's direction blends from the speed-scaled heading toward the target
			// direction, and is scaled by distance*factor. The first node therefore sits on the
			// body and the last exactly on the target.
			nodes[i].position = _source.position + (forward * (1.0f - factor) + targetDir * factor) * distance * factor;
		}
		
		for(int i = 0; i < nodes.Length - 1; i++) {
			Vector3 dir = nodes[i + 1].position - nodes[i].position;
			nodes[i].rotation = Quaternion.AngleAxis(Mathf.Atan2(-dir.z, dir.x) * Mathf.Rad2Deg, Vector3.up);
		}
		
		nodes[nodes.Length - 1].rotation = nodes[nodes.Length - 2].rotation;
	}
	
}
