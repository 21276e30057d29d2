/*
 * Drives an IVehicle from keyboard input at full throttle, steering along the horizontal and
 * vertical axes passed through cam.TransformVector.
 */
using UnityEngine;

public class KeyboardVehicleControl : MonoBehaviour {

    public TRN2Camera cam;
    IVehicle car;
    float dir;    
    public float strength = 0.1f;

	// Use this for initialization
	void Awake () {
        car = GetComponent<IVehicle>();
	}
	
	void FixedUpdate () {
        car.Accelerate(1);
        Vector3 dir = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
        car.Steer(cam.TransformVector(dir));
	}
}
