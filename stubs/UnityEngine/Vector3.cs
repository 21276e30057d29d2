// Stand-in for the Unity engine: Vector3, a 3D vector (left-handed, Y up).
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector3
	{
		public const float kEpsilon = 1E-05f;

		public float x;
		public float y;
		public float z;

		public Vector3(float _x, float _y, float _z)
		{
			x = _x;
			y = _y;
			z = _z;
		}

		public Vector3(float _x, float _y)
		{
			x = _x;
			y = _y;
			z = 0f;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

		public float this[int _index]
		{
			get
			{
				switch (_index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
			set
			{
				switch (_index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
		}

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { return Normalize(this); } }

		public void Set(float _x, float _y, float _z)
		{
			x = _x;
			y = _y;
			z = _z;
		}

		public void Normalize()
		{
			this = Normalize(this);
		}

		public static Vector3 Normalize(Vector3 _v)
		{
			float mag = _v.magnitude;
			return mag > kEpsilon ? _v / mag : zero;
		}

		public static float Dot(Vector3 _a, Vector3 _b)
		{
			return _a.x * _b.x + _a.y * _b.y + _a.z * _b.z;
		}

		public static Vector3 Cross(Vector3 _a, Vector3 _b)
		{
			return new Vector3(_a.y * _b.z - _a.z * _b.y, _a.z * _b.x - _a.x * _b.z, _a.x * _b.y - _a.y * _b.x);
		}

		public static float Distance(Vector3 _a, Vector3 _b)
		{
			return (_a - _b).magnitude;
		}

		public static Vector3 Scale(Vector3 _a, Vector3 _b)
		{
			return new Vector3(_a.x * _b.x, _a.y * _b.y, _a.z * _b.z);
		}

		public static Vector3 Min(Vector3 _a, Vector3 _b)
		{
			return new Vector3(Math.Min(_a.x, _b.x), Math.Min(_a.y, _b.y), Math.Min(_a.z, _b.z));
		}

		public static Vector3 Max(Vector3 _a, Vector3 _b)
		{
			return new Vector3(Math.Max(_a.x, _b.x), Math.Max(_a.y, _b.y), Math.Max(_a.z, _b.z));
		}

		public static Vector3 Lerp(Vector3 _a, Vector3 _b, float _t)
		{
			return LerpUnclamped(_a, _b, Mathf.Clamp01(_t));
		}

		public static Vector3 LerpUnclamped(Vector3 _a, Vector3 _b, float _t)
		{
			return new Vector3(_a.x + (_b.x - _a.x) * _t, _a.y + (_b.y - _a.y) * _t, _a.z + (_b.z - _a.z) * _t);
		}

		public static Vector3 MoveTowards(Vector3 _current, Vector3 _target, float _maxDistanceDelta)
		{
			Vector3 delta = _target - _current;
			float dist = delta.magnitude;
			if (dist <= _maxDistanceDelta || dist == 0f)
			{
				return _target;
			}
			return _current + delta / dist * _maxDistanceDelta;
		}

		public static float Angle(Vector3 _from, Vector3 _to)
		{
			float denominator = (float)Math.Sqrt(_from.sqrMagnitude * _to.sqrMagnitude);
			if (denominator < 1E-15f)
			{
				return 0f;
			}
			return (float)Math.Acos(Mathf.Clamp(Dot(_from, _to) / denominator, -1f, 1f)) * Mathf.Rad2Deg;
		}

		public static Vector3 Project(Vector3 _vector, Vector3 _onNormal)
		{
			float sqrMag = _onNormal.sqrMagnitude;
			if (sqrMag < float.Epsilon)
			{
				return zero;
			}
			return _onNormal * (Dot(_vector, _onNormal) / sqrMag);
		}

		public static Vector3 operator +(Vector3 _a, Vector3 _b)
		{
			return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z);
		}

		public static Vector3 operator -(Vector3 _a, Vector3 _b)
		{
			return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z);
		}

		public static Vector3 operator -(Vector3 _a)
		{
			return new Vector3(-_a.x, -_a.y, -_a.z);
		}

		public static Vector3 operator *(Vector3 _a, float _d)
		{
			return new Vector3(_a.x * _d, _a.y * _d, _a.z * _d);
		}

		public static Vector3 operator *(float _d, Vector3 _a)
		{
			return new Vector3(_a.x * _d, _a.y * _d, _a.z * _d);
		}

		public static Vector3 operator /(Vector3 _a, float _d)
		{
			return new Vector3(_a.x / _d, _a.y / _d, _a.z / _d);
		}

		public static bool operator ==(Vector3 _a, Vector3 _b)
		{
			return (_a - _b).sqrMagnitude < kEpsilon * kEpsilon;
		}

		public static bool operator !=(Vector3 _a, Vector3 _b)
		{
			return !(_a == _b);
		}

		public override bool Equals(object _other)
		{
			return _other is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(x, y, z);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}
}
