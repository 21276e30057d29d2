// Stand-in for the Unity engine: Bounds, an axis-aligned box given by its center and extents.
using System.Globalization;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 _center, Vector3 _size)
		{
			center = _center;
			extents = _size * 0.5f;
		}

		public Vector3 size
		{
			get { return extents * 2f; }
			set { extents = value * 0.5f; }
		}

		public Vector3 min
		{
			get { return center - extents; }
			set { SetMinMax(value, max); }
		}

		public Vector3 max
		{
			get { return center + extents; }
			set { SetMinMax(min, value); }
		}

		public void SetMinMax(Vector3 _min, Vector3 _max)
		{
			extents = (_max - _min) * 0.5f;
			center = _min + extents;
		}

		public void Encapsulate(Vector3 _point)
		{
			SetMinMax(Vector3.Min(min, _point), Vector3.Max(max, _point));
		}

		public void Encapsulate(Bounds _bounds)
		{
			Encapsulate(_bounds.min);
			Encapsulate(_bounds.max);
		}

		public bool Contains(Vector3 _point)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			return _point.x >= lo.x && _point.x <= hi.x && _point.y >= lo.y && _point.y <= hi.y && _point.z >= lo.z && _point.z <= hi.z;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "Center: {0}, Extents: {1}", center, extents);
		}
	}
}
