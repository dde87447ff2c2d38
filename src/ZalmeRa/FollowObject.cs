/*
 * Keeps this object at a fixed offset from a target. The offset is captured once at Awake, and
 * only axes whose followAxis component is nonzero are moved; the other axes keep their own values.
 */
using UnityEngine;

namespace ZalmeRa
{
	public class FollowObject : MonoBehaviour
	{
		public Transform objectToFollow;
		public Vector3 followAxis;

		private Vector3 offset;

		void Awake()
		{
			// The offset is measured only here, so a target assigned after Awake leaves it at zero
			// and the object sits on the target along the followed axes.
			if (objectToFollow != null) 
				offset = transform.position - objectToFollow.transform.position;
		}
		// Update is called once per frame
		void Update ()
		{
			if (objectToFollow != null)
			{
				Vector3 newPosition = transform.position;
				if (followAxis.x != 0)
					newPosition.x = objectToFollow.transform.position.x + offset.x;
				if (followAxis.y != 0)
					newPosition.y = objectToFollow.transform.position.y + offset.y;
				if (followAxis.z != 0)
					newPosition.z = objectToFollow.transform.position.z + offset.z;
				transform.position = newPosition;
			}
		}
	}
}
