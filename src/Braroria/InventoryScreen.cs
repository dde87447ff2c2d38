using System.Collections.Generic;
using UnityEngine;

namespace Braroria
{
    namespace Screens
    {
        /// <summary>
        /// The player's inventory: one row per stack, under a heading for its item group, shown
        /// with the crafting grid. Quick bar and inventory stacks are saved per slot and rebuilt on
        /// the first frame of the game scene, once every screen has registered.
        /// </summary>
        public class InventoryScreen : MonoBehaviour
        {
            public static InventoryScreen Instance;

            public TransitionalObject transition;
            public GameObject fadingLayer;
            public TransitionalObject fadingLayerTransition;
            public float itemSlotHeight = 40;
            public float headingHeight = 30;

            // Rows and headings are laid out in this list; a DropGridItem on it with slotType
            // Inventory takes items dropped on the list rather than on a row.
            public RectTransform itemList;
            public InventoryGroupHeading headingPrefab;
            public DropGridItem rowPrefab;
            public InventoryUIItem iconPrefab;

            List<InventoryGroupHeading> headings = new List<InventoryGroupHeading>();
            List<Enums.ItemGroups> headingGroups = new List<Enums.ItemGroups>();
            List<DropGridItem> rows = new List<DropGridItem>();

            void Start()
            {
                Instance = this;
            }

            /// <summary>
            /// Runs once. Hiding waits until now so that every panel inside has run its Start.
            /// </summary>
            void Update()
            {
                enabled = false;
                transition.gameObject.SetActive(false);
                LoadItems();
            }

            void LoadItems()
            {
                HUDScreen hud = HUDScreen.Instance;
                for (int i = 0; i < hud.quickbarSlots.Length; i++)
                {
                    hud.quickbarSlots[i].slotType = DraggableGridItem.InventoryType.QuickBar;
                    hud.quickbarSlots[i].gridIndex = i;
                    if (Saving.HasKey("quickbar" + i + "count"))
                    {
                        hud.CreateUIItem(i);
                    }
                }

                int slots = Saving.HasKey("inventorySlots") ? Saving.GetInt("inventorySlots") : 0;
                for (int i = 0; i < slots; i++)
                {
                    if (Saving.HasKey("inventory" + i + "count"))
                    {
                        InventoryUIItem icon = CreateIcon();
                        icon.inventoryType = DraggableGridItem.InventoryType.Inventory;
                        icon.inventoryIndex = i;
                        icon.LoadSaveData();
                        AddToInventory(icon);
                    }
                }
                hud.CheckForTools();
            }

            public void Show()
            {
                Show(false);
            }

            /// <summary>
            /// Opens the inventory with the small crafting grid, or with the full grid at a
            /// crafting bench.
            /// </summary>
            public void Show(bool fullCraftingGrid)
            {
                UIManager.Instance.OpenGUI(fullCraftingGrid ? UIManager.State.Crafting : UIManager.State.Inventory);
                Crafting.Instance.Show(fullCraftingGrid);
            }

            public void Hide()
            {
                transition.TriggerFadeOut();
                Crafting.Instance.Hide();
                // Closing from the panel also ends the GUI; CloseGUI calls back here with the
                // state already Playing.
                if (UIManager.Instance.state != UIManager.State.Playing)
                {
                    UIManager.Instance.CloseGUI();
                }
            }

            /// <summary>
            /// A new, unparented icon with its own empty data.
            /// </summary>
            public InventoryUIItem CreateIcon()
            {
                GameObject obj = Instantiate(iconPrefab.gameObject);
                obj.SetActive(true);
                InventoryUIItem icon = obj.GetComponent<InventoryUIItem>();
                // The clone would otherwise share the prefab's ItemData.
                icon.data = new ItemData();
                icon.data.visuals = icon;
                return icon;
            }

            /// <summary>
            /// Tops up stacks of the same item on the quick bar and in the inventory, then puts the
            /// rest on free quick bar slots, then in new inventory rows.
            /// </summary>
            public void PickUpItem(Item item)
            {
                int left = item.count;
                int max = ItemDatabase.Instance.items[(int)item.type].maxStackCount;
                if (max < 1)
                {
                    max = 1;
                }

                List<InventoryUIItem> stacks = new List<InventoryUIItem>();
                DropGridItem[] quickbar = HUDScreen.Instance.quickbarSlots;
                for (int i = 0; i < quickbar.Length; i++)
                {
                    if (quickbar[i].attachedChild != null)
                    {
                        stacks.Add((InventoryUIItem)quickbar[i].attachedChild);
                    }
                }
                for (int i = 0; i < rows.Count; i++)
                {
                    if (rows[i].attachedChild != null)
                    {
                        stacks.Add((InventoryUIItem)rows[i].attachedChild);
                    }
                }
                for (int i = 0; i < stacks.Count && left > 0; i++)
                {
                    if (stacks[i].data.type == item.type && stacks[i].data.blockType == item.subType && stacks[i].data.count < max)
                    {
                        int added = System.Math.Min(left, max - stacks[i].data.count);
                        stacks[i].UpdateCount(added);
                        left -= added;
                    }
                }

                for (int i = 0; i < quickbar.Length && left > 0; i++)
                {
                    if (quickbar[i].attachedChild == null)
                    {
                        int count = System.Math.Min(left, max);
                        CreateStack(quickbar[i], item.type, item.subType, count);
                        left -= count;
                    }
                }
                while (left > 0)
                {
                    int count = System.Math.Min(left, max);
                    CreateStack(null, item.type, item.subType, count);
                    left -= count;
                }
            }

