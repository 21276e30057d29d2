// Stand-in for UniSpline (spline plug-in): a closed Catmull-Rom curve through control points, sampled at evenly spaced points.
using System.Collections.Generic;
using UnityEngine;

public class UniSpline
{
	private const int samplesPerSegment = 32;

	public List<Vector3> controlPoints;

	public UniSpline(List<Vector3> _controlPoints)
	{
		controlPoints = _controlPoints;
	}

	public Vector3 GetPoint(int _segment, float _t)
	{
		int n = controlPoints.Count;
		Vector3 p0 = controlPoints[(_segment - 1 + n) % n];
		Vector3 p1 = controlPoints[_segment % n];
		Vector3 p2 = controlPoints[(_segment + 1) % n];
		Vector3 p3 = controlPoints[(_segment + 2) % n];
		float t2 = _t * _t;
		float t3 = t2 * _t;
		return 0.5f * ((2f * p1) + (p2 - p0) * _t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
	}

	public Vector3[] GenerateDrawPoints(int _divisions)
	{
		int n = controlPoints.Count;
		List<Vector3> samples = new List<Vector3>();
		List<float> lengths = new List<float>();
		for (int segment = 0; segment < n; segment++)
		{
			for (int i = 0; i < samplesPerSegment; i++)
			{
				samples.Add(GetPoint(segment, (float)i / samplesPerSegment));
			}
		}
		samples.Add(samples[0]);
		lengths.Add(0f);
		for (int i = 1; i < samples.Count; i++)
		{
			lengths.Add(lengths[i - 1] + Vector3.Distance(samples[i - 1], samples[i]));
		}
		float total = lengths[lengths.Count - 1];
		int count = n * Mathf.Max(1, _divisions);
		Vector3[] points = new Vector3[count + 1];
		int j = 1;
		for (int k = 0; k < count; k++)
		{
			float distance = total * k / count;
			while (j < lengths.Count - 1 && lengths[j] < distance)
			{
				j++;
			}
			float span = lengths[j] - lengths[j - 1];
			float t = span > 0f ? (distance - lengths[j - 1]) / span : 0f;
			points[k] = samples[j - 1] + (samples[j] - samples[j - 1]) * t;
		}
		points[count] = points[0];
		return points;
	}
}
