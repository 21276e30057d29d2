/*
 * Drives a vehicle around a circuit without player input. Each physics step it may advance to the
 * next waypoint, then steers toward either a detected nitro or a point blended between the easy
 * and hard circuits, with full throttle. Update slides the blend weight toward the chosen path, so
 * a path switch bends the target gradually instead of jumping.
 */
using UnityEngine;

public class CarIA : MonoBehaviour {
	
	public IVehicle car;

	public Circuit hardCircuit;
	public Circuit easyCircuit;

	public enum Path {
		EASY,
		HARD
	};

	public Path path;
	public float nextPointDist;


    public bool controEnabled = true;
	private int targetPoint;
    public int TargetPoint {
        get {
            return targetPoint;
        }
    }
	/// <summary>
	/// Blend weight between the circuits: 0 uses only easyCircuit, 1 only hardCircuit.
	/// </summary>
	private float targetInterpolation;
	/// <summary>
	/// Passed as the second argument to GetPoint and random-walked within ±0.5 by FixedUpdate.
	/// </summary>
	private float offset;

	private Transform nitroTarget;

	void Start () {
		car = GetComponent<IVehicle>();
	}
	
	void FixedUpdate () {
		Vector3 targetPos = GetTargetPoint();
		Vector3 targetNormal = GetTargetNormal();

		// Projects the car nextPointDist seconds ahead along its velocity and advances once that
		// point crosses the waypoint's plane, e.g. 20 m/s with nextPointDist 0.5 looks 10 m ahead;
		// at most one waypoint per step.
		if (Vector3.Dot(transform.position + GetComponent<Rigidbody>().velocity * nextPointDist - targetPos, targetNormal) > 0) {

			targetPoint ++;
		}

		if (controEnabled) {
			if (nitroTarget != null) {
				// The offset is not normalised, so below 0.2 means the nitro is behind or nearly
				// level with the car.
				if (Vector3.Dot(transform.forward, nitroTarget.position - transform.position) < 0.2f) {
					nitroTarget = null;
				}
			}

			Vector3 tgtPoint;
			if (nitroTarget != null) {
				tgtPoint = nitroTarget.position;
			} else {
				tgtPoint = GetTargetPoint();
			}
			
			
			tgtPoint.y = transform.position.y;
			tgtPoint = BravoMaths.RotatePointAroundAxis(transform.position, Vector3.up, 
			                                Mathf.Clamp(BravoMaths.GetSignedAngle(Vector3.up, GetComponent<Rigidbody>().velocity, tgtPoint - transform.position),-30,30),
			                                tgtPoint);
			car.Steer(tgtPoint - transform.position);
			if ((tgtPoint - transform.position).y != 0) {
				Debug.Log("Something's wrong");
			}
			
			car.Accelerate(1f);	
			offset = Mathf.Clamp(offset + Random.Range(-0.1f, 0.1f), -0.5f, 0.5f);
		}

	}

	void Update() {
		if (!GetComponent<Rigidbody>().isKinematic) {
			// Moves at 0.4 per second, so a full switch from easy to hard takes 2.5 seconds; it
			// stays put while the Rigidbody is kinematic.
			targetInterpolation = Mathf.MoveTowards(
				targetInterpolation,
				path == Path.EASY ? 0 : 1,
				Time.deltaTime * 0.4f
			);
		}
	}

	public void Reset() {
		targetPoint = 0;		
		path = Path.EASY;
		targetInterpolation = 0;
	}

	public void OnDrawGizmosSelected() {
		Gizmos.color = Color.blue;
		Vector3 tgtPoint;
		if (nitroTarget != null) {
			tgtPoint = nitroTarget.position;
		} else {
			tgtPoint = GetTargetPoint();
		}

		tgtPoint.y = transform.position.y;
		Gizmos.DrawLine(transform.position, tgtPoint);
		
		Gizmos.color = Color.cyan;
		Gizmos.DrawLine(transform.position,
		                BravoMaths.RotatePointAroundAxis(transform.position, Vector3.up, 
		                                                 Mathf.Clamp(BravoMaths.GetSignedAngle(Vector3.up, GetComponent<Rigidbody>().velocity, tgtPoint - transform.position),-45,45),
		                                                 tgtPoint));

	}

	public Vector3 GetTargetPoint() {
		return easyCircuit.GetPoint(targetPoint, offset) * (1f - targetInterpolation) + hardCircuit.GetPoint(targetPoint, offset) * targetInterpolation;
	}

	public Vector3 GetTargetNormal() {
		return easyCircuit.GetNormal(targetPoint) * (1f - targetInterpolation) + hardCircuit.GetNormal(targetPoint) * targetInterpolation;
	}

	public Vector3 GetBestDir() {
		return hardCircuit.GetPoint(targetPoint, 0f) - transform.position;
	}

	public void OnNitroDetected(TurboTrigger _nitro) {
		if (nitroTarget == null) {
			nitroTarget = _nitro.transform;
		}
	}
}
