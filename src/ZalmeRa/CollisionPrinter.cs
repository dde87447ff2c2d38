/*
 * Logs a console line for each 3D and 2D collision or trigger entry, for each step a 3D contact
 * persists, and for mouse presses on the object's collider.
 */
using UnityEngine;

namespace ZalmeRa
{
    public class CollisionPrinter : MonoBehaviour
    {
        void OnCollisionEnter(Collision other)
        {
            Debug.Log(gameObject.name + " Hit Collider " + other.gameObject.name);
        }

        void OnCollisionStay(Collision other)
        {
            // This runs every physics step while contact lasts and names the touching collider
            // rather than its game object, so it can produce many lines per second.
            Debug.Log(gameObject.name + " Hit Collider " + other.collider.name);
        }

        void OnCollisionEnter2D(Collision2D other)
        {
            Debug.Log(gameObject.name + " Hit 2D Collider " + other.gameObject.name);
        }

        void OnTriggerEnter(Collider other)
        {
            Debug.Log(gameObject.name + " Hit Trigger " + other.gameObject.name);
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            Debug.Log(gameObject.name + " Hit 2D Trigger " + other.gameObject.name);
        }

        void OnMouseDown()
        {
            Debug.Log("Mouse Pressed: " + gameObject.name);
        }

        void OnMouseReleased()
        {
            Debug.Log("Mouse Released: " + gameObject.name);
        }
    }
}
