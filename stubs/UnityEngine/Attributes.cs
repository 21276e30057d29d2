// Stand-in for the Unity engine: the attributes scripts put on their classes and fields (inspector and component hints).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	/// <summary>
	/// Derives straight from Attribute, and so does RangeAttribute below, whereas in Unity both
	/// HeaderAttribute and RangeAttribute derive from PropertyAttribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		public readonly string header;

		public HeaderAttribute(string _header)
		{
			header = _header;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float _min, float _max)
		{
			min = _min;
			max = _max;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;
		public Type m_Type2;

		public RequireComponent(Type _requiredComponent)
		{
			m_Type0 = _requiredComponent;
		}

		public RequireComponent(Type _requiredComponent, Type _requiredComponent2)
		{
			m_Type0 = _requiredComponent;
			m_Type1 = _requiredComponent2;
		}

		public RequireComponent(Type _requiredComponent, Type _requiredComponent2, Type _requiredComponent3)
		{
			m_Type0 = _requiredComponent;
			m_Type1 = _requiredComponent2;
			m_Type2 = _requiredComponent3;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public readonly string componentMenu;

		public AddComponentMenu(string _menuName)
		{
			componentMenu = _menuName;
		}
	}

	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
