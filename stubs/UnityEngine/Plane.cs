// Stand-in for the Unity engine: Plane, a normal and the distance from the origin (points p with Dot(normal, p) + distance = 0).
namespace UnityEngine
{
	public struct Plane
	{
		public Vector3 normal;
		public float distance;

		public Plane(Vector3 _inNormal, Vector3 _inPoint)
		{
			normal = _inNormal.normalized;
			distance = -Vector3.Dot(normal, _inPoint);
		}

		public Plane(Vector3 _a, Vector3 _b, Vector3 _c)
		{
			normal = Vector3.Cross(_b - _a, _c - _a).normalized;
			distance = -Vector3.Dot(normal, _a);
		}

		public void SetNormalAndPosition(Vector3 _inNormal, Vector3 _inPoint)
		{
			normal = _inNormal.normalized;
			distance = -Vector3.Dot(normal, _inPoint);
		}

		public bool Raycast(Ray _ray, out float _enter)
		{
			float vdot = Vector3.Dot(_ray.direction, normal);
			float ndot = -Vector3.Dot(_ray.origin, normal) - distance;
			if (Mathf.Approximately(vdot, 0f))
			{
				_enter = 0f;
				return false;
			}
			_enter = ndot / vdot;
			return _enter > 0f;
		}
	}
}
