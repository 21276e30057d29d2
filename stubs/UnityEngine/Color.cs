// Stand-in for the Unity engine: Color, an RGBA colour with float channels in 0..1.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float _r, float _g, float _b, float _a)
		{
			r = _r;
			g = _g;
			b = _b;
			a = _a;
		}

		public Color(float _r, float _g, float _b)
		{
			r = _r;
			g = _g;
			b = _b;
			a = 1f;
		}

		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }
		public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }

		public static Color Lerp(Color _a, Color _b, float _t)
		{
			_t = Mathf.Clamp01(_t);
			return new Color(_a.r + (_b.r - _a.r) * _t, _a.g + (_b.g - _a.g) * _t, _a.b + (_b.b - _a.b) * _t, _a.a + (_b.a - _a.a) * _t);
		}

		public static Color operator +(Color _a, Color _b)
		{
			return new Color(_a.r + _b.r, _a.g + _b.g, _a.b + _b.b, _a.a + _b.a);
		}

		public static Color operator -(Color _a, Color _b)
		{
			return new Color(_a.r - _b.r, _a.g - _b.g, _a.b - _b.b, _a.a - _b.a);
		}

		public static Color operator *(Color _a, Color _b)
		{
			return new Color(_a.r * _b.r, _a.g * _b.g, _a.b * _b.b, _a.a * _b.a);
		}

		public static Color operator *(Color _a, float _d)
		{
			return new Color(_a.r * _d, _a.g * _d, _a.b * _d, _a.a * _d);
		}

		public static Color operator *(float _d, Color _a)
		{
			return new Color(_a.r * _d, _a.g * _d, _a.b * _d, _a.a * _d);
		}

		public static Color operator /(Color _a, float _d)
		{
			return new Color(_a.r / _d, _a.g / _d, _a.b / _d, _a.a / _d);
		}

		public static bool operator ==(Color _a, Color _b)
		{
			return (float)Math.Sqrt((_a.r - _b.r) * (_a.r - _b.r) + (_a.g - _b.g) * (_a.g - _b.g) + (_a.b - _b.b) * (_a.b - _b.b) + (_a.a - _b.a) * (_a.a - _b.a)) < 1E-05f;
		}

		public static bool operator !=(Color _a, Color _b)
		{
			return !(_a == _b);
		}

		public static implicit operator Vector4(Color _c)
		{
			return new Vector4(_c.r, _c.g, _c.b, _c.a);
		}

		public static implicit operator Color(Vector4 _v)
		{
			return new Color(_v.x, _v.y, _v.z, _v.w);
		}

		public override bool Equals(object _other)
		{
			return _other is Color c && r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(r, g, b, a);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}
}
