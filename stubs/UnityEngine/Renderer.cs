// Stand-in for the Unity engine: Renderer and MeshRenderer, records of what was set (nothing is drawn).
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] sharedMaterials = new Material[0];
		bool instanced;

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set
			{
				sharedMaterials = new Material[] { value };
				instanced = false;
			}
		}

		public Material material
		{
			get
			{
				if (!instanced)
				{
					Material source = sharedMaterial;
					sharedMaterial = source != null ? new Material(source) : new Material(Shader.Find("Standard"));
					instanced = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}

		public Bounds bounds
		{
			get
			{
				TextMesh text = GetComponent<TextMesh>();
				MeshFilter filter = GetComponent<MeshFilter>();
				Bounds local = text != null ? text.LocalBounds() : filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
				Vector3 h = local.extents;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
					world.Encapsulate(transform.TransformPoint(local.center + corner));
				}
				return world;
			}
		}

		/// <summary>
		/// Worked out on each read by projecting the world bounds into every camera whose culling
		/// mask includes this layer. Unity instead reports whether the renderer was drawn during
		/// rendering.
		/// </summary>
		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy)
				{
					return false;
				}
				Bounds b = bounds;
				foreach (Camera camera in Camera.allCameras)
				{
					if ((camera.cullingMask & (1 << gameObject.layer)) == 0)
					{
						continue;
					}
					Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
					Vector3 hi = new Vector3(float.MinValue, float.MinValue, float.MinValue);
					for (int i = 0; i < 8; i++)
					{
						Vector3 corner = b.center + new Vector3((i & 1) == 0 ? -b.extents.x : b.extents.x, (i & 2) == 0 ? -b.extents.y : b.extents.y, (i & 4) == 0 ? -b.extents.z : b.extents.z);
						Vector3 v = camera.WorldToViewportPoint(corner);
						lo = Vector3.Min(lo, v);
						hi = Vector3.Max(hi, v);
					}
					if (hi.z > camera.nearClipPlane && lo.z < camera.farClipPlane && hi.x >= 0f && lo.x <= 1f && hi.y >= 0f && lo.y <= 1f)
					{
						return true;
					}
				}
				return false;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}
}
