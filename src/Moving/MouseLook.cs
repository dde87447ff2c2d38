/*
 * Turns its transform with the mouse: the Mouse X axis yaws it (the player's body), the Mouse Y
 * axis pitches it (the camera) within minimumY and maximumY degrees. Player turns these off while
 * a GUI is open.
 */
using UnityEngine;

namespace Moving
{
    public class MouseLook : MonoBehaviour
    {
        public enum Axes
        {
            MouseX,
            MouseY
        }

        public Axes axis = Axes.MouseX;
        public float sensitivity = 5;
        public float minimumY = -80;
        public float maximumY = 80;

        float pitch;

        void Update()
        {
            if (axis == Axes.MouseX)
            {
                float yaw = CnControls.CnInputManager.GetAxis("Mouse X") * sensitivity;
                transform.localRotation = transform.localRotation * Quaternion.Euler(0, yaw, 0);
            }
            else
            {
                // Moving the mouse up looks up, which is a negative angle about x.
                pitch = Mathf.Clamp(pitch + CnControls.CnInputManager.GetAxis("Mouse Y") * sensitivity, minimumY, maximumY);
                transform.localRotation = Quaternion.Euler(-pitch, 0, 0);
            }
        }
    }
}
