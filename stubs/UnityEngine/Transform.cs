// Stand-in for the Unity engine: Transform (position, rotation and scale in a parent/children hierarchy) and Space.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		Vector3 localPositionValue;
		Quaternion localRotationValue = Quaternion.identity;
		Vector3 localScaleValue = Vector3.one;

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get { return parentTransform is null ? this : parentTransform.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Vector3 localPosition
		{
			get { return localPositionValue; }
			set { localPositionValue = value; }
		}

		public Quaternion localRotation
		{
			get { return localRotationValue; }
			set { localRotationValue = value; }
		}

		public Vector3 localScale
		{
			get { return localScaleValue; }
			set { localScaleValue = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotationValue.eulerAngles; }
			set { localRotationValue = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return parentTransform is null ? localPositionValue : parentTransform.TransformPoint(localPositionValue); }
			set { localPositionValue = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform is null ? localRotationValue : parentTransform.rotation * localRotationValue; }
			set { localRotationValue = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			// Scales multiply component by component and ignore rotation, unlike Unity, where a
			// rotated parent with non-uniform scale mixes the axes.
			get { return parentTransform is null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPositionValue, localRotationValue, localScaleValue);
				return parentTransform is null ? local : parentTransform.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get { return localToWorldMatrix.inverse; }
		}

		public void SetParent(Transform _parent)
		{
			SetParent(_parent, true);
		}

		public void SetParent(Transform _parent, bool _worldPositionStays)
		{
			if (ReferenceEquals(_parent, parentTransform))
			{
				return;
			}
			for (Transform t = _parent; t is not null; t = t.parentTransform)
			{
				if (ReferenceEquals(t, this))
				{
					Debug.LogError("SetParent: " + name + " cannot become a child of its own descendant " + _parent.name);
					return;
				}
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			parentTransform?.children.Remove(this);
			parentTransform = _parent;
			_parent?.children.Add(this);
			if (_worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				localScaleValue = _parent is null ? worldScale : Divide(worldScale, _parent.lossyScale);
			}
			if (wasActive != gameObject.activeInHierarchy)
			{
				Engine.Refresh(gameObject);
			}
		}

		public Transform GetChild(int _index)
		{
			// An index out of range throws the list's ArgumentOutOfRangeException, unlike Unity,
			// which throws a UnityException for a child out of bounds.
			return children[_index];
		}

		public Transform Find(string _name)
		{
			Transform current = this;
			foreach (string part in _name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next is null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public Transform FindChild(string _name)
		{
			return Find(_name);
		}

		public IEnumerator GetEnumerator()
		{
			// Enumeration runs over a snapshot, so detaching children inside a foreach still
			// visits each one, unlike Unity, whose enumerator reads children by live index.
			return children.ToArray().GetEnumerator();
		}

		public Vector3 TransformPoint(Vector3 _point)
		{
			Vector3 result = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, _point);
			return parentTransform is null ? result : parentTransform.TransformPoint(result);
		}

		public Vector3 TransformPoint(float _x, float _y, float _z)
		{
			return TransformPoint(new Vector3(_x, _y, _z));
		}

		public Vector3 InverseTransformPoint(Vector3 _point)
		{
			Vector3 local = parentTransform is null ? _point : parentTransform.InverseTransformPoint(_point);
			return Divide(Quaternion.Inverse(localRotationValue) * (local - localPositionValue), localScaleValue);
		}

		public Vector3 TransformDirection(Vector3 _direction)
		{
			return rotation * _direction;
		}

		public Vector3 InverseTransformDirection(Vector3 _direction)
		{
			return Quaternion.Inverse(rotation) * _direction;
		}

		public Vector3 TransformVector(Vector3 _vector)
		{
			Vector3 result = localRotationValue * Vector3.Scale(localScaleValue, _vector);
			return parentTransform is null ? result : parentTransform.TransformVector(result);
		}

		public Vector3 InverseTransformVector(Vector3 _vector)
		{
			Vector3 local = parentTransform is null ? _vector : parentTransform.InverseTransformVector(_vector);
			return Divide(Quaternion.Inverse(localRotationValue) * local, localScaleValue);
		}

		public void Translate(Vector3 _translation, Space _relativeTo = Space.Self)
		{
			position += _relativeTo == Space.World ? _translation : TransformDirection(_translation);
		}

		public void Translate(float _x, float _y, float _z, Space _relativeTo = Space.Self)
		{
			Translate(new Vector3(_x, _y, _z), _relativeTo);
		}

		public void Translate(Vector3 _translation, Transform _relativeTo)
		{
			position += _relativeTo is null ? _translation : _relativeTo.TransformDirection(_translation);
		}

		public void Rotate(Vector3 _eulers, Space _relativeTo = Space.Self)
		{
			ApplyRotation(Quaternion.Euler(_eulers), _relativeTo);
		}

		public void Rotate(float _x, float _y, float _z, Space _relativeTo = Space.Self)
		{
			ApplyRotation(Quaternion.Euler(_x, _y, _z), _relativeTo);
		}

		public void Rotate(Vector3 _axis, float _angle, Space _relativeTo = Space.Self)
		{
			ApplyRotation(Quaternion.AngleAxis(_angle, _axis), _relativeTo);
		}

		void ApplyRotation(Quaternion _delta, Space _relativeTo)
		{
			if (_relativeTo == Space.Self)
			{
				localRotationValue = localRotationValue * _delta;
			}
			else
			{
				rotation = _delta * rotation;
			}
		}

		public void LookAt(Transform _target)
		{
			LookAt(_target.position, Vector3.up);
		}

		public void LookAt(Transform _target, Vector3 _worldUp)
		{
			LookAt(_target.position, _worldUp);
		}

		public void LookAt(Vector3 _worldPosition)
		{
			LookAt(_worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 _worldPosition, Vector3 _worldUp)
		{
			Vector3 direction = _worldPosition - position;
			if (direction.sqrMagnitude > 0f)
			{
				rotation = Quaternion.LookRotation(direction, _worldUp);
			}
		}

		internal void CopyFrom(Transform _other)
		{
			localPositionValue = _other.localPositionValue;
			localRotationValue = _other.localRotationValue;
			localScaleValue = _other.localScaleValue;
			parentTransform = _other.parentTransform;
			if (parentTransform is not null)
			{
				parentTransform.children[parentTransform.children.IndexOf(_other)] = this;
			}
			children = _other.children;
			foreach (Transform child in children)
			{
				child.parentTransform = this;
			}
		}

		static Vector3 Divide(Vector3 _a, Vector3 _b)
		{
			return new Vector3(_b.x == 0f ? 0f : _a.x / _b.x, _b.y == 0f ? 0f : _a.y / _b.y, _b.z == 0f ? 0f : _a.z / _b.z);
		}
	}
}
