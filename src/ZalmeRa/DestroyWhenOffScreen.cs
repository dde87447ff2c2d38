/*
 * Removes the object once its renderer is no longer visible to any camera. If a child has a
 * DestroyAfterParticles, that component is handed the removal so the particles can finish. Start
 * looks for the renderer on this object first, then in its children.
 */
using UnityEngine;

namespace ZalmeRa
{
    public class DestroyWhenOffScreen : MonoBehaviour
    {
        private Renderer myRenderer;

        private DestroyAfterParticles linkedParticles;

        void Start()
        {
            if (myRenderer == null)
            {
                if (GetComponent<Renderer>())
                {
                    myRenderer = GetComponent<Renderer>();
                }
                else
                {
                    myRenderer = gameObject.GetComponentInChildren<Renderer>();
                }
            }
            if (linkedParticles == null)
            {
                linkedParticles = gameObject.GetComponentInChildren<DestroyAfterParticles>();
            }
        }

        void Update()
        {
            // If no renderer was found, this check never passes and the object is never removed
            // here.
            if (myRenderer != null && !myRenderer.isVisible)
            {
                if (linkedParticles)
                {
                    linkedParticles.Initialise();
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }
    }
}
