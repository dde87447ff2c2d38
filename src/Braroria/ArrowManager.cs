/*
 * Fires arrows from a fixed-size pool. Each shot moves this manager's own transform to the
 * shooter's pose and passes it, with the power, to the next slot's arrow. Slots are used in ring
 * order, so once maxActiveArrows slots are filled, the oldest arrow is re-fired instead of a new
 * one being made.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Braroria {
    public class ArrowManager : MonoBehaviour
    {
        public static ArrowManager Instance;
        [HideInInspector]
        public Transform transform;
        public GameObject arrowPrefab;
        public int maxActiveArrows = 100;
        public float FriendlyFire = 0.05f;
        private List<Arrow> arrows;
        private int nextArrow;      

        void Start() 
        {
            Instance = this;
            transform = base.transform;
            // The list's capacity, maxActiveArrows, is the ring size that SpawnArrow wraps at.
            arrows = new List<Arrow>(maxActiveArrows);
        }       

        void Update()
        {

        }

        //This call creates a new variable which contains the shooter's position and rotation for which the arrow has to know
        public void ShootArrow(Vector3 ShooterPosition, Quaternion ShotDirection, float ShotPower) 
        {
            transform.position = ShooterPosition;
            transform.rotation = ShotDirection;
            SpawnArrow(ShotPower);
        }

        private void SpawnArrow(float power)
        {
            // With a capacity of 100, the 101st shot wraps back to slot 0.
            if (nextArrow == arrows.Capacity)
            {                
                nextArrow = 0;
            }
            // Unity's equality reports a destroyed arrow as null, so such a slot gets a fresh
            // instance like a never-used one.
            if (nextArrow == arrows.Count || arrows[nextArrow] == null)
            {
                GameObject arrow = Instantiate<GameObject>(arrowPrefab);
                arrow.transform.parent = transform;
                // A never-filled slot is appended; a destroyed arrow's slot is filled in place.
                if (nextArrow == arrows.Count)
                    arrows.Add(null);
                arrows[nextArrow] = arrow.GetComponent<Arrow>();
                arrows[nextArrow].SetArrow(transform, power);
            }
            else {                
                arrows[nextArrow].transform.parent = transform;
                arrows[nextArrow].SetArrow(transform, power);
            }            
            nextArrow++;          
        }
    }
}
