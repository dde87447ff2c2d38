/*
 * Invokes the message UnityEvent each time the object's collider is clicked.
 */
using UnityEngine;

namespace ZalmeRa
{
    public class EventOnMouseDown : MonoBehaviour
    {
        public UnityEngine.Events.UnityEvent message;

        void OnMouseDown()
        {
            message.Invoke();
        }
    }
}
