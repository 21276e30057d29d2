// Stand-in for the Unity engine: GameObject, a node of the scene holding components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform transformComponent;
		internal bool activeFlag = true;
		internal bool isAsset;
		internal bool dontDestroyOnLoad;

		/// <summary>
		/// Any string is accepted here, whereas in Unity assigning a tag that is not defined in the
		/// tag manager throws.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is accepted here, whereas Unity logs an error for a layer outside 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string _name)
		{
			name = _name;
			transformComponent = new Transform();
			transformComponent.go = this;
			components.Add(transformComponent);
			Engine.Register(this);
		}

		public GameObject(string _name, params Type[] _components) : this(_name)
		{
			foreach (Type type in _components)
			{
				AddComponent(type);
			}
		}

		public Transform transform
		{
			get { return transformComponent; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeFlag; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = transformComponent.parentTransform;
				return activeFlag && (parent is null || parent.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (activeFlag == value)
			{
				return;
			}
			activeFlag = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type _type)
		{
			if (_type == typeof(Transform))
			{
				return transformComponent;
			}
			if (_type == typeof(RectTransform))
			{
				return GetComponent<RectTransform>() ?? ReplaceTransform();
			}
			foreach (RequireComponent require in _type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (required is not null && GetComponent(required) is null)
					{
						AddComponent(required);
					}
				}
			}
			Component component = (Component)Activator.CreateInstance(_type, true);
			component.go = this;
			components.Add(component);
			Engine.ComponentAdded(component);
			return component;
		}

		RectTransform ReplaceTransform()
		{
			Transform old = transformComponent;
			RectTransform rect = new RectTransform();
			rect.go = this;
			rect.CopyFrom(old);
			components[components.IndexOf(old)] = rect;
			transformComponent = rect;
			old.destroyed = true;
			return rect;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in components)
			{
				if (component is T found)
				{
					return found;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type _type)
		{
			foreach (Component component in components)
			{
				if (_type.IsInstanceOfType(component))
				{
					return component;
				}
			}
			return null;
		}

		public Component GetComponent(string _type)
		{
			foreach (Component component in components)
			{
				for (Type type = component.GetType(); type is not null; type = type.BaseType)
				{
					if (type.Name == _type)
					{
						return component;
					}
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component component in components)
			{
				if (component is T t)
				{
					found.Add(t);
				}
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool _includeInactive)
		{
			List<T> found = new List<T>();
			Collect(this, _includeInactive, found, true);
			return found.Count > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool _includeInactive)
		{
			List<T> found = new List<T>();
			Collect(this, _includeInactive, found, false);
			return found.ToArray();
		}

		static bool Collect<T>(GameObject _go, bool _includeInactive, List<T> _found, bool _firstOnly)
		{
			if (!_includeInactive && !_go.activeInHierarchy)
			{
				return false;
			}
			foreach (Component component in _go.components)
			{
				if (component is T t)
				{
					_found.Add(t);
					if (_firstOnly)
					{
						return true;
					}
				}
			}
			foreach (Transform child in _go.transformComponent.children)
			{
				if (Collect(child.gameObject, _includeInactive, _found, _firstOnly))
				{
					return true;
				}
			}
			return false;
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transformComponent; t is not null; t = t.parentTransform)
			{
				if (t.gameObject.activeInHierarchy)
				{
					T found = t.gameObject.GetComponent<T>();
					if (found is not null)
					{
						return found;
					}
				}
			}
			return default(T);
		}

		public void SendMessage(string _methodName, object _value = null, SendMessageOptions _options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				foreach (Component component in components.ToArray())
				{
					if (component is MonoBehaviour behaviour && behaviour.enabled && !behaviour.destroyed)
					{
						received |= Engine.CallMessage(behaviour, _methodName, _value);
					}
				}
			}
			if (!received && _options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + _methodName + " has no receiver!");
			}
		}

		public static GameObject Find(string _name)
		{
			if (_name.Contains('/'))
			{
				string[] parts = _name.TrimStart('/').Split('/', 2);
				foreach (GameObject go in Engine.objects)
				{
					if (go.transformComponent.parentTransform is null && go.name == parts[0] && go.activeInHierarchy)
					{
						Transform found = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
						if (found is not null && found.gameObject.activeInHierarchy)
						{
							return found.gameObject;
						}
					}
				}
				return null;
			}
			foreach (GameObject go in Engine.objects)
			{
				if (go.name == _name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string _tag)
		{
			GameObject[] found = FindGameObjectsWithTag(_tag);
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// Here a tag that is not defined just gives an empty array, and FindGameObjectWithTag
		/// inherits this; Unity throws for a tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string _tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.objects)
			{
				if (go.tag == _tag && go.activeInHierarchy)
				{
					found.Add(go);
				}
			}
			return found.ToArray();
		}
	}
}
