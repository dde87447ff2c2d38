/*
 * Spins the object each frame with an angular speed that ramps linearly from zero up to the full
 * speed vector over accelerationTime seconds. Reset zeroes its rotation.
 */
using UnityEngine;

namespace ZalmeRa
{
    public class ContinousMovement : MonoBehaviour
    {
        public float accelerationTime;
        public Vector3 speed;
        private float rampFactor;

        public bool isRotation;

        // Update is called once per frame
        void Update()
        {
            if (isRotation)
            {
                // The ramp factor climbs by deltaTime/accelerationTime each frame. With
                // accelerationTime 2 it passes 1 after about two seconds and is then pinned at 1.
                if (rampFactor < 1)
                {
                    rampFactor += Time.deltaTime / accelerationTime;
                }
                else
                {
                    rampFactor = 1;
                }
                transform.eulerAngles += rampFactor * speed * Time.deltaTime;
            }
        }

        public void Reset()
        {
            transform.eulerAngles = Vector3.zero;
        }
    }
}
