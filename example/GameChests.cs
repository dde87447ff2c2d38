// The "Game" scene: the chest screen and the furnace panel.
using UnityEngine;
using UnityEngine.UI;
using Braroria;
using Braroria.Screens;

public static partial class Scenes
{
	static void BuildChestsAndFurnace()
	{
		GameObject managers = Build.Obj("ChestsAndFurnaces", null);
		Build.Add<ChestManager>(managers);
		Build.Add<FurnaceManager>(managers);

		// Chest screen: its slots are made from the prefab as a chest opens, as many as the chest holds.
		GameObject chestObject = Build.UI("Chest", canvas);
		ChestScreen chest = chestObject.AddComponent<ChestScreen>();
		chest.mainTransition = Build.Transition(chestObject, 0.2f);
		chest.mainItemGrid = (RectTransform)Build.UI("Grid", chestObject.transform).transform;
		chest.chestGridPrefab = ItemSlot(prefabs, "ChestSlot", DraggableGridItem.InventoryType.Chest, false);
		Build.Button(chestObject.transform, "Close", chest.ClickedCloseButton);

		// Furnace panel: input and fuel take drops, the output is only taken from.
		GameObject furnaceObject = Build.UI("Furnace", canvas);
		FurnaceUI furnace = furnaceObject.AddComponent<FurnaceUI>();
		furnace.transition = Build.Transition(furnaceObject, 0.2f);
		furnace.input = ItemSlot(furnaceObject.transform, "Input", DraggableGridItem.InventoryType.FurnaceInput, false);
		furnace.fuel = ItemSlot(furnaceObject.transform, "Fuel", DraggableGridItem.InventoryType.FurnaceFuel, false);
		furnace.output = ItemSlot(furnaceObject.transform, "Output", DraggableGridItem.InventoryType.FurnaceOutput, true);
		furnace.smeltingProgressImage = ProgressImage(furnaceObject.transform, "SmeltProgress");
		furnace.fuelConsumptionProgressImage = ProgressImage(furnaceObject.transform, "BurnProgress");
	}

	static DropGridItem ItemSlot(Transform parent, string name, DraggableGridItem.InventoryType type, bool removeOnly)
	{
		DropGridItem slot = Build.Image(parent, name, name).gameObject.AddComponent<DropGridItem>();
		slot.slotType = type;
		slot.removeOnly = removeOnly;
		return slot;
	}

	// A progress bar whose full width is 100.
	static Image ProgressImage(Transform parent, string name)
	{
		Image bar = Build.Image(parent, name, name);
		bar.rectTransform.sizeDelta = new Vector2(100, 10);
		return bar;
	}
}
