// Stand-in for the Unity engine: Collision and ContactPoint, the argument of OnCollisionEnter/OnCollisionExit.
namespace UnityEngine
{
	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
		internal Collider thisCollider;

		internal Collision(Collider _this, Collider _other, Vector3 _relativeVelocity, Vector3 _point, Vector3 _normal)
		{
			thisCollider = _this;
			collider = _other;
			relativeVelocity = _relativeVelocity;
			// Only one contact is kept and the normal is dropped, while Unity's ContactPoint also
			// carries a normal.
			contacts = new ContactPoint[] { new ContactPoint { point = _point } };
		}

		public GameObject gameObject
		{
			get { return collider.gameObject; }
		}

		public Transform transform
		{
			get { return collider.transform; }
		}

		public Rigidbody rigidbody
		{
			get { return collider.attachedRigidbody; }
		}
	}
}
