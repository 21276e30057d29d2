/*
 * Builds a world-space ribbon mesh that trails a moving target. Each Update samples the target
 * through AddPoint, which keeps a sample only when it lies more than threshold from the last kept
 * one and marks the ribbon dirty. UpdateMesh then rebuilds all vertices, UVs, colors and triangles
 * from the stored lists. Once the target is gone and the ribbon is off screen, the points are
 * dropped and the object deactivates itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomLineRender2 : MonoBehaviour 
{
	public Transform target = null;
	public Material material;
	public float width;
	public float transparentLength = 0;
	public float threshold = 1.0f;

	private Mesh mesh;
	private List<Vector3> vertices = new List<Vector3>();
	private List<Vector3> normals = new List<Vector3>();
	private bool isDirty = false;
	private Vector3 lastPoint = new Vector3();

	void Start () 
	{
		// The transform is reset so that the world-space points stored by AddPoint land unchanged
		// in the mesh.
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
		transform.localScale = Vector3.one;

		var filter = gameObject.AddComponent<MeshFilter>();
		var renderer = gameObject.AddComponent<MeshRenderer>();

		mesh = filter.mesh;
		renderer.material = Instantiate(material) as Material;
		mesh.MarkDynamic();

		// With the default of 0, the fade length becomes twice the width, so width 0.5 gives 1.
		if (transparentLength == 0.0f)
		{
			transparentLength = width * 2.0f;
		}
	}
	
	void Update () 
	{
		if (target != null)
		{
			AddPoint(target.position, transform.up);
		}

		// Deactivation waits until the target is gone and the ribbon is also no longer visible.
		if ((target == null) && !GetComponent<Renderer>().isVisible)
		{
			Clear();
			mesh.Clear();
			gameObject.SetActive(false);
		}

		UpdateMesh();
	}

	public void AddPoint(Vector3 _point)
	{
		AddPoint(_point, Vector3.up);
	}

	public void AddPoint(Vector3 _point, Vector3 _normal)
	{
		// lastPoint starts at the origin and Clear leaves it as is, so with threshold 1 a first
		// point at (0.5, 0, 0) is dropped.
		if ((_point - lastPoint).magnitude > threshold)
		{
			isDirty = true;
			lastPoint = _point;
			vertices.Add(_point);
			normals.Add(_normal);
		}
	}

	void UpdateMesh()
	{
		if (isDirty && vertices.Count > 0)
		{
			Vector3[] itsVertices = new Vector3[vertices.Count * 2];
			Vector2[] itsUVs      = new Vector2[vertices.Count * 2];
			Color[]   itsColors   = new Color[vertices.Count * 2];
			int[]     triangles   = new int[(vertices.Count - 1) * 6];

			var halfWidth = width * 0.5f;
			var totalLength = 0.0f;

			Vector3 vectorMin = new Vector3(9999999f,9999999f,9999999f);
			Vector3 vectorMax = new Vector3(-9999999f,-9999999f,-9999999f);

			for (var i = 0; i < vertices.Count; i++)
			{
				var itsTangent = Vector3.zero;

				// The first point, the second point and the last point use a one-sided difference,
				// while inner points average the segments on both sides.
				if (i == 0)
				{
					if (vertices.Count > 1)
					{
						itsTangent = vertices[1] - vertices[0];
					}
				}
				else if (i == 1 || i == vertices.Count - 1)
				{
					itsTangent = vertices[i] - vertices[i - 1];
				}
				else
				{
					itsTangent = ((vertices[i] - vertices[i - 1]) + (vertices[i + 1] - vertices[i])) * 0.5f;
				}

				// The offset is perpendicular to both the path and the supplied normal, and a
				// single point has a zero tangent and so a zero offset.
				var realNormal = Vector3.Cross(itsTangent, normals[i]);
				var itsVerticalDir = realNormal.normalized;

				itsVertices[i * 2]     = vertices[i] - halfWidth * itsVerticalDir;
				itsVertices[i * 2 + 1] = vertices[i] + halfWidth * itsVerticalDir;

				vectorMin.x = Mathf.Min(vectorMin.x,itsVertices[i * 2].x);
   				vectorMin.y = Mathf.Min(vectorMin.y,itsVertices[i * 2].y);
   				vectorMin.z = Mathf.Min(vectorMin.z,itsVertices[i * 2].z);
 
   				vectorMin.x = Mathf.Min(vectorMin.x,itsVertices[i * 2 + 1].x);
   				vectorMin.y = Mathf.Min(vectorMin.y,itsVertices[i * 2 + 1].y);
   				vectorMin.z = Mathf.Min(vectorMin.z,itsVertices[i * 2 + 1].z);
 
   				vectorMax.x = Mathf.Max(vectorMin.x,itsVertices[i * 2].x);
   				vectorMax.y = Mathf.Max(vectorMin.y,itsVertices[i * 2].y);
   				vectorMax.z = Mathf.Max(vectorMin.z,itsVertices[i * 2].z);
 
   				vectorMax.x = Mathf.Max(vectorMin.x,itsVertices[i * 2 + 1].x);
   				vectorMax.y = Mathf.Max(vectorMin.y,itsVertices[i * 2 + 1].y);
   				vectorMax.z = Mathf.Max(vectorMin.z,itsVertices[i * 2 + 1].z);

				// v grows by path length measured in widths, so with width 2 a 6-unit run raises v
				// by 3.
				totalLength += itsTangent.magnitude / width;
				
				itsUVs[i * 2]     = new Vector2(0, totalLength);
				itsUVs[i * 2 + 1] = new Vector2(1, totalLength);

				// Colors assignation
				Color color = Color.white;
				// Distance from either end is estimated as index times threshold. With threshold 1
				// and transparentLength 4, point 1 gets alpha 0.25 and the last of ten points gets
				// 0.
				if (i * threshold < transparentLength)
				{				
					color.a = (i * threshold) / transparentLength;
				}
				else if ((threshold * (vertices.Count - i - 1)) < transparentLength)			
				{
					color.a = (threshold * (vertices.Count - i - 1)) / transparentLength;
				}

				itsColors[i * 2] = itsColors[i * 2 + 1] = color;
			}

			for (int i = 0; i < vertices.Count - 1; i++)
			{
				// Each quad between point i and i+1 is split into two triangles over its even
				// (left) and odd (right) vertices.
				triangles[i*6]     = i*2;
				triangles[i*6 + 1] = i*2 + 1;
				triangles[i*6 + 2] = i*2 + 3;
				triangles[i*6 + 3] = i*2;
				triangles[i*6 + 4] = i*2 + 3;
				triangles[i*6 + 5] = i*2 + 2;
			}

			mesh.Clear();
			mesh.vertices = itsVertices;
			mesh.uv = itsUVs;
			mesh.colors = itsColors;
			mesh.triangles = triangles;

			isDirty = false;
		}
	}

	/// <summary>
	/// Leaves the mesh, lastPoint and isDirty untouched, so the mesh changes again only after the
	/// next accepted point.
	/// </summary>
	public void Clear()
	{
		vertices.Clear();
		normals.Clear();
	}

	public float GetLength()
	{
		float length = 0;
		for (int i = 1; i < vertices.Count; i++)
		{
			length += (vertices[i] - vertices[i - 1]).magnitude;
		}
		return length;
	}
}
