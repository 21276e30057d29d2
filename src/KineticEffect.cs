/*
 * Points a particle system along the smoothed movement of a point one unit ahead of this
 * transform. OnNitroTaken starts the particles, and Update re-aims them only while they are
 * playing. Start seeds the previous position so the first Update measures a real step rather than
 * one from the zero vector.
 */
using UnityEngine;

public class KineticEffect : MonoBehaviour
{
    public ParticleSystem kineticParticles;
    
    private Vector3 deltaPosition;			// For smoothing the velocity
    private Vector3 prevPosition;

    // Smoothing parameter. 1 = no smoothing , values tending to 0 make it go slower.
    public float filter;
    
    private void Start ()
    {
        prevPosition = transform.position;
    }

	private void Update ()
	{
        Vector3 position = transform.position + transform.forward;
        // Exponential smoothing: with filter 0.5, a raw step of (2,0,0) and a previous delta of
        // zero gives (1,0,0). The step is previous minus current, so it points against the
        // direction of motion.
        deltaPosition = (prevPosition - position) * filter + deltaPosition * (1f - filter);
        
        {
            if (kineticParticles.isPlaying)
            {
                // Skips re-aiming when the smoothed delta is nearly zero, because LookRotation
                // needs a non-zero direction.
                if (deltaPosition.sqrMagnitude > 0.0001f && prevPosition != position)
                {
                    kineticParticles.transform.rotation = Quaternion.LookRotation(deltaPosition, transform.up);
                }
            }
        }
        prevPosition = position;
	}

    public void OnNitroTaken(Turbo _turbo, TurboTrigger _trigger, int _chain, int _coins)
    {
        if (kineticParticles != null)
        {
            kineticParticles.Play();
        }
    }
}
