/*
 * Collects debug shape requests and draws them in Update, then clears them, so each request
 * appears for one frame only. Instance creates one GameObject carrying this component on first
 * access and reuses it afterward. DrawBox turns a box's eight transformed corners into point
 * markers.
 */
using UnityEngine;
using System.Collections.Generic;

// Singleton pattern 
public class DebugDrawer : MonoBehaviour
{
	List<VectorAndPosition>	vectors;
	List<Point> points;

	/// <summary>
	/// The lists exist from construction, so DrawVector and DrawPoint can add to them before the
	/// first Update.
	/// </summary>
	private DebugDrawer()
	{
		vectors = new List<VectorAndPosition>();
		points = new List<Point>();
	}
	private class VectorAndPosition
	{
		public Vector3 position;
		public Vector3 vector;
		public Color   color;

		public VectorAndPosition(Vector3 _position, Vector3 _vector, Color _color)
		{
			position = _position; vector = _vector;  color = _color;
		}
	}
	private class Point
	{
		public Vector3 position;
		public Color   color;

		public Point(Vector3 _position,  Color _color)
		{
			position = _position; color = _color;
		}
	}

	static DebugDrawer instance;
	
	// Lazy initialization
	public static DebugDrawer Instance
	{
		get
		{
			// Unity's null comparison also reports a destroyed component as null, so a new drawer
			// is created in that case.
			if (instance == null)
			{
				instance = new GameObject ("Debug Drawer").AddComponent<DebugDrawer> ();
			}
			return instance;
		}
	}

	void Update()
	{
		for (int i = 0; i < vectors.Count; i++) 
		{
			Debug.DrawLine(vectors[i].position, vectors[i].position + vectors[i].vector, vectors[i].color);
		}

		for (int i = 0; i < points.Count; i++) 
		{
			// Each point becomes a cross of three axis-aligned lines, each 0.2 units long; a point
			// at y=1 gets a vertical line from 0.9 to 1.1.
			Debug.DrawLine(new Vector3(points[i].position.x, points[i].position.y - 0.1f, points[i].position.z), new Vector3(points[i].position.x, points[i].position.y + 0.1f, points[i].position.z), points[i].color);
			Debug.DrawLine(new Vector3(points[i].position.x - 0.1f, points[i].position.y, points[i].position.z), new Vector3(points[i].position.x + 0.1f, points[i].position.y, points[i].position.z), points[i].color);
			Debug.DrawLine(new Vector3(points[i].position.x, points[i].position.y, points[i].position.z - 0.1f), new Vector3(points[i].position.x, points[i].position.y, points[i].position.z + 0.1f), points[i].color);
		}

		// Because the lists are emptied here, callers must resubmit every frame to keep a shape
		// visible.
		vectors.Clear();
		points.Clear();
	}

	public void DrawVector(Vector3 _position, Vector3 _vector, Color _color)
	{
		vectors.Add(new VectorAndPosition(_position, _vector, _color));
	}

	public void DrawPoint(Vector3 _position, Color _color)
	{
		points.Add(new Point(_position, _color));
	}

	public void DrawBox(Transform _transform, Vector3 _min, Vector3 _max, Color _color)
	{
		// Corners 0 to 3 sit at min.y and 4 to 7 at max.y, mapped from local to world space; only
		// corner markers are drawn, no edges.
		Vector3[] points = new Vector3[8]
		{ 
			_transform.TransformPoint(new Vector3(_min.x, _min.y, _min.z)),
			_transform.TransformPoint(new Vector3(_max.x, _min.y, _min.z)),
			_transform.TransformPoint(new Vector3(_max.x, _min.y, _max.z)),
			_transform.TransformPoint(new Vector3(_min.x, _min.y, _max.z)),
			_transform.TransformPoint(new Vector3(_min.x, _max.y, _min.z)),
			_transform.TransformPoint(new Vector3(_max.x, _max.y, _min.z)),
			_transform.TransformPoint(new Vector3(_max.x, _max.y, _max.z)),
			_transform.TransformPoint(new Vector3(_min.x, _max.y, _max.z))
		};

		for (int i = 0; i < points.Length; i++) 
		{
			DrawPoint(points[i], _color);
		}
	}
}
