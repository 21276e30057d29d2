// Stand-in for the Unity engine: Collider2D and CircleCollider2D, kept as records of what was set.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}
}
