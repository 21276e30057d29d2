/*
 * Physics-driven vehicle that moves over water. The last Accelerate, RearGear, Stop or Steer call
 * sets throttle, braking and steer, and FixedUpdate turns these into forces and direct velocity
 * edits. Gravity is off; instead, a downward raycast against the Water layer pulls the boat's
 * height toward the surface.
 */
using UnityEngine;

public class SimpleBoat : IVehicle
{
	public float engineTopSpeed = 20f;
	public float enginePushForce = 2000f;
	public float sideDrag = 2f;
	public float currentSpeed = 0f;

	public float turnSpeed = 90f;
	public float brakeDrag = 2f;
	public float waterDrag = 0.3f;
	public float floatStiffness = 5f;

	const float MAX_STEER = 45f;

	private Rigidbody body;
	private float throttle;
	private float steer;
	private bool braking;

	void Awake()
	{
		body = GetComponent<Rigidbody>();
	}

	void Start()
	{
		body.useGravity = false;
	}

	void FixedUpdate()
	{
		Vector3 velocity = body.velocity;
		currentSpeed = velocity.magnitude;

		Vector3 forward = BravoMaths.VectorProjectionOverPlane(transform.forward, Vector3.up).normalized;
		Vector3 right = Vector3.Cross(Vector3.up, forward);
		float forwardSpeed = Vector3.Dot(velocity, forward);
		float sideSpeed = Vector3.Dot(velocity, right);
		float dt = Time.deltaTime;

		if(throttle > 0)
		{
			// The push fades linearly to zero as forward speed reaches engineTopSpeed.
			body.AddForce(forward * enginePushForce * throttle * Mathf.Clamp01(1f - forwardSpeed / engineTopSpeed));
		}
		else if(throttle < 0)
		{
			// Reverse uses half the force and stops pushing once reverse speed reaches 30% of
			// engineTopSpeed.
			body.AddForce(forward * enginePushForce * throttle * 0.5f * Mathf.Clamp01(1f + forwardSpeed / (engineTopSpeed * 0.3f)));
		}

		float forwardDrag = braking ? brakeDrag : waterDrag;
		// Each step removes a fraction, drag times dt, of the forward and sideways speed, clamped
		// so the drag can never reverse them.
		velocity -= forward * forwardSpeed * Mathf.Clamp01(forwardDrag * dt);
		velocity -= right * sideSpeed * Mathf.Clamp01(sideDrag * dt);

		RaycastHit hit;
		if(Physics.Raycast(transform.position + Vector3.up * 5f, -Vector3.up, out hit, 20f, 1 << LayerMask.NameToLayer("Water")))
		{
			// Vertical speed is proportional to the depth error: 0.2 below the surface with
			// stiffness 5 gives 1 upward. With no water hit, the vertical speed is left as it is.
			velocity.y = (hit.point.y - transform.position.y) * floatStiffness;
		}

		body.velocity = velocity;
		// Yaw rate is steer as a fraction of MAX_STEER times turnSpeed, scaled down below a speed
		// of 2, so a stopped boat does not turn.
		body.angularVelocity = Vector3.up * (steer / MAX_STEER) * turnSpeed * Mathf.Deg2Rad * Mathf.Clamp01(currentSpeed / 2f);
	}

	public override void Steer(Vector3 _turnTo)
	{
		_turnTo = BravoMaths.VectorProjectionOverPlane(_turnTo, transform.up);
		steer = Mathf.Clamp(BravoMaths.GetSignedAngle(transform.up, transform.forward, _turnTo), -MAX_STEER, MAX_STEER);
	}

	public override void Accelerate(float accelerationMultiplier)
	{
		throttle = accelerationMultiplier;
		braking = false;
	}

	public override void Stop()
	{
		throttle = 0;
		steer = 0;
		braking = true;
	}

	public override void RearGear()
	{
		throttle = -1f;
		braking = false;
	}

	public override float GetSteerAngle()
	{
		return -steer;
	}
}
