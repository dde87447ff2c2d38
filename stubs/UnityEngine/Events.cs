// Stand-in for the Unity engine: UnityEngine.Events (UnityEvent, UnityEvent<T0>, UnityAction).
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public abstract class UnityEventBase
	{
	}

	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
				call();
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		// Calls that take no argument, as the inspector can set up on an event with one.
		List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			calls.Add(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction call in calls.ToArray())
				call();
		}
	}
}
