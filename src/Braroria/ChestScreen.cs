/*
 * Displays a chest's contents as a grid of drop slots and reports every drag into or out of it to
 * ChestManager. Show fades the panel in, destroys the icons left in old slots, then activates one
 * slot per unit of capacity, reusing inactive slots before it instantiates new ones.
 * CreateItemIcon then fills a slot with an icon built from the chest data. Drops go through
 * DroppedItemIntoChest, which takes one of three paths: the icon is half of a split stack, it
 * comes from another inventory, or it is moving within the chest.
 */
using UnityEngine;
using ZalmeRa;

namespace Braroria
{
    namespace Screens
    {
        public class ChestScreen : MonoBehaviour
        {
            /// <summary>
            /// Holds the ChestScreen whose Start ran last; other scripts reach the screen through
            /// it.
            /// </summary>
            public static ChestScreen Instance;

            public TransitionalObject mainTransition;

            public DropGridItem chestGridPrefab;
            public RectTransform mainItemGrid;
            /// <summary>
            /// Pool of slot objects: an active slot is in use and an inactive one is spare. This
            /// class only ever adds to it, so the pool grows to the largest capacity shown so far.
            /// </summary>
            public CachedList<DropGridItem> gridItems = new CachedList<DropGridItem>();

            // Use this for initialization
            void Start()
            {
                // Instance is set before the panel deactivates itself, so other scripts can still
                // reach the screen while it is hidden.
                Instance = this;
                gameObject.SetActive(false);
            }

            public void Hide()
            {
                // The activeSelf check means ChestManager.CloseChest runs only while this object
                // is active; on an inactive screen, Hide just triggers the fade-out.
                mainTransition.TriggerFadeOut();
                if (gameObject.activeSelf)
                {
                    ChestManager.Instance.CloseChest();
                }
            }

            public void Show(int capacity)
            {
                mainTransition.TriggerTransition();
                //Create appropriateBlocks, then cache remaining blocks
                ClearExistingItems();
                // Every slot was deactivated just above, so slot i of the pool is reactivated with
                // gridIndex i. For example, after a 27-slot chest, showing a 9-slot chest reuses
                // the first 9 pooled slots and leaves 18 inactive.
                for(int i = 0; i < capacity; i++)
                {
                    CreateGridItem(i);
                }
            }

            public void DroppedItemIntoChest(DropGridItem dropGrid)
            {
                // Runs after the dragged icon is already attached to dropGrid. gridItems is
                // indexed by dropGrid.gridIndex, which relies on Show having given each slot the
                // index of its position in the pool.
                InventoryUIItem droppedItem = (InventoryUIItem)gridItems[dropGrid.gridIndex].attachedChild;
                // A splitParentInventoryIndex above -1 marks an icon split off another stack. The
                // count that the parent's ResolveSplit returns is written into a clone of the
                // parent's data, and that clone is stored in the chest at this slot.
                if (droppedItem.splitParentInventoryIndex > -1)
                {
                    // The parent is looked up with the icon's old inventoryType, so this lookup
                    // must run before the type is switched to Chest below.
                    InventoryUIItem parent = ItemDatabase.Instance.FindItem(droppedItem.splitParentInventoryIndex, droppedItem.inventoryType);
                    int newCount = parent.ResolveSplit();
                    droppedItem.inventoryType = DraggableGridItem.InventoryType.Chest;
                    droppedItem.inventoryIndex = dropGrid.gridIndex;

                    ItemData newData = parent.data.Clone();
                    newData.count = newCount;

                    ChestManager.Instance.ItemChanged(dropGrid.gridIndex, newData);

                    // Clearing the split marker makes later drops of this icon, now typed Chest,
                    // take the move-within-chest path.
                    droppedItem.splitParentInventoryIndex = -1;

                    droppedItem.previousGridIndex = dropGrid.gridIndex;
                    if (FollowMouse.Instance.currentObject != null)
                    {
                        Destroy(FollowMouse.Instance.currentObject.gameObject);
                    }
                }
                //If the item wasn't transferred from a chest, then add it
                else if (droppedItem.inventoryType != DraggableGridItem.InventoryType.Chest)
                {
                    // An icon from another inventory has its existing data stored in the chest at
                    // the drop slot. Its current and previous index are both set to this slot, so
                    // a later move within the chest starts from here.
                    ChestManager.Instance.ItemChanged(dropGrid.gridIndex, droppedItem.data);

                    dropGrid.attachedChild.gridIndex = dropGrid.gridIndex;
                    dropGrid.attachedChild.previousGridIndex = dropGrid.gridIndex;

                    // Reset to full scale, since icons from other grids can carry another scale,
                    // such as the quickbar's gridItemsScale.
                    dropGrid.attachedChild.transform.localScale = Vector3.one;
                }
                //If it's a chest, then move it inside the array of contents
                else
                {
                    // previousGridIndex still holds the slot the icon was dragged from, so
                    // ChestManager moves the entry from there to the new slot. previousGridIndex
                    // itself is left unchanged here.
                    ChestManager.Instance.MoveItem(((InventoryUIItem)dropGrid.attachedChild).data, dropGrid.attachedChild.previousGridIndex, dropGrid.gridIndex);
                    dropGrid.attachedChild.gridIndex = dropGrid.gridIndex;
                }
            }

