// Stand-in for the UI-transition asset: TransitionGroup, which plays several TransitionalObjects together.
using UnityEngine;

public class TransitionGroup : MonoBehaviour
{
	public TransitionalObject[] transitionalObjects;

	// Shows the group's object and plays every member in.
	public void TriggerGroupTransition()
	{
		gameObject.SetActive(true);
		foreach (TransitionalObject t in transitionalObjects)
			t.TriggerTransition();
	}

	public void TriggerGroupFadeOut()
	{
		foreach (TransitionalObject t in transitionalObjects)
			t.TriggerFadeOut();
	}

	public void JumpToStart()
	{
		foreach (TransitionalObject t in transitionalObjects)
			t.JumpToStart();
	}
}
