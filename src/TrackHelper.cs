/*
 * In each LateUpdate, places this object just above the target AI car's target point and faces it
 * along that point's normal flattened onto the horizontal plane.
 */
using UnityEngine;

public class TrackHelper : MonoBehaviour
{
	public float height = 0.1f;

	private CarIA target;

	public void SetTarget(CarIA _target)
	{
		target = _target;
	}

	void LateUpdate()
	{
		if(target == null || target.easyCircuit == null || target.hardCircuit == null) return;

		transform.position = target.GetTargetPoint() + Vector3.up * height;
		Vector3 dir = BravoMaths.VectorProjectionOverPlane(target.GetTargetNormal(), Vector3.up);
		// Rotation is skipped when the flattened direction is near zero, because LookRotation
		// needs a non-zero vector.
		if(dir.sqrMagnitude > 0.0001f) transform.rotation = Quaternion.LookRotation(dir);
	}
}
