// Stand-in for the Unity engine: Matrix4x4, a 4x4 transform matrix (column vectors, OpenGL-style projections).
using System;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		public static Matrix4x4 zero { get { return new Matrix4x4(); } }

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = 1f;
				m.m11 = 1f;
				m.m22 = 1f;
				m.m33 = 1f;
				return m;
			}
		}

		public float this[int _row, int _column]
		{
			get { return this[_row + _column * 4]; }
			set { this[_row + _column * 4] = value; }
		}

		public float this[int _index]
		{
			get
			{
				switch (_index)
				{
					case 0: return m00;
					case 1: return m10;
					case 2: return m20;
					case 3: return m30;
					case 4: return m01;
					case 5: return m11;
					case 6: return m21;
					case 7: return m31;
					case 8: return m02;
					case 9: return m12;
					case 10: return m22;
					case 11: return m32;
					case 12: return m03;
					case 13: return m13;
					case 14: return m23;
					case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch (_index)
				{
					case 0: m00 = value; break;
					case 1: m10 = value; break;
					case 2: m20 = value; break;
					case 3: m30 = value; break;
					case 4: m01 = value; break;
					case 5: m11 = value; break;
					case 6: m21 = value; break;
					case 7: m31 = value; break;
					case 8: m02 = value; break;
					case 9: m12 = value; break;
					case 10: m22 = value; break;
					case 11: m32 = value; break;
					case 12: m03 = value; break;
					case 13: m13 = value; break;
					case 14: m23 = value; break;
					case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		public Matrix4x4 inverse
		{
			get
			{
				double[,] a = new double[4, 8];
				for (int r = 0; r < 4; r++)
				{
					for (int c = 0; c < 4; c++)
					{
						a[r, c] = this[r, c];
					}
					a[r, r + 4] = 1.0;
				}
				for (int c = 0; c < 4; c++)
				{
					int pivot = c;
					for (int r = c + 1; r < 4; r++)
					{
						if (Math.Abs(a[r, c]) > Math.Abs(a[pivot, c]))
						{
							pivot = r;
						}
					}
					if (Math.Abs(a[pivot, c]) < 1e-12)
					{
						return zero;
					}
					for (int k = 0; k < 8; k++)
					{
						double tmp = a[c, k];
						a[c, k] = a[pivot, k];
						a[pivot, k] = tmp;
					}
					double div = a[c, c];
					for (int k = 0; k < 8; k++)
					{
						a[c, k] /= div;
					}
					for (int r = 0; r < 4; r++)
					{
						if (r != c && a[r, c] != 0.0)
						{
							double f = a[r, c];
							for (int k = 0; k < 8; k++)
							{
								a[r, k] -= f * a[c, k];
							}
						}
					}
				}
				Matrix4x4 result = new Matrix4x4();
				for (int r = 0; r < 4; r++)
				{
					for (int c = 0; c < 4; c++)
					{
						result[r, c] = (float)a[r, c + 4];
					}
				}
				return result;
			}
		}

		public void SetColumn(int _index, Vector4 _column)
		{
			this[0, _index] = _column.x;
			this[1, _index] = _column.y;
			this[2, _index] = _column.z;
			this[3, _index] = _column.w;
		}

		public Vector3 MultiplyPoint(Vector3 _point)
		{
			Vector3 p = MultiplyPoint3x4(_point);
			float w = m30 * _point.x + m31 * _point.y + m32 * _point.z + m33;
			return p / w;
		}

		public Vector3 MultiplyPoint3x4(Vector3 _point)
		{
			return new Vector3(
				m00 * _point.x + m01 * _point.y + m02 * _point.z + m03,
				m10 * _point.x + m11 * _point.y + m12 * _point.z + m13,
				m20 * _point.x + m21 * _point.y + m22 * _point.z + m23);
		}

		public Vector3 MultiplyVector(Vector3 _vector)
		{
			return new Vector3(
				m00 * _vector.x + m01 * _vector.y + m02 * _vector.z,
				m10 * _vector.x + m11 * _vector.y + m12 * _vector.z,
				m20 * _vector.x + m21 * _vector.y + m22 * _vector.z);
		}

		public static Matrix4x4 Scale(Vector3 _scale)
		{
			Matrix4x4 m = new Matrix4x4();
			m.m00 = _scale.x;
			m.m11 = _scale.y;
			m.m22 = _scale.z;
			m.m33 = 1f;
			return m;
		}

		public static Matrix4x4 Translate(Vector3 _vector)
		{
			Matrix4x4 m = identity;
			m.m03 = _vector.x;
			m.m13 = _vector.y;
			m.m23 = _vector.z;
			return m;
		}

		public static Matrix4x4 Rotate(Quaternion _q)
		{
			Matrix4x4 m = identity;
			m.SetColumn(0, ToVector4(_q * Vector3.right, 0f));
			m.SetColumn(1, ToVector4(_q * Vector3.up, 0f));
			m.SetColumn(2, ToVector4(_q * Vector3.forward, 0f));
			return m;
		}

		public static Matrix4x4 TRS(Vector3 _position, Quaternion _rotation, Vector3 _scale)
		{
			return Translate(_position) * Rotate(_rotation) * Scale(_scale);
		}

		public static Matrix4x4 Perspective(float _fov, float _aspect, float _zNear, float _zFar)
		{
			float f = 1f / (float)Math.Tan(_fov * Mathf.Deg2Rad * 0.5f);
			Matrix4x4 m = new Matrix4x4();
			m.m00 = f / _aspect;
			m.m11 = f;
			m.m22 = -(_zFar + _zNear) / (_zFar - _zNear);
			m.m23 = -2f * _zFar * _zNear / (_zFar - _zNear);
			m.m32 = -1f;
			return m;
		}

		public static Matrix4x4 Ortho(float _left, float _right, float _bottom, float _top, float _zNear, float _zFar)
		{
			Matrix4x4 m = identity;
			m.m00 = 2f / (_right - _left);
			m.m11 = 2f / (_top - _bottom);
			m.m22 = -2f / (_zFar - _zNear);
			m.m03 = -(_right + _left) / (_right - _left);
			m.m13 = -(_top + _bottom) / (_top - _bottom);
			m.m23 = -(_zFar + _zNear) / (_zFar - _zNear);
			return m;
		}

		private static Vector4 ToVector4(Vector3 _v, float _w)
		{
			return new Vector4(_v.x, _v.y, _v.z, _w);
		}

		public static Matrix4x4 operator *(Matrix4x4 _lhs, Matrix4x4 _rhs)
		{
			Matrix4x4 m = new Matrix4x4();
			for (int r = 0; r < 4; r++)
			{
				for (int c = 0; c < 4; c++)
				{
					m[r, c] = _lhs[r, 0] * _rhs[0, c] + _lhs[r, 1] * _rhs[1, c] + _lhs[r, 2] * _rhs[2, c] + _lhs[r, 3] * _rhs[3, c];
				}
			}
			return m;
		}

		public static Vector4 operator *(Matrix4x4 _lhs, Vector4 _vector)
		{
			return new Vector4(
				_lhs.m00 * _vector.x + _lhs.m01 * _vector.y + _lhs.m02 * _vector.z + _lhs.m03 * _vector.w,
				_lhs.m10 * _vector.x + _lhs.m11 * _vector.y + _lhs.m12 * _vector.z + _lhs.m13 * _vector.w,
				_lhs.m20 * _vector.x + _lhs.m21 * _vector.y + _lhs.m22 * _vector.z + _lhs.m23 * _vector.w,
				_lhs.m30 * _vector.x + _lhs.m31 * _vector.y + _lhs.m32 * _vector.z + _lhs.m33 * _vector.w);
		}
	}
}
