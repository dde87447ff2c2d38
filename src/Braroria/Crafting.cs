/*
 * Runs a nine-slot crafting panel whose slot contents live in craftingGridData, kept in step with
 * the icons attached to craftingGrid. Each drop goes through ItemDropped, which records the slot,
 * removes it if its inventory source is overused, then scans CraftingDatabase.Instance.recipies
 * and shows the first matching recipe's result in outputPosition. CraftItem consumes one item per
 * used slot through the current recipe and prunes emptied or overused slots. While a recipe is
 * active, Update keeps maxCraftCount and its label current.
 */
using UnityEngine;
using UnityEngine.UI;
using Braroria.Screens;

namespace Braroria
{
    public class Crafting : MonoBehaviour
    {
        /// <summary>
        /// Set in Start; CraftingRecipe reads the grid through this, so recipes can only be checked
        /// after this component has started.
        /// </summary>
        public static Crafting Instance;

        /// <summary>
        /// Slot that holds the result icon; CreateRecipeIcon links the icon to it as attachedChild
        /// and originalParent.
        /// </summary>
        public DropGridItem outputPosition;
        public TransitionalObject transition;

        /// <summary>
        /// Slot order must match craftingGridData and each recipe's per-slot arrays, since all are
        /// indexed by the same value.
        /// </summary>
        public DropGridItem[] craftingGrid;
        int[] previousParents = new int[9];

        [HideInInspector]
        public ItemData[] craftingGridData = new ItemData[9];
        public ItemData craftingOutputData = new ItemData();
        public GameObject clearButton;

        [HideInInspector]
        public CraftingRecipe currentRecipe;
        [HideInInspector]
        public InventoryUIItem outputItem;
        public Text recipeOutputCount;
        [HideInInspector]
        public int maxCraftCount;
        [HideInInspector]
        public int amountToCraft = 1;
        [HideInInspector]
        public int currentAmountToCraft = 1;


        // Use this for initialization
        void Start()
        {
            // Hides the panel once the singleton is registered; Show brings it back through the
            // transition.
            Instance = this;

            for (int i = 0; i < previousParents.Length; i++)
            {
                previousParents[i] = -1;
            }

            gameObject.SetActive(false);
        }

        /// <summary>
        /// Pass -1 to re-match recipes without recording a drop.
        /// </summary>
        public void ItemDropped(int gridIndex)
        {
            if (gridIndex > -1)
            {
                craftingGridData[gridIndex] = ((InventoryUIItem)craftingGrid[gridIndex].attachedChild).data;

                // Slots placed from the same inventory stack are counted together; if the stack
                // holds fewer items than slots using it (e.g. a stack of 2 dropped into a third
                // slot gives 3 > 2), the new icon is removed.
                int duplicates = DuplicateCount(gridIndex);
                if (duplicates > craftingGridData[gridIndex].count)
                {
                    Destroy(craftingGrid[gridIndex].attachedChild.gameObject);
                    craftingGridData[gridIndex] = null;
                }
            }

            // Recipes are tried in database order and the first match wins; returning here skips
            // clearing the output and leaves the clear button as it is.
            for (int i = 0; i < CraftingDatabase.Instance.recipies.Length; i++)
            {
                if (CraftingDatabase.Instance.recipies[i].CheckIfCanCraft())
                {
                    CreateRecipeIcon(CraftingDatabase.Instance.recipies[i]);
                    return;
                }
            }
            recipeOutputCount.transform.parent.gameObject.SetActive(false);
            //remove the result + recipe
            currentRecipe = null;
            // The icon is destroyed only while it is still flagged as crafting output.
            if (outputItem != null && outputItem.inventoryType == DraggableGridItem.InventoryType.CraftingOutput)
            {
                Destroy(outputItem.gameObject);
            }
            outputItem = null;

            if (!clearButton.activeSelf)
            {
                clearButton.SetActive(true);
            }
        }

