using UnityEngine;

namespace Braroria
{
	/// <summary>
	/// A pooled arrow. SetArrow launches it from a spawn transform; it then flies under gravity
	/// until its path meets a collider and stays stuck there.
	/// </summary>
	public class Arrow : MonoBehaviour
	{
		public float gravity = 9.81f;
		public int hitLayers = ~0;

		[HideInInspector]
		public Vector3 velocity;
		[HideInInspector]
		public bool flying;

		public void SetArrow(Transform spawn, float power)
		{
			// Detached so that the manager moving for the next shot does not drag this arrow.
			transform.parent = null;
			transform.position = spawn.position;
			transform.rotation = spawn.rotation;
			velocity = spawn.forward * power;
			flying = true;
			gameObject.SetActive(true);
		}

		void Update()
		{
			if (!flying)
			{
				return;
			}

			velocity += Vector3.down * gravity * Time.deltaTime;
			Vector3 step = velocity * Time.deltaTime;
			float distance = step.magnitude;
			if (distance <= 0)
			{
				return;
			}

			RaycastHit hit;
			if (Physics.Raycast(new Ray(transform.position, step / distance), out hit, distance, hitLayers))
			{
				transform.position += (step / distance) * hit.distance;
				flying = false;
				return;
			}

			transform.position += step;
			transform.forward = velocity;
		}
	}
}
