/*
 * Tests the inventory screen and crafting in a new world entered from the title, using typed
 * clicks and drags. Quickbar, Filled and Output read the live UI objects: the icon attached to a
 * quickbar slot, whether a crafting-grid slot holds an icon, and the crafting output as text.
 * Placing an item in the grid puts a copy of its quickbar stack there, and taking the output uses
 * up one item per copy. Quit and play again keep both the quickbar and the item list.
 */
using UnityEngine;
using Braroria;
using Braroria.Screens;
using Enums;
using Xunit;

public class InventoryTests
{
	// A new world on a fixed seed entered from the title, as a player does; returns once the player has spawned.
	static void EnterWorld()
	{
		Play.Start();
		Worlds.EnterNew();
	}

	/// <summary>
	/// Returns null for an empty slot; otherwise the data of the icon, which is cast to
	/// InventoryUIItem.
	/// </summary>
	static ItemData Quickbar(int slot)
	{
		DraggableGridItem icon = HUDScreen.Instance.quickbarSlots[slot].attachedChild;
		return icon == null ? null : ((InventoryUIItem)icon).data;
	}

	static bool Filled(int gridSlot)
	{
		return Crafting.Instance.craftingGrid[gridSlot].attachedChild != null;
	}

	static string Output()
	{
		// Gives "type blockType xcount", with the count taken from the output's label, or "none"
		// when there is no output.
		InventoryUIItem output = Crafting.Instance.outputItem;
		return output == null ? "none" : output.data.type + " " + output.data.blockType + " x" + output.countLabel.text;
	}

	[Fact]
	public void InventoryOpensWithGroupsThatCollapseAndItemsDragAndSplit()
	{
		EnterWorld();
		Worlds.Give(ItemType.Block, BlockType.Dirt, 10);
		Worlds.Give(ItemType.OakStick, BlockType.Uncalculated, 6);
		Play.Run("click HUD/Panel/Inventory", "wait 0.5");
		Assert.Equal(UIManager.State.Inventory, UIManager.Instance.state);
		// While the inventory is open, clicks do not reach blocks.
		Assert.True(BlockEvents.clickingDisabled);

		// Dropping a stack on the item list takes it off the quickbar and files it under a
		// BasicBlocks heading.
		Play.Run("drag Quickbar/Slot#1 Inventory/Items");
		Assert.Null(Quickbar(0));
		string screen = Play.Run("show");
		Assert.Contains("Inventory/Items/Heading(Clone): [button] \"BasicBlocks\"", screen);
		Assert.Contains("Inventory/Items/Row(Clone)/Icon(Clone)/Count: \"10\"", screen);

		// A heading click collapses its rows, and a second click brings them back.
		Play.Run("click Items/Heading(Clone)", "wait 0.5");
		Assert.DoesNotContain("Items/Row(Clone)", Play.Run("show"));
		Play.Run("click Items/Heading(Clone)", "wait 0.5");
		Assert.Contains("Items/Row(Clone)/Icon(Clone)/Count: \"10\"", Play.Run("show"));

		Play.Run("drag Items/Row(Clone) Quickbar/Slot#3");
		Assert.Equal(10, Quickbar(2).count);
		Play.Run("wait 0.1");
		// Once the last row has gone back to the quickbar, the list shows no heading.
		Assert.DoesNotContain("Heading", Play.Run("show"));

		// The right button carries off half of the stack.
		Play.Run("hold Mouse1", "drag Quickbar/Slot#2 Quickbar/Slot#5", "release Mouse1");
		// Right-dragging the 6 sticks leaves 3 in slot 2 and puts 3 in slot 5.
		Assert.Equal(3, Quickbar(1).count);
		Assert.Equal(3, Quickbar(4).count);
		Assert.Equal(ItemType.OakStick, Quickbar(4).type);

		Play.Run("click Inventory/Close", "wait 0.5");
		Assert.DoesNotContain("Canvas/Inventory", Play.Run("show"));
		Assert.Equal(UIManager.State.Playing, UIManager.Instance.state);
	}

