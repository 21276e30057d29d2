/*
 * Holds a reference to a FovFixer for other components to reach.
 */
using UnityEngine;

public class HUDGuide : MonoBehaviour
{
	public FovFixer fovFixer;
}