            /// <summary>
            /// Makes and stores a new stack on quickbarSlot, or in a new inventory row when it is
            /// null.
            /// </summary>
            public void CreateStack(DropGridItem quickbarSlot, Enums.ItemType type, BlockType blockType, int count)
            {
                InventoryUIItem icon = CreateIcon();
                icon.data = new ItemData(ItemDatabase.Instance.items[(int)type], blockType, count);
                icon.data.visuals = icon;
                if (quickbarSlot == null)
                {
                    AddToInventory(icon);
                    return;
                }

                HUDScreen hud = HUDScreen.Instance;
                icon.inventoryType = DraggableGridItem.InventoryType.QuickBar;
                icon.inventoryIndex = quickbarSlot.gridIndex;
                icon.DropOnGrid(quickbarSlot, false);
                icon.transform.SetParent(quickbarSlot.transform, false);
                icon.transform.localPosition = Vector3.zero;
                icon.transform.localScale = new Vector3(hud.gridItemsScale, hud.gridItemsScale, hud.gridItemsScale);
                icon.SetSpriteIcon();
                icon.UpdateCountLabel(count);
                icon.SaveData();
                if (quickbarSlot.gridIndex == hud.selectedObject)
                {
                    hud.CheckForTools();
                }
            }

            /// <summary>
            /// Puts icon in a new row under its group and stores it. An icon already tagged as an
            /// inventory stack keeps its index, which is how saved stacks are reloaded.
            /// </summary>
            public void AddToInventory(InventoryUIItem icon)
            {
                bool keepIndex = icon.inventoryType == DraggableGridItem.InventoryType.Inventory && icon.inventoryIndex > -1;
                DropGridItem row = AddRow(icon.data.group, keepIndex ? icon.inventoryIndex : -1);
                icon.inventoryType = DraggableGridItem.InventoryType.Inventory;
                icon.inventoryIndex = row.gridIndex;
                icon.DropOnGrid(row, false);
                icon.transform.SetParent(row.transform, false);
                icon.transform.localPosition = Vector3.zero;
                icon.transform.localScale = Vector3.one;
                icon.data.visuals = icon;
                icon.SetSpriteIcon();
                icon.UpdateCountLabel(icon.data.count);
                icon.SaveData();
            }

            /// <summary>
            /// Adds an empty row at the end of the group's rows, making the heading if the group
            /// has none. An index of -1 takes the lowest free inventory index.
            /// </summary>
            public DropGridItem AddRow(Enums.ItemGroups group, int index)
            {
                if (index < 0)
                {
                    index = 0;
                    while (FindRow(index) != null)
                    {
                        index++;
                    }
                }

                int headingIndex = headingGroups.IndexOf(group);
                InventoryGroupHeading heading;
                if (headingIndex < 0)
                {
                    heading = Instantiate(headingPrefab.gameObject).GetComponent<InventoryGroupHeading>();
                    heading.gameObject.SetActive(true);
                    heading.transform.SetParent(itemList, false);
                    heading.headingLabel.text = group.ToString();
                    headings.Add(heading);
                    headingGroups.Add(group);
                }
                else
                {
                    heading = headings[headingIndex];
                }

                DropGridItem row = Instantiate(rowPrefab.gameObject).GetComponent<DropGridItem>();
                row.slotType = DraggableGridItem.InventoryType.Inventory;
                row.gridIndex = index;
                row.gameObject.SetActive(true);
                if (heading.linkedItemRows.Count > 0 && !heading.linkedItemRows[0].activeSelf)
                {
                    // A collapsed group keeps its rows hidden in the fading layer.
                    row.transform.SetParent(fadingLayer.transform, false);
                    row.gameObject.SetActive(false);
                }
                else
                {
                    row.transform.SetParent(itemList, false);
                    row.transform.SetSiblingIndex(heading.transform.GetSiblingIndex() + 1 + heading.linkedItemRows.Count);
                }
                heading.linkedItemRows.Add(row.gameObject);
                rows.Add(row);
                return row;
            }

            /// <summary>
            /// Removes a row whose stack has left, and its heading with the group's last row.
            /// </summary>
            public void RemoveRow(DropGridItem row)
            {
                rows.Remove(row);
                for (int i = 0; i < headings.Count; i++)
                {
                    if (headings[i].linkedItemRows.Remove(row.gameObject))
                    {
                        if (headings[i].linkedItemRows.Count == 0)
                        {
                            Destroy(headings[i].gameObject);
                            headings.RemoveAt(i);
                            headingGroups.RemoveAt(i);
                        }
                        break;
                    }
                }
                Destroy(row.gameObject);
            }

            DropGridItem FindRow(int index)
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    if (rows[i].gridIndex == index)
                    {
                        return rows[i];
                    }
                }
                return null;
            }
        }
    }
}
