/*
 * A trigger that gives a vehicle entering it a turbo along the trigger's forward axis, with the
 * set time, force and speed cap. The first time, it adds a disabled Turbo component to the
 * vehicle.
 */
using UnityEngine;
using System.Collections.Generic;

public class TurboTrigger : MonoBehaviour
{
	public float time = 0.75f;
	public float force = 15000f;
	public float maxSpeed = 20f;
	public GameObject particlesPrefab;

	private const float RETRIGGER_TIME = 0.5f;
	private Dictionary<Transform, float> lastTaken = new Dictionary<Transform, float>();

	void OnTriggerEnter(Collider _other)
	{
		// Trigger colliders and wheel colliders are ignored, so only the vehicle's body colliders
		// count.
		if(_other.isTrigger || _other is WheelCollider) return;

		IVehicle vehicle = _other.GetComponentInParent<IVehicle>();
		if(vehicle == null) return;

		float last;
		// A vehicle's colliders can enter one after another, so a repeat from the same vehicle
		// within 0.5 s is dropped.
		if(lastTaken.TryGetValue(vehicle.transform, out last) && Time.time - last < RETRIGGER_TIME) return;
		lastTaken[vehicle.transform] = Time.time;

		Turbo turbo = vehicle.GetComponent<Turbo>();
		if(turbo == null)
		{
			turbo = vehicle.gameObject.AddComponent<Turbo>();
			turbo.enabled = false;
		}
		if(turbo.particles == null && particlesPrefab != null) turbo.SetTurboParticles(particlesPrefab);

		turbo.Reset(time, transform.forward, force, maxSpeed, this);
	}
}
