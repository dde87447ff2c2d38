// Stand-in for the UI-transition asset: TransitionalObject, which plays its transitions in and out over time.
using System;
using UnityEngine;
using UnityEngine.Events;
using TransitionalObjects;

public class TransitionalObject : MonoBehaviour
{
	// The parts animated together; the first is FirstTransition.
	public BaseTransition[] transitions;
	// Seconds between TriggerTransition and the start of the transition in.
	public float Delay;
	// Times used when there are no parts.
	public float transitionInTime = 0.5f;
	public float transitionOutTime = 0.5f;

	// Raised when a transition in reaches its end: onFinished, and the message sent to this object,
	// so that copies of a prefab tell their own components.
	public UnityEvent onFinished;
	public string finishedMessage;

	BaseTransition.TransitionState state = BaseTransition.TransitionState.Waiting;
	float percentage;
	float delayLeft;

	public BaseTransition.TransitionState State { get { return state; } }

	// Progress from 0 (start pose) to 1 (end pose).
	public float TransitionPercentage { get { return percentage; } }

	public BaseTransition FirstTransition { get { return transitions != null && transitions.Length > 0 ? transitions[0] : null; } }

	public MovingTransition MovingTransition
	{
		get
		{
			if (transitions != null)
			{
				foreach (BaseTransition t in transitions)
				{
					MovingTransition moving = t as MovingTransition;
					if (moving != null)
						return moving;
				}
			}
			return null;
		}
	}

	// Shows the object and plays the transition in from the start, after Delay.
	public void TriggerTransition()
	{
		gameObject.SetActive(true);
		enabled = true;
		SetPercentage(0f);
		delayLeft = Delay;
		state = Delay > 0f ? BaseTransition.TransitionState.Delaying : BaseTransition.TransitionState.TransitionIn;
	}

	// Plays back from the current pose to the start; the object is hidden when it gets there.
	public void TriggerFadeOut()
	{
		if (!gameObject.activeSelf)
			return;
		enabled = true;
		state = BaseTransition.TransitionState.TransitionOut;
	}

	public void JumpToStart()
	{
		SetPercentage(0f);
		state = BaseTransition.TransitionState.Waiting;
	}

	public void JumpToEnd()
	{
		SetPercentage(1f);
		state = BaseTransition.TransitionState.Finished;
	}

	// Stops where it is; no callback is raised.
	public void Stop()
	{
		state = percentage >= 1f ? BaseTransition.TransitionState.Finished : BaseTransition.TransitionState.Waiting;
	}

	void Update()
	{
		float dt = Time.deltaTime;
		if (state == BaseTransition.TransitionState.Delaying)
		{
			delayLeft -= dt;
			if (delayLeft > 0f)
				return;
			// The time left over after the delay already counts towards the transition.
			dt = -delayLeft;
			state = BaseTransition.TransitionState.TransitionIn;
		}
		if (state == BaseTransition.TransitionState.TransitionIn)
		{
			float time = Duration(true);
			SetPercentage(time > 0f ? Math.Min(1f, percentage + dt / time) : 1f);
			if (percentage >= 1f)
			{
				state = BaseTransition.TransitionState.Finished;
				if (onFinished != null)
					onFinished.Invoke();
				if (!string.IsNullOrEmpty(finishedMessage))
					gameObject.SendMessage(finishedMessage);
			}
		}
		else if (state == BaseTransition.TransitionState.TransitionOut)
		{
			float time = Duration(false);
			SetPercentage(time > 0f ? Math.Max(0f, percentage - dt / time) : 0f);
			if (percentage <= 0f)
			{
				state = BaseTransition.TransitionState.Waiting;
				gameObject.SetActive(false);
			}
		}
	}

	// The longest part sets the time; with no parts the object's own times are used.
	float Duration(bool transitionIn)
	{
		if (transitions == null || transitions.Length == 0)
			return transitionIn ? transitionInTime : transitionOutTime;
		float time = 0f;
		foreach (BaseTransition t in transitions)
		{
			if (t != null)
				time = Math.Max(time, transitionIn ? t.transitionInTime : t.transitionOutTime);
		}
		return time;
	}

	void SetPercentage(float value)
	{
		percentage = value;
		if (transitions == null)
			return;
		foreach (BaseTransition t in transitions)
		{
			if (t != null)
				t.Apply(value);
		}
	}
}
