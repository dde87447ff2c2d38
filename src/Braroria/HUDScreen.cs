/*
 * Runs the in-game HUD: health, armour and hunger bars, plus a quickbar with one selected slot.
 * While UIManager reports the Playing state, Update moves the selection with the scroll wheel or
 * number keys. Every change goes through MoveQuickBarBorder, which moves the selector and calls
 * CheckForTools so the player's tool matches the selected slot. PlaceBlock spends the selected
 * item on blocks, water or seeds. Drops onto the quickbar rescale the icon, and refresh the tool
 * when they land on the selected slot.
 */
using UnityEngine;
using ZalmeRa;

namespace Braroria
{
    namespace Screens
    {
        public class HUDScreen : MonoBehaviour
        {
            public static HUDScreen Instance;

            public TransitionGroup mainTransition;

            public IconProgressBar healthBar;
            public IconProgressBar armourBar;
            public IconProgressBar hungerBar;

            public DropGridItem[] quickbarSlots;
            /// <summary>
            /// Index into quickbarSlots; the input handling in Update keeps it between 0 and
            /// Length-1.
            /// </summary>
            public int selectedObject;
            public RectTransform selector;

            /// <summary>
            /// Uniform scale applied to every icon placed on the quickbar.
            /// </summary>
            public float gridItemsScale = 0.75f;

            // Use this for initialization
            void Start()
            {
                Instance = this;
            }

            public void Hide()
            {
                mainTransition.TriggerGroupFadeOut();
            }

            public void Show()
            {
                mainTransition.TriggerGroupTransition();
            }

            void Update()
            {
                if (UIManager.Instance.state == UIManager.State.Playing)
                {
                    float scrollValue = Input.GetAxis("Mouse ScrollWheel");
                    // Scrolling up moves left and wraps from 0 to the last slot. Scrolling down
                    // moves right through the modulo, so with 9 slots index 8 goes to 0.
                    if (scrollValue > 0)
                    {
                        selectedObject--;
                        if (selectedObject < 0)
                            selectedObject = quickbarSlots.Length - 1;
                        MoveQuickBarBorder();
                    }
                    else if (scrollValue < 0)
                    {
                        selectedObject = (selectedObject + 1) % quickbarSlots.Length;
                        MoveQuickBarBorder();
                    }

                    // Number key i+1 selects slot i; for example, key 3 selects index 2.
                    for (int i = 0; i < quickbarSlots.Length; i++)
                    {
                        if (Input.GetKeyDown((i + 1).ToString()))
                        {
                            selectedObject = i;
                            MoveQuickBarBorder();
                        }
                    }
                }
            }

            void MoveQuickBarBorder()
            {
                selector.position = quickbarSlots[selectedObject].transform.position;
                CheckForTools();
            }

            public void CheckForTools()
            {
                // With an icon in the selected slot, ToolManager maps the icon's data to a tool.
                // An empty slot falls back to the base tool stored for ItemType.None.
                if(quickbarSlots[selectedObject] != null && quickbarSlots[selectedObject].attachedChild != null)
                Player.Instance.SetCurrentTool(ToolManager.Instance.GetTool(((InventoryUIItem)quickbarSlots[selectedObject].attachedChild).data), ((InventoryUIItem)quickbarSlots[selectedObject].attachedChild).data);
                else
                    Player.Instance.SetCurrentTool(ToolManager.Instance.toolBaseValues[(int)Enums.ItemType.None], null);
            }

            public ItemData GetCurrentItem()
            {
                if (quickbarSlots[selectedObject] != null && quickbarSlots[selectedObject].attachedChild != null)
                    return ((InventoryUIItem)quickbarSlots[selectedObject].attachedChild).data;
                return null;
            }

            public void PlaceBlock(BlockInfo blockInfo)
            {
                ItemData data = GetCurrentItem();
                if (data != null)
                {
                    if (data.type == Enums.ItemType.Block)
                    {
                        // The count drops by one only when placement succeeds, and the right-click
                        // menu is flagged as suppressed. When the stack reaches zero, the tool is
                        // refreshed from the slot.
                        if (Block.PlaceBlock(blockInfo, data.blockType))
                        {
                            data.visuals.UpdateCount(-1);
                            RightClickMenu.Instance.supressMenu = true;

                            if (data.count == 0)
                            {
                                CheckForTools();
                            }
                        }
                    }
                    else if (data.type == Enums.ItemType.BucketOfWater)
                    {
                        // Placing water turns the item's data into an empty Bucket, redraws its
                        // icon and saves it; the count is left unchanged.
                        if(Block.PlaceBlock(blockInfo, BlockType.PlayerPlacedWater))
                        {
                            RightClickMenu.Instance.supressMenu = true;

                            if (data.count == 0)
                            {
                                CheckForTools();
                            }

                            data.type = Enums.ItemType.Bucket;
                            data.visuals.SetSpriteIcon(Enums.ItemType.Bucket, BlockType.Air);
                            data.visuals.SaveData();
                        }
                    }
                    else if (data.group == Enums.ItemGroups.Seeds)
                    {
                        // Seeds are passed to CropManager together with the target block.
                        CropManager.Instance.PlaceSeeds(data, blockInfo);
                    }
                }
            }

            public void ClickedCloseButton()
            {
                Hide();

                MainMenuScreen.Instance.Show();
            }

            public void DropOnQuickbar(DropGridItem dropGrid)
            {
                InventoryUIItem droppedItem = (InventoryUIItem)dropGrid.attachedChild;
                // Dropped icons shrink to gridItemsScale, and a drop on the selected slot
                // refreshes the current tool.
                droppedItem.transform.localScale = new Vector3(gridItemsScale, gridItemsScale, gridItemsScale);

                if (dropGrid.gridIndex == selectedObject)
                {
                    CheckForTools();
                }
            }

            public void CreateUIItem(int index)
            {
                InventoryUIItem tempItem = InventoryScreen.Instance.CreateIcon();
                tempItem.inventoryIndex = index;
                tempItem.inventoryType = DraggableGridItem.InventoryType.QuickBar;

                // The icon is attached to the slot first, then reparented and scaled like the
                // other quickbar icons.
                tempItem.DropOnGrid(quickbarSlots[index], true);
                tempItem.transform.SetParent(quickbarSlots[index].transform, false, true);
                tempItem.transform.localScale = new Vector3(gridItemsScale, gridItemsScale, gridItemsScale);

                // The data is linked back to the icon before the sprite and count label are drawn
                // from it.
                tempItem.data.visuals = tempItem;
                tempItem.SetSpriteIcon();
                tempItem.UpdateCountLabel(tempItem.data.count);
            }

            public bool IsGridItemOnQuickBar(DropGridItem item)
            {
                for (int i = 0; i < quickbarSlots.Length; i++)
                {
                    // Compares each slot with Equals; it returns on the first match.
                    if (quickbarSlots[i].Equals(item))
                        return true;
                }
                return false;
            }
        }
    }
}
