/*
 * Serializable data pairing an Euler rotation, default zero, with a width, default 1.
 */
using UnityEngine;

[System.Serializable]
public class SplineCircuitData
{
	public Vector3 eulerRotation = Vector3.zero;
	public float width = 1;

}
