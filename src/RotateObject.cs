/*
 * Spins the object about world Z at 300 degrees per second.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour 
{
	void Update () 
	{		
		transform.Rotate(Vector3.forward, Time.deltaTime * 300f, Space.World);
	}
}
