/*
 * Drives a car through WheelColliders grouped into axes indexed by WheelsPosition (front 0, rear
 * 1). The IVehicle overrides set steer angles and motor and brake torques. Update spins and places
 * the wheel models, tunes engine and skid audio from currentSpeed relative to topSpeed, and
 * toggles smoke. FixedUpdate refreshes currentSpeed and a downward floor raycast whose floorHit
 * feeds steering torque, smoke and other readers. Collisions play pooled hit sounds, spawn
 * particles and postpone driving help.
 */
using UnityEngine;

public class SimpleCar : IVehicle {
	/// <summary>
	/// Its local position becomes the rigidbody's center of mass in Start.
	/// </summary>
	public Transform CM;

	public float	topSpeed = 0.0f;
	public float	currentSpeed = 0.0f;

	[System.Serializable]
	public class WheelsAxis
	{
		public WheelCollider[] colliders;
		public Transform[] models;

		[HideInInspector] public float rotation = 0;
	}

	/// <summary>
	/// Models and colliders are paired by index, so each axis needs at least as many colliders as
	/// models.
	/// </summary>
	public WheelsAxis[] wheelAxis = new WheelsAxis[2];


	public enum WheelsPosition { Front = 0, Rear = 1 }

	public AnimationCurve torqueCurve;

	public float pushForce = 1000.0f;
	
	[HideInInspector] public Ray floorRay;
	[HideInInspector] public RaycastHit floorHit;
	[HideInInspector] public bool floorCollision = false;

	public AudioClip engineSound;
	public AudioClip squidSound;
	
	public AudioClip[] hitSounds;

	public GameObject hitParticlesPrefab;

	public ParticleSystem smokeEmitter;
	
	AudioSource engineSoundSource;
	AudioSource squidSoundSource;
	
	AudioSourcePool audioSourcePool;
	
	void Start() {
		floorRay = new Ray(transform.position, -Vector3.up);
		
		if(engineSound != null) {
			engineSoundSource = gameObject.AddComponent<AudioSource>();
			SetupAudioSource(engineSoundSource);
			engineSoundSource.loop = true;
			
			SoundManager.Instance.Play3DSound(engineSound, engineSoundSource);
			// Starts the loop at a random point, so several cars do not play the engine in unison.
			engineSoundSource.time = Random.Range(0, engineSound.length);
		}
		if(squidSound!=null)
		{
			squidSoundSource = gameObject.AddComponent<AudioSource>();
			SetupAudioSource(squidSoundSource);
		}
		// Four extra sources, configured like the others, serve overlapping hit sounds.
		audioSourcePool = new AudioSourcePool(4, gameObject, true);
		for(int i = 0; i < 4; ++i) {
			SetupAudioSource(audioSourcePool.getAudioSource());
		}
		GetComponent<Rigidbody>().centerOfMass = CM.transform.localPosition;

	}

