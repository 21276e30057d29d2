// Stand-in for the Unity engine: Rect, a 2D rectangle from its bottom-left corner (x, y) and size.
using System.Globalization;

namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float _x, float _y, float _width, float _height)
		{
			x = _x;
			y = _y;
			width = _width;
			height = _height;
		}

		/// <summary>
		/// These edges, position, size and center can only be read here. In Unity they can also be
		/// set.
		/// </summary>
		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }
		public Vector2 position { get { return new Vector2(x, y); } }
		public Vector2 size { get { return new Vector2(width, height); } }
		public Vector2 center { get { return new Vector2(x + width * 0.5f, y + height * 0.5f); } }

		public bool Contains(Vector2 _point)
		{
			return _point.x >= xMin && _point.x < xMax && _point.y >= yMin && _point.y < yMax;
		}

		public static bool operator ==(Rect _a, Rect _b)
		{
			return _a.x == _b.x && _a.y == _b.y && _a.width == _b.width && _a.height == _b.height;
		}

		public static bool operator !=(Rect _a, Rect _b)
		{
			return !(_a == _b);
		}

		public override bool Equals(object _other)
		{
			return _other is Rect r && this == r;
		}

		public override int GetHashCode()
		{
			return System.HashCode.Combine(x, y, width, height);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
	}
}
