/*
 * Keeps one on-screen label per logged game object, matched by instance ID, and lets callers write
 * numbered message lines into it. Log creates a label from the infoBubble prefab the first time an
 * object is seen and points it at the sender. The label calls RemoveObject on itself when it tears
 * down, so a later Log for the same object makes a new one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZalmeRa
{
    public class ObjectDebugger
    {
        public static bool active = true;
        public static ObjectLabel infoBubble;

        private static List<ObjectLabel> bubbles = new List<ObjectLabel>();

        public static void Log(GameObject sender, string message, int id)
        {
            if (infoBubble == null)
            {
                Debug.LogError("The Debugger needs an instance of info bubble!!");
                return;
            }
            if (active)
            {
                for (int i = 0; i < bubbles.Count; i++)
                {
                    if (bubbles[i].uniqueID == sender.GetInstanceID())
                    {
                        // An id past the end appends rather than placing the value at id, so ids
                        // should be used in order from 0. For example, id 3 on a label holding two
                        // lines lands at index 2.
                        if (bubbles[i].messages.Count < id + 1)
                        {
                            bubbles[i].messages.Add(message);
                        }
                        else
                        {
                            bubbles[i].messages[id] = message;
                        }
                        return;
                    }
                }

                // adding it if it hasn't been found already
                bubbles.Add(MonoBehaviour.Instantiate(infoBubble));
                bubbles[bubbles.Count - 1].messages.Add(message);
                bubbles[bubbles.Count - 1].target = sender.transform;
                bubbles[bubbles.Count - 1].uniqueID = sender.GetInstanceID();
            }
        }
        public static void RemoveObject(ObjectLabel label)
        {
            bubbles.Remove(label);
        }
    }
}
