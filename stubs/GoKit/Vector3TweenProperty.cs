// Stand-in for GoKit (tween library): position, local position and scale of a target's transform.
using UnityEngine;

public class Vector3TweenProperty : AbstractTweenProperty
{
	public enum Kind
	{
		Position,
		LocalPosition,
		LocalScale,
		WorldScale
	}

	private Kind kind;
	private Vector3 value;
	private Vector3 startValue;
	private Vector3 endValue;
	private Transform transform;

	public Vector3TweenProperty(Kind _kind, Vector3 _value, bool _isRelative)
	{
		kind = _kind;
		value = _value;
		isRelative = _isRelative;
	}

	public override void Prepare(object _target, bool _isFrom)
	{
		transform = ToTransform(_target);
		Vector3 current = Get();
		Vector3 given = isRelative ? current + value : value;
		startValue = _isFrom ? given : current;
		endValue = _isFrom ? current : given;
	}

	public override void Apply(float _t)
	{
		Set(startValue + (endValue - startValue) * _t);
	}

	private Vector3 Get()
	{
		switch (kind)
		{
			case Kind.Position:
				return transform.position;
			case Kind.LocalPosition:
				return transform.localPosition;
			case Kind.LocalScale:
				return transform.localScale;
			default:
				Vector3 parentScale = ParentScale();
				Vector3 local = transform.localScale;
				return new Vector3(local.x * parentScale.x, local.y * parentScale.y, local.z * parentScale.z);
		}
	}

	private void Set(Vector3 _value)
	{
		switch (kind)
		{
			case Kind.Position:
				transform.position = _value;
				break;
			case Kind.LocalPosition:
				transform.localPosition = _value;
				break;
			case Kind.LocalScale:
				transform.localScale = _value;
				break;
			default:
				Vector3 parentScale = ParentScale();
				transform.localScale = new Vector3(Divide(_value.x, parentScale.x), Divide(_value.y, parentScale.y), Divide(_value.z, parentScale.z));
				break;
		}
	}

	private Vector3 ParentScale()
	{
		Vector3 scale = Vector3.one;
		for (Transform parent = transform.parent; parent != null; parent = parent.parent)
		{
			Vector3 local = parent.localScale;
			scale = new Vector3(scale.x * local.x, scale.y * local.y, scale.z * local.z);
		}
		return scale;
	}

	private static float Divide(float _value, float _by)
	{
		return _by != 0f ? _value / _by : _value;
	}
}
