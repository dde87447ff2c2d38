using UnityEngine;
using UnityEngine.EventSystems;
using Braroria.Screens;

namespace Braroria
{
    /// <summary>
    /// A slot that holds one icon. slotType says which store the slot belongs to, and with it
    /// which screen handles an icon arriving in the slot or leaving it.
    /// </summary>
    public class DropGridItem : MonoBehaviour, IDropHandler
    {
        public DraggableGridItem attachedChild;
        public int gridIndex;
        // Accepts no drops, but its icon can still be dragged out.
        public bool removeOnly;
        public DraggableGridItem.InventoryType slotType;
        /// <summary>
        /// The tag of the icon that last left this slot, as it was once the destination re-tagged
        /// it.
        /// </summary>
        [HideInInspector]
        public DraggableGridItem.InventoryType inventoryType;

        public void OnDrop(PointerEventData eventData)
        {
            if (FollowMouse.Instance.currentObject == null)
            {
                return;
            }
            DraggableGridItem item = FollowMouse.Instance.currentObject.GetComponent<DraggableGridItem>();
            if (item == null)
            {
                return;
            }
            if (removeOnly)
            {
                FollowMouse.Instance.StopFollowing(true);
                return;
            }
            item.DropOn(this);
        }

        /// <summary>
        /// Runs the handler of this slot's screen after attachedChild has been set.
        /// </summary>
        public void ItemDropped()
        {
            switch (slotType)
            {
                case DraggableGridItem.InventoryType.QuickBar:
                    HUDScreen.Instance.DropOnQuickbar(this);
                    break;
                case DraggableGridItem.InventoryType.Chest:
                    ChestScreen.Instance.DroppedItemIntoChest(this);
                    break;
                case DraggableGridItem.InventoryType.FurnaceFuel:
                    FurnaceUI.Instance.DroppedNewHeatSource();
                    break;
                case DraggableGridItem.InventoryType.FurnaceInput:
                    FurnaceUI.Instance.DroppedNewInput();
                    break;
                case DraggableGridItem.InventoryType.CraftingGrid:
                    Crafting.Instance.ItemDropped(gridIndex);
                    break;
            }
        }

        /// <summary>
        /// Runs the handler of this slot's screen for an icon that has left it.
        /// </summary>
        public void ItemLost(DraggableGridItem item)
        {
            inventoryType = item.inventoryType;
            switch (slotType)
            {
                case DraggableGridItem.InventoryType.Inventory:
                    InventoryScreen.Instance.RemoveRow(this);
                    break;
                case DraggableGridItem.InventoryType.QuickBar:
                    // The held tool follows the selected slot, which may now be empty.
                    HUDScreen.Instance.CheckForTools();
                    break;
                case DraggableGridItem.InventoryType.Chest:
                    ChestScreen.Instance.LostGridItem(this);
                    break;
                case DraggableGridItem.InventoryType.FurnaceFuel:
                    FurnaceUI.Instance.LostFuel();
                    break;
                case DraggableGridItem.InventoryType.FurnaceInput:
                    FurnaceUI.Instance.LostInput();
                    break;
                case DraggableGridItem.InventoryType.FurnaceOutput:
                    FurnaceUI.Instance.LostOutputItem();
                    break;
                case DraggableGridItem.InventoryType.CraftingGrid:
                    // Matching reads craftingGridData, so the left slot's entry is cleared first.
                    Crafting.Instance.craftingGridData[gridIndex] = null;
                    Crafting.Instance.ItemDropped(-1);
                    break;
                case DraggableGridItem.InventoryType.CraftingOutput:
                    // Taking the output uses up one of each input; matching then runs again and
                    // rebuilds or removes the output icon.
                    Crafting.Instance.CraftItem();
                    Crafting.Instance.ItemDropped(-1);
                    break;
            }
        }
    }
}
