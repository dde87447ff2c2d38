/*
 * Stays disabled until Initialise is called. Initialise stops the emitter and destroys the object
 * once the largest start lifetime has passed, so particles already emitted can run out first.
 */
using UnityEngine;
using System.Collections;


namespace ZalmeRa
{
    public class DestroyAfterParticles : MonoBehaviour
    {
        public ParticleSystem particles;

        void Awake()
        {
            this.enabled = false;
        }

        public void Initialise()
        {
            enabled = true;
            particles.Stop();
            StartCoroutine(DestroyMe());
        }

        private IEnumerator DestroyMe()
        {
            yield return new WaitForSeconds(particles.main.startLifetime.constantMax);

            Destroy(gameObject);
        }
    }
}
