// Stand-in for GoKit (tween library): a float field or property of any target object, found by name.
using System;
using System.Reflection;

public class FloatTweenProperty : AbstractTweenProperty
{
	private string propertyName;
	private float value;
	private float startValue;
	private float endValue;
	private object target;
	private PropertyInfo propertyInfo;
	private FieldInfo fieldInfo;

	public FloatTweenProperty(string _propertyName, float _value, bool _isRelative)
	{
		propertyName = _propertyName;
		value = _value;
		isRelative = _isRelative;
	}

	public override void Prepare(object _target, bool _isFrom)
	{
		target = _target;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		propertyInfo = _target.GetType().GetProperty(propertyName, flags);
		if (propertyInfo == null)
		{
			fieldInfo = _target.GetType().GetField(propertyName, flags);
		}
		float current = Convert.ToSingle(propertyInfo != null ? propertyInfo.GetValue(target) : fieldInfo.GetValue(target));
		float given = isRelative ? current + value : value;
		startValue = _isFrom ? given : current;
		endValue = _isFrom ? current : given;
	}

	public override void Apply(float _t)
	{
		float current = startValue + (endValue - startValue) * _t;
		if (propertyInfo != null)
		{
			propertyInfo.SetValue(target, Convert.ChangeType(current, propertyInfo.PropertyType));
		}
		else
		{
			fieldInfo.SetValue(target, Convert.ChangeType(current, fieldInfo.FieldType));
		}
	}
}
