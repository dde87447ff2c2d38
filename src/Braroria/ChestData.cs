using UnityEngine;

namespace Braroria
{
    /// <summary>
    /// Holds one chest's location, given by relative block position plus chunk and region, and its
    /// slot contents.
    /// </summary>
    public class ChestData
    {
        public Index position;      //LOCATOR (POSITION, CHUNK, REGION), THIS IS WHAT TO USE TO VERIFY IF THIS DATA IS CORRECT FOR THE BLOCK IF THERE ARE MULTIPLE CHESTS
        //Check the chunk coordinates for movement between regions.  The position is the RELATIVE position of the block to the chunk.  I'm interpreting only
        //the chunk index as an integer corresponding to the distance from 0.

        //Please note that RELATIVE positions are relative to their Chunk Prefef (i.e. its local position)
        public Index chunkIndex;
        public Index regionIndex;
        public ItemData[] contents;

        public ChestData(Index position, Index chunkIndex, Index regionIndex, ItemData[] contents)
        {
            this.position = position;
            this.chunkIndex = chunkIndex;
            this.regionIndex = regionIndex;
            this.contents = contents;
        }

        public ChestData()
        {
        }

        /// <summary>
        /// Adds to one slot's count. Overflow goes to the first empty slot, or tops up matching
        /// stacks, and anything left drops as a pickup.
        /// </summary>
        public void ChangeCount(int index, int valueToAdd)
        {
            // Every slot touched here must be non-null, since they are read without checks.
            contents[index].count = contents[index].count + valueToAdd;
            //And check if the count is 0 and then delete it etc
            if (contents[index].count == 0)
            {
                //Kill this item
                contents[index].type = Enums.ItemType.None;
            }
            else {
                //Otherwise check if the count is larger than the maximum for this type. If so, clone this item to the next stack (otherwise it'll require custom UI logic)
                int maxStackCount = ItemDatabase.Instance.items[(int)contents[index].type].maxStackCount;
                // With max 64 and a new count of 70, the slot keeps 64 and 6 go elsewhere.
                if (contents[index].count > maxStackCount)
                {
                    int destinationCount = contents[index].count - maxStackCount;
                    contents[index].count = maxStackCount;
                    for (int i = 0; i < contents.Length; i++)
                    {
                        if (i != index)
                        {
                            if (contents[i].type == Enums.ItemType.None)
                            {
                                CloneNewItem(index, i, destinationCount);
                                return;
                            }
                            else if (contents[i].type == contents[index].type && contents[i].blockType == contents[index].blockType && contents[i].count < maxStackCount)
                            {
                                // When the sum reaches the max exactly, the else branch fills the
                                // stack and moves on.
                                if (contents[i].count + destinationCount < maxStackCount)
                                {
                                    contents[i].count += destinationCount;
                                    return;
                                }
                                else {
                                    destinationCount -= (maxStackCount - contents[i].count);
                                    contents[i].count = maxStackCount;
                                }
                            }
                        }
                    }
                    // Whatever no slot could take is spawned as a pickup at the chest's relative
                    // position.
                    ItemDatabase.Instance.SpawnPickUp(contents[index].type, contents[index].blockType, destinationCount, position.ToVector3(), true);
                }
            }
        }

        void CloneNewItem(int sourceIndex, int destinationIndex, int startingCount)
        {
            contents[destinationIndex].type = contents[sourceIndex].type;
            contents[destinationIndex].count = startingCount;
            contents[destinationIndex].blockType = contents[sourceIndex].blockType;
        }

        /// <summary>
        /// Calculates if there's space in this contents array for the type, factoring in the max stack count
        /// </summary>
        public bool HasSpace(Enums.ItemType type, int valueToAdd)
        {
            // Any empty slot before a matching stack answers true at once.
            for(int i = 0; i < contents.Length; i++)
            {
                if(contents[i].type == Enums.ItemType.None)
                {
                    return true;
                }
                if (contents[i].type == type)
                {
                    int maxStackCount = ItemDatabase.Instance.items[(int)contents[i].type].maxStackCount;
                    if (contents[i].count + valueToAdd < maxStackCount)
                    {
                        return true;
                    }
                    // The modulo gives the amount above a whole stack; with max 64 and 60 + 10 it
                    // is 6.
                    int destinationCount = (contents[i].count + valueToAdd) % maxStackCount;
                    for (int j = 0; j < contents.Length; j++)
                    {
                        if (j != i)
                        {
                            if (contents[j].type == Enums.ItemType.None)
                            {
                                return true;
                            }
                            else if (contents[j].type == contents[i].type && contents[j].count < maxStackCount)
                            {
                                if (contents[j].count + destinationCount < maxStackCount)
                                {
                                    return true;
                                }
                                else {
                                    destinationCount -= (maxStackCount - contents[j].count);
                                }
                            }
                        }
                    }
                    // Only the first matching stack is checked; false here ends the search.
                    return false;
                }
            }
            return false;
        }
    }
}
