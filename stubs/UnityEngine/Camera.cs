// Stand-in for the Unity engine: Camera with a simple perspective projection from fieldOfView and the screen size.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;

		// The first enabled camera tagged "MainCamera", else the first enabled camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in Host.cameras)
					if (!c.destroyed && c.enabledField && c.owner.activeInHierarchy)
					{
						if (c.owner.tag == "MainCamera")
							return c;
						if (first is null)
							first = c;
					}
				return first;
			}
		}

		// Nothing renders here, so the camera that would render is the main one.
		public static Camera current { get { return main; } }

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		float HalfHeight { get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			if (local.z == 0f)
				return new Vector3(0.5f, 0.5f, 0f);
			float h = HalfHeight * local.z;
			return new Vector3(0.5f + local.x / (2f * h * aspect), 0.5f + local.y / (2f * h), local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeight * position.z;
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}

		// From the near plane through the screen point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 direction = origin - transform.position;
			return new Ray(origin, direction / direction.magnitude);
		}
	}
}