        /// <summary>
        /// True only when no slot has an attached icon, whatever craftingGridData holds.
        /// </summary>
        bool IsGridEmpty()
        {
            for (int i = 0; i < craftingGrid.Length; i++)
            {
                if (craftingGrid[i].attachedChild != null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Requires a data entry with visuals for every slot that still has an icon attached.
        /// </summary>
        public void ClearGrid()
        {
            for (int i = 0; i < craftingGrid.Length; i++)
            {
                if (craftingGrid[i].attachedChild != null)
                {
                    // Resets the tint on the source item's visuals before the grid copy goes away.
                    craftingGridData[i].visuals.sprite.color = Color.white;
                    Destroy(craftingGrid[i].attachedChild.gameObject);
                }
            }
            for (int i = 0; i < craftingGridData.Length; i++)
            {
                craftingGridData[i] = null;
            }

            if (outputItem != null)
            {
                Destroy(outputItem.gameObject);
            }

            // With every entry now null this yields 0 and hides the count label.
            CalculateMaxCraftCount();
            currentRecipe = null;
        }

        /// <summary>
        /// Any previous result icon is destroyed first, so at most one output icon exists.
        /// </summary>
        void CreateRecipeIcon(CraftingRecipe recipe)
        {
            if (outputItem != null)
            {
                Destroy(outputItem.gameObject);
            }

            outputItem = InventoryScreen.Instance.CreateIcon();
            outputItem.transform.SetParent(outputPosition.transform);
            outputItem.transform.localPosition = Vector3.zero;
            outputItem.transform.localScale = Vector3.one;
            outputItem.Reset(recipe.output, recipe.outputSubType);
            // The label shows the output of a single craft, not the total possible.
            outputItem.UpdateCountLabel(recipe.outputCount);

            outputItem.inventoryType = DraggableGridItem.InventoryType.CraftingOutput;
            // Marking the icon as crafting output lets ItemDropped recognise and remove it later.
            outputItem.inventoryIndex = 0;

            craftingOutputData.count = recipe.outputCount;
            craftingOutputData.type = recipe.output;
            craftingOutputData.blockType = recipe.outputSubType;
            outputItem.originalParent = outputPosition;

            outputPosition.attachedChild = outputItem;
            currentRecipe = recipe;
            // Each newly matched recipe starts again at a single craft.
            amountToCraft = 1;
            CalculateMaxCraftCount();
        }

        /// <summary>
        /// Does nothing while no result icon is shown; otherwise expects currentRecipe to be set.
        /// </summary>
        public void CraftItem()
        {
            if (outputItem != null)
            {
                // Takes one item from every slot the recipe does not mark Empty.
                currentRecipe.CraftItem();

                for (int i = 0; i < craftingGridData.Length; i++)
                {
                    if (craftingGridData[i] != null)
                    {
                        if (craftingGridData[i].visuals != null)
                            craftingGridData[i].visuals.UpdateCount(0);

                        if (craftingGridData[i].count > 0)
                        {
                            ((InventoryUIItem)craftingGrid[i].attachedChild).UpdateCountLabel(craftingGridData[i].count);

                            // Re-checks shared stacks after the decrement. If two slots from one
                            // stack both now show count 1, the first visited sees 2 > 1 and is
                            // cleared; the second then counts only itself and stays.
                            int duplicates = DuplicateCount(i);
                            if (duplicates > craftingGridData[i].count)
                            {
                                craftingGridData[i] = null;
                                if (craftingGrid[i].attachedChild != null)
                                {
                                    Destroy(craftingGrid[i].attachedChild.gameObject);
                                }
                            }
                        }
                        else
                        {
                            craftingGridData[i] = null;
                            if (craftingGrid[i].attachedChild != null)
                            {
                                Destroy(craftingGrid[i].attachedChild.gameObject);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes the lowest per-slot quotient of count divided by the number of slots sharing that
        /// stack. For example, a stack of 5 used by two slots gives 5 / 2 = 2, and a lone stack of
        /// 3 gives 3, so the result is 2.
        /// </summary>
        public void CalculateMaxCraftCount()
        {
            int minCountMultiplyer = int.MaxValue;
            for (int i = 0; i < craftingGridData.Length; i++)
            {
                if (craftingGridData[i] != null)
                {
                    if (craftingGridData[i].count > 0)
                    {
                        int count = craftingGridData[i].count;
                        count = count / DuplicateCount(i);
                        if (count < minCountMultiplyer)
                        {
                            minCountMultiplyer = count;
                        }
                    }
                }
            }

            // No slot with items left means nothing can be crafted.
            if (minCountMultiplyer == int.MaxValue)
            {
                minCountMultiplyer = 0;
            }

            maxCraftCount = minCountMultiplyer;

            // The multiplier label is shown only when more than one craft is possible.
            if (maxCraftCount > 1)
            {
                recipeOutputCount.transform.parent.gameObject.SetActive(true);
                recipeOutputCount.text = maxCraftCount.ToString();
            }
            else
            {
                recipeOutputCount.transform.parent.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Two slots match when their visuals have the same inventoryType and inventoryIndex,
        /// meaning they came from the same inventory slot; the slot at index is included in its own
        /// count.
        /// </summary>
        int DuplicateCount(int index)
        {
            ItemData data = craftingGridData[index];
            int duplicates = 0;
            for (int i = 0; i < craftingGridData.Length; i++)
            {
                if (craftingGridData[i] != null)
                {
                    if (craftingGridData[i].count > 0)
                    {
                        if (craftingGridData[i].visuals != null && craftingGridData[i].visuals.inventoryType == data.visuals.inventoryType && craftingGridData[i].visuals.inventoryIndex == data.visuals.inventoryIndex)
                        {
                            duplicates++;
                        }
                    }
                }
            }
            return duplicates;
        }

        void Update()
        {
            // The clear button is hidden every frame the grid is empty; ItemDropped shows it
            // again.
            if (IsGridEmpty())
            {
                clearButton.SetActive(false);
            }

            // Recalculating each frame keeps the label right as counts change after crafting or
            // dragging.
            if (currentRecipe != null)
            {
                CalculateMaxCraftCount();
            }
        }

        public void Hide()
        {
            transition.TriggerFadeOut();
        }

        public void Show(bool fullGrid)
        {
            transition.TriggerTransition();
            // Each opening starts from an empty grid and no recipe.
            ClearGrid();

            // Only slots 0, 1, 2, 3 and 6 change here; slots 4, 5, 7 and 8 always keep their
            // settings. With fullGrid false, those five become removeOnly and drawn at half
            // opacity.
            if (fullGrid)
            {
                craftingGrid[0].removeOnly = false;
                craftingGrid[1].removeOnly = false;
                craftingGrid[2].removeOnly = false;
                craftingGrid[3].removeOnly = false;
                craftingGrid[6].removeOnly = false;

                
                // Keeps the RGB of slot 0's current tint and changes only its alpha.
                Color grey = craftingGrid[0].gameObject.GetComponent<Image>().color;
                craftingGrid[0].gameObject.GetComponent<Image>().color = new Color(grey.r, grey.g, grey.b, 1f);
                craftingGrid[1].gameObject.GetComponent<Image>().color = new Color(grey.r, grey.g, grey.b, 1f);
                craftingGrid[2].gameObject.GetComponent<Image>().color = new Color(grey.r, grey.g, grey.b, 1f);
                craftingGrid[3].gameObject.GetComponent<Image>().color = new Color(grey.r, grey.g, grey.b, 1f);
                craftingGrid[6].gameObject.GetComponent<Image>().color = new Color(grey.r, grey.g, grey.b, 1f);

            }
            else
            {
                craftingGrid[0].removeOnly = true;
                craftingGrid[1].removeOnly = true;
                craftingGrid[2].removeOnly = true;
                craftingGrid[3].removeOnly = true;
                craftingGrid[6].removeOnly = true;

                Color grey = craftingGrid[0].gameObject.GetComponent<Image>().color;
                craftingGrid[0].gameObject.GetComponent<Image>().color = new Color(grey.r, grey.g, grey.b, 0.5f);
                craftingGrid[1].gameObject.GetComponent<Image>().color = new Color(grey.r, grey.g, grey.b, 0.5f);
                craftingGrid[2].gameObject.GetComponent<Image>().color = new Color(grey.r, grey.g, grey.b, 0.5f);
                craftingGrid[3].gameObject.GetComponent<Image>().color = new Color(grey.r, grey.g, grey.b, 0.5f);
                craftingGrid[6].gameObject.GetComponent<Image>().color = new Color(grey.r, grey.g, grey.b, 0.5f);
            }
        }
    }
}
