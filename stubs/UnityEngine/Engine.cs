// Stand-in for the Unity engine: the player loop and object registry, driven by the host (Step, Quit, Reset, Build, BuildAsset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		sealed class Messages
		{
			public MethodInfo awake;
			public MethodInfo onEnable;
			public MethodInfo start;
			public MethodInfo fixedUpdate;
			public MethodInfo update;
			public MethodInfo lateUpdate;
			public MethodInfo onGUI;
			public MethodInfo onDisable;
			public MethodInfo onDestroy;
			public MethodInfo onApplicationQuit;
		}

		const BindingFlags declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();
		static readonly Dictionary<(Type, string), List<MethodInfo>> sendCache = new Dictionary<(Type, string), List<MethodInfo>>();
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static int buildDepth;
		static int assetDepth;

		public static void Step(float _dt = 1f / 60f)
		{
			Time.BeginFrame(_dt);
			Input.BeginFrame();
			RunStarts();
			// Unlike Unity, there is no Time.maximumDeltaTime cap, so every fixed step that fits
			// runs; a _dt of 0.1 with a fixedDeltaTime of 0.02 runs five FixedUpdates.
			while (Time.fixedTimeValue + Time.fixedDeltaTime <= Time.timeValue + 1e-6)
			{
				Time.fixedTimeValue += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				try
				{
					RunStarts();
					Run(m => m.fixedUpdate);
					try
					{
						Physics.Simulate(Time.fixedDeltaTime);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
					RunCoroutines(Coroutine.Phase.FixedUpdate);
				}
				finally
				{
					Time.inFixedStep = false;
				}
			}
			RunStarts();
			Run(m => m.update);
			RunCoroutines(Coroutine.Phase.Frame);
			Run(m => m.lateUpdate);
			GUI.labels.Clear();
			// OnGUI runs once per frame here, while Unity may call it several times a frame, once
			// per GUI event.
			Run(m => m.onGUI);
			RunCoroutines(Coroutine.Phase.EndOfFrame);
			RunDestroyQueue();
			SceneManager.LoadPending();
		}

		public static void Quit()
		{
			Run(m => m.onApplicationQuit);
		}

		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && go.transform.parentTransform is null)
				{
					DestroyNow(go);
				}
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			buildDepth = 0;
			assetDepth = 0;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			Resources.ClearCache();
			SceneManager.Reset();
		}

		/// <summary>
		/// Unity's AddComponent on an active object runs Awake and OnEnable at once, but components
		/// added inside Build wait until the outermost Build returns, and then every registered
		/// object is woken.
		/// </summary>
		public static void Build(Action _build)
		{
			buildDepth++;
			try
			{
				_build();
			}
			finally
			{
				buildDepth--;
			}
			if (buildDepth == 0)
			{
				foreach (GameObject go in objects.ToArray())
				{
					Wake(go);
				}
			}
		}

		public static T BuildAsset<T>(Func<T> _build)
		{
			assetDepth++;
			try
			{
				return _build();
			}
			finally
			{
				assetDepth--;
			}
		}

		internal static void Register(GameObject _go)
		{
			if (assetDepth > 0)
			{
				_go.isAsset = true;
			}
			else
			{
				objects.Add(_go);
			}
		}

		internal static void ComponentAdded(Component _component)
		{
			if (_component is Behaviour behaviour && !_component.gameObject.isAsset)
			{
				behaviours.Add(behaviour);
				RefreshBehaviour(behaviour);
			}
		}

		internal static void Refresh(GameObject _go)
		{
			foreach (Component component in _go.components.ToArray())
			{
				if (component is Behaviour behaviour)
				{
					RefreshBehaviour(behaviour);
				}
			}
			foreach (Transform child in _go.transform.children.ToArray())
			{
				Refresh(child.gameObject);
			}
		}

		static void Wake(GameObject _go)
		{
			foreach (Component component in _go.components.ToArray())
			{
				if (component is Behaviour behaviour)
				{
					RefreshBehaviour(behaviour);
				}
			}
		}

		internal static void RefreshBehaviour(Behaviour _behaviour)
		{
			GameObject go = _behaviour.gameObject;
			if (go.isAsset || buildDepth > 0 || _behaviour.destroyed)
			{
				return;
			}
			if (!_behaviour.awoken && go.activeInHierarchy)
			{
				_behaviour.awoken = true;
				Call(_behaviour, GetMessages(_behaviour).awake);
			}
			bool active = go.activeInHierarchy;
			bool enable = active && _behaviour.enabled && !_behaviour.destroyed;
			if (enable && !_behaviour.enabledState)
			{
				_behaviour.enabledState = true;
				Call(_behaviour, GetMessages(_behaviour).onEnable);
			}
			else if (!enable && _behaviour.enabledState)
			{
				_behaviour.enabledState = false;
				Call(_behaviour, GetMessages(_behaviour).onDisable);
			}
			if (!active && _behaviour is MonoBehaviour mono)
			{
				mono.StopAllCoroutines();
			}
		}

		static void RunStarts()
		{
			foreach (Behaviour behaviour in behaviours.ToArray())
			{
				if (!behaviour.started && behaviour.enabledState && !behaviour.destroyed)
				{
					behaviour.started = true;
					Call(behaviour, GetMessages(behaviour).start);
				}
			}
		}

		static void Run(Func<Messages, MethodInfo> _message)
		{
			foreach (Behaviour behaviour in behaviours.ToArray())
			{
				MethodInfo method = _message(GetMessages(behaviour));
				// Behaviours run in the order they were added to the list, an order Unity does not
				// promise without script execution order settings.
				if (method is not null && behaviour.started && behaviour.enabledState && !behaviour.destroyed)
				{
					Call(behaviour, method);
				}
			}
		}

		static void RunCoroutines(Coroutine.Phase _phase)
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutine.done)
				{
					continue;
				}
				if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
				{
					coroutine.Stop();
				}
				else if (coroutine.Ready(_phase))
				{
					coroutine.Advance();
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour _owner, IEnumerator _routine)
		{
			if (_routine is null)
			{
				Debug.LogError("StartCoroutine: the routine is null");
				return null;
			}
			if (_owner.destroyed || _owner.gameObject.isAsset || !_owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + _owner.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(_owner, _routine);
			coroutines.Add(coroutine);
			coroutine.Advance();
			return coroutine;
		}

		static Messages GetMessages(Behaviour _behaviour)
		{
			Type type = _behaviour.GetType();
			if (!messageCache.TryGetValue(type, out Messages messages))
			{
				messages = new Messages
				{
					awake = FindMessage(type, "Awake"),
					onEnable = FindMessage(type, "OnEnable"),
					start = FindMessage(type, "Start"),
					fixedUpdate = FindMessage(type, "FixedUpdate"),
					update = FindMessage(type, "Update"),
					lateUpdate = FindMessage(type, "LateUpdate"),
					onGUI = FindMessage(type, "OnGUI"),
					onDisable = FindMessage(type, "OnDisable"),
					onDestroy = FindMessage(type, "OnDestroy"),
					onApplicationQuit = FindMessage(type, "OnApplicationQuit")
				};
				messageCache[type] = messages;
			}
			return messages;
		}

		static MethodInfo FindMessage(Type _type, string _name)
		{
			for (Type type = _type; type is not null && type != typeof(Behaviour); type = type.BaseType)
			{
				MethodInfo method = type.GetMethod(_name, declared, null, Type.EmptyTypes, null);
				if (method is not null)
				{
					return method;
				}
			}
			return null;
		}

		static void Call(Behaviour _behaviour, MethodInfo _method, params object[] _arguments)
		{
			if (_method is null)
			{
				return;
			}
			try
			{
				object result = _method.Invoke(_behaviour, _arguments);
				if (result is IEnumerator routine && _behaviour is MonoBehaviour mono)
				{
					StartCoroutine(mono, routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
		}

		internal static bool CallMessage(MonoBehaviour _behaviour, string _name, object _value)
		{
			Type type = _behaviour.GetType();
			if (!sendCache.TryGetValue((type, _name), out List<MethodInfo> methods))
			{
				methods = new List<MethodInfo>();
				for (Type t = type; t is not null && methods.Count == 0 && t != typeof(Behaviour); t = t.BaseType)
				{
					foreach (MethodInfo method in t.GetMethods(declared))
					{
						if (method.Name == _name && method.GetParameters().Length <= 1)
						{
							methods.Add(method);
						}
					}
				}
				sendCache[(type, _name)] = methods;
			}
			foreach (MethodInfo method in methods)
			{
				ParameterInfo[] parameters = method.GetParameters();
				if (parameters.Length == 1 && (_value is null || parameters[0].ParameterType.IsInstanceOfType(_value)))
				{
					Call(_behaviour, method, _value);
					return true;
				}
			}
			foreach (MethodInfo method in methods)
			{
				if (method.GetParameters().Length == 0)
				{
					Call(_behaviour, method);
					return true;
				}
			}
			return false;
		}

		internal static List<Object> FindObjects(Type _type, bool _firstOnly)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in objects)
			{
				if (go.destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				if (_type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component component in go.components)
				{
					if (_type.IsInstanceOfType(component) && !(component is Behaviour behaviour && !behaviour.enabled))
					{
						found.Add(component);
					}
				}
				if (_firstOnly && found.Count > 0)
				{
					break;
				}
			}
			return found;
		}

		internal static void QueueDestroy(Object _object, float _delay)
		{
			if (_object is null || _object.destroyed)
			{
				return;
			}
			destroyQueue.Add(new KeyValuePair<Object, double>(_object, Time.timeValue + _delay));
		}

		static void RunDestroyQueue()
		{
			for (int i = 0; i < destroyQueue.Count;)
			{
				if (destroyQueue[i].Value <= Time.timeValue + 1e-6)
				{
					Object target = destroyQueue[i].Key;
					destroyQueue.RemoveAt(i);
					DestroyNow(target);
				}
				else
				{
					i++;
				}
			}
		}

		internal static void DestroyNow(Object _object)
		{
			if (_object.destroyed)
			{
				return;
			}
			if (_object is GameObject go)
			{
				DestroyHierarchy(go);
			}
			else if (_object is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if (_object is Component component)
			{
				if (component is Behaviour behaviour)
				{
					Disable(behaviour);
					if (behaviour.awoken)
					{
						Call(behaviour, GetMessages(behaviour).onDestroy);
					}
					behaviours.Remove(behaviour);
				}
				component.gameObject.components.Remove(component);
				component.destroyed = true;
				if (component is MonoBehaviour mono)
				{
					mono.StopAllCoroutines();
				}
			}
			else
			{
				_object.destroyed = true;
			}
		}

		static void Disable(Behaviour _behaviour)
		{
			if (_behaviour.enabledState)
			{
				_behaviour.enabledState = false;
				Call(_behaviour, GetMessages(_behaviour).onDisable);
			}
		}

		static void DestroyHierarchy(GameObject _root)
		{
			List<GameObject> all = new List<GameObject>();
			Collect(_root, all);
			foreach (GameObject go in all)
			{
				foreach (Component component in go.components.ToArray())
				{
					if (component is Behaviour behaviour)
					{
						Disable(behaviour);
					}
				}
			}
			foreach (GameObject go in all)
			{
				foreach (Component component in go.components.ToArray())
				{
					if (component is Behaviour behaviour && behaviour.awoken)
					{
						Call(behaviour, GetMessages(behaviour).onDestroy);
					}
				}
			}
			_root.transform.parentTransform?.children.Remove(_root.transform);
			_root.transform.parentTransform = null;
			foreach (GameObject go in all)
			{
				go.destroyed = true;
				foreach (Component component in go.components)
				{
					component.destroyed = true;
				}
			}
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutine.owner.destroyed)
				{
					coroutine.Stop();
				}
			}
		}

		static void Collect(GameObject _go, List<GameObject> _all)
		{
			_all.Add(_go);
			foreach (Transform child in _go.transform.children)
			{
				Collect(child.gameObject, _all);
			}
		}

		internal static Object Clone(Object _original, Transform _parent, bool _worldSpace, Vector3? _position, Quaternion? _rotation)
		{
			if (_original is null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = _original as GameObject ?? (_original as Component)?.gameObject;
			if (source is null)
			{
				// A non-GameObject object gets a shallow member copy, so reference fields stay
				// shared, whereas Unity's Instantiate copies the serialized data.
				Object copy = _original.MemberwiseCopy();
				copy.name = _original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> copies = new List<GameObject>();
			List<Component> sources = new List<Component>();
			GameObject root = CopyHierarchy(source, map, copies, sources);
			root.name = source.name + "(Clone)";
			foreach (Component component in sources)
			{
				CopyFields(component, (Component)map[component], map);
			}
			Transform rootTransform = root.transform;
			if (source.transform.parentTransform is not null)
			{
				rootTransform.localPosition = source.transform.position;
				rootTransform.localRotation = source.transform.rotation;
				rootTransform.localScale = source.transform.lossyScale;
			}
			if (_parent is not null)
			{
				rootTransform.SetParent(_parent, _worldSpace);
			}
			if (_position.HasValue)
			{
				rootTransform.position = _position.Value;
				rootTransform.rotation = _rotation.Value;
			}
			if (!root.isAsset && buildDepth == 0)
			{
				foreach (GameObject go in copies)
				{
					Wake(go);
				}
			}
			return (Object)map[_original];
		}

		static GameObject CopyHierarchy(GameObject _source, Dictionary<object, object> _map, List<GameObject> _copies, List<Component> _sources)
		{
			GameObject copy = new GameObject(_source.name);
			copy.tag = _source.tag;
			copy.layer = _source.layer;
			copy.activeFlag = _source.activeFlag;
			_map[_source] = copy;
			_copies.Add(copy);
			if (_source.transform is RectTransform sourceRect)
			{
				// Only sizeDelta is carried over, while Unity's copy of a RectTransform also keeps
				// its anchors and pivot.
				copy.AddComponent<RectTransform>().sizeDelta = sourceRect.sizeDelta;
			}
			Transform transform = copy.transform;
			transform.localPosition = _source.transform.localPosition;
			transform.localRotation = _source.transform.localRotation;
			transform.localScale = _source.transform.localScale;
			_map[_source.transform] = transform;
			foreach (Component component in _source.components)
			{
				if (component is Transform)
				{
					continue;
				}
				Component created = (Component)Activator.CreateInstance(component.GetType(), true);
				created.go = copy;
				if (created is Behaviour behaviour)
				{
					behaviour.enabledFlag = ((Behaviour)component).enabledFlag;
					if (!copy.isAsset)
					{
						behaviours.Add(behaviour);
					}
				}
				copy.components.Add(created);
				_map[component] = created;
				_sources.Add(component);
			}
			foreach (Transform child in _source.transform.children)
			{
				GameObject childCopy = CopyHierarchy(child.gameObject, _map, _copies, _sources);
				childCopy.transform.parentTransform = transform;
				transform.children.Add(childCopy.transform);
			}
			return copy;
		}

		static void CopyFields(object _source, object _copy, Dictionary<object, object> _map)
		{
			foreach (FieldInfo field in Fields(_source.GetType()))
			{
				if (field.DeclaringType.Assembly == typeof(Object).Assembly ? IsSerializable(field.FieldType) : IsSerialized(field))
				{
					field.SetValue(_copy, CopyValue(field.GetValue(_source), _map, 0));
				}
			}
		}

		static FieldInfo[] Fields(Type _type)
		{
			if (!fieldCache.TryGetValue(_type, out FieldInfo[] fields))
			{
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type type = _type; type is not null && type != typeof(object) && type != typeof(Object) && type != typeof(Component)
					&& type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType)
				{
					list.AddRange(type.GetFields(declared));
				}
				fields = list.ToArray();
				fieldCache[_type] = fields;
			}
			return fields;
		}

		static bool IsSerialized(FieldInfo _field)
		{
			return !_field.IsNotSerialized && !_field.IsInitOnly && (_field.IsPublic || _field.IsDefined(typeof(SerializeField), true)) && IsSerializable(_field.FieldType);
		}

		static bool IsSerializable(Type _type)
		{
			if (_type.IsPrimitive || _type.IsEnum || _type == typeof(string) || typeof(Object).IsAssignableFrom(_type))
			{
				return true;
			}
			if (_type.IsArray)
			{
				return _type.GetArrayRank() == 1 && IsSerializable(_type.GetElementType());
			}
			if (_type.IsGenericType && _type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializable(_type.GetGenericArguments()[0]);
			}
			if (typeof(Delegate).IsAssignableFrom(_type) || _type.IsInterface || _type.IsAbstract || _type.Assembly == typeof(object).Assembly)
			{
				return false;
			}
			return _type.Assembly == typeof(Object).Assembly || _type.IsSerializable;
		}

		static object CopyValue(object _value, Dictionary<object, object> _map, int _depth)
		{
			switch (_value)
			{
				case null:
					return null;
				case Object unityObject:
					return _map.TryGetValue(unityObject, out object mapped) ? mapped : unityObject;
				case string:
					return _value;
				case Delegate:
					return null;
				case Array array when array.Rank == 1:
					Array arrayCopy = (Array)array.Clone();
					if (!array.GetType().GetElementType().IsPrimitive)
					{
						for (int i = 0; i < arrayCopy.Length; i++)
						{
							arrayCopy.SetValue(CopyValue(array.GetValue(i), _map, _depth + 1), i);
						}
					}
					return arrayCopy;
			}
			Type type = _value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)_value)
				{
					list.Add(CopyValue(item, _map, _depth + 1));
				}
				return list;
			}
			if (type.IsPrimitive || type.IsEnum || type.Assembly == typeof(Object).Assembly || type.Assembly == typeof(object).Assembly
				|| !type.IsSerializable || _depth > 10)
			{
				return _value;
			}
			object copy = type.IsValueType ? Activator.CreateInstance(type) : CreateInstance(type);
			foreach (FieldInfo field in Fields(type))
			{
				field.SetValue(copy, IsSerialized(field) ? CopyValue(field.GetValue(_value), _map, _depth + 1) : field.GetValue(copy));
			}
			return copy;
		}

		static object CreateInstance(Type _type)
		{
			return _type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) is not null
				? Activator.CreateInstance(_type, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(_type);
		}
	}
}