	[Fact]
	public void CraftingShowsTheOutputTakesTheInputsAndABenchOpensTheFullGrid()
	{
		EnterWorld();
		Worlds.Give(ItemType.Block, BlockType.Stone, 9);
		Play.Run("click HUD/Panel/Inventory", "wait 0.5");
		// The small grid is slots 4, 5, 7 and 8; the others take nothing.
		Play.Run("drag Quickbar/Slot#1 Grid/Slot0");
		Assert.False(Filled(0));

		Play.Run("drag Quickbar/Slot#1 Grid/Slot4", "drag Quickbar/Slot#1 Grid/Slot5", "drag Quickbar/Slot#1 Grid/Slot7", "drag Quickbar/Slot#1 Grid/Slot8");
		Assert.Equal("Block CraftingBench x1", Output());
		// Each of the four slots holds a copy of the 9 stone, so at most 9 / 4 = 2 benches can be
		// made.
		Assert.Contains("Crafting/MaxCount/Count: \"2\"", Play.Run("show"));

		Play.Run("drag Crafting/Output Quickbar/Slot#2");
		Assert.Equal(BlockType.CraftingBench, Quickbar(1).blockType);
		// Crafting takes one stone per grid copy: 9 - 4 = 5.
		Assert.Equal(5, Quickbar(0).count);

		// The bench is placed in front of the player and used.
		Play.Run("click Inventory/Close", "wait 0.5", "key 2", "axis \"Mouse Y\" -3", "wait 0.1", "axis \"Mouse Y\" 0");
		// The first Place puts the bench down and empties slot 2; the second opens the full grid,
		// where slot 0 takes items.
		Play.Run("hold Place", "wait 0.1", "release Place", "wait 0.5");
		Assert.Null(Quickbar(1));
		Play.Run("hold Place", "wait 0.1", "release Place", "wait 0.5");
		Assert.Equal(UIManager.State.Crafting, UIManager.Instance.state);
		Play.Run("drag Quickbar/Slot#1 Grid/Slot0");
		Assert.True(Filled(0));
	}

	[Fact]
	public void RecipesMatchItemsGroupsAndEmptySlots()
	{
		EnterWorld();
		Worlds.Give(ItemType.Block, BlockType.Stone, 10);
		Worlds.Give(ItemType.OakStick, BlockType.Uncalculated, 4);
		InventoryScreen.Instance.Show(true);
		Play.Run("wait 0.5");
		// Stone goes along the top row and sticks down the middle to make the pickaxe.
		foreach (string slot in new string[] { "0", "1", "2" })
			Play.Run("drag Quickbar/Slot#1 Grid/Slot" + slot);
		Play.Run("drag Quickbar/Slot#2 Grid/Slot4", "drag Quickbar/Slot#2 Grid/Slot7");
		Assert.Equal("StonePickaxe Uncalculated x1", Output());

		// A slot the recipe wants empty.
		Play.Run("drag Quickbar/Slot#1 Grid/Slot3");
		Assert.Equal("none", Output());
		// Moving the extra stone off slot 3 brings the output back.
		Play.Run("drag Grid/Slot3 Inventory/Items");
		Assert.Equal("StonePickaxe Uncalculated x1", Output());

		// A block where the recipe wants one of the sticks group.
		Play.Run("drag Grid/Slot4 Inventory/Items", "drag Quickbar/Slot#1 Grid/Slot4");
		Assert.Equal("none", Output());
	}

	[Fact]
	public void CopiesOfOneStackInTheGridAreNoMoreThanItsCount()
	{
		EnterWorld();
		Worlds.Give(ItemType.Block, BlockType.Stone, 2);
		Play.Run("click HUD/Panel/Inventory", "wait 0.5");
		// With only 2 stone, the third copy is refused.
		Play.Run("drag Quickbar/Slot#1 Grid/Slot4", "drag Quickbar/Slot#1 Grid/Slot7", "drag Quickbar/Slot#1 Grid/Slot8");
		Assert.True(Filled(4));
		Assert.True(Filled(7));
		Assert.False(Filled(8));
		Assert.Equal("OakStick Uncalculated x4", Output());

		// Crafting uses one of each copy, so the stack is used up.
		Play.Run("drag Crafting/Output Quickbar/Slot#2");
		Assert.Null(Quickbar(0));
		Assert.Equal(4, Quickbar(1).count);
		Assert.False(Filled(4));
		Assert.Equal("none", Output());
	}

	[Fact]
	public void InventoryItemsSurviveQuitAndPlay()
	{
		EnterWorld();
		Worlds.Give(ItemType.Block, BlockType.Dirt, 10);
		Worlds.Give(ItemType.Coal, BlockType.Uncalculated, 8);
		Play.Run("click HUD/Panel/Inventory", "wait 0.5", "drag Quickbar/Slot#1 Inventory/Items");
		// The 8 coal are split into 4 in slot 2 and 4 in slot 4 before the reload.
		Play.Run("hold Mouse1", "drag Quickbar/Slot#2 Quickbar/Slot#4", "release Mouse1");
		Worlds.PlayAgain();
		Play.Run("click HUD/Panel/Inventory", "wait 0.5");
		Assert.Null(Quickbar(0));
		Assert.Equal(4, Quickbar(1).count);
		Assert.Equal(ItemType.Coal, Quickbar(3).type);
		Assert.Equal(4, Quickbar(3).count);
		string screen = Play.Run("show");
		Assert.Contains("Items/Heading(Clone): [button] \"BasicBlocks\"", screen);
		Assert.Contains("Items/Row(Clone)/Icon(Clone)/Count: \"10\"", screen);
	}
}
