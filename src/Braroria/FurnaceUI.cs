/*
 * Drives the furnace panel, which has input, fuel and output drop slots and two progress bars. The
 * Run and Stop methods only set a duration and an elapsed time; Update advances the elapsed time
 * every frame and sizes each bar as a fraction of the full width recorded in Start. Drops into the
 * input and fuel slots hand the item's data to FurnaceManager, and dragging an item out of any
 * slot reports that slot's type to it. The Hide methods park slot icons in the hidden fields and
 * push the elapsed time past the duration, so the bars empty.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalmeRa;

namespace Braroria
{
    namespace Screens
    {
        public class FurnaceUI : MonoBehaviour
        {
            public static FurnaceUI Instance;

            public TransitionalObject transition;

            public DropGridItem input;
            public DropGridItem fuel;
            public DropGridItem output;

            /// <summary>
            /// Icons taken out of their slots by the Hide methods; they are deactivated rather than
            /// destroyed.
            /// </summary>
            [HideInInspector]
            public InventoryUIItem hiddenInputIcon;
            [HideInInspector]
            public InventoryUIItem hiddenFuelIcon;
            [HideInInspector]
            public InventoryUIItem hiddenOutputIcon;

            public Image smeltingProgressImage;
            public Image fuelConsumptionProgressImage;

            /// <summary>
            /// Full bar width, read from the smelting bar in Start; both bars are sized against it.
            /// </summary>
            private float progressImageWidth;
            /// <summary>
            /// Duration and elapsed time for the smelting bar; the bar fills while the elapsed time
            /// is below the duration.
            /// </summary>
            private float smeltingTimePerBlock;
            private float currentSmeltTime;
            /// <summary>
            /// Duration and elapsed time for the fuel bar, handled the same way.
            /// </summary>
            private float burnTimeForFuel;
            private float currentBurnTime;

            void Start()
            {
                Instance = this;
                // The width must be captured before the bars are collapsed to zero width below.
                progressImageWidth = smeltingProgressImage.rectTransform.sizeDelta.x;
                smeltingProgressImage.rectTransform.sizeDelta = new Vector2(0, progressImageWidth);
                fuelConsumptionProgressImage.rectTransform.sizeDelta = new Vector2(0, progressImageWidth);
                gameObject.SetActive(false);
            }

            public void Show()
            {
                UIManager.Instance.OpenGUI(UIManager.State.Smelting);
                transition.TriggerTransition();
            }

            public void Hide()
            {
                transition.TriggerFadeOut();
            }

            /// <summary>
            /// Restarts the smelting bar from empty for a block that takes smeltingTime seconds.
            /// </summary>
            public void RunSmeltingAnimation(float smeltingTime)
            {
                smeltingTimePerBlock = smeltingTime;
                //start from 0
                currentSmeltTime = 0;
            }

            /// <summary>
            /// Resumes partway through: a 10-second smelt with currentTime 4 shows the bar about
            /// 40% full on the next frame.
            /// </summary>
            public void RunSmeltingAnimation(float smeltingTime, float currentTime)
            {
                smeltingTimePerBlock = smeltingTime;
                currentSmeltTime = currentTime;
            }

            public void StopSmeltingAnimation()
            {
                // Making the elapsed time equal to the duration fails the below-duration test in
                // Update, which collapses the bar to zero width.
                currentSmeltTime = smeltingTimePerBlock;
            }

            public void RunBurningAnimation(float burningTime)
            {
                // The elapsed time resets only when the previous fuel has run out; otherwise the
                // bar carries on against the new duration. For example, with 3 seconds burnt, a
                // call with 5 keeps 3 and shows 60%.
                burnTimeForFuel = burningTime;
                //start from 0 if nothing lasts
                if (currentBurnTime >= burnTimeForFuel)
                    currentBurnTime = 0;
            }

            /// <summary>
            /// The elapsed time is Time.realtimeSinceStartup minus startTime, so startTime must be
            /// on that clock. After that, Update advances it by deltaTime.
            /// </summary>
            public void RunBurningAnimation(float burningTime, float startTime)
            {
                burnTimeForFuel = burningTime;
                //Use real time to make the fuel not be used up during save/load
                currentBurnTime = Time.realtimeSinceStartup - startTime;
            }

            public void LostFuel()
            {
                FurnaceManager.Instance.OnDraggedAway(FurnaceManager.GridType.Fuel);
            }

            public void LostInput()
            {
                FurnaceManager.Instance.OnDraggedAway(FurnaceManager.GridType.Input);
            }

            public void LostOutputItem()
            {
                FurnaceManager.Instance.OnDraggedAway(FurnaceManager.GridType.Output);
            }

            void Update()
            {
                // Each bar grows while elapsed is below duration and snaps to zero width once the
                // duration is reached. With a zero duration the test fails at once, so the
                // division is never reached.
                if (currentSmeltTime < smeltingTimePerBlock)
                {
                    currentSmeltTime += Time.deltaTime;
                    smeltingProgressImage.rectTransform.sizeDelta = new Vector2(progressImageWidth * (currentSmeltTime / smeltingTimePerBlock), progressImageWidth);
                }
                else
                    smeltingProgressImage.rectTransform.sizeDelta = new Vector2(0, progressImageWidth);

                if (currentBurnTime < burnTimeForFuel)
                {
                    currentBurnTime += Time.deltaTime;
                    fuelConsumptionProgressImage.rectTransform.sizeDelta = new Vector2(progressImageWidth * (currentBurnTime / burnTimeForFuel), progressImageWidth);
                }
                else
                    fuelConsumptionProgressImage.rectTransform.sizeDelta = new Vector2(0, progressImageWidth);

            }

            /// <summary>
            /// Links the fuel icon's data back to the icon before handing that data to
            /// FurnaceManager, then deletes the icon's save data and retags it as furnace fuel.
            /// </summary>
            public void DroppedNewHeatSource()
            {
                ((InventoryUIItem)fuel.attachedChild).data.visuals = (InventoryUIItem)fuel.attachedChild;
                FurnaceManager.Instance.ItemDropped(FurnaceManager.GridType.Fuel, ((InventoryUIItem)fuel.attachedChild).data);
                ((InventoryUIItem)fuel.attachedChild).DeleteSaveData();

                ((InventoryUIItem)fuel.attachedChild).inventoryType = DraggableGridItem.InventoryType.FurnaceFuel;
            }

            /// <summary>
            /// Follows the same steps as the fuel drop, for the input slot.
            /// </summary>
            public void DroppedNewInput()
            {
                ((InventoryUIItem)input.attachedChild).data.visuals = (InventoryUIItem)input.attachedChild;
                FurnaceManager.Instance.ItemDropped(FurnaceManager.GridType.Input, ((InventoryUIItem)input.attachedChild).data);
                ((InventoryUIItem)input.attachedChild).DeleteSaveData();

                ((InventoryUIItem)input.attachedChild).inventoryType = DraggableGridItem.InventoryType.FurnaceInput;
            }

            public void HideOutput()
            {
                // Moves the output icon into hiddenOutputIcon and empties the slot. The second
                // check also deactivates an icon parked by an earlier call.
                if (output != null && output.attachedChild != null)
                {
                    output.attachedChild.gameObject.SetActive(false);
                    hiddenOutputIcon = (InventoryUIItem)output.attachedChild;
                    output.attachedChild = null;
                }
                if (hiddenOutputIcon != null)
                    hiddenOutputIcon.gameObject.SetActive(false);

                // Pushing the elapsed time one second past the duration empties the smelting bar
                // on the next Update.
                currentSmeltTime = smeltingTimePerBlock + 1;
            }

            public void HideInput()
            {
                if (input != null && input.attachedChild != null)
                {
                    input.attachedChild.gameObject.SetActive(false);
                    hiddenInputIcon = (InventoryUIItem)input.attachedChild;
                    input.attachedChild = null;
                }
                if (hiddenInputIcon != null)
                    hiddenInputIcon.gameObject.SetActive(false);
            }

            public void HideFuel()
            {
                if (fuel != null && fuel.attachedChild != null)
                {
                    fuel.attachedChild.gameObject.SetActive(false);
                    hiddenFuelIcon = (InventoryUIItem)fuel.attachedChild;
                    fuel.attachedChild = null;
                }
                if (hiddenFuelIcon != null)
                    hiddenFuelIcon.gameObject.SetActive(false);

                // Does the same for the fuel bar.
                currentBurnTime = burnTimeForFuel + 1;
            }
        }

    }
}
