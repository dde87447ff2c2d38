// Stand-in for the Unity engine: Rigidbody and ConstantForce, moved by Physics.Simulate each frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }

		Vector3 pendingAcceleration;
		// Colliders touched in the last step; replaced each step, never changed in place.
		List<Collider> touching;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: pendingAcceleration += force / mass; break;
				case ForceMode.Acceleration: pendingAcceleration += force; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}

		internal void Step(float dt, List<Collider> colliders)
		{
			if (isKinematic)
				return;
			Vector3 v = velocity + pendingAcceleration * dt;
			pendingAcceleration = Vector3.zero;
			if (useGravity)
				v += Physics.gravity * dt;
			ConstantForce constant = GetComponent<ConstantForce>();
			if (constant != null && constant.enabled)
				v += (constant.force / mass) * dt;
			if (drag > 0f)
				v *= 1f / (1f + drag * dt);

			// The body's shape is the box around its own solid colliders; with none it moves freely.
			bool solid = false;
			Bounds shape = new Bounds();
			Collider own = null;
			foreach (Collider c in colliders)
			{
				if (c.isTrigger || c.gameObject != gameObject)
					continue;
				if (!solid)
				{
					shape = c.bounds;
					own = c;
				}
				else
					shape.Encapsulate(c.bounds);
				solid = true;
			}
			List<Physics.Contact> contacts = new List<Physics.Contact>();
			Vector3 moved = solid ? Physics.MoveBox(shape, v * dt, transform, false, colliders, contacts) : v * dt;
			foreach (Physics.Contact contact in contacts)
				v[contact.normal.x != 0f ? 0 : contact.normal.y != 0f ? 1 : 2] = 0f;
			velocity = v;
			transform.position = transform.position + moved;

			List<Collider> now = new List<Collider>();
			foreach (Physics.Contact contact in contacts)
			{
				if (now.Contains(contact.collider))
					continue;
				now.Add(contact.collider);
				if (touching != null && touching.Contains(contact.collider))
				{
					gameObject.SendMessage("OnCollisionStay", MakeCollision(contact.collider, contact.normal, contact.point));
					if (contact.collider != null)
						contact.collider.gameObject.SendMessage("OnCollisionStay", MakeCollision(own, -contact.normal, contact.point));
					continue;
				}
				// Both sides are told, each with the other's collider, as in Unity.
				gameObject.SendMessage("OnCollisionEnter", MakeCollision(contact.collider, contact.normal, contact.point));
				if (contact.collider != null)
					contact.collider.gameObject.SendMessage("OnCollisionEnter", MakeCollision(own, -contact.normal, contact.point));
			}
			// A collider that is no longer touched simply drops out of this list: this stub never
			// sends OnCollisionExit, while Unity sends it when a contact ends.
			touching = now;
		}

		Collision MakeCollision(Collider other, Vector3 normal, Vector3 point)
		{
			Collision collision = new Collision();
			collision.collider = other;
			collision.contacts = new ContactPoint[] { new ContactPoint { point = point, normal = normal } };
			return collision;
		}
	}

	public class ConstantForce : Behaviour
	{
		public Vector3 force { get; set; }
	}
}
