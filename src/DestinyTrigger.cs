/*
 * When a particle collision is reported, logs a warning and deactivates the other object.
 */
using UnityEngine;

public class DestinyTrigger : MonoBehaviour 
{
	void Start ()
	{}
	
	void Update ()
	{}

	void OnParticleCollision(GameObject other)
	{
		Rigidbody rigidBody = other.GetComponent<Rigidbody>();
		if(other)
		{
			Debug.LogWarning("SONIDO COIN");
			other.SetActive(false);
		}
	}
}
