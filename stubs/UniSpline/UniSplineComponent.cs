// Stand-in for UniSpline (spline plug-in): the scene component holding a closed spline; control points are its children's local positions in order, or the list when it has no children.
using System.Collections.Generic;
using UnityEngine;

public class UniSplineComponent : MonoBehaviour
{
	public List<Vector3> controlPoints = new List<Vector3>();

	public UniSpline Spline
	{
		get
		{
			List<Vector3> points = new List<Vector3>();
			foreach (Transform child in transform)
			{
				points.Add(child.localPosition);
			}
			return new UniSpline(points.Count > 0 ? points : controlPoints);
		}
	}
}
