// Stand-in for the Unity engine: Mathf, float maths helpers.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public static readonly float Epsilon = float.Epsilon;

		public static float Sin(float _f)
		{
			return (float)Math.Sin(_f);
		}

		public static float Cos(float _f)
		{
			return (float)Math.Cos(_f);
		}

		public static float Tan(float _f)
		{
			return (float)Math.Tan(_f);
		}

		public static float Atan(float _f)
		{
			return (float)Math.Atan(_f);
		}

		public static float Atan2(float _y, float _x)
		{
			return (float)Math.Atan2(_y, _x);
		}

		public static float Sqrt(float _f)
		{
			return (float)Math.Sqrt(_f);
		}

		public static float Abs(float _f)
		{
			return Math.Abs(_f);
		}

		public static int Abs(int _value)
		{
			return Math.Abs(_value);
		}

		public static float Sign(float _f)
		{
			return _f >= 0f ? 1f : -1f;
		}

		public static float Min(float _a, float _b)
		{
			return _a < _b ? _a : _b;
		}

		public static int Min(int _a, int _b)
		{
			return _a < _b ? _a : _b;
		}

		public static float Max(float _a, float _b)
		{
			return _a > _b ? _a : _b;
		}

		public static int Max(int _a, int _b)
		{
			return _a > _b ? _a : _b;
		}

		public static float Floor(float _f)
		{
			return (float)Math.Floor(_f);
		}

		public static int FloorToInt(float _f)
		{
			return (int)Math.Floor(_f);
		}

		public static int RoundToInt(float _f)
		{
			return (int)Math.Round(_f);
		}

		public static float Clamp(float _value, float _min, float _max)
		{
			if (_value < _min)
			{
				return _min;
			}
			return _value > _max ? _max : _value;
		}

		public static int Clamp(int _value, int _min, int _max)
		{
			if (_value < _min)
			{
				return _min;
			}
			return _value > _max ? _max : _value;
		}

		public static float Clamp01(float _value)
		{
			return Clamp(_value, 0f, 1f);
		}

		public static float Lerp(float _a, float _b, float _t)
		{
			return _a + (_b - _a) * Clamp01(_t);
		}

		public static float MoveTowards(float _current, float _target, float _maxDelta)
		{
			if (Abs(_target - _current) <= _maxDelta)
			{
				return _target;
			}
			return _current + Sign(_target - _current) * _maxDelta;
		}

		public static float Repeat(float _t, float _length)
		{
			return Clamp(_t - Floor(_t / _length) * _length, 0f, _length);
		}

		public static float DeltaAngle(float _current, float _target)
		{
			float delta = Repeat(_target - _current, 360f);
			return delta > 180f ? delta - 360f : delta;
		}

		public static bool Approximately(float _a, float _b)
		{
			return Abs(_b - _a) < Max(1E-06f * Max(Abs(_a), Abs(_b)), Epsilon * 8f);
		}
	}
}
