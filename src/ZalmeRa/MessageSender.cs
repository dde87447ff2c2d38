/*
 * Sends one named message to a target object when SendMessage is called, e.g. when an IconList
 * has shown all its icons.
 */
using UnityEngine;

namespace ZalmeRa
{
	public class MessageSender : MonoBehaviour
	{
		public GameObject target;
		public string methodName;

		public void SendMessage()
		{
			// With no target the message goes to this object.
			GameObject receiver = target != null ? target : gameObject;
			receiver.SendMessage(methodName);
		}
	}
}
