/*
 * Each frame aligns this object with the current camera's forward and up, skipping frames with no
 * current camera.
 */
using UnityEngine;

namespace Braroria {
    public class FaceSceneCamera : MonoBehaviour {
        void Update()
        {
            if (Camera.current) {
                transform.LookAt(transform.position + Camera.current.transform.rotation * Vector3.forward, Camera.current.transform.rotation * Vector3.up);                
            }
        }
    }
}