	void Update() {
		for(int i = 0; i < wheelAxis.Length; ++i) {
			// rpm / 60 gives revolutions per second, and × 360 × deltaTime gives degrees this
			// frame. For example, 120 rpm at 0.02 s adds 14.4°. The first collider of each axis
			// drives every model on it.
			wheelAxis[i].rotation = Mathf.Repeat(wheelAxis[i].rotation + wheelAxis[i].colliders[0].rpm / 60.0f * Time.deltaTime * 360.0f, 360.0f);
			foreach(Transform model in wheelAxis[i].models) {
				model.localRotation = Quaternion.Euler(wheelAxis[i].rotation, wheelAxis[i].colliders[0].steerAngle, 0);
			}
		}

		// From quality level 3 up, each model sits on the ground hit, raised by the wheel radius.
		// With no hit, it hangs at full suspension extension.
		if(QualitySettings.GetQualityLevel() >= 3) {
			for(int i = 0; i < wheelAxis.Length; ++i) {
				for(int j = 0; j < wheelAxis[i].models.Length; ++j) {
					WheelCollider collider = wheelAxis[i].colliders[j];
					Transform model = wheelAxis[i].models[j];

					RaycastHit hit;
					if(Physics.Raycast(collider.transform.position, -collider.transform.up, out hit, collider.suspensionDistance + collider.radius)) {
						model.position = hit.point + collider.transform.up * collider.radius;
					}
					else {
						model.position = collider.transform.position - collider.transform.up * collider.suspensionDistance;
					}
				}
			}
		}

		
		if(engineSoundSource != null) {
			float coeff = 0.01f;
			float minMult = 0.75f;
			float maxMult = 2.0f;
			// The target pitch is speed fraction × 2, clamped to 0.75–2; at half topSpeed that
			// gives 1.0. Each frame the pitch moves only 1% toward the target, which smooths
			// sudden changes.
			engineSoundSource.pitch = Mathf.Clamp(currentSpeed / topSpeed * maxMult, minMult, maxMult) * coeff + engineSoundSource.pitch * (1.0f - coeff);
			engineSoundSource.volume = Mathf.Clamp(currentSpeed / topSpeed, 0.2f, 1.0f);
		}

		if(squidSoundSource != null) {
			// Hysteresis keeps the skid sound from flickering. It starts above 15° of drift at
			// more than 1 unit/s, and stops below 5° or under 1 unit/s.
			float driftAngle =  Vector3.Angle(transform.forward, GetComponent<Rigidbody>().velocity);
			
			if(squidSoundSource.isPlaying) {
				if(driftAngle < 5.0f || currentSpeed<1.0f) {
					squidSoundSource.Stop();
				}
			}
			else {
				if(driftAngle > 15.0f&& currentSpeed>1.0f) {
					SoundManager.Instance.Play3DSound(squidSound, squidSoundSource, 0.5f);
				}
			}		
		}		
		// The ray starts 0.6 above the pivot and only hits the Default layer.
		floorRay.origin = transform.position + Vector3.up * 0.6f;
		floorCollision = Physics.Raycast(floorRay, out floorHit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Default"));
		
		if(smokeEmitter) {
			// Smoke is on while the hit is within 0.25 of the ray origin.
			if(smokeEmitter.enableEmission) {
				if(floorHit.distance > 0.25f ) {
					smokeEmitter.enableEmission = false;
				}
			}
			else {
				if(floorHit.distance < 0.25f) {
					smokeEmitter.enableEmission = true;
				}
			}
		}
	}

	private bool IsGrounded() {
		for(int i = 0; i < wheelAxis.Length; ++i) {
			foreach(WheelCollider collider in wheelAxis[i].colliders) {
				if(collider.isGrounded) {
					return true;
				}
			}
		}
		return false;
	}

	void FixedUpdate() {
		currentSpeed = GetComponent<Rigidbody>().velocity.magnitude;
		floorRay.origin = transform.position + Vector3.up * 0.6f;
		floorCollision = Physics.Raycast(floorRay, out floorHit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Default"));
	}
		const float MAX_STEER_ANGLE = 45.0f;
	public override void Steer(Vector3 _turnTo) {
		// After a collision, the countdown runs and steering is left unchanged. Afterwards, the
		// requested direction is replaced by the best direction from CarIA, rotated toward the
		// request by at most 45°.
		if(drivingHelp) {
			if(secondsToEnableDrivingHelp > 0) {
				DebugDrawer.Instance.DrawPoint(transform.position + 1.0f*Vector3.up, Color.red);
				secondsToEnableDrivingHelp -= Time.deltaTime;
			}
			else {
				Vector3 bestDir = GetComponent<CarIA>().GetBestDir();
				bestDir.y = transform.position.y;
				float rotation = Mathf.Clamp(BravoMaths.GetSignedAngle(Vector3.up, bestDir, _turnTo), -MAX_STEER_ANGLE, MAX_STEER_ANGLE);
				_turnTo = Quaternion.AngleAxis(rotation, Vector3.up) * bestDir;
				DebugDrawer.Instance.DrawVector(transform.position, bestDir, Color.white);
			}
		}
		// Measures the requested direction as a signed angle from forward around the car's up
		// axis, within the car's plane, and clamps it to ±45° for the front wheels.
		_turnTo = BravoMaths.VectorProjectionOverPlane(_turnTo, transform.up);
		float angle = BravoMaths.GetSignedAngle(transform.up, transform.forward, _turnTo);
		float steerToApply = Mathf.Clamp(angle, -MAX_STEER_ANGLE, MAX_STEER_ANGLE);

		foreach(WheelCollider wheel in wheelAxis[(int)WheelsPosition.Front].colliders) {
			wheel.steerAngle = steerToApply;
		}
		// A yaw torque about the floor normal (or the car's up when airborne) scales with the
		// unclamped angle and with speed × 0.05. That factor reaches full at 20 units/s.
		// Subtracting 0.02 × angular velocity damps the spin.
		Vector3 floorUp = floorHit.distance < 0.25f ? floorHit.normal : transform.up;
		float aerodynamics = Mathf.Clamp(currentSpeed * 0.05f, 0, 1);
		GetComponent<Rigidbody>().AddTorque(floorUp * 0.01f * angle * aerodynamics - GetComponent<Rigidbody>().angularVelocity * 0.02f);
	}
	
	public override void Accelerate(float accelerationMultiplier) {
		// The torque curve is sampled at the speed fraction. Both axes get the same torque and
		// have their brakes released.
		float torque = pushForce * torqueCurve.Evaluate(currentSpeed / topSpeed);
		
		foreach(WheelCollider wheel in wheelAxis[(int)WheelsPosition.Rear].colliders) {
			wheel.motorTorque = torque * accelerationMultiplier;
			wheel.brakeTorque = 0.0f;
		}
		foreach(WheelCollider wheel in wheelAxis[(int)WheelsPosition.Front].colliders) {
			wheel.motorTorque = torque * accelerationMultiplier;
			wheel.brakeTorque = 0.0f;
		}
	}

	/// <summary>
	/// Brakes all wheels at 0.75 × pushForce and centers the steering. Front motorTorque is left as
	/// it was.
	/// </summary>
	public override void Stop() {
		foreach(WheelCollider wheel in wheelAxis[(int)WheelsPosition.Rear].colliders) {
			wheel.motorTorque = 0.0f;
			wheel.brakeTorque = pushForce * 0.75f;
		}
		foreach(WheelCollider wheel in wheelAxis[(int)WheelsPosition.Front].colliders) {
			wheel.brakeTorque = pushForce * 0.75f;
			wheel.steerAngle = 0;
		}
	}

	public override void RearGear() {
		// phi is 1.61 / 3.236 ≈ 0.4975, so torque ≈ 0.249 × pushForce, about 249 for the default
		// 1000.
		const float phi = (1.61f / (1 + 2.2360679775f));
		float torque = phi * pushForce / 2;

		foreach(WheelCollider wheel in wheelAxis[(int)WheelsPosition.Rear].colliders) {
			// A brake is applied only where the wheel was still driving forward. Because
			// motorTorque then turns negative, later calls release the brake.
			if(wheel.motorTorque <= 0) {
				wheel.brakeTorque = 0;
			}
			else {
				wheel.brakeTorque = torque * 0.75f;
			}
			wheel.motorTorque = -torque;
		}
		float steerAngle = GetSteerAngle();
		foreach(WheelCollider wheel in wheelAxis[(int)WheelsPosition.Front].colliders) {
			if(wheel.motorTorque <= 0) {
				wheel.brakeTorque = 0;
			}
			else {
				wheel.brakeTorque = torque * 0.75f;
			}
			wheel.motorTorque = -torque;
			wheel.steerAngle = steerAngle;
		}

	}

	/// <summary>
	/// Returns the first front collider's steer angle with its sign reversed.
	/// </summary>
	public override float GetSteerAngle() {
		return -wheelAxis[(int)WheelsPosition.Front].colliders[0].steerAngle;
	}
	
	

	void SetupAudioSource(AudioSource _audioSource) {
		_audioSource.loop = false;
		_audioSource.rolloffMode = AudioRolloffMode.Logarithmic;
		// Every source shares these logarithmic rolloff distances.
		_audioSource.minDistance = 0.8855753f;
		_audioSource.maxDistance = 3.474317f;
	}
	
	void OnCollisionEnter(Collision _collision) {
		if(_collision.contacts.Length > 0) {
			// Contacts below the car's local origin, such as ground contacts, are ignored
			// entirely.
			if(transform.InverseTransformPoint(_collision.contacts[0].point).y<0.0f)
				return;
		}
		// Hitting scenery (not wheels or another vehicle) holds off driving help for 2 seconds
		// through the countdown in Steer.
		if(drivingHelp && _collision.collider.gameObject.layer != LayerMask.NameToLayer("WheelColliders") &&
		   _collision.collider.GetComponent<IVehicle>() == null) {
			
			secondsToEnableDrivingHelp = 2.0f;
		}
		
		if(hitSounds != null && hitSounds.Length > 0) {
			SoundManager.Instance.Play3DSound(hitSounds[Random.Range(0, hitSounds.Length)], audioSourcePool.getAudioSource());
		}
		
		if(hitParticlesPrefab != null) {
			// A squared relative speed above 2 means about 1.41 units/s. One pooled particle
			// system plays at each contact.
			if(_collision.relativeVelocity.sqrMagnitude > 2.0f) {
				foreach(ContactPoint point in _collision.contacts) {
					ParticleSystem particle = PoolManager.Get(hitParticlesPrefab, point.point, transform.rotation).GetComponent<ParticleSystem>();
					particle.gameObject.SetActive(true);
					particle.Play();
				}
			}
		}
	}
	
	public void setFrontStiffness(float _value) {
		foreach(WheelCollider c in wheelAxis[(int)WheelsPosition.Front].colliders) {
			// WheelFrictionCurve is a struct, so it must be copied, changed and assigned back.
			WheelFrictionCurve curve = c.sidewaysFriction;
			curve.stiffness = _value;
			c.sidewaysFriction = curve;
		}
	}	
	
	public void setRearStiffness(float _value) {
		foreach(WheelCollider c in wheelAxis[(int)WheelsPosition.Rear].colliders) {
			WheelFrictionCurve curve = c.sidewaysFriction;
			curve.stiffness = _value;
			c.sidewaysFriction = curve;
		}
	}
	
	/// <summary>
	/// Applies the same forward stiffness to every wheel on every axis.
	/// </summary>
	public void setForwardStiffness(float _value) {
		for(int wheelLayer = 0; wheelLayer < wheelAxis.Length; ++wheelLayer) {
			foreach(WheelCollider collider in wheelAxis[wheelLayer].colliders) {
				WheelFrictionCurve curve = collider.forwardFriction;
				curve.stiffness = _value;
				collider.forwardFriction = curve;
			}
		}
	}

}
