/*
 * Applies a timed boost to a vehicle rigidbody. Reset zeroes the body's velocity, aims it along
 * the trigger, lowers drag and wheel forward friction, adds a force along the direction and
 * enables the component. FixedUpdate restores gravity and the collider on the next step, then once
 * time has passed restores friction and drag and disables itself. An event reports how many
 * pickups were chained.
 */
using UnityEngine;

public class Turbo : MonoBehaviour 
{
	public float time;
	public Vector3 dir;
	public float force;
	public float maxSpeed;
	public ParticleSystem particles;

	[SerializeField]
	private float currentTime;
	private WheelCollider[] wheels;
	private float cachedDrag;
	private float cachedAngularDrag;

	private int nitroChain;

	public delegate void OnNitroTaken(Turbo _turbo, TurboTrigger _trigger, int _chained);
	public event OnNitroTaken onNitroTaken;

	private enum State
	{
		Positioning,
		Turbo,
		SlowingDown
	}
	private State status;
			
	private float coolDown;


	public void SetTurboParticles(GameObject _particlesPrefab)
	{
		particles = (Instantiate(_particlesPrefab, this.transform.position, this.transform.rotation) as GameObject).GetComponent<ParticleSystem>();
		particles.transform.parent = this.transform;
		particles.enableEmission = false;
	}

	public void Reset(float _time, Vector3 _dir, float _force, float _maxSpeed, TurboTrigger _trigger)
	{
		time = _time;
		dir = _dir;
		force = _force;
		maxSpeed = _maxSpeed;

		if (particles != null)
		{
			particles.gameObject.SetActive(true);
			particles.enableEmission = true;
		}

		// A pickup counts toward the chain and fires the event only after the previous pickup's
		// 0.3 s cooldown has run out; the chain resets when a boost ends.
		if (coolDown <= 0.0f)
		{
			nitroChain++;
			if (onNitroTaken != null)
			{
				onNitroTaken(this, _trigger, nitroChain);
			}
		}

		// Caching only when not already boosting keeps a chained pickup from caching the lowered
		// drag; stiffness is multiplied by 0.001 here and divided back when the boost ends.
		if (!this.enabled)
		{
			cachedDrag = this.GetComponent<Rigidbody>().drag;
			cachedAngularDrag = this.GetComponent<Rigidbody>().angularDrag;

			wheels = this.gameObject.GetComponentsInChildren<WheelCollider>();
			foreach (WheelCollider _wheel in wheels)
			{
				WheelFrictionCurve curve = _wheel.forwardFriction;
				curve.stiffness *= 0.001f;						
				_wheel.forwardFriction = curve;
			}
		}
		
		this.enabled = true;
		this.GetComponent<Rigidbody>().velocity = Vector3.zero;
		this.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		this.GetComponent<Rigidbody>().drag = 0;
		this.GetComponent<Rigidbody>().isKinematic = true;
		this.GetComponent<Rigidbody>().isKinematic = false;
		this.GetComponent<Rigidbody>().AddForce(_dir * force);
		// The collider and gravity stay off until the next FixedUpdate's Positioning step turns
		// them back on.
		this.GetComponent<Rigidbody>().GetComponent<Collider>().enabled = false;
		this.GetComponent<Rigidbody>().useGravity = false;
		currentTime = 0;
		this.GetComponent<Rigidbody>().transform.rotation = Quaternion.LookRotation(_trigger.transform.forward, _trigger.transform.up);		
		status = State.Positioning;

		coolDown = 0.3f;
	}
	
	void FixedUpdate()
	{
		// Counts down only while the component is enabled, since Unity calls FixedUpdate only on
		// enabled components.
		coolDown -= Time.deltaTime;
		currentTime += Time.deltaTime;
		switch (status)
		{
		case State.Positioning: 
			this.GetComponent<Rigidbody>().useGravity = true;
			this.GetComponent<Rigidbody>().GetComponent<Collider>().enabled = true;			
			status = State.Turbo;
			break;
		
		case State.Turbo: 
			if (currentTime > time)
			{
				this.enabled = false;

				foreach (WheelCollider _wheel in wheels)
				{
					_wheel.enabled = true;					
					
					WheelFrictionCurve curve = _wheel.forwardFriction;
					curve.stiffness /= 0.001f;						
					_wheel.forwardFriction = curve;
				}
				this.GetComponent<Rigidbody>().drag = cachedDrag;
				this.GetComponent<Rigidbody>().angularDrag = cachedAngularDrag;
				if (particles != null)
				{
					particles.enableEmission = false;
				}
				nitroChain = 0;
			}
			break;

		case State.SlowingDown: 
			// Scales local forward speed by 0.85 each step until it is at or below maxSpeed; for
			// example 20 becomes 17, then 14.45.
			Vector3 vel = this.transform.InverseTransformDirection(this.GetComponent<Rigidbody>().velocity);
			if (vel.z > maxSpeed)
			{
				vel.z *= 0.85f;
				this.GetComponent<Rigidbody>().velocity = this.transform.TransformDirection(vel);
			}
			else
			{
				this.enabled = false;
			}
			break;
		}
	}
}
