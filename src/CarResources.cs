/*
 * Inspector-assigned audio clips, effect prefabs and a torque curve for a car; no logic.
 */
using UnityEngine;

public class CarResources : MonoBehaviour {

	public AudioClip impactLow;
	public AudioClip impactHeavy;
	public AudioClip impactMedium;
	public AudioClip motor;
	public AudioClip squid;

	public GameObject hitParticles;
	public GameObject driftMark;
	public GameObject shadow;

	public AnimationCurve torqueCurve;
}
