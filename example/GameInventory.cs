// The "Game" scene: the inventory and crafting panels.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Braroria;
using Braroria.Screens;

public static partial class Scenes
{
	/// <summary>
	/// Reads the shared canvas, prefabs and hud, so it must run after BuildHud, as BuildGame orders
	/// it; with hud still null, the last line would throw. Everything built here sits on the canvas
	/// except the crafting database, which is a root object.
	/// </summary>
	static void BuildInventory()
	{
		// The panel hides itself on its first frame, once the panels inside have started.
		GameObject panel = Build.UI("Inventory", canvas);
		InventoryScreen inventory = panel.AddComponent<InventoryScreen>();
		inventory.transition = Build.Transition(panel, 0.2f);
		GameObject list = Build.UI("Items", panel.transform);
		inventory.itemList = (RectTransform)list.transform;
		// Items dropped on the list rather than on a row get a row of their own.
		list.AddComponent<DropGridItem>().slotType = DraggableGridItem.InventoryType.Inventory;
		// The fading layer is a child of the panel and has its own 0.2-second transition, separate
		// from the panel's.
		inventory.fadingLayer = Build.UI("FadingLayer", panel.transform);
		inventory.fadingLayerTransition = Build.Transition(inventory.fadingLayer, 0.2f);
		// The heading, row and icon templates go under the inactive prefabs holder, so they never
		// run themselves and show prints none of them.
		inventory.headingPrefab = HeadingPrefab();
		inventory.rowPrefab = Build.UI("Row", prefabs).AddComponent<DropGridItem>();
		inventory.iconPrefab = IconPrefab();
		Build.Button(panel.transform, "Close", inventory.Hide);
		BuildCrafting(panel.transform);

		// The right-click menu and the mouse follower sit on the canvas itself, not inside the
		// inventory panel.
		Build.UI("RightClickMenu", canvas).AddComponent<RightClickMenu>();

		FollowMouse follower = Build.UI("FollowMouse", canvas).AddComponent<FollowMouse>();
		follower.canvas = canvas.GetComponent<Canvas>();

		// On the HUD panel, beside the bars.
		Build.Button(hud.healthBar.transform.parent, "Inventory", inventory.Show);
	}

	static InventoryGroupHeading HeadingPrefab()
	{
		GameObject go = Build.UI("Heading", prefabs);
		InventoryGroupHeading heading = go.AddComponent<InventoryGroupHeading>();
		heading.icon = go.AddComponent<Image>();
		heading.headingLabel = go.AddComponent<Text>();
		heading.layoutElement = go.AddComponent<LayoutElement>();
		go.AddComponent<Button>().onClick.AddListener(heading.ClickedHeading);
		return heading;
	}

	static InventoryUIItem IconPrefab()
	{
		GameObject go = Build.UI("Icon", prefabs);
		InventoryUIItem icon = go.AddComponent<InventoryUIItem>();
		icon.sprite = go.AddComponent<Image>();
		// The count label starts empty, and ScreenText leaves out empty labels, so show prints no
		// count for an icon until some text is written into it.
		icon.countLabel = Build.Label(go.transform, "Count", "");
		return icon;
	}

	// The 3x3 grid (slots 4, 5, 7 and 8 make the small grid), its output and the recipes.
	static void BuildCrafting(Transform parent)
	{
		GameObject panel = Build.UI("Crafting", parent);
		Crafting crafting = panel.AddComponent<Crafting>();
		crafting.transition = Build.Transition(panel, 0.2f);
		GameObject grid = Build.UI("Grid", panel.transform);
		crafting.craftingGrid = new DropGridItem[9];
		// Slot names and gridIndex both follow the array index, so Slot4 has gridIndex 4 and is
		// found by a path ending in Crafting/Grid/Slot4.
		for (int i = 0; i < 9; i++)
		{
			crafting.craftingGrid[i] = Slot(grid.transform, "Slot" + i, DraggableGridItem.InventoryType.CraftingGrid);
			crafting.craftingGrid[i].gridIndex = i;
		}
		crafting.outputPosition = Slot(panel.transform, "Output", DraggableGridItem.InventoryType.CraftingOutput);
		crafting.outputPosition.removeOnly = true;
		crafting.recipeOutputCount = Build.Label(Build.UI("MaxCount", panel.transform).transform, "Count", "");
		crafting.clearButton = Build.Button(panel.transform, "Clear", crafting.ClearGrid).gameObject;

		// Build.Add first overwrites the database's fields from Data/CraftingDatabase.json, and
		// then the same file is read again here so that each recipe becomes a component of its
		// own.
		GameObject databaseObject = Build.Obj("CraftingDatabase", null);
		CraftingDatabase database = Build.Add<CraftingDatabase>(databaseObject);
		List<CraftingRecipe> recipes = new List<CraftingRecipe>();
		string file = Path.Combine(AppContext.BaseDirectory, "Data", "CraftingDatabase.json");
		// Unlike Build.Add, this step needs the file: a missing file or a missing recipies
		// property throws out of BuildGame.
		using (JsonDocument json = JsonDocument.Parse(File.ReadAllText(file)))
		{
			foreach (JsonElement entry in json.RootElement.GetProperty("recipies").EnumerateArray())
			{
				// Each entry gets its own Recipe child under the database object. JsonUtility
				// fills the fields the entry names and leaves the rest at their defaults, so three
				// entries give three children and a three-long array in file order.
				CraftingRecipe recipe = Build.Obj("Recipe", databaseObject.transform).AddComponent<CraftingRecipe>();
				JsonUtility.FromJsonOverwrite(entry.GetRawText(), recipe);
				recipes.Add(recipe);
			}
		}
		database.recipies = recipes.ToArray();
	}

	static DropGridItem Slot(Transform parent, string name, DraggableGridItem.InventoryType type)
	{
		// Every crafting slot uses the sprite named CraftingSlot, so show prints [CraftingSlot]
		// for each one, while ItemSlot names the sprite after the slot.
		DropGridItem slot = Build.Image(parent, name, "CraftingSlot").gameObject.AddComponent<DropGridItem>();
		slot.slotType = type;
		return slot;
	}
}
