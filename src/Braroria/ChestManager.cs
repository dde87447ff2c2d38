/*
 * Keeps every placed chest in one list and mirrors each entry to the Saving store under keys
 * numbered by its list position, so list order and stored numbering must stay in step. Placing a
 * chest appends and saves it. Breaking one removes it and renumbers the rest. Opening one records
 * its position as the current chest. Later item edits and moves act on that current chest and save
 * it again, and closing switches its block back to the closed form.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Braroria.Screens;

namespace Braroria {
    public class ChestManager : MonoBehaviour
    {
        public static ChestManager Instance;
        /// <summary>
        /// List position of the chest last opened; it starts at 0 and only OpenChest changes it.
        /// </summary>
        private int currentChestIndex;
        [HideInInspector]
        public List<int> chestCapacities = new List<int>();
        [HideInInspector]
        public List<BlockType> chestCapacityBlockTypes = new List<BlockType>();
        private List<ChestData> chestsData = new List<ChestData>();

        /// <summary>
        /// Indexes by the last opened chest; it throws if the list is empty or currentChestIndex is out
        /// of range.
        /// </summary>
        public ChestData CurrentChest {
            get {
                return chestsData[currentChestIndex];
            }
        }

        void Start()
        {
            Instance = this;
            LoadData();
        }

        public void ClearData()
        {
            for (int i = 0; Saving.HasKey("chest" + i + "positionx"); i++)
            {
                Saving.DeleteKey("chest" + i + "positionx");
                Saving.DeleteKey("chest" + i + "positiony");
                Saving.DeleteKey("chest" + i + "positionz");
                Saving.DeleteKey("chest" + i + "types");
                Saving.DeleteKey("chest" + i + "counts");
                Saving.DeleteKey("chest" + i + "subTypes");
            }
        }

        public void LoadData()
        {
            // Loading stops at the first number with no x key, so stored chests must be numbered
            // 0, 1, 2 without gaps, which RegisterChest and DeleteChest keep.
            for (int i = 0; Saving.HasKey("chest" + i + "x"); i++)
            {                
                chestsData.Add(new ChestData());
                chestsData[chestsData.Count - 1].position = new Index(Saving.GetInt("chest" + i + "x"), Saving.GetInt("chest" + i + "y"), Saving.GetInt("chest" + i + "z"));
                chestsData[chestsData.Count - 1].chunkIndex = new Index(Saving.GetInt("chestChunk" + i + "x"), Saving.GetInt("chestChunk" + i + "y"), Saving.GetInt("chestChunk" + i + "z"));
                chestsData[chestsData.Count - 1].regionIndex = new Index(Saving.GetInt("chestRegion" + i + "x"), Saving.GetInt("chestRegion" + i + "y"), Saving.GetInt("chestRegion" + i + "z"));
                // The contents array is sized from the stored capacity; slots past the end of the
                // stored types array stay null.
                chestsData[chestsData.Count - 1].contents = new ItemData[Saving.GetInt("chest" + i + "capacity")];

                int[] types = Saving.GetIntArray("chest" + i + "types");
                int[] counts = Saving.GetIntArray("chest" + i + "counts");
                int[] blockTypes = Saving.GetIntArray("chest" + i + "blockTypes");
                // The counts and blockTypes arrays are read at the same positions, so each must be
                // at least as long as types.
                for (int j = 0; j < types.Length; j++)
                {
                    chestsData[chestsData.Count - 1].contents[j] = new ItemData();
                    chestsData[chestsData.Count - 1].contents[j].type = (Enums.ItemType)types[j];
                    chestsData[chestsData.Count - 1].contents[j].count = counts[j];
                    chestsData[chestsData.Count - 1].contents[j].blockType = (BlockType)blockTypes[j];
                }
            }
        }

        public void SaveCurrentChest()
        {
            SaveData(currentChestIndex);
        }
        /// <summary>
        /// Writes every field of the chest at this list position under that number, replacing
        /// whatever the number held; the chest must already be in the list.
        /// </summary>
        public void SaveData(int index)
        {
            Saving.SetInt("chest" + index + "x", chestsData[index].position.X);
            Saving.SetInt("chest" + index + "y", chestsData[index].position.Y);
            Saving.SetInt("chest" + index + "z", chestsData[index].position.Z);
            Saving.SetInt("chestChunk" + index + "x", chestsData[index].chunkIndex.X);
            Saving.SetInt("chestChunk" + index + "y", chestsData[index].chunkIndex.Y);
            Saving.SetInt("chestChunk" + index + "z", chestsData[index].chunkIndex.Z);
            Saving.SetInt("chestRegion" + index + "x", chestsData[index].regionIndex.X);
            Saving.SetInt("chestRegion" + index + "y", chestsData[index].regionIndex.Y);
            Saving.SetInt("chestRegion" + index + "z", chestsData[index].regionIndex.Z);
            Saving.SetInt("chest" + index + "capacity", chestsData[index].contents.Length);
            // Types, block types and counts are each stored as a parallel int array with one entry
            // per slot.
            Saving.SetIntArray("chest" + index + "types", GetIntArray(index, 0));
            Saving.SetIntArray("chest" + index + "blockTypes", GetIntArray(index, 1));
            Saving.SetIntArray("chest" + index + "counts", GetIntArray(index, 2));
        }
        void DeleteSaveData(int i)
        {
            Saving.DeleteKey("chest" + i + "x");
            Saving.DeleteKey("chest" + i + "y");
            Saving.DeleteKey("chest" + i + "z");
            Saving.DeleteKey("chest" + i + "types");
            Saving.DeleteKey("chest" + i + "qualities");
            Saving.DeleteKey("chest" + i + "counts");
            Saving.DeleteKey("chest" + i + "subTypes");
        }
        /// <summary>
        /// type selects the field: 0 gives item types, 1 block types, 2 counts; any other value
        /// gives all zeros. Null slots are written as 0, so an empty chest of capacity 3 saves
        /// three arrays of 0, 0, 0.
        /// </summary>
        int[] GetIntArray(int index, int type)
        {
            int[] ints = new int[chestsData[index].contents.Length];
            switch (type)
            {
                case 0:
                    for (int i = 0; i < ints.Length; i++)
                    {
                        if (chestsData[index].contents[i] != null)
                        {
                            ints[i] = (int)chestsData[index].contents[i].type;
                        }
                        else
                        {
                            ints[i] = 0;
                        }
                    }
                    break;
                case 1:
                    for (int i = 0; i < ints.Length; i++)
                    {
                        if (chestsData[index].contents[i] != null)
                        {
                            ints[i] = (int)chestsData[index].contents[i].blockType;
                        }
                        else
                        {
                            ints[i] = 0;
                        }
                    }
                    break;
                case 2:
                    for (int i = 0; i < ints.Length; i++)
                    {
                        if (chestsData[index].contents[i] != null)
                        {
                            ints[i] = chestsData[index].contents[i].count;
                        }
                        else
                        {
                            ints[i] = 0;
                        }
                    }
                    break;
            }
            return ints;
        }

        public void CloseChest()
        {
            // Nothing happens when no chest has been registered.
            if (currentChestIndex > -1 && chestsData.Count > 0)
            {
                Chunk chunk = ChunkManager.Instance.GetChunk(CurrentChest.regionIndex, CurrentChest.chunkIndex);
                // A null chunk skips the block swap.
                if (chunk != null)
                {
                    BlockType type = chunk.GetBlockType(CurrentChest.position);
                    // Only the opened oak and stone variants go back to their closed blocks; any
                    // other block type is left as it is.
                    if (type == BlockType.OpenedOakChest)
                    {
                        chunk.SetBlock(CurrentChest.position, BlockType.OakChest, true, true, true);
                    } else if (type == BlockType.OpenedStoneChest) {
                        chunk.SetBlock(CurrentChest.position, BlockType.StoneChest, true, true, true);
                    }
                }
            }
        }

        public void RegisterChest(BlockInfo block)
        {
            int capacity = 0;
            // A block type with no capacity entry gets capacity 0, an empty contents array.
            for(int i = 0; i < chestCapacityBlockTypes.Count; i++)
            {
                if(chestCapacityBlockTypes[i] == block.GetBlockType())
                {
                    capacity = chestCapacities[i];
                    break;
                }
            }
            chestsData.Add(new ChestData(block.index, block.chunk.chunkIndex, block.chunk.regionIndex, new ItemData[capacity]));
            // Saving under Count - 1 keeps the stored number equal to the list position, the next
            // number LoadData looks for.
            SaveData(chestsData.Count - 1);
        }

        public void DeleteChest(BlockInfo info)
        {
            // Linear search through all chests; only the first match is removed.
            for (int i = 0; i < chestsData.Count; i++)
            {
                // Position is relative to its chunk, so chunk and region must match too.
                if (chestsData[i].position.Equals(info.index) && chestsData[i].chunkIndex.Equals(info.chunk.chunkIndex) && chestsData[i].regionIndex.Equals(info.chunk.regionIndex))
                {
                    // RemoveAt shifts later chests down one index, so they are saved again under
                    // their new numbers and the last number is freed.
                    chestsData.RemoveAt(i);
                    for (; i < chestsData.Count; i++)
                    {
                        SaveData(i);
                    }
                    DeleteSaveData(i);
                    return;
                }
            }
        }

        public void OpenChest(BlockInfo info)
        {
            for (int i = 0; i < chestsData.Count; i++)
            {
                if (chestsData[i].position.Equals(info.index) && chestsData[i].chunkIndex.Equals(info.chunk.chunkIndex) && chestsData[i].regionIndex.Equals(info.chunk.regionIndex))
                {
                    // currentChestIndex is set before the screen opens because the icon loading and
                    // later edits read CurrentChest.
                    currentChestIndex = i;
                    AudioDatabase.Instance.PlayClip(info.GetBlock().onInteractionSound, info.GetPosition());
                    // The screen is sized from the block type's capacity, not from the stored
                    // contents length.
                    ChestScreen.Instance.Show(GetChestCapacity(info.GetBlockType()));
                    UIManager.Instance.OpenGUI(UIManager.State.ChestInventory);
                    LoadItemIcons();
                    return;
                }
            }
        }

        void LoadItemIcons()
        {
            // A slot that is null or holds None gets its icon hidden, so every slot index is
            // either drawn or hidden.
            for (int i = 0; i < CurrentChest.contents.Length; i++)
            {
                if (CurrentChest.contents[i] != null && CurrentChest.contents[i].type != Enums.ItemType.None)
                {
                    ChestScreen.Instance.CreateItemIcon(i, CurrentChest);
                }
                else {
                    ChestScreen.Instance.HideItemIcon(i);
                }
            }
        }

        public void ItemChanged(int index, ItemData item)
        {
            if (item != null)
            {

                // An item arriving without visuals adopts the icon already attached to that grid
                // slot.
                if (item.visuals == null && ChestScreen.Instance.gridItems[index].attachedChild != null)
                {
                    item.visuals = (InventoryUIItem)ChestScreen.Instance.gridItems[index].attachedChild;
                }
                // Visuals that come from another inventory have their save data there deleted and
                // are retagged to the chest and this slot index.
                if (item.visuals != null && item.visuals.inventoryType != DraggableGridItem.InventoryType.Chest)
                {
                    //DELETE THE SAVE DATA EARLY.  THE USER WANTS TO COPY IT BETWEEN A CHEST AND AN INVENTORY, SO DELETE THE PREVIOUS AS THIS IS WHERE IT SHOULD BE
                    item.visuals.DeleteSaveData();
                    item.visuals.inventoryType = DraggableGridItem.InventoryType.Chest;
                    item.visuals.inventoryIndex = index;
                }

                // A null slot gets a new ItemData before the fields are copied in.
                if (chestsData[currentChestIndex].contents[index] == null)
                {
                    chestsData[currentChestIndex].contents[index] = new ItemData();
                }
                chestsData[currentChestIndex].contents[index].visuals = item.visuals;
                chestsData[currentChestIndex].contents[index].type = item.type;
                chestsData[currentChestIndex].contents[index].blockType = item.blockType;
                chestsData[currentChestIndex].contents[index].count = item.count;
                chestsData[currentChestIndex].contents[index].maxStackCount = item.maxStackCount;
                SaveData(currentChestIndex);
            }
            else
            {
                // A null item empties the slot in place by resetting type, block type and count;
                // the slot object itself stays, so it must not be null here.
                chestsData[currentChestIndex].contents[index].type = Enums.ItemType.None;
                chestsData[currentChestIndex].contents[index].blockType = BlockType.Uncalculated;
                chestsData[currentChestIndex].contents[index].count = 0;
                SaveData(currentChestIndex);
            }
        }

        public void MoveItem(ItemData oldData, int oldIndex, int newIndex)
        {
            // An occupied target swaps the two slots; an empty target receives the item and the
            // old slot is set to null.
            if (chestsData[currentChestIndex].contents[newIndex] != null)
            {
                chestsData[currentChestIndex].contents[oldIndex] = chestsData[currentChestIndex].contents[newIndex].Clone();
                chestsData[currentChestIndex].contents[newIndex] = oldData.Clone();
            }
            else
            {
                chestsData[currentChestIndex].contents[newIndex] = oldData.Clone();
                chestsData[currentChestIndex].contents[oldIndex] = null;
            }
            SaveData(currentChestIndex);
        }

        public ChestData GetContents(Index index)
        {
            for (int i = 0; i < chestsData.Count; i++)
            {
                // Matches on the chunk-relative position only and returns the first chest with it,
                // whichever chunk or region it is in; null when none match.
                if (chestsData[i].position.Equals(index))
                {
                    return chestsData[i];
                }
            }
            return null;
        }

        public int GetChestCapacity(BlockType type)
        {
            // Same lookup as RegisterChest: returns the paired capacity, or 0 for a type not
            // listed.
            for(int i = 0; i < chestCapacityBlockTypes.Count; i++)
            {
                if(chestCapacityBlockTypes[i] == type)
                {
                    return chestCapacities[i];
                }
            }
            return 0;
        }
    }
}
