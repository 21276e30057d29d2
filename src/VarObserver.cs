/*
 * Watches named fields or properties of Unity objects by reflection. Observe and ObserveProperty
 * look up the member on the static type T and record its current value. Update then re-reads every
 * entry each frame and raises onValueChanged once for each value that differs from the last one
 * seen.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class VarObserver : MonoBehaviour
{
	public delegate void ValueChangedHandler(Object _target, string _name, object _value);
	public event ValueChangedHandler onValueChanged;

	private class Observed
	{
		public Object target;
		public string name;
		public FieldInfo field;
		public PropertyInfo property;
		public object value;

		public object Read()
		{
			return field != null ? field.GetValue(target) : property.GetValue(target, null);
		}
	}

	private List<Observed> observed = new List<Observed>();

	public void Observe<T>(T _target, string _fieldName) where T : Object
	{
		// The lookup uses typeof(T), not the runtime type, so a member declared only on a subclass
		// is not found when T is a base type.
		FieldInfo field = typeof(T).GetField(_fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (field == null)
		{
			Debug.LogWarning("VarObserver: no field " + _fieldName + " in " + typeof(T).Name);
			return;
		}
		Add(new Observed { target = _target, name = _fieldName, field = field });
	}

	public void ObserveProperty<T>(T _target, string _propertyName) where T : Object
	{
		PropertyInfo property = typeof(T).GetProperty(_propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (property == null || !property.CanRead)
		{
			Debug.LogWarning("VarObserver: no property " + _propertyName + " in " + typeof(T).Name);
			return;
		}
		Add(new Observed { target = _target, name = _propertyName, property = property });
	}

	private void Add(Observed _observed)
	{
		// The starting value is read here, so Update reports only later changes.
		_observed.value = _observed.Read();
		observed.Add(_observed);
	}

	void Update()
	{
		foreach (Observed o in observed)
		{
			// A destroyed Unity object compares equal to null, so its entry is skipped but stays
			// in the list.
			if (o.target == null)
				continue;
			object value = o.Read();
			// Reference types are compared with their own Equals, so a list changed in place is
			// the same instance and never counts as a change.
			if (Equals(value, o.value))
				continue;
			o.value = value;
			if (onValueChanged != null)
				onValueChanged(o.target, o.name, value);
		}
	}
}
