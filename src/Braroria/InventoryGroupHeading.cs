/*
 * Animates an inventory section heading that collapses and expands the item rows listed in
 * linkedItemRows. During the animation, the rows move into InventoryScreen's shared fading layer
 * while the heading's LayoutElement minHeight grows or shrinks, so the list below slides smoothly.
 * When InventoryScreen's fading transition reports Finished or Waiting, the rows go back under the
 * heading or are deactivated. The component stays disabled except while animating, so Update runs
 * only then.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Braroria.Screens;
using TransitionalObjects;

namespace Braroria
{
    public class InventoryGroupHeading : MonoBehaviour
    {
        public Image icon;
        public Text headingLabel;

        public LayoutElement layoutElement;
        [HideInInspector]
        public List<GameObject> linkedItemRows = new List<GameObject>();

        float baseMinHeight = -1;
        /// <summary>
        /// Rows start shown; each click flips this flag.
        /// </summary>
        bool expanded = true;

        void Start()
        {
            baseMinHeight = layoutElement.minHeight;
            // Disabled until a click or ExpandNow so Update does no work while idle.
            this.enabled = false;
        }

        public void ClickedHeading()
        {
            expanded = !expanded;
            this.enabled = true;

            if (expanded)
            {
                InventoryScreen.Instance.fadingLayerTransition.JumpToStart();
                InventoryScreen.Instance.fadingLayerTransition.TriggerTransition();

                for (int i = 0; i < linkedItemRows.Count; i++)
                {
                    linkedItemRows[i].SetActive(true);
                    
                    // Rows are first placed directly after the heading, in list order, so the
                    // layout rebuild gives them their final positions.
                    linkedItemRows[i].transform.SetParent(transform.parent);
                    
                    linkedItemRows[i].transform.SetSiblingIndex(transform.GetSiblingIndex() + 1 + i);
                }

                // Forces positions now; SetParent keeps world position by default, so the rows
                // stay in place when moved into the fading layer.
                LayoutRebuilder.ForceRebuildLayoutImmediate(transform.parent as RectTransform);

                for (int i = 0; i < linkedItemRows.Count; i++)
                {
                    linkedItemRows[i].transform.SetParent(InventoryScreen.Instance.fadingLayer.transform);
                }
            }
            else
            {
                // Reserves the rows' space under the heading at once so nothing below jumps before
                // the fade-out starts.
                layoutElement.minHeight = baseMinHeight + (linkedItemRows.Count*InventoryScreen.Instance.itemSlotHeight);

                for (int i = 0; i < linkedItemRows.Count; i++)
                {
                    linkedItemRows[i].transform.SetParent(InventoryScreen.Instance.fadingLayer.transform);
                }

                InventoryScreen.Instance.fadingLayerTransition.JumpToEnd();
                InventoryScreen.Instance.fadingLayerTransition.TriggerFadeOut();
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Heading height plus the transition's progress share of the rows' height. For
            // example, with heading 40, slot 60, 3 rows and progress 0.5: 40 + 0.5 × 180 = 130.
            layoutElement.minHeight = InventoryScreen.Instance.headingHeight + (InventoryScreen.Instance.fadingLayerTransition.TransitionPercentage * (InventoryScreen.Instance.itemSlotHeight*linkedItemRows.Count));
            
            // Both states end the animation: the heading shrinks back to its own height and the
            // rows return to the list or are hidden.
            if (InventoryScreen.Instance.fadingLayerTransition.State == BaseTransition.TransitionState.Finished || InventoryScreen.Instance.fadingLayerTransition.State == BaseTransition.TransitionState.Waiting)
            {
                this.enabled = false;
                layoutElement.minHeight = InventoryScreen.Instance.headingHeight;

                if (expanded)
                {
                    for (int i = 0; i < linkedItemRows.Count; i++)
                    {
                        linkedItemRows[i].transform.SetParent(transform.parent);
                        linkedItemRows[i].transform.SetSiblingIndex(transform.GetSiblingIndex() + 1 + i);
                    }
                }
                else
                {
                    for (int i = 0; i < linkedItemRows.Count; i++)
                    {
                        linkedItemRows[i].SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Hides the rows at once, with no animation, and leaves the expanded flag unchanged.
        /// </summary>
        public void Collapse()
        {
            for (int i = 0; i < linkedItemRows.Count; i++)
            {                
                linkedItemRows[i].transform.SetParent(InventoryScreen.Instance.fadingLayer.transform);
                linkedItemRows[i].SetActive(false);
            }
        }

        /// <summary>
        /// Enables Update so the rows are placed back under the heading once the transition reports
        /// Finished or Waiting.
        /// </summary>
        public void ExpandNow()
        {
            expanded = true;
            this.enabled = true;
            InventoryScreen.Instance.fadingLayerTransition.JumpToEnd();
        }
    }
}
