// Stand-in for the UI-transition asset: BaseTransition, one animated part of a TransitionalObject.
using UnityEngine;

namespace TransitionalObjects
{
	public abstract class BaseTransition : MonoBehaviour
	{
		public enum TransitionState
		{
			// At the start pose, nothing running.
			Waiting,
			// Triggered, counting down the delay before transitioning in.
			Delaying,
			TransitionIn,
			// At the end pose after transitioning in.
			Finished,
			TransitionOut
		}

		// Seconds to go from the start pose to the end pose, and back.
		public float transitionInTime = 0.5f;
		public float transitionOutTime = 0.5f;

		// Puts the part at the pose for a progress from 0 (start) to 1 (end).
		public abstract void Apply(float percentage);
	}
}
