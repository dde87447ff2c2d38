using UnityEngine;
using UnityEngine.UI;
using Braroria.Screens;

namespace Braroria
{
    /// <summary>
    /// The icon of one stack. Stacks on the quick bar and in the inventory are saved under
    /// "quickbar{i}" and "inventory{i}" keys. Dragging with the right button carries off half
    /// the stack as a split part; the parent gives that amount up only when the part lands.
    /// </summary>
    public class InventoryUIItem : DraggableGridItem
    {
        public ItemData data = new ItemData();
        public Image sprite;
        public Text countLabel;

        // The amount a split part has taken off this stack while it is being dragged.
        int pendingSplit;

        static readonly Color CopiedTint = new Color(0.5f, 0.5f, 0.5f, 1f);

        public void Reset(Enums.ItemType type, BlockType blockType)
        {
            data.type = type;
            data.blockType = blockType;
            SetSpriteIcon(type, blockType);
        }

        public void SetSpriteIcon()
        {
            SetSpriteIcon(data.type, data.blockType);
        }

        public void SetSpriteIcon(Enums.ItemType type, BlockType blockType)
        {
            sprite.sprite = ItemDatabase.Instance.sprites[(int)type];
        }

        public void UpdateCountLabel(int count)
        {
            countLabel.text = count.ToString();
        }

        /// <summary>
        /// Changes the stack by delta and stores it. At zero the slot is freed at once, because
        /// Destroy takes effect only at the end of the frame and callers check the slot straight
        /// away.
        /// </summary>
        public void UpdateCount(int delta)
        {
            data.count += delta;
            if (data.count > 0)
            {
                UpdateCountLabel(data.count - pendingSplit);
                SaveData();
                return;
            }

            DeleteSaveData();
            if (originalParent != null && originalParent.attachedChild == this)
            {
                originalParent.attachedChild = null;
                if (originalParent.slotType == InventoryType.Inventory)
                {
                    InventoryScreen.Instance.RemoveRow(originalParent);
                }
            }
            Destroy(gameObject);
        }

        /// <summary>
        /// Called on the parent when its split part lands: the parent gives up the amount and it
        /// is returned for the new stack.
        /// </summary>
        public int ResolveSplit()
        {
            int amount = pendingSplit;
            pendingSplit = 0;
            UpdateCount(-amount);
            return amount;
        }

