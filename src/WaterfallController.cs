/*
 * Holds two particle emitters and logs an error at start if either is unassigned; Emit fires both.
 */
using UnityEngine;

public class WaterfallController : MonoBehaviour 
{
	public ParticleEmitter emitterLeft;
	public ParticleEmitter emitterRight;

	void Start () 
	{
		if(emitterLeft == null || emitterRight == null)
		{
			Debug.LogError("Falta un Emitter en la lancha");
		}
		
	}
	
	// simply emit particles
	private void Emit () 
	{
		emitterLeft.Emit();
		emitterRight.Emit();
	}
}
