// Stand-in for GoKit (tween library): a property a tween changes; it reads its start and end when the tween begins.
using UnityEngine;

public abstract class AbstractTweenProperty
{
	protected bool isRelative;

	public abstract void Prepare(object _target, bool _isFrom);

	public abstract void Apply(float _t);

	protected static Transform ToTransform(object _target)
	{
		GameObject gameObject = _target as GameObject;
		if (gameObject is not null)
		{
			return gameObject.transform;
		}
		return ((Component)_target).transform;
	}
}
