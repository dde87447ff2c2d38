// Stand-in for the UI-transition asset: MovingTransition, moving a transform between two local positions.
using UnityEngine;

namespace TransitionalObjects
{
	public class MovingTransition : BaseTransition
	{
		// The transform moved; it is set at run time, and when it is empty the part's own transform moves.
		public new Transform transform;
		public Vector3 startPoint;
		public Vector3 endPoint;

		public override void Apply(float percentage)
		{
			Transform target = transform != null ? transform : base.transform;
			target.localPosition = Vector3.LerpUnclamped(startPoint, endPoint, percentage);
		}
	}
}