        public override void CancelSplittingStack()
        {
            if (splitParentInventoryIndex > -1)
            {
                InventoryUIItem parent = ItemDatabase.Instance.FindItem(splitParentInventoryIndex, inventoryType);
                if (parent != null)
                {
                    parent.pendingSplit = 0;
                    parent.UpdateCountLabel(parent.data.count);
                }
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Attaches the icon to slot without a drag; with loadSavedStack the stack stored for
        /// the icon's inventoryType and inventoryIndex becomes its data.
        /// </summary>
        public void DropOnGrid(DropGridItem slot, bool loadSavedStack)
        {
            if (loadSavedStack)
            {
                LoadSaveData();
            }
            slot.attachedChild = this;
            originalParent = slot;
            gridIndex = slot.gridIndex;
            previousGridIndex = slot.gridIndex;
        }

        public void LoadSaveData()
        {
            string key = SaveKey();
            data = new ItemData(ItemDatabase.Instance.items[Saving.GetInt(key + "type")], (BlockType)Saving.GetInt(key + "blockType"), Saving.GetInt(key + "count"));
            data.visuals = this;
        }

        /// <summary>
        /// Removes the stored record of the icon's current place. Chests and furnaces keep their
        /// own records, so only quick bar and inventory stacks have one here.
        /// </summary>
        public void DeleteSaveData()
        {
            string key = SaveKey();
            if (key != null)
            {
                Saving.DeleteKey(key + "type");
                Saving.DeleteKey(key + "blockType");
                Saving.DeleteKey(key + "count");
                Saving.Save();
            }
        }

        public void SaveData()
        {
            if (inventoryType == InventoryType.Chest)
            {
                // The chest keeps its own copy of the stack, so the new count is handed to it.
                ChestManager.Instance.ItemChanged(gridIndex, data);
                return;
            }
            string key = SaveKey();
            if (key == null)
            {
                return;
            }
            Saving.SetInt(key + "type", (int)data.type);
            Saving.SetInt(key + "blockType", (int)data.blockType);
            Saving.SetInt(key + "count", data.count);
            // Loading walks the inventory indices below this count.
            if (inventoryType == InventoryType.Inventory && (!Saving.HasKey("inventorySlots") || Saving.GetInt("inventorySlots") <= inventoryIndex))
            {
                Saving.SetInt("inventorySlots", inventoryIndex + 1);
            }
            Saving.Save();
        }

        string SaveKey()
        {
            if (inventoryIndex < 0)
            {
                return null;
            }
            if (inventoryType == InventoryType.QuickBar)
            {
                return "quickbar" + inventoryIndex;
            }
            if (inventoryType == InventoryType.Inventory)
            {
                return "inventory" + inventoryIndex;
            }
            return null;
        }

        bool SameKind(ItemData other)
        {
            return other.type == data.type && other.blockType == data.blockType;
        }

        protected override DraggableGridItem PickUp(bool split)
        {
            bool splittable = inventoryType == InventoryType.Inventory || inventoryType == InventoryType.QuickBar || inventoryType == InventoryType.Chest;
            if (!split || !splittable || splitParentInventoryIndex > -1 || data.count < 2)
            {
                return this;
            }

            pendingSplit = data.count / 2;
            InventoryUIItem part = InventoryScreen.Instance.CreateIcon();
            part.data = data.Clone();
            part.data.count = pendingSplit;
            part.data.visuals = part;
            // The part keeps the parent's store, which is how the parent is found again.
            part.inventoryType = inventoryType;
            part.splitParentInventoryIndex = inventoryIndex;
            part.gridIndex = gridIndex;
            // It starts over the parent, so a snap-back returns it there before it is removed.
            part.transform.SetParent(transform.parent, false);
            part.transform.localPosition = Vector3.zero;
            part.transform.localScale = transform.localScale;
            part.SetSpriteIcon();
            part.UpdateCountLabel(pendingSplit);
            UpdateCountLabel(data.count - pendingSplit);
            return part;
        }

        public override void DropOn(DropGridItem slot)
        {
            InventoryUIItem occupant = slot.attachedChild != null ? (InventoryUIItem)slot.attachedChild : null;
            if (occupant == this)
            {
                Refuse();
                return;
            }

            if (slot.slotType == InventoryType.CraftingGrid)
            {
                DropOnCraftingGrid(slot, occupant);
            }
            else if (inventoryType == InventoryType.CraftingGrid)
            {
                // A copy dragged out of the grid leaves it; the stack it shows stays where it is.
                DropGridItem source = originalParent;
                FollowMouse.Instance.StopFollowing(false);
                source.attachedChild = null;
                Destroy(gameObject);
                if (data.visuals != null)
                {
                    data.visuals.sprite.color = Color.white;
                }
                source.ItemLost(this);
            }
            else if (slot.slotType == InventoryType.Inventory || slot.slotType == InventoryType.QuickBar)
            {
                DropOnPlayerSlot(slot, occupant);
            }
            else if (occupant != null || inventoryType == InventoryType.CraftingOutput)
            {
                Refuse();
            }
            else
            {
                // Chest and furnace handlers store the data themselves; only the chest resolves a
                // split part on its own.
                if (splitParentInventoryIndex > -1 && slot.slotType != InventoryType.Chest)
                {
                    TakeSplitAmount();
                }
                MoveTo(slot);
            }
        }

        /// <summary>
        /// The grid shows a copy that shares the stack's ItemData, so crafting uses the stack up
        /// through data.visuals; the stack itself returns to its slot, tinted.
        /// </summary>
        void DropOnCraftingGrid(DropGridItem slot, InventoryUIItem occupant)
        {
            if (occupant != null || splitParentInventoryIndex > -1 || inventoryType == InventoryType.CraftingOutput)
            {
                Refuse();
                return;
            }
            if (inventoryType == InventoryType.CraftingGrid)
            {
                // The left slot's entry is cleared first so the moved copy is not counted twice.
                Crafting.Instance.craftingGridData[originalParent.gridIndex] = null;
                inventoryIndex = slot.gridIndex;
                MoveTo(slot);
                return;
            }

            FollowMouse.Instance.StopFollowing(false);
            InventoryUIItem copy = InventoryScreen.Instance.CreateIcon();
            copy.data = data;
            copy.inventoryType = InventoryType.CraftingGrid;
            copy.inventoryIndex = slot.gridIndex;
            copy.transform.SetParent(slot.transform, false);
            copy.transform.localPosition = Vector3.zero;
            copy.transform.localScale = Vector3.one;
            copy.SetSpriteIcon();
            copy.UpdateCountLabel(data.count);
            copy.DropOnGrid(slot, false);
            sprite.color = CopiedTint;
            slot.ItemDropped();
        }

        void DropOnPlayerSlot(DropGridItem slot, InventoryUIItem occupant)
        {
            if (inventoryType == InventoryType.CraftingOutput)
            {
                TakeCraftingOutput(slot, occupant);
                return;
            }

            if (occupant != null && SameKind(occupant.data) && occupant.data.count + data.count <= data.maxStackCount)
            {
                MergeInto(occupant);
                return;
            }

            if (slot.slotType == InventoryType.Inventory)
            {
                // Inventory rows are kept one per stack under their group heading, so an item
                // from elsewhere gets a new row.
                if (inventoryType == InventoryType.Inventory && splitParentInventoryIndex < 0)
                {
                    Refuse();
                    return;
                }
                if (splitParentInventoryIndex > -1)
                {
                    TakeSplitAmount();
                }
                DeleteSaveData();
                Settle(InventoryScreen.Instance.AddRow(data.group, -1));
                return;
            }

            if (occupant == null)
            {
                if (splitParentInventoryIndex > -1)
                {
                    TakeSplitAmount();
                }
                DeleteSaveData();
                Settle(slot);
                return;
            }

            // A different stack on the quick bar swaps places with one dragged from the quick
            // bar, or goes to the inventory when the dragged one came from there.
            bool fromPlayer = inventoryType == InventoryType.Inventory || inventoryType == InventoryType.QuickBar;
            if (!fromPlayer || splitParentInventoryIndex > -1)
            {
                Refuse();
                return;
            }
            DropGridItem source = originalParent;
            DeleteSaveData();
            occupant.DeleteSaveData();
            slot.attachedChild = null;
            if (source.slotType == InventoryType.QuickBar)
            {
                occupant.inventoryIndex = source.gridIndex;
                occupant.transform.SetParent(source.transform, false);
                occupant.transform.localPosition = Vector3.zero;
                occupant.DropOnGrid(source, false);
                occupant.SaveData();
            }
            else
            {
                InventoryScreen.Instance.AddToInventory(occupant);
            }
            Settle(slot);
        }

        /// <summary>
        /// Re-tags the icon for a quick bar slot or inventory row, moves it there and stores it.
        /// </summary>
        void Settle(DropGridItem slot)
        {
            inventoryType = slot.slotType;
            inventoryIndex = slot.gridIndex;
            data.visuals = this;
            transform.localScale = Vector3.one;
            MoveTo(slot);
            SaveData();
        }

        void MergeInto(InventoryUIItem occupant)
        {
            if (splitParentInventoryIndex > -1)
            {
                TakeSplitAmount();
                FollowMouse.Instance.StopFollowing(false);
                Destroy(gameObject);
                occupant.UpdateCount(data.count);
                return;
            }

            DropGridItem source = originalParent;
            DeleteSaveData();
            FollowMouse.Instance.StopFollowing(false);
            if (source.attachedChild == this)
            {
                source.attachedChild = null;
            }
            Destroy(gameObject);
            occupant.UpdateCount(data.count);
            inventoryType = occupant.inventoryType;
            source.ItemLost(this);
        }

        void TakeSplitAmount()
        {
            InventoryUIItem parent = ItemDatabase.Instance.FindItem(splitParentInventoryIndex, inventoryType);
            data.count = parent.ResolveSplit();
            splitParentInventoryIndex = -1;
            UpdateCountLabel(data.count);
        }

        /// <summary>
        /// The output icon stays in the output slot; the crafted stack is added where it was
        /// dropped, and the output slot's lost handler then uses up the inputs.
        /// </summary>
        void TakeCraftingOutput(DropGridItem slot, InventoryUIItem occupant)
        {
            ItemData output = Crafting.Instance.craftingOutputData;
            if (occupant != null && occupant.data.type == output.type && occupant.data.blockType == output.blockType && occupant.data.count + output.count <= occupant.data.maxStackCount)
            {
                occupant.UpdateCount(output.count);
            }
            else if (occupant == null || slot.slotType == InventoryType.Inventory)
            {
                InventoryScreen.Instance.CreateStack(slot.slotType == InventoryType.QuickBar ? slot : null, output.type, output.blockType, output.count);
            }
            else
            {
                Refuse();
                return;
            }
            FollowMouse.Instance.StopFollowing(false);
            originalParent.ItemLost(this);
        }
    }
}
