/*
 * Describes one recipe as nine per-slot rules matched against Crafting.Instance's grid, plus the
 * item, subtype and count it produces. CheckIfCanCraft tests the grid, and CraftItem removes one
 * item from each used slot.
 */
using UnityEngine;
using Braroria.Screens;

namespace Braroria
{
    public class CraftingRecipe : MonoBehaviour
    {
        /// <summary>
        /// Only Empty, Item and Group have their own checks; every other state simply requires an
        /// item in the slot.
        /// </summary>
        public enum ItemStates
        {
            None,
            Item,
            Group,
            CopyLastItem,
            Empty,
            EmptyAllLeft
        }

        public Enums.ItemGroups[] recipeGroups = new Enums.ItemGroups[9];
        public Enums.ItemType[] recipeItems = new Enums.ItemType[9];
        public int[] subTypes = new int[9];
        public ItemStates[] itemStates = new ItemStates[9];

        public Enums.ItemType output;
        public BlockType outputSubType;
        public int outputCount = 1;


        /// <summary>
        /// Reads Crafting.Instance's grid at the same indices as itemStates, so both must have the
        /// same length.
        /// </summary>
        public bool CheckIfCanCraft()
        {
            for (int i = 0; i < itemStates.Length; i++)
            {
                if (itemStates[i] != ItemStates.Empty)
                {
                    if (Crafting.Instance.craftingGrid[i].attachedChild == null)
                    {
                        return false;
                    }
                }
                else
                {
                    // An Empty slot still passes when it holds an icon whose data count has
                    // reached 0.
                    if (Crafting.Instance.craftingGridData[i] != null && Crafting.Instance.craftingGridData[i].count > 0)
                    {
                        return false;
                    }
                }

                if (itemStates[i] == ItemStates.Group)
                {
                    if (Crafting.Instance.craftingGridData[i] == null)
                    {
                        return false;
                    }

                    // Group slots match on the item's group, so any member of that group fits;
                    // Item slots must match the exact type.
                    if (recipeGroups[i] != Crafting.Instance.craftingGridData[i].group)
                    {
                        return false;
                    }
                }
                else if (itemStates[i] == ItemStates.Item)
                {
                    if (Crafting.Instance.craftingGridData[i] == null)
                    {
                        return false;
                    }

                    if (recipeItems[i] != Crafting.Instance.craftingGridData[i].type)
                    {
                        return false;
                    }
                }

            }

            return true;
        }

        /// <summary>
        /// Expects a data entry at every slot not marked Empty. Counts can drop to 0 here, and
        /// Crafting.CraftItem then clears those slots.
        /// </summary>
        public void CraftItem()
        {
            for (int i = 0; i < itemStates.Length; i++)
            {
                if (itemStates[i] != ItemStates.Empty)
                {
                    Crafting.Instance.craftingGridData[i].count--;
                }
            }
        }

        public bool MemberOfGroup(Enums.ItemGroups group)
        {
            // Uses the output enum's numeric value as an index into ItemDatabase.Instance.items.
            return ItemDatabase.Instance.items[(int)output].group == group;
        }
    }
}
