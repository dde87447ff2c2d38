/*
 * Pins a GUIText label in viewport space over a target transform and shows its message list, one
 * per line. Start caches the camera that Update projects through. Any exception in Update makes
 * the label unregister from ObjectDebugger and destroy itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZalmeRa;

[RequireComponent(typeof(GUIText))]
public class ObjectLabel : MonoBehaviour
{
    public Vector3 offset = Vector3.up;
    public Transform target;
    public float clampBorderSize = 0.05f;
    public bool clampToScreen;
    public bool useMainCamera = true;
    public Camera cameraToUse;
    public List<string> messages = new List<string>();
    private Camera cam;
    private Transform thisTransform;
    private Transform camTransform;

    public int uniqueID;

    void Start()
    {
        thisTransform = transform;

        if (useMainCamera)
        {
            cam = Camera.main;
        }
        else
        {
            cam = cameraToUse;
        }
        camTransform = cam.transform;
    }

    void Update()
    {
        try {
            if (clampToScreen) {
                Vector3 relativePosition = camTransform.InverseTransformPoint(target.position);
                // In camera space, a target behind the camera has its depth raised to at least 1
                // unit, so its point projects in front of the lens and the clamped label stays on
                // the correct side.
                relativePosition.z = Mathf.Max(relativePosition.z, 1.0f);
                thisTransform.position = cam.WorldToViewportPoint(camTransform.TransformPoint(relativePosition + offset));
                // Keeps the label inside the viewport, inset by clampBorderSize. With 0.05, both x
                // and y stay between 0.05 and 0.95.
                thisTransform.position = new Vector3(Mathf.Clamp(thisTransform.position.x, clampBorderSize, 1.0f - clampBorderSize),
                                                     Mathf.Clamp(thisTransform.position.y, clampBorderSize, 1.0f - clampBorderSize),
                                                     thisTransform.position.z);
            } else {
                thisTransform.position = cam.WorldToViewportPoint(target.position + offset);
            }
            // The text is cleared and rebuilt every frame, so changes ObjectDebugger makes to
            // messages appear on the next frame.
            gameObject.GetComponent<GUIText>().text = string.Empty;
            for (int i = 0; i < messages.Count; i++)
            {
                gameObject.GetComponent<GUIText>().text += messages[i]+"\n";
            }
        } catch(Exception) {
            ObjectDebugger.RemoveObject(this);
            Destroy(this.gameObject);  // get rid of the debugger's messages when the original target has been destroyed
        }
    }


}
