// Stand-in for the Unity engine: Physics (raycasts, the fixed-step simulation of rigid bodies, wheels, contacts against static colliders (two moving bodies only report theirs) and triggers), RaycastHit, ForceMode.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force,
		Acceleration,
		Impulse,
		VelocityChange
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Transform transform
		{
			get { return collider != null ? collider.transform : null; }
		}

		public Rigidbody rigidbody
		{
			get { return collider != null ? collider.attachedRigidbody : null; }
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		static HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>(new PairComparer());
		static HashSet<(Collider, Collider)> contactPairs = new HashSet<(Collider, Collider)>(new PairComparer());
		static List<Collider> stepColliders;

		class Shape
		{
			public Collider collider;
			public Rigidbody body;
			public Bounds bounds;
		}

		public static bool Raycast(Vector3 _origin, Vector3 _direction, float _maxDistance = float.PositiveInfinity, int _layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(new Ray(_origin, _direction), out hit, _maxDistance, _layerMask);
		}

		public static bool Raycast(Vector3 _origin, Vector3 _direction, out RaycastHit _hitInfo, float _maxDistance = float.PositiveInfinity, int _layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(_origin, _direction), out _hitInfo, _maxDistance, _layerMask);
		}

		public static bool Raycast(Ray _ray, float _maxDistance = float.PositiveInfinity, int _layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(_ray, out hit, _maxDistance, _layerMask);
		}

		public static bool Raycast(Ray _ray, out RaycastHit _hitInfo, float _maxDistance = float.PositiveInfinity, int _layerMask = DefaultRaycastLayers)
		{
			return Cast(_ray, out _hitInfo, _maxDistance, c => (_layerMask & (1 << c.gameObject.layer)) != 0);
		}

		internal static bool Cast(Ray _ray, out RaycastHit _hitInfo, float _maxDistance, Func<Collider, bool> _filter)
		{
			_hitInfo = default(RaycastHit);
			bool found = false;
			foreach (Collider c in stepColliders ?? LiveColliders())
			{
				RaycastHit hit;
				if (_filter(c) && c.Raycast(_ray, out hit, _maxDistance) && (!found || hit.distance < _hitInfo.distance))
				{
					_hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (c.IsLive() && !(c is WheelCollider))
				{
					list.Add(c);
				}
			}
			return list;
		}

		public static void Simulate(float _dt)
		{
			stepColliders = LiveColliders();
			try
			{
				List<WheelCollider> wheels = new List<WheelCollider>();
				foreach (WheelCollider w in Object.FindObjectsOfType<WheelCollider>())
				{
					if (w.IsLive())
					{
						wheels.Add(w);
					}
				}
				foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
				{
					if (!body.isKinematic)
					{
						body.Step(_dt, wheels.FindAll(w => w.attachedRigidbody == body));
					}
				}
				Contacts(Shapes(), _dt);
				Triggers(Shapes());
			}
			finally
			{
				stepColliders = null;
			}
		}

		static List<Shape> Shapes()
		{
			List<Shape> shapes = new List<Shape>();
			foreach (Collider c in stepColliders)
			{
				if (c.IsLive())
				{
					shapes.Add(new Shape { collider = c, body = c.attachedRigidbody, bounds = c.bounds });
				}
			}
			return shapes;
		}

		static void Contacts(List<Shape> _shapes, float _dt)
		{
			List<(Collider, Collider)> current = new List<(Collider, Collider)>();
			List<Collision[]> entered = new List<Collision[]>();
			for (int i = 0; i < _shapes.Count; i++)
			{
				for (int j = i + 1; j < _shapes.Count; j++)
				{
					Collider a = _shapes[i].collider;
					Collider b = _shapes[j].collider;
					Rigidbody ra = _shapes[i].body;
					Rigidbody rb = _shapes[j].body;
					bool dynamicA = ra is not null && !ra.isKinematic;
					bool dynamicB = rb is not null && !rb.isKinematic;
					if (a.isTrigger || b.isTrigger || (!dynamicA && !dynamicB) || (ra is not null && ReferenceEquals(ra, rb)))
					{
						continue;
					}
					// Contacts come from axis-aligned bounds, so spheres and rotated boxes collide
					// as their bounding boxes, unlike Unity, which tests the real collider shapes.
					Bounds ba = _shapes[i].bounds;
					Bounds bb = _shapes[j].bounds;
					Vector3 lo = Vector3.Max(ba.min, bb.min);
					Vector3 hi = Vector3.Min(ba.max, bb.max);
					Vector3 overlap = hi - lo;
					if (overlap.x <= 0f || overlap.y <= 0f || overlap.z <= 0f)
					{
						continue;
					}
					Vector3 va = ra is not null ? ra.velocity : Vector3.zero;
					Vector3 vb = rb is not null ? rb.velocity : Vector3.zero;
					Vector3 step = (va - vb) * _dt;
					int axis = 0;
					for (int k = 1; k < 3; k++)
					{
						bool enteredK = overlap[k] <= Mathf.Abs(step[k]);
						bool enteredAxis = overlap[axis] <= Mathf.Abs(step[axis]);
						if (enteredK != enteredAxis ? enteredK : overlap[k] < overlap[axis])
						{
							axis = k;
						}
					}
					float depth = overlap[axis];
					Vector3 normal = Vector3.zero;
					normal[axis] = ba.center[axis] < bb.center[axis] ? -1f : 1f;
					Vector3 point = (lo + hi) * 0.5f;
					if (dynamicA && !dynamicB)
					{
						ra.Separate(normal, depth);
						_shapes[i].bounds = a.bounds;
					}
					if (dynamicB && !dynamicA)
					{
						rb.Separate(-normal, depth);
						_shapes[j].bounds = b.bounds;
					}
					current.Add((a, b));
					if (contactPairs.Add((a, b)))
					{
						entered.Add(new Collision[] { new Collision(a, b, va - vb, point, normal), new Collision(b, a, vb - va, point, -normal) });
					}
				}
			}
			List<(Collider, Collider)> ended = Ended(contactPairs, current);
			// Only enter and exit messages go out here, unlike Unity, which also sends
			// OnCollisionStay on each step a contact lasts.
			foreach (Collision[] pair in entered)
			{
				Send(pair[0].thisCollider, "OnCollisionEnter", pair[0]);
				Send(pair[1].thisCollider, "OnCollisionEnter", pair[1]);
			}
			foreach ((Collider a, Collider b) in ended)
			{
				Send(a, "OnCollisionExit", new Collision(a, b, Vector3.zero, a.bounds.center, Vector3.zero));
				Send(b, "OnCollisionExit", new Collision(b, a, Vector3.zero, b.bounds.center, Vector3.zero));
			}
		}

		static void Triggers(List<Shape> _shapes)
		{
			List<(Collider, Collider)> current = new List<(Collider, Collider)>();
			List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
			for (int i = 0; i < _shapes.Count; i++)
			{
				for (int j = i + 1; j < _shapes.Count; j++)
				{
					Shape a = _shapes[i];
					Shape b = _shapes[j];
					if ((!a.collider.isTrigger && !b.collider.isTrigger) || (a.body is null && b.body is null) || ReferenceEquals(a.body, b.body) || !Overlaps(a, b))
					{
						continue;
					}
					current.Add((a.collider, b.collider));
					if (triggerPairs.Add((a.collider, b.collider)))
					{
						entered.Add((a.collider, b.collider));
					}
				}
			}
			List<(Collider, Collider)> ended = Ended(triggerPairs, current);
			// No OnTriggerStay is sent while a pair keeps overlapping, unlike Unity, which sends
			// it on each step.
			foreach ((Collider a, Collider b) in entered)
			{
				Send(a, "OnTriggerEnter", b);
				Send(b, "OnTriggerEnter", a);
			}
			foreach ((Collider a, Collider b) in ended)
			{
				Send(a, "OnTriggerExit", b);
				Send(b, "OnTriggerExit", a);
			}
		}

		static bool Overlaps(Shape _a, Shape _b)
		{
			SphereCollider sa = _a.collider as SphereCollider;
			SphereCollider sb = _b.collider as SphereCollider;
			if (sa is not null && sb is not null)
			{
				float r = sa.worldRadius + sb.worldRadius;
				return (sa.worldCenter - sb.worldCenter).sqrMagnitude <= r * r;
			}
			if (sa is not null || sb is not null)
			{
				SphereCollider sphere = sa ?? sb;
				Bounds box = sa is not null ? _b.bounds : _a.bounds;
				Vector3 c = sphere.worldCenter;
				Vector3 closest = Vector3.Min(Vector3.Max(c, box.min), box.max);
				return (closest - c).sqrMagnitude <= sphere.worldRadius * sphere.worldRadius;
			}
			// Shapes other than spheres are tested as their axis-aligned bounds, unlike Unity,
			// which uses the exact collider shape.
			Bounds a = _a.bounds;
			Bounds b = _b.bounds;
			return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
		}

		static List<(Collider, Collider)> Ended(HashSet<(Collider, Collider)> _pairs, List<(Collider, Collider)> _current)
		{
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>(_current, new PairComparer());
			List<(Collider, Collider)> ended = new List<(Collider, Collider)>();
			foreach ((Collider a, Collider b) in new List<(Collider, Collider)>(_pairs))
			{
				if (now.Contains((a, b)))
				{
					continue;
				}
				_pairs.Remove((a, b));
				if (a.IsLive() && b.IsLive())
				{
					ended.Add((a, b));
				}
			}
			return ended;
		}

		static void Send(Collider _collider, string _message, object _value)
		{
			if (!_collider.IsLive())
			{
				return;
			}
			GameObject owner = _collider.gameObject;
			owner.SendMessage(_message, _value, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = _collider.attachedRigidbody;
			if (body != null && body.gameObject != owner && body.gameObject.activeInHierarchy)
			{
				body.gameObject.SendMessage(_message, _value, SendMessageOptions.DontRequireReceiver);
			}
		}

		class PairComparer : IEqualityComparer<(Collider, Collider)>
		{
			public bool Equals((Collider, Collider) _a, (Collider, Collider) _b)
			{
				return ReferenceEquals(_a.Item1, _b.Item1) && ReferenceEquals(_a.Item2, _b.Item2);
			}

			public int GetHashCode((Collider, Collider) _pair)
			{
				return RuntimeHelpers.GetHashCode(_pair.Item1) * 31 + RuntimeHelpers.GetHashCode(_pair.Item2);
			}
		}
	}
}
