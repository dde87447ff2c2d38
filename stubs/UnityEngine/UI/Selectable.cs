// Stand-in for the Unity engine: UnityEngine.UI Selectable, Button and InputField, which hold their values and raise their events.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		ButtonClickedEvent m_OnClick;

		// Created on first use, so the component's constructor has no work to do.
		public ButtonClickedEvent onClick
		{
			get
			{
				if (m_OnClick == null)
					m_OnClick = new ButtonClickedEvent();
				return m_OnClick;
			}
			set { m_OnClick = value; }
		}

		// A click reaches the listeners only on an active button, as in Unity.
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
				return;
			if (IsActive())
				onClick.Invoke();
		}
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string>
		{
		}

		string m_Text = "";
		SubmitEvent m_OnEndEdit;

		public SubmitEvent onEndEdit
		{
			get
			{
				if (m_OnEndEdit == null)
					m_OnEndEdit = new SubmitEvent();
				return m_OnEndEdit;
			}
			set { m_OnEndEdit = value; }
		}

		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}
	}
}
