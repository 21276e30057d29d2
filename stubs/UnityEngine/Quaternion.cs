// Stand-in for the Unity engine: Quaternion, rotations (Euler angles in degrees, applied Z, then X, then Y).
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Quaternion
	{
		public const float kEpsilon = 1E-06f;

		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float _x, float _y, float _z, float _w)
		{
			x = _x;
			y = _y;
			z = _z;
			w = _w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public Vector3 eulerAngles
		{
			get
			{
				float m00 = 1f - 2f * (y * y + z * z);
				float m02 = 2f * (x * z + w * y);
				float m10 = 2f * (x * y + w * z);
				float m11 = 1f - 2f * (x * x + z * z);
				float m12 = 2f * (y * z - w * x);
				float m20 = 2f * (x * z - w * y);
				float m22 = 1f - 2f * (x * x + y * y);
				float ex = (float)Math.Asin(Mathf.Clamp(-m12, -1f, 1f));
				float ey;
				float ez;
				if (Math.Abs(m12) < 0.99999f)
				{
					ey = (float)Math.Atan2(m02, m22);
					ez = (float)Math.Atan2(m10, m11);
				}
				else
				{
					ey = (float)Math.Atan2(-m20, m00);
					ez = 0f;
				}
				return new Vector3(Mathf.Repeat(ex * Mathf.Rad2Deg, 360f), Mathf.Repeat(ey * Mathf.Rad2Deg, 360f), Mathf.Repeat(ez * Mathf.Rad2Deg, 360f));
			}
			set
			{
				this = Euler(value);
			}
		}

		public Quaternion normalized
		{
			get
			{
				float mag = (float)Math.Sqrt(Dot(this, this));
				if (mag < Mathf.Epsilon)
				{
					return identity;
				}
				return new Quaternion(x / mag, y / mag, z / mag, w / mag);
			}
		}

		public static Quaternion Euler(float _x, float _y, float _z)
		{
			return AngleAxis(_y, Vector3.up) * AngleAxis(_x, Vector3.right) * AngleAxis(_z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 _euler)
		{
			return Euler(_euler.x, _euler.y, _euler.z);
		}

		public static Quaternion AngleAxis(float _angle, Vector3 _axis)
		{
			Vector3 axis = _axis.normalized;
			if (axis.sqrMagnitude == 0f)
			{
				return identity;
			}
			float half = _angle * Mathf.Deg2Rad * 0.5f;
			float s = (float)Math.Sin(half);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
		}

		public static Quaternion LookRotation(Vector3 _forward)
		{
			return LookRotation(_forward, Vector3.up);
		}

		public static Quaternion LookRotation(Vector3 _forward, Vector3 _upwards)
		{
			Vector3 f = _forward.normalized;
			// A zero forward vector returns identity silently, unlike Unity, which also logs that
			// the look rotation viewing vector is zero.
			if (f.sqrMagnitude == 0f)
			{
				return identity;
			}
			Vector3 r = Vector3.Cross(_upwards, f);
			if (r.sqrMagnitude < 1E-10f)
			{
				return FromToRotation(Vector3.forward, f);
			}
			r.Normalize();
			return FromAxes(r, Vector3.Cross(f, r), f);
		}

		public static Quaternion FromToRotation(Vector3 _fromDirection, Vector3 _toDirection)
		{
			Vector3 axis = Vector3.Cross(_fromDirection, _toDirection);
			float angle = Vector3.Angle(_fromDirection, _toDirection);
			if (axis.sqrMagnitude < 1E-10f)
			{
				if (angle < 90f)
				{
					return identity;
				}
				axis = Vector3.Cross(_fromDirection, Vector3.right);
				if (axis.sqrMagnitude < 1E-10f)
				{
					axis = Vector3.Cross(_fromDirection, Vector3.up);
				}
			}
			return AngleAxis(angle, axis);
		}

		private static Quaternion FromAxes(Vector3 _right, Vector3 _up, Vector3 _forward)
		{
			float m00 = _right.x, m01 = _up.x, m02 = _forward.x;
			float m10 = _right.y, m11 = _up.y, m12 = _forward.y;
			float m20 = _right.z, m21 = _up.z, m22 = _forward.z;
			float trace = m00 + m11 + m22;
			if (trace > 0f)
			{
				float s = (float)Math.Sqrt(trace + 1f) * 2f;
				return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			if (m00 > m11 && m00 > m22)
			{
				float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
				return new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			if (m11 > m22)
			{
				float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
				return new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			float s2 = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
			return new Quaternion((m02 + m20) / s2, (m12 + m21) / s2, 0.25f * s2, (m10 - m01) / s2);
		}

		public static Quaternion Inverse(Quaternion _rotation)
		{
			return new Quaternion(-_rotation.x, -_rotation.y, -_rotation.z, _rotation.w);
		}

		public static float Dot(Quaternion _a, Quaternion _b)
		{
			return _a.x * _b.x + _a.y * _b.y + _a.z * _b.z + _a.w * _b.w;
		}

		public static float Angle(Quaternion _a, Quaternion _b)
		{
			float dot = Math.Min(Math.Abs(Dot(_a, _b)), 1f);
			return dot > 1f - kEpsilon ? 0f : (float)Math.Acos(dot) * 2f * Mathf.Rad2Deg;
		}

		public static Quaternion Lerp(Quaternion _a, Quaternion _b, float _t)
		{
			_t = Mathf.Clamp01(_t);
			float sign = Dot(_a, _b) < 0f ? -1f : 1f;
			float u = 1f - _t;
			float v = _t * sign;
			return new Quaternion(_a.x * u + _b.x * v, _a.y * u + _b.y * v, _a.z * u + _b.z * v, _a.w * u + _b.w * v).normalized;
		}

		public static Quaternion Slerp(Quaternion _a, Quaternion _b, float _t)
		{
			_t = Mathf.Clamp01(_t);
			float dot = Dot(_a, _b);
			float sign = 1f;
			if (dot < 0f)
			{
				dot = -dot;
				sign = -1f;
			}
			if (dot > 0.9995f)
			{
				return Lerp(_a, _b, _t);
			}
			float theta = (float)Math.Acos(dot);
			float sinTheta = (float)Math.Sin(theta);
			float u = (float)Math.Sin((1f - _t) * theta) / sinTheta;
			float v = (float)Math.Sin(_t * theta) / sinTheta * sign;
			return new Quaternion(_a.x * u + _b.x * v, _a.y * u + _b.y * v, _a.z * u + _b.z * v, _a.w * u + _b.w * v).normalized;
		}

		public static Quaternion operator *(Quaternion _lhs, Quaternion _rhs)
		{
			return new Quaternion(
				_lhs.w * _rhs.x + _lhs.x * _rhs.w + _lhs.y * _rhs.z - _lhs.z * _rhs.y,
				_lhs.w * _rhs.y + _lhs.y * _rhs.w + _lhs.z * _rhs.x - _lhs.x * _rhs.z,
				_lhs.w * _rhs.z + _lhs.z * _rhs.w + _lhs.x * _rhs.y - _lhs.y * _rhs.x,
				_lhs.w * _rhs.w - _lhs.x * _rhs.x - _lhs.y * _rhs.y - _lhs.z * _rhs.z);
		}

		public static Vector3 operator *(Quaternion _rotation, Vector3 _point)
		{
			Quaternion q = _rotation;
			float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z;
			float xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z;
			float wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;
			return new Vector3(
				(1f - 2f * (yy + zz)) * _point.x + 2f * (xy - wz) * _point.y + 2f * (xz + wy) * _point.z,
				2f * (xy + wz) * _point.x + (1f - 2f * (xx + zz)) * _point.y + 2f * (yz - wx) * _point.z,
				2f * (xz - wy) * _point.x + 2f * (yz + wx) * _point.y + (1f - 2f * (xx + yy)) * _point.z);
		}

		public static bool operator ==(Quaternion _a, Quaternion _b)
		{
			return Dot(_a, _b) > 1f - kEpsilon;
		}

		public static bool operator !=(Quaternion _a, Quaternion _b)
		{
			return !(_a == _b);
		}

		public override bool Equals(object _other)
		{
			return _other is Quaternion q && x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(x, y, z, w);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}
}
