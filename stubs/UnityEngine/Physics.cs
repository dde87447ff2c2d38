// Stand-in for the Unity engine: Physics (raycasts, the per-frame step that moves rigidbodies) and the collision value types.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum QueryTriggerInteraction
	{
		UseGlobal = 0,
		Ignore = 1,
		Collide = 2
	}

	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	[Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public class ControllerColliderHit
	{
		public CharacterController controller { get; internal set; }
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
	}

	public class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		// Gap kept between a moved box and what stopped it, so resting contacts do not overlap.
		internal const float Skin = 0.001f;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			hitInfo = new RaycastHit();
			bool hitTriggers = queryTriggerInteraction == QueryTriggerInteraction.Collide;
			List<KeyValuePair<float, Collider>> candidates = new List<KeyValuePair<float, Collider>>();
			foreach (Collider c in ActiveColliders())
			{
				if ((c.isTrigger && !hitTriggers) || ((1 << c.gameObject.layer) & layerMask) == 0)
					continue;
				float entry;
				if (c.bounds.IntersectRay(ray, out entry) && entry <= maxDistance)
					candidates.Add(new KeyValuePair<float, Collider>(entry, c));
			}
			// Nearest boxes first, so farther colliders are skipped once a closer hit is found.
			candidates.Sort((a, b) => a.Key.CompareTo(b.Key));
			bool found = false;
			float best = maxDistance;
			foreach (KeyValuePair<float, Collider> candidate in candidates)
			{
				if (candidate.Key > best)
					break;
				RaycastHit hit;
				if (candidate.Value.RaycastShape(ray, best, out hit) && hit.distance <= best)
				{
					best = hit.distance;
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		// Called by the player loop once a frame: rigidbodies fall, take forces and stop on colliders.
		public static void Simulate(float step)
		{
			if (step <= 0f)
				return;
			List<Collider> colliders = ActiveColliders();
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
			{
				if (body != null && body.gameObject.activeInHierarchy)
					body.Step(step, colliders);
			}
		}

		internal static List<Collider> ActiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (c != null && c.enabled && c.gameObject.activeInHierarchy)
					list.Add(c);
			}
			return list;
		}

		internal struct Contact
		{
			public Collider collider;
			public Vector3 normal;
			public Vector3 point;
		}

		// Moves a world box by the motion one axis at a time (y, then x, then z), stopping each axis at the
		// first solid box in the way. Colliders on the mover itself or its children, triggers and (when
		// asked) rigidbodies do not block. Returns the motion made; contacts get one entry per stopped axis.
		internal static Vector3 MoveBox(Bounds box, Vector3 motion, Transform mover, bool ignoreRigidbodies, List<Collider> colliders, List<Contact> contacts)
		{
			Bounds region = box;
			region.Encapsulate(new Bounds(box.center + motion, box.size));
			region.Expand(4f * Skin);
			List<Bounds> boxes = new List<Bounds>();
			List<Collider> owners = new List<Collider>();
			foreach (Collider c in colliders)
			{
				if (c == null || c.isTrigger || IsPartOf(c.transform, mover) || (ignoreRigidbodies && c.attachedRigidbody != null))
					continue;
				int before = boxes.Count;
				c.CollectBoxes(region, boxes);
				for (int i = before; i < boxes.Count; i++)
					owners.Add(c);
			}
			Vector3 moved = Vector3.zero;
			int[] order = { 1, 0, 2 };
			foreach (int axis in order)
			{
				float d = motion[axis];
				if (d == 0f)
					continue;
				int o1 = (axis + 1) % 3, o2 = (axis + 2) % 3;
				Vector3 bMin = box.min, bMax = box.max;
				int stopper = -1;
				for (int i = 0; i < boxes.Count; i++)
				{
					Vector3 cMin = boxes[i].min, cMax = boxes[i].max;
					if (!(bMin[o1] < cMax[o1] - 1e-4f && bMax[o1] > cMin[o1] + 1e-4f && bMin[o2] < cMax[o2] - 1e-4f && bMax[o2] > cMin[o2] + 1e-4f))
						continue;
					if (d > 0f && cMin[axis] >= bMax[axis] - Skin * 0.5f)
					{
						float limit = Math.Max(0f, cMin[axis] - bMax[axis] - Skin);
						if (limit < d)
						{
							d = limit;
							stopper = i;
						}
					}
					else if (d < 0f && cMax[axis] <= bMin[axis] + Skin * 0.5f)
					{
						float limit = Math.Min(0f, cMax[axis] - bMin[axis] + Skin);
						if (limit > d)
						{
							d = limit;
							stopper = i;
						}
					}
				}
				Vector3 center = box.center;
				center[axis] += d;
				box.center = center;
				moved[axis] = d;
				if (stopper >= 0 && contacts != null)
				{
					Vector3 normal = Vector3.zero;
					normal[axis] = motion[axis] > 0f ? -1f : 1f;
					Vector3 point = box.center;
					point[axis] = motion[axis] > 0f ? box.max[axis] : box.min[axis];
					contacts.Add(new Contact { collider = owners[stopper], normal = normal, point = point });
				}
			}
			return moved;
		}

		// How far a box must rise to stand on the highest floor inside its lower half: Unity pushes a
		// controller out of a collider it starts in.
		internal static float FloorPenetration(Bounds box, Transform mover, List<Collider> colliders)
		{
			List<Bounds> boxes = new List<Bounds>();
			foreach (Collider c in colliders)
			{
				if (c != null && !c.isTrigger && !IsPartOf(c.transform, mover) && c.attachedRigidbody == null)
					c.CollectBoxes(box, boxes);
			}
			float lift = 0f;
			Vector3 bMin = box.min, bMax = box.max;
			foreach (Bounds b in boxes)
			{
				if (b.max.y > bMin.y + Skin && b.max.y <= box.center.y && bMin.x < b.max.x - 1e-4f && bMax.x > b.min.x + 1e-4f && bMin.z < b.max.z - 1e-4f && bMax.z > b.min.z + 1e-4f)
					lift = Math.Max(lift, b.max.y - bMin.y + Skin);
			}
			return lift;
		}

		static bool IsPartOf(Transform t, Transform root)
		{
			for (; t != null; t = t.parent)
				if (t == root)
					return true;
			return false;
		}
	}
}
