/*
 * Drives a dropped item in the world until the player collects it. Initialise sets its type, block
 * type and count. Block items also activate the object and, when pickUpDelay is positive, start a
 * timer that collects them after the delay. Collection can also start once the player comes within
 * range: it disables the collider, parents the item to the player, stops the constant force and
 * starts the transition. RegisterPickedUp hands the item to the inventory screen and destroys it.
 */
using UnityEngine;
using System.Collections;
using Braroria.Screens;
using System.Collections.Generic;

namespace Braroria {
    public class Item : MonoBehaviour
    {
        public Enums.ItemType type;
        [HideInInspector]
        public BlockType subType;
        [HideInInspector]
        public int count;
        public float pickUpDistanceSquared;
        public BlockRenderer blockRenderer;
        public float pickUpDelay = 2; //seconds
        public TransitionalObject transition;
        public Collider collider;
        public ConstantForce force;

        public void Initialise(BlockType blockType, int count) {
            type = Enums.ItemType.Block;
            subType = blockType;
            this.count = count;
            gameObject.SetActive(true);

            if (pickUpDelay > 0)
            {
                StartCoroutine(DelayedPickUp());
            }
        }

        void Update()
        {
            if(collider == null)
            {
                enabled = false;
                return;
            }
            // Compares squared distance, so a pickUpDistanceSquared of 4 collects within 2 units;
            // the disabled collider stops PickUpNow running again from here.
            if (collider.enabled && Vector3.SqrMagnitude(transform.position - Player.Instance.transform.position) < pickUpDistanceSquared)
            {
                PickUpNow();
            }
        }

        public void Initialise(Enums.ItemType type, int count) {
            this.type = type;
            this.count = count;
        }

        public void Initialise(Enums.ItemType type, BlockType blockType, int count) 
        {
            this.type = type;
            this.count = count;
            subType = blockType;

            // Block items pass through the block overload, which activates the object and starts
            // the delay; other types are neither activated nor timed here.
            if (type == Enums.ItemType.Block) {
                Initialise(blockType, count);
            }
            
            blockRenderer.itemType = type;
            blockRenderer.blockType = blockType;
            blockRenderer.Create();
        }

        public void RegisterPickedUp() 
        {
            InventoryScreen.Instance.PickUpItem(this);
            Destroy(gameObject);
        }

        IEnumerator DelayedPickUp()
        {
            //wait for the pick up delay, then pick the item up
            yield return new WaitForSeconds(pickUpDelay);
            // Runs whatever the player's distance is.
            PickUpNow();
        }

        void PickUpNow()
        {
            collider.enabled = false;

            transform.parent = Player.Instance.transform;

            //Remove the constant force
            force.enabled = false;
            //Start animating the model
            transition.TriggerTransition();
        }
    }
}
