// Stand-in for the Unity engine: Mesh and MeshFilter, records of the geometry set on them (nothing is drawn).
namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] vertexArray = new Vector3[0];
		Vector3[] normalArray = new Vector3[0];
		Vector2[] uvArray = new Vector2[0];
		Color[] colorArray = new Color[0];
		int[] triangleArray = new int[0];
		public Bounds bounds;
		internal bool isDynamic;

		public Vector3[] vertices
		{
			get { return (Vector3[])vertexArray.Clone(); }
			set
			{
				vertexArray = (Vector3[])value.Clone();
				RecalculateBounds();
			}
		}

		public Vector3[] normals
		{
			get { return (Vector3[])normalArray.Clone(); }
			// Any array length is kept, unlike Unity, which logs an error and refuses normals, uv
			// or colors whose size differs from the vertex count.
			set { normalArray = (Vector3[])value.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])uvArray.Clone(); }
			set { uvArray = (Vector2[])value.Clone(); }
		}

		public Color[] colors
		{
			get { return (Color[])colorArray.Clone(); }
			set { colorArray = (Color[])value.Clone(); }
		}

		public int[] triangles
		{
			get { return (int[])triangleArray.Clone(); }
			// Indices are stored unchecked, unlike Unity, which refuses a triangle array that
			// points past the vertex count.
			set { triangleArray = (int[])value.Clone(); }
		}

		public void Clear()
		{
			vertexArray = new Vector3[0];
			normalArray = new Vector3[0];
			uvArray = new Vector2[0];
			colorArray = new Color[0];
			triangleArray = new int[0];
			bounds = new Bounds();
		}

		public void MarkDynamic()
		{
			isDynamic = true;
		}

		public void RecalculateBounds()
		{
			if (vertexArray.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(vertexArray[0], Vector3.zero);
			foreach (Vector3 v in vertexArray)
			{
				b.Encapsulate(v);
			}
			bounds = b;
		}

		internal Mesh Copy()
		{
			Mesh copy = new Mesh();
			copy.vertexArray = vertexArray;
			copy.normalArray = normalArray;
			copy.uvArray = uvArray;
			copy.colorArray = colorArray;
			copy.triangleArray = triangleArray;
			copy.bounds = bounds;
			copy.name = name + " Instance";
			return copy;
		}
	}

	public class MeshFilter : Component
	{
		Mesh meshAsset;
		bool instanced;

		public Mesh sharedMesh
		{
			get { return meshAsset; }
			set
			{
				meshAsset = value;
				instanced = false;
			}
		}

		public Mesh mesh
		{
			get
			{
				if (!instanced)
				{
					meshAsset = meshAsset != null ? meshAsset.Copy() : new Mesh();
					instanced = true;
				}
				return meshAsset;
			}
			set
			{
				meshAsset = value;
				instanced = true;
			}
		}
	}
}
