// Stand-in for the Unity engine: UnityEngine.UI Selectable, Button and InputField, which hold their values and raise their events.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;

		public bool IsInteractable()
		{
			return interactable;
		}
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

		// A click reaches the listeners only on an active, interactable button, as in Unity.
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
				return;
			if (IsActive() && IsInteractable())
				onClick.Invoke();
		}
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string>
		{
		}

		public class OnChangeEvent : UnityEvent<string>
		{
		}

		string m_Text = "";
		SubmitEvent m_OnEndEdit;
		OnChangeEvent m_OnValueChanged;

		public int characterLimit { get; set; }
		public Text textComponent { get; set; }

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

		public OnChangeEvent onValueChanged
		{
			get
			{
				if (m_OnValueChanged == null)
					m_OnValueChanged = new OnChangeEvent();
				return m_OnValueChanged;
			}
			set { m_OnValueChanged = value; }
		}

		// Setting the text keeps the character limit, shows it on the text component and raises onValueChanged.
		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit)
					v = v.Substring(0, characterLimit);
				if (v == m_Text)
					return;
				m_Text = v;
				if (textComponent != null)
					textComponent.text = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}
