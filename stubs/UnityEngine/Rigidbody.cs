// Stand-in for the Unity engine: Rigidbody, a plain rigid body integrated once per fixed step by Physics.Simulate; its grounded wheels hold it sideways up to their grip, so a hard turn at speed slides.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public Vector3 centerOfMass;

		Vector3 force;
		Vector3 torque;
		Vector3 velocityChange;
		Vector3 angularChange;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		public void AddForce(Vector3 _force, ForceMode _mode = ForceMode.Force)
		{
			switch (_mode)
			{
				case ForceMode.Force: force += _force; break;
				case ForceMode.Acceleration: force += _force * mass; break;
				case ForceMode.Impulse: velocityChange += _force / mass; break;
				case ForceMode.VelocityChange: velocityChange += _force; break;
			}
		}

		public void AddTorque(Vector3 _torque, ForceMode _mode = ForceMode.Force)
		{
			switch (_mode)
			{
				case ForceMode.Force: torque += _torque; break;
				case ForceMode.Acceleration: torque += _torque * Inertia(); break;
				case ForceMode.Impulse: angularChange += _torque / Inertia(); break;
				case ForceMode.VelocityChange: angularChange += _torque; break;
			}
		}

		public void AddRelativeTorque(Vector3 _torque, ForceMode _mode = ForceMode.Force)
		{
			AddTorque(transform.rotation * _torque, _mode);
		}

		/// <summary>
		/// One scalar serves every axis: a solid sphere, 0.4·m·r², with r the largest non-wheel
		/// collider's bounds half-diagonal (at least 0.5). Unity uses a per-axis inertia tensor.
		/// </summary>
		float Inertia()
		{
			float r = 0.5f;
			foreach (Collider c in GetComponents<Collider>())
			{
				if (!(c is WheelCollider))
				{
					r = Mathf.Max(r, c.bounds.extents.magnitude);
				}
			}
			return 0.4f * mass * r * r;
		}

		internal void Separate(Vector3 _normal, float _depth)
		{
			transform.position += _normal * _depth;
			float into = Vector3.Dot(velocity, _normal);
			if (into < 0f)
			{
				velocity -= _normal * into;
			}
		}

		internal void Step(float _dt, List<WheelCollider> _wheels)
		{
			Quaternion rot = transform.rotation;
			Vector3 up = rot * Vector3.up;
			Vector3 fwd = rot * Vector3.forward;
			Vector3 right = rot * Vector3.right;
			float vf = Vector3.Dot(velocity, fwd);
			float vs = Vector3.Dot(velocity, right);
			List<WheelCollider> grounded = _wheels.FindAll(w => w.UpdateGround(this));
			int n = grounded.Count;
			Vector3 groundNormal = Vector3.zero;
			float lift = 0f;
			float grip = 0f;
			foreach (WheelCollider w in grounded)
			{
				Vector3 wf = Quaternion.AngleAxis(w.steerAngle, up) * fwd;
				float traction = w.forwardFriction.stiffness;
				float drive = w.motorTorque / w.radius * traction;
				float brake = Mathf.Min(w.brakeTorque / w.radius * traction, mass * Mathf.Abs(vf) / (_dt * n)) * (vf < 0f ? -1f : 1f);
				float sideGrip = -Physics.gravity.y * mass * Mathf.Max(w.sidewaysFriction.stiffness, 0f) / n;
				// Sideways hold is capped per wheel at its share of weight times sideways
				// stiffness, instead of Unity's wheel friction curves.
				float side = Mathf.Clamp(-vs * mass / (_dt * n) * Mathf.Clamp01(w.sidewaysFriction.stiffness), -sideGrip, sideGrip);
				force += wf * drive - fwd * brake + right * side;
				w.Drive(vf, vs);
				groundNormal += w.groundHit.normal;
				lift += w.radius + w.suspensionDistance * 0.5f - w.groundDistance;
				grip += w.sidewaysFriction.stiffness / n;
			}
			velocity += (force / mass + (useGravity ? Physics.gravity : Vector3.zero)) * _dt + velocityChange;
			velocity *= Mathf.Clamp01(1f - drag * _dt);
			angularVelocity += torque / Inertia() * _dt + angularChange;
			angularVelocity *= Mathf.Clamp01(1f - angularDrag * _dt);
			force = torque = velocityChange = angularChange = Vector3.zero;
			if (n > 0)
			{
				groundNormal = groundNormal.normalized;
				lift /= n;
				float yawRate = vf * Mathf.Tan(Steer(_wheels, out float wheelbase) * Mathf.Deg2Rad) / wheelbase;
				float maxYawRate = 2f * -Physics.gravity.y * Mathf.Max(grip, 0f) / Mathf.Max(Mathf.Abs(vf), 0.1f);
				// Yaw is set outright from speed, steering and wheelbase, capped by grip, and any
				// spin from torque is discarded. In Unity, turning comes only from wheel friction
				// forces.
				angularVelocity = up * Mathf.Clamp(yawRate, -maxYawRate, maxYawRate);
				float vn = Vector3.Dot(velocity, groundNormal);
				if (lift > 0f)
				{
					transform.position += groundNormal * lift;
					if (vn < 0f)
					{
						velocity -= groundNormal * vn;
					}
				}
				else if (vn * _dt < lift)
				{
					velocity += groundNormal * (lift / _dt - vn);
				}
				float tilt = Vector3.Angle(up, groundNormal);
				if (tilt > 0.01f)
				{
					rot = Quaternion.AngleAxis(tilt, Vector3.Cross(up, groundNormal)) * rot;
				}
			}
			float spin = angularVelocity.magnitude;
			if (spin > 1e-6f)
			{
				rot = Quaternion.AngleAxis(spin * _dt * Mathf.Rad2Deg, angularVelocity / spin) * rot;
			}
			transform.rotation = rot;
			transform.position += velocity * _dt;
		}

		float Steer(List<WheelCollider> _wheels, out float _wheelbase)
		{
			float mid = 0f;
			foreach (WheelCollider w in _wheels)
			{
				mid += transform.InverseTransformPoint(w.transform.position).z / _wheels.Count;
			}
			float front = 0f, rear = 0f, steer = 0f;
			int nFront = 0, nRear = 0;
			foreach (WheelCollider w in _wheels)
			{
				float z = transform.InverseTransformPoint(w.transform.position).z;
				if (z > mid)
				{
					front += z;
					steer += w.steerAngle;
					nFront++;
				}
				else
				{
					rear += z;
					nRear++;
				}
			}
			_wheelbase = nFront > 0 && nRear > 0 ? Mathf.Max(front / nFront - rear / nRear, 0.1f) : 1f;
			return nFront > 0 ? steer / nFront : 0f;
		}
	}
}