            public void LostGridItem(DropGridItem item)
            {
                // An empty entry is written at the slot's index only when the slot's inventoryType
                // is not Chest; for Chest the entry is left as it is.
                if(item.inventoryType != DraggableGridItem.InventoryType.Chest)
                    ChestManager.Instance.ItemChanged(item.gridIndex, null);
            }

            void ClearExistingItems()
            {
                // Deactivates every pooled slot and destroys whatever icon it holds, which returns
                // all slots to the spare state before Show hands them out again.
                for (int i = 0; i < gridItems.Count; i++)
                {
                    gridItems[i].gameObject.SetActive(false);
                    if(gridItems[i].attachedChild != null)
                        Destroy(gridItems[i].attachedChild.gameObject);
                }
            }

            void CreateGridItem(int index)
            {
                // Reuses the first inactive slot. Only when every pooled slot is active is a new
                // one instantiated and appended, so its gridIndex still matches its position in
                // gridItems.
                for (int i = 0; i < gridItems.Count; i++)
                {
                    if (!gridItems[i].gameObject.activeSelf)
                    {
                        gridItems[i].gameObject.SetActive(true);
                        gridItems[i].gridIndex = index;
                        return;
                    }
                }

                //If there aren't enough used grid items to reuse, then spawn a new one
                GameObject obj = GameObject.Instantiate(chestGridPrefab.gameObject);
                // SetParent keeps the world transform by default, so scale and position are reset
                // afterwards to place the slot cleanly inside the grid layout.
                obj.transform.SetParent(mainItemGrid);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                obj.SetActive(true);

                gridItems.Add(obj.GetComponent<DropGridItem>());
                gridItems[gridItems.Count - 1].gridIndex = index;
            }

            public void CreateItemIcon(int index, ChestData data)
            {
                // The template is looked up in ItemDatabase.items by the numeric value of the
                // stored item type, so that enum's order must match the array. index must name a
                // slot activated by the last Show, because gridItems[index] is read without a
                // check.
                ItemData tempItem = new ItemData(ItemDatabase.Instance.items[(int)data.contents[index].type],
                                                 data.contents[index].blockType,
                                                 data.contents[index].count);
                DropGridItem gridSlot = gridItems[index];

                DraggableGridItem.InventoryType invType = DraggableGridItem.InventoryType.Chest;

                InventoryUIItem icon = InventoryScreen.Instance.CreateIcon();

                icon.transform.SetParent(gridSlot.transform);
                icon.transform.localPosition = Vector3.zero;
                icon.transform.localScale = Vector3.one;

                // Slot, icon and data form a loop: the slot holds the icon, the icon holds the
                // data, and the data's visuals point back at the icon.
                gridSlot.attachedChild = icon;

                icon.data = tempItem;
                tempItem.visuals = icon;
                tempItem.visuals.SetSpriteIcon(tempItem.type, tempItem.blockType);
                tempItem.visuals.UpdateCountLabel(tempItem.count);

                // The inventory index, current index and previous index all start as the slot
                // index, so a drag within the chest begins from this slot.
                tempItem.visuals.originalParent = gridSlot;
                tempItem.visuals.inventoryType = invType;
                tempItem.visuals.inventoryIndex = index;
                tempItem.visuals.gridIndex = index;
                tempItem.visuals.previousGridIndex = index;

                // maxStackCount is copied from the database entry for this item type.
                tempItem.visuals.data.maxStackCount = ItemDatabase.Instance.items[(int)tempItem.type].maxStackCount;
            }

            public void HideItemIcon(int index)
            {
                // The bounds and null checks make this a no-op for indexes beyond the pool or for
                // slots with no icon.
                if (index < gridItems.Count && gridItems[index] != null && gridItems[index].attachedChild != null)
                {
                    Destroy(gridItems[index].attachedChild.gameObject);
                }
            }

            public void ClickedCloseButton()
            {
                // Closing the chest also hides the inventory screen.
                Hide();

                InventoryScreen.Instance.Hide();
            }
        }
    }
}
