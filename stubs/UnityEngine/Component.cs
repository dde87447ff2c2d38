// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, Invoke by name).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }

		// A property, so that scripts can hide it with a field of their own.
		public Transform transform { get { return owner.transform; } }

		public override string name
		{
			get { return owner is null ? base.name : owner.name; }
			set { if (owner is null) base.name = value; else owner.name = value; }
		}

		public T GetComponent<T>() { return owner.GetComponent<T>(); }

		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }

		internal override void OnCloned(GameObject owner)
		{
			base.OnCloned(owner);
			this.owner = owner;
		}

		internal override void DestroyNow()
		{
			if (this is Transform)
			{
				Debug.LogError("Can't destroy the Transform of " + name);
				return;
			}
			Host.Deactivate(this as Behaviour);
			Destroyed();
			owner.components.Remove(this);
		}

		// Marks it destroyed, after OnDestroy for a behaviour that was awake.
		internal virtual void Destroyed()
		{
			destroyed = true;
			Host.compact = true;
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true, awakened, live, started;
		internal Host.MessageSet messages;

		public bool enabled
		{
			get { return enabledField; }
			set
			{
				if (enabledField == value)
					return;
				enabledField = value;
				if (owner is null)
					return;
				if (value)
					Host.Activated(this);
				else
					Host.Deactivate(this);
			}
		}

		internal override void OnCloned(GameObject owner)
		{
			base.OnCloned(owner);
			awakened = live = started = false;
		}

		internal override void Destroyed()
		{
			if (awakened && !destroyed)
				Host.Call(this, messages.OnDestroy, null);
			base.Destroyed();
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// Runs the routine to its first yield now, then resumes it in the frame loop.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(this, routine);
			coroutine.Step();
			if (!coroutine.done)
				Host.coroutines.Add(coroutine);
			return coroutine;
		}

		// Calls the method of that name, private ones too, after the delay.
		public void Invoke(string methodName, float time)
		{
			MethodInfo method = Host.FindMethod(GetType(), methodName, 0);
			if (method is null)
				Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
			else
				Host.invokes.Add(new Host.Invocation { owner = this, method = method, time = Host.time + time });
		}
	}
}
