// Stand-in for the Unity engine: the 2D physics types; the game has no 2D colliders, so a 2D ray hits nothing.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public struct RaycastHit2D
	{
		public Vector2 point { get; internal set; }
		public Collider2D collider { get; internal set; }

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public class Physics2D
	{
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
		{
			return new RaycastHit2D();
		}
	}
}
