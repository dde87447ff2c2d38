// Stand-in for the Unity engine: UnityEngine.Events (UnityEvent, UnityEvent<T0>, UnityAction).
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		public abstract int GetListenerCount();
	}

	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			listeners.Remove(call);
		}

		public void RemoveAllListeners()
		{
			listeners.Clear();
		}

		public override int GetListenerCount()
		{
			return listeners.Count;
		}

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
				call();
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		// Calls that take no argument, as the inspector can set up on an event with one.
		List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction<T0> call)
		{
			listeners.Add(call);
		}

		public void AddListener(UnityAction call)
		{
			calls.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			listeners.Remove(call);
		}

		public void RemoveAllListeners()
		{
			listeners.Clear();
		}

		public override int GetListenerCount()
		{
			return listeners.Count + calls.Count;
		}

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in listeners.ToArray())
				call(arg0);
			foreach (UnityAction call in calls.ToArray())
				call();
		}
	}
}
