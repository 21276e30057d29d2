// Stand-in for the Unity engine: Object, the base of every engine object (a destroyed object equals null).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;

		int instanceId = ++nextId;
		string objectName = "";
		internal bool destroyed;

		public string name
		{
			get { return this is Component c && c.gameObject is not null ? c.gameObject.name : objectName; }
			set
			{
				if (this is Component c && c.gameObject is not null)
				{
					c.gameObject.name = value;
				}
				else
				{
					objectName = value;
				}
			}
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		/// <summary>
		/// Only reference identity counts here, so a destroyed object does not Equals null; Unity's
		/// Equals, like ==, treats a destroyed object as equal to null.
		/// </summary>
		public override bool Equals(object _other)
		{
			return ReferenceEquals(this, _other);
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		public static bool operator ==(Object _a, Object _b)
		{
			bool aNull = _a is null || _a.destroyed;
			bool bNull = _b is null || _b.destroyed;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(_a, _b);
		}

		public static bool operator !=(Object _a, Object _b)
		{
			return !(_a == _b);
		}

		public static implicit operator bool(Object _object)
		{
			return _object != null;
		}

		public static Object Instantiate(Object _original)
		{
			return Engine.Clone(_original, null, false, null, null);
		}

		public static Object Instantiate(Object _original, Vector3 _position, Quaternion _rotation)
		{
			return Engine.Clone(_original, null, false, _position, _rotation);
		}

		public static Object Instantiate(Object _original, Vector3 _position, Quaternion _rotation, Transform _parent)
		{
			return Engine.Clone(_original, _parent, true, _position, _rotation);
		}

		public static Object Instantiate(Object _original, Transform _parent)
		{
			return Engine.Clone(_original, _parent, false, null, null);
		}

		public static Object Instantiate(Object _original, Transform _parent, bool _instantiateInWorldSpace)
		{
			return Engine.Clone(_original, _parent, _instantiateInWorldSpace, null, null);
		}

		public static T Instantiate<T>(T _original) where T : Object
		{
			return (T)Engine.Clone(_original, null, false, null, null);
		}

		public static T Instantiate<T>(T _original, Vector3 _position, Quaternion _rotation) where T : Object
		{
			return (T)Engine.Clone(_original, null, false, _position, _rotation);
		}

		public static T Instantiate<T>(T _original, Vector3 _position, Quaternion _rotation, Transform _parent) where T : Object
		{
			return (T)Engine.Clone(_original, _parent, true, _position, _rotation);
		}

		public static T Instantiate<T>(T _original, Transform _parent) where T : Object
		{
			return (T)Engine.Clone(_original, _parent, false, null, null);
		}

		public static T Instantiate<T>(T _original, Transform _parent, bool _instantiateInWorldSpace) where T : Object
		{
			return (T)Engine.Clone(_original, _parent, _instantiateInWorldSpace, null, null);
		}

		public static void Destroy(Object _object)
		{
			Destroy(_object, 0f);
		}

		public static void Destroy(Object _object, float _delay)
		{
			Engine.QueueDestroy(_object, _delay);
		}

		/// <summary>
		/// Here any object in a hierarchy marks its root; Unity applies this only to root
		/// GameObjects or to components on them, and logs a warning otherwise.
		/// </summary>
		public static void DontDestroyOnLoad(Object _target)
		{
			GameObject go = _target as GameObject ?? (_target as Component)?.gameObject;
			if (go is not null)
			{
				go.transform.root.gameObject.dontDestroyOnLoad = true;
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type _type)
		{
			List<Object> found = Engine.FindObjects(_type, true);
			return found.Count > 0 ? found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<Object> found = Engine.FindObjects(typeof(T), false);
			T[] result = new T[found.Count];
			for (int i = 0; i < found.Count; i++)
			{
				result[i] = (T)found[i];
			}
			return result;
		}

		public static Object[] FindObjectsOfType(Type _type)
		{
			return Engine.FindObjects(_type, false).ToArray();
		}

		internal Object MemberwiseCopy()
		{
			Object copy = (Object)MemberwiseClone();
			copy.instanceId = ++nextId;
			copy.destroyed = false;
			return copy;
		}
	}
}
