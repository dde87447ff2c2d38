/*
 * Destroys other objects on a collisionLayer layer while they enter or stay in this object's 2D
 * trigger, and destroys itself 20.25 seconds after Awake. When deactivate is set, it deactivates
 * itself instead of removing the other object, which also stops the timer coroutine.
 */
using UnityEngine;
using System.Collections;

namespace ZalmeRa
{
    public class DestroyOnLayer : MonoBehaviour
    {
        public LayerMask collisionLayer;
        public bool deactivate;

        private void Awake()
        {
            StartCoroutine(DestroyMe());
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
                    Destroy(other.gameObject);
                }
            }
        }

        void OnTriggerStay2D(Collider2D other)
        {
            // The stay callback repeats the same check each physics step, so objects already
            // inside the trigger are caught too.
            if (((collisionLayer >> other.gameObject.layer) & 1) == 1)
            {
                if (deactivate)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    Destroy(other.gameObject);
                }
            }
        }

        private IEnumerator DestroyMe()
        {
            yield return new WaitForSeconds(20.25f);

            Destroy(gameObject);
        }
    }
}
