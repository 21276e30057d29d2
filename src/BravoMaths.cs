/*
 * Vector helpers for rotation, signed angles and plane projection, plus a non-negative modulo and
 * a routine that moves a hierarchy onto a layer a given camera renders.
 */
using UnityEngine;

public static class BravoMaths
{
	public static Vector3 RotatePointAroundAxis(Vector3 _pivot, Vector3 _axis, float _degrees, Vector3 _point)
	{
		return _pivot + Quaternion.AngleAxis(_degrees, _axis) * (_point - _pivot);
	}

	public static float GetSignedAngle(Vector3 _normal, Vector3 _from, Vector3 _to)
	{
		Vector3 from = VectorProjectionOverPlane(_from, _normal);
		Vector3 to = VectorProjectionOverPlane(_to, _normal);
		// Near-zero projections have no direction, so 0 is returned.
		if (from.sqrMagnitude < 1e-12f || to.sqrMagnitude < 1e-12f)
			return 0f;
		float angle = Vector3.Angle(from, to);
		// The sign comes from the cross product against the normal. With normal up, forward to
		// right gives +90 and right to forward gives -90.
		return Vector3.Dot(_normal, Vector3.Cross(from, to)) < 0f ? -angle : angle;
	}

	public static int Mod(int _value, int _modulus)
	{
		// -1 mod 4 gives -1 here and 3 after the correction; a zero modulus throws.
		int r = _value % _modulus;
		return r < 0 ? r + _modulus : r;
	}

	public static Vector3 VectorProjectionOverPlane(Vector3 _vector, Vector3 _planeNormal)
	{
		Vector3 n = _planeNormal.normalized;
		return _vector - Vector3.Dot(_vector, n) * n;
	}

	public static void SetCameraRenderRecursive(Transform _root, Camera _camera)
	{
		int layer = -1;
		// Picks the lowest layer in the mask. A mask of 0 leaves the hierarchy unchanged.
		for (int i = 0; i < 32 && layer < 0; i++)
		{
			if ((_camera.cullingMask & (1 << i)) != 0)
				layer = i;
		}
		if (layer < 0)
			return;
		SetLayer(_root, _camera.cullingMask, layer);
	}

	private static void SetLayer(Transform _t, int _mask, int _layer)
	{
		// Objects already on a rendered layer keep it. For example, with layers 8 and 9 in the
		// mask, an object on 9 stays and one on 0 moves to 8.
		if ((_mask & (1 << _t.gameObject.layer)) == 0)
			_t.gameObject.layer = _layer;
		foreach (Transform child in _t)
			SetLayer(child, _mask, _layer);
	}
}
