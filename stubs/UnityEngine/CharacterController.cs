// Stand-in for the Unity engine: CharacterController, a box around its capsule moved against the colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class CharacterController : Collider
	{
		public float height { get; set; } = 2f;
		public float radius { get; set; } = 0.5f;
		public Vector3 center { get; set; }

		public bool isGrounded { get; private set; }

		float simpleMoveFallSpeed;

		// The capsule's box: radius wide, height tall (at least 2 radius), around center.
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
				float h = Math.Max(height * Math.Abs(s.y), 2f * r);
				return new Bounds(transform.position + Vector3.Scale(center, s), new Vector3(2f * r, h, 2f * r));
			}
		}

		internal override bool RaycastShape(Ray ray, float maxDistance, out RaycastHit hit)
		{
			return RaycastLocalBox(Matrix4x4.identity, bounds, ray, maxDistance, out hit);
		}

		internal override void CollectBoxes(Bounds region, List<Bounds> boxes)
		{
			Bounds b = bounds;
			if (b.Intersects(region))
				boxes.Add(b);
		}

		// Moves by the motion, stopping at solid colliders along it; each stop is reported through
		// OnControllerColliderHit. Rigidbodies do not block the controller.
		public CollisionFlags Move(Vector3 motion)
		{
			List<Physics.Contact> contacts = new List<Physics.Contact>();
			float lift = Physics.FloorPenetration(bounds, transform, Physics.ActiveColliders());
			if (lift > 0f)
				transform.position = transform.position + new Vector3(0f, lift, 0f);
			Vector3 moved = Physics.MoveBox(bounds, motion, transform, true, Physics.ActiveColliders(), contacts);
			transform.position = transform.position + moved;
			CollisionFlags flags = CollisionFlags.None;
			foreach (Physics.Contact contact in contacts)
				flags |= contact.normal.y > 0.5f ? CollisionFlags.Below : contact.normal.y < -0.5f ? CollisionFlags.Above : CollisionFlags.Sides;
			isGrounded = (flags & CollisionFlags.Below) != 0;
			foreach (Physics.Contact contact in contacts)
			{
				ControllerColliderHit hit = new ControllerColliderHit();
				hit.controller = this;
				hit.collider = contact.collider;
				hit.point = contact.point;
				hit.normal = contact.normal;
				hit.moveDirection = motion.normalized;
				gameObject.SendMessage("OnControllerColliderHit", hit);
			}
			return flags;
		}

		// Moves at the speed (per second) along the ground; y is ignored and gravity is applied.
		public bool SimpleMove(Vector3 speed)
		{
			float dt = Time.deltaTime;
			simpleMoveFallSpeed += Physics.gravity.y * dt;
			Move(new Vector3(speed.x * dt, simpleMoveFallSpeed * dt, speed.z * dt));
			if (isGrounded)
				simpleMoveFallSpeed = 0f;
			return isGrounded;
		}
	}
}
