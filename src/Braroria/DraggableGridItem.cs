using UnityEngine;
using UnityEngine.EventSystems;

namespace Braroria
{
    /// <summary>
    /// An icon that the pointer can drag from its slot onto another DropGridItem. FollowMouse
    /// carries it while dragging; a slot that takes it calls DropOn, and a drag that ends anywhere
    /// else snaps it back to the slot it came from.
    /// </summary>
    public abstract class DraggableGridItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// The store a stack belongs to. Slots use the same values for the kind of store they are.
        /// </summary>
        public enum InventoryType
        {
            Inventory,
            QuickBar,
            Chest,
            CraftingGrid,
            CraftingOutput,
            FurnaceFuel,
            FurnaceInput,
            FurnaceOutput
        }

        public InventoryType inventoryType;
        // -1 until the icon is given a place in a store, so a blank icon never matches a lookup.
        public int inventoryIndex = -1;
        public int gridIndex;
        public int previousGridIndex;
        // -1 means the icon is not the split-off part of a stack.
        public int splitParentInventoryIndex = -1;
        public DropGridItem originalParent;

        public void OnBeginDrag(PointerEventData eventData)
        {
            // An earlier snap-back animated by a transition leaves its icon recorded as carried.
            if (FollowMouse.Instance.hasObject)
            {
                FollowMouse.Instance.StopFollowing(false);
            }

            DraggableGridItem item = PickUp(eventData.button == PointerEventData.InputButton.Right);
            // previousGridIndex keeps the slot left until the destination's drop handler has run.
            item.previousGridIndex = item.gridIndex;
            FollowMouse.Instance.StartFollowing(item.transform, item.SnapBackFinished);
            // The press that started the drag must not count as the Destroy press that cancels it.
            FollowMouse.Instance.ignoreInput = true;
            eventData.pointerDrag = item.gameObject;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // FollowMouse moves the carried icon with the pointer each frame.
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // A slot that took the icon has already ended the drag, so anything still carried
            // was dropped outside every slot.
            if (FollowMouse.Instance.currentObject != null)
            {
                FollowMouse.Instance.StopFollowing(true);
            }
        }

        /// <summary>
        /// Returns the icon to carry: this one, or a part split off from it.
        /// </summary>
        protected abstract DraggableGridItem PickUp(bool split);

        /// <summary>
        /// Called by a slot that accepts drops.
        /// </summary>
        public abstract void DropOn(DropGridItem slot);

        /// <summary>
        /// No-op unless the icon is a split-off part; InventoryUIItem gives the part back.
        /// </summary>
        public virtual void CancelSplittingStack()
        {
        }

        protected void Refuse()
        {
            FollowMouse.Instance.StopFollowing(true);
        }

        /// <summary>
        /// Ends the drag with the icon on slot. The slot's drop handler runs first and the lost
        /// handler of the slot it left after, when the icon already carries its new tag.
        /// </summary>
        protected void MoveTo(DropGridItem slot)
        {
            DropGridItem source = originalParent;

            FollowMouse.Instance.SnapToNewParent(slot.transform);
            FollowMouse.Instance.StopFollowing(false);

            if (source != null && source.attachedChild == this)
            {
                source.attachedChild = null;
            }
            slot.attachedChild = this;
            originalParent = slot;
            gridIndex = slot.gridIndex;

            slot.ItemDropped();
            if (source != null && source != slot)
            {
                source.ItemLost(this);
            }
        }

        void SnapBackFinished()
        {
            // FollowMouse still uses currentObject after this delegate returns, so the release
            // waits until later in the frame.
            Invoke("ReleaseFromFollower", 0f);
        }

        void ReleaseFromFollower()
        {
            // A snap-back started by the Destroy button leaves the icon recorded as carried.
            if (FollowMouse.Instance.currentObject == transform)
            {
                FollowMouse.Instance.currentObject = null;
            }
        }
    }
}
