// Stand-in for the Unity engine: WheelCollider (a ray down from the wheel that pushes its Rigidbody), WheelHit, WheelFrictionCurve.
namespace UnityEngine
{
	public struct WheelFrictionCurve
	{
		public float stiffness;
	}

	public struct WheelHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float sidewaysSlip;
		public Collider collider;
	}

	public class WheelCollider : Collider
	{
		public float radius = 0.5f;
		public float suspensionDistance = 0.3f;
		public float motorTorque;
		public float brakeTorque;
		public float steerAngle;
		public WheelFrictionCurve forwardFriction = new WheelFrictionCurve { stiffness = 1f };
		public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { stiffness = 1f };

		bool grounded;
		float turns;
		internal WheelHit groundHit;
		internal float groundDistance;

		public bool isGrounded
		{
			get { return grounded && IsLive(); }
		}

		public float rpm
		{
			get { return turns; }
		}

		public bool GetGroundHit(out WheelHit _hit)
		{
			_hit = groundHit;
			return isGrounded;
		}

		internal bool UpdateGround(Rigidbody _body)
		{
			RaycastHit hit;
			Ray ray = new Ray(transform.position, transform.rotation * Vector3.down);
			grounded = Physics.Cast(ray, out hit, radius + suspensionDistance, c => !c.isTrigger && c.attachedRigidbody != _body);
			groundDistance = hit.distance;
			groundHit = new WheelHit { point = hit.point, normal = hit.normal, collider = hit.collider };
			if (!grounded)
			{
				turns *= 0.99f;
			}
			return grounded;
		}

		internal void Drive(float _forwardSpeed, float _sidewaysSpeed)
		{
			groundHit.sidewaysSlip = _sidewaysSpeed;
			// Unlike Unity, which simulates wheel spin from torque, this stub sets rpm from ground
			// speed alone: a speed of π with radius 0.5 gives 60.
			turns = _forwardSpeed / (2f * Mathf.PI * radius) * 60f;
		}
	}
}
