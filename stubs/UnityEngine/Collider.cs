// Stand-in for the Unity engine: Collider, BoxCollider and SphereCollider (world-space shapes for raycasts, contacts and triggers).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
					{
						return body;
					}
				}
				return null;
			}
		}

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		public bool Raycast(Ray _ray, out RaycastHit _hitInfo, float _maxDistance)
		{
			_hitInfo = default(RaycastHit);
			float distance;
			Vector3 normal;
			if (!IsLive() || !Intersect(_ray, out distance, out normal) || distance > _maxDistance)
			{
				return false;
			}
			_hitInfo.point = _ray.GetPoint(distance);
			_hitInfo.normal = normal;
			_hitInfo.distance = distance;
			_hitInfo.collider = this;
			return true;
		}

		/// <summary>
		/// Colliders other than boxes and spheres never report a hit in this stub, whereas Unity
		/// raycasts against every collider shape.
		/// </summary>
		internal virtual bool Intersect(Ray _ray, out float _distance, out Vector3 _normal)
		{
			_distance = 0f;
			_normal = Vector3.zero;
			return false;
		}

		internal bool IsLive()
		{
			return this != null && enabled && gameObject.activeInHierarchy;
		}

		internal static float Scale(Transform _transform)
		{
			Vector3 o = _transform.TransformPoint(Vector3.zero);
			float x = (_transform.TransformPoint(Vector3.right) - o).magnitude;
			float y = (_transform.TransformPoint(Vector3.up) - o).magnitude;
			float z = (_transform.TransformPoint(Vector3.forward) - o).magnitude;
			return Mathf.Max(x, Mathf.Max(y, z));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				Vector3 h = size * 0.5f;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
					b.Encapsulate(transform.TransformPoint(center + corner));
				}
				return b;
			}
		}

		internal override bool Intersect(Ray _ray, out float _distance, out Vector3 _normal)
		{
			_distance = 0f;
			_normal = Vector3.zero;
			Vector3 o = transform.InverseTransformPoint(_ray.origin);
			Vector3 d = transform.InverseTransformPoint(_ray.origin + _ray.direction) - o;
			Vector3 lo = center - size * 0.5f;
			Vector3 hi = center + size * 0.5f;
			float enter = float.NegativeInfinity;
			float exit = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
					{
						return false;
					}
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i];
				float t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2)
				{
					float t = t1;
					t1 = t2;
					t2 = t;
				}
				if (t1 > enter)
				{
					enter = t1;
					axis = i;
				}
				exit = Mathf.Min(exit, t2);
			}
			if (axis < 0 || enter > exit || enter < 0f)
			{
				return false;
			}
			Vector3 local = Vector3.zero;
			local[axis] = d[axis] > 0f ? -1f : 1f;
			_distance = enter;
			_normal = (transform.TransformPoint(center + local) - transform.TransformPoint(center)).normalized;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal Vector3 worldCenter
		{
			get { return transform.TransformPoint(center); }
		}

		internal float worldRadius
		{
			get { return radius * Scale(transform); }
		}

		public override Bounds bounds
		{
			get { return new Bounds(worldCenter, Vector3.one * (2f * worldRadius)); }
		}

		internal override bool Intersect(Ray _ray, out float _distance, out Vector3 _normal)
		{
			_distance = 0f;
			_normal = Vector3.zero;
			Vector3 c = worldCenter;
			float r = worldRadius;
			Vector3 m = _ray.origin - c;
			float b = Vector3.Dot(m, _ray.direction);
			float k = m.sqrMagnitude - r * r;
			float disc = b * b - k;
			if (k < 0f || b > 0f || disc < 0f)
			{
				return false;
			}
			_distance = -b - Mathf.Sqrt(disc);
			_normal = (_ray.GetPoint(_distance) - c).normalized;
			return true;
		}
	}
}
