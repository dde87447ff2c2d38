// Stand-in for the Unity engine: Canvas and RectTransformUtility (screen points to a rect's local space).
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
	}

	public sealed class RectTransformUtility
	{
		// With no camera, screen points are world points of the overlay canvas; with one, the camera's ray
		// through the point meets the rect's plane.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			if (rect == null)
				return false;
			Vector3 world;
			if (cam == null)
			{
				world = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
			}
			else
			{
				Ray ray = cam.ScreenPointToRay(screenPoint);
				Vector3 normal = rect.rotation * Vector3.back;
				float denominator = Vector3.Dot(ray.direction, normal);
				if (Mathf.Abs(denominator) < 1e-6f)
					return false;
				float distance = Vector3.Dot(rect.position - ray.origin, normal) / denominator;
				if (distance < 0f)
					return false;
				world = ray.GetPoint(distance);
			}
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}
	}
}
