/*
 * Base for drivable vehicles: subclasses supply steering, throttle, stop and reverse, and
 * GetSteerAngle returns 0 unless overridden.
 */
using UnityEngine;

public abstract class IVehicle : MonoBehaviour {
	public bool drivingHelp = false;
	public float secondsToEnableDrivingHelp = 0;

	public abstract void Steer( Vector3 _turnTo );
	public abstract void Accelerate( float accelerationMultiplier );
	public abstract void Stop( ) ;
	public abstract void RearGear( );

	public virtual float GetSteerAngle( ) { return 0; }

}
