/*
 * Copies the camera's rotation every frame, so this object faces as it does.
 */
using UnityEngine;

public class BillBoard : MonoBehaviour 
{
	public Transform cam;

	void Update ()
	{
		transform.rotation = cam.rotation;
	}
}
