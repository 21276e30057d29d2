/*
 * The base for touchable UI controls. Its touch callbacks are empty virtuals for subclasses, and
 * its fields hold per-control touch data, such as the hit offset that Slider adds to the touch
 * point.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIControl : MonoBehaviour
{
	[HideInInspector]
	public List<int> touchesIds = new List<int>();
	[HideInInspector]
	public Plane collisionPlane;
	[HideInInspector]
	public Vector3 relativeHitPosition;

	public virtual void OnTouchDown(InputManager.TouchCollision _collisionInfo)
	{
	}

	public virtual void OnTouchMoved(InputManager.TouchCollision _collisionInfo)
	{
	}

	public virtual void OnTouchUp(InputManager.TouchCollision _collisionInfo)
	{
	}
}
