/*
 * Removes its own object on the first 3D or 2D collision or trigger entry with an object whose
 * layer is in collisionLayer. It deactivates the object when deactivate is set and destroys it
 * otherwise. All four handlers apply the same test.
 */
using UnityEngine;

namespace ZalmeRa
{
    public class DestroyOnCollide : MonoBehaviour
    {
        public LayerMask collisionLayer;
        public bool deactivate;

        void OnCollisionEnter(Collision other)
        {
            // Shifts the mask right by the other object's layer index and tests the lowest bit.
            // For example, a mask with only layer 3 set (binary 1000) passes only for objects on
            // layer 3.
            if (((collisionLayer >> other.gameObject.layer) & 1) == 1)
            {
                if (deactivate)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }

        void OnCollisionEnter2D(Collision2D other)
        {
            if (((collisionLayer >> other.gameObject.layer) & 1) == 1)
            {
                if (deactivate)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }


        void OnTriggerEnter(Collider other)
        {
            if (((collisionLayer >> other.gameObject.layer) & 1) == 1)
            {
                if (deactivate)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (((collisionLayer >> other.gameObject.layer) & 1) == 1)
            {
                if (deactivate)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }
    }
}
