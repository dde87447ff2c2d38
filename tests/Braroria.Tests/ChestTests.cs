/*
 * Tests chest and furnace behaviour: stacking rules on the chest data alone, then chests and a
 * furnace placed in a new world and worked through typed commands. The world tests follow one
 * path: EnterWorld starts the game looking down, Worlds.Give fills quickbar slots in order, and
 * Use presses Place and returns the printed screen. The first Use places the held block and the
 * second opens it, so those two calls must come in that order. Screen text is checked for slot
 * icons, counts and the looked-at block, and Width reads progress bars from it.
 */
using Braroria;
using Braroria.Screens;
using UnityEngine;
using Xunit;
using Index = Braroria.Index;

public class ChestTests
{
	/// <summary>
	/// Builds a loose item stack for chest contents without going through any inventory.
	/// </summary>
	static ItemData Stack(Enums.ItemType type, BlockType blockType, int count)
	{
		ItemData data = new ItemData();
		data.type = type;
		data.blockType = blockType;
		data.count = count;
		return data;
	}

	[Fact]
	public void ChestDataOverflowTopsUpTheSameBlockThenFillsAnEmptySlot()
	{
		Play.Start();
		Build.Add<ItemDatabase>(Build.Obj("Databases", null));
		Host.Frame();
		// The fourth slot is an empty one, with type None and count 0, that can take overflow.
		ChestData chest = new ChestData(new Index(1, 2, 3), new Index(0, 0, 0), new Index(0, 0, 0), new ItemData[] {
			Stack(Enums.ItemType.Block, BlockType.Stone, 60),
			Stack(Enums.ItemType.Block, BlockType.Dirt, 10),
			Stack(Enums.ItemType.Block, BlockType.Stone, 62),
			Stack(Enums.ItemType.None, BlockType.Uncalculated, 0) });

		// Adding 10 to slot 0 works as follows: Stone 60 reaches 64 and 6 are left over; the other
		// Stone stack at 62 takes 2; the last 4 go into the empty slot as Stone. The Dirt stack in
		// between stays untouched.
		chest.ChangeCount(0, 10);

		Assert.Equal(64, chest.contents[0].count);
		Assert.Equal(10, chest.contents[1].count);
		Assert.Equal(64, chest.contents[2].count);
		Assert.Equal(Enums.ItemType.Block, chest.contents[3].type);
		Assert.Equal(BlockType.Stone, chest.contents[3].blockType);
		Assert.Equal(4, chest.contents[3].count);

		// Taking a stack's whole count away resets its slot to type None.
		chest.ChangeCount(1, -10);
		Assert.Equal(Enums.ItemType.None, chest.contents[1].type);
	}

	// Enters a new world in slot 1, looking down at the ground two cells ahead.
	static void EnterWorld()
	{
		Play.Start();
		Worlds.EnterNew();
		LookDown();
	}

	static void LookDown()
	{
		Play.Run("axis \"Mouse Y\" -1", "wait 0.3", "axis \"Mouse Y\" 0");
	}

	/// <summary>
	/// Returns the screen as printed 0.3 seconds after the press.
	/// </summary>
	static string Use()
	{
		return Play.Run("hold Place", "wait 0.1", "release Place", "wait 0.3", "show");
	}

	[Fact]
	public void ChestPlacedAndUsedKeepsAnItemThroughClosingAndAReload()
	{
		EnterWorld();
		Worlds.Give(Enums.ItemType.Block, BlockType.OakChest, 1);
		Worlds.Give(Enums.ItemType.Block, BlockType.Dirt, 5);
		Worlds.Give(Enums.ItemType.Block, BlockType.Sand, 2);
		// The chest is in quickbar slot 1, so the dirt and sand land in slots 2 and 3.
		Assert.Contains("looking at: OakChest", Use());
		string screen = Use();
		Assert.Contains("looking at: OpenedOakChest", screen);
		// The chest grid has a 18th slot.
		Assert.Contains("Chest/Grid/ChestSlot(Clone)#18", screen);

		// The dirt goes in and moves on twice; the sand goes in and comes back out.
		Play.Run("drag Quickbar/Slot#2 \"Grid/ChestSlot(Clone)#2\"", "drag \"Grid/ChestSlot(Clone)#2\" \"Grid/ChestSlot(Clone)#5\"",
			"drag \"Grid/ChestSlot(Clone)#5\" \"Grid/ChestSlot(Clone)#3\"", "drag Quickbar/Slot#3 \"Grid/ChestSlot(Clone)#4\"",
			"drag \"Grid/ChestSlot(Clone)#4\" Quickbar/Slot#3", "click Chest/Close", "wait 0.5");
		// After closing, the chest is shown shut again; the dirt has left the quickbar and the
		// sand is back in slot 3 with its count of 2.
		screen = Play.Run("show");
		Assert.Contains("looking at: OakChest", screen);
		Assert.DoesNotContain("Quickbar/Slot#2/Icon", screen);
		Assert.Contains("Quickbar/Slot#3/Icon(Clone)/Count: \"2\"", screen);
		// Reopening shows the dirt where its last move put it, in chest slot 3, and not in the
		// slots it passed through.
		screen = Use();
		Assert.Contains("ChestSlot(Clone)#3/Icon(Clone)/Count: \"5\"", screen);
		Assert.DoesNotContain("ChestSlot(Clone)#2/Icon", screen);
		Assert.DoesNotContain("ChestSlot(Clone)#5/Icon", screen);

		// The dirt moves on to another slot, and the reload finds it there.
		Play.Run("drag \"Grid/ChestSlot(Clone)#3\" \"Grid/ChestSlot(Clone)#6\"", "click Chest/Close");
		// After the reload, LookDown turns the camera back down to the chest before it is used.
		Worlds.PlayAgain();
		LookDown();
		screen = Use();
		Assert.Contains("ChestSlot(Clone)#6/Icon(Clone)/Count: \"5\"", screen);
		Assert.DoesNotContain("ChestSlot(Clone)#3/Icon", screen);
		Assert.DoesNotContain("ChestSlot(Clone)#4/Icon", screen);

		// The record is taken while the chest is open, so its position can be checked after the
		// chest is broken.
		ChestData chest = ChestManager.Instance.CurrentChest;
		// Holding Destroy for 3 seconds breaks the chest, after which there are no contents on
		// record at its position.
		screen = Play.Run("click Chest/Close", "hold Destroy", "wait 3", "release Destroy", "show");
		Assert.DoesNotContain("Chest at", screen);
		Assert.Null(ChestManager.Instance.GetContents(chest.position));
	}

	[Fact]
	public void HalfAChestStackSplitOffLeavesTheRestInTheChest()
	{
		EnterWorld();
		Worlds.Give(Enums.ItemType.Block, BlockType.OakChest, 1);
		Worlds.Give(Enums.ItemType.Block, BlockType.Dirt, 6);
		Use();
		Use();
		// All 6 dirt go into chest slot 1.
		Play.Run("drag Quickbar/Slot#2 \"Grid/ChestSlot(Clone)#1\"");
		// The right button carries off half of the stack.
		Play.Run("hold Mouse1", "drag \"Grid/ChestSlot(Clone)#1\" \"Grid/ChestSlot(Clone)#2\"", "drag \"Grid/ChestSlot(Clone)#1\" Quickbar/Slot#2", "release Mouse1");
		Play.Run("click Chest/Close", "wait 0.5");
		string screen = Use();
		Assert.Contains("ChestSlot(Clone)#1/Icon(Clone)/Count: \"2\"", screen);
		Assert.Contains("ChestSlot(Clone)#2/Icon(Clone)/Count: \"3\"", screen);
		Assert.Contains("Quickbar/Slot#2/Icon(Clone)/Count: \"1\"", screen);
	}

	// The cell near the top of the upper chunk at a chunk column; column -1 is the last one of region -1.
	static BlockInfo HighCell(int chunkX)
	{
		return new BlockInfo(new Index(3, 30, 3), ChunkManager.Instance.GetChunk(new Index(0, 0, 0), new Index(chunkX, 1, 0)), true);
	}

	[Fact]
	public void ChestsAtTheSamePlaceInTwoChunksAndRegionsKeepApart()
	{
		EnterWorld();
		Worlds.Give(Enums.ItemType.Block, BlockType.Dirt, 5);
		BlockInfo first = HighCell(0);
		BlockInfo second = HighCell(-1);
		// Both cells have the same index within their chunk, but the chunks lie in different
		// regions.
		Assert.NotEqual(first.chunk.regionIndex, second.chunk.regionIndex);
		Assert.True(Block.PlaceBlock(first, BlockType.OakChest));
		Assert.True(Block.PlaceBlock(second, BlockType.OakChest));

		ChestManager.Instance.OpenChest(first);
		Play.Run("drag Quickbar/Slot#1 \"Grid/ChestSlot(Clone)#1\"", "click Chest/Close");
		// The player uses the second chest from just above it.
		Play.Run("axis \"Mouse Y\" -1", "wait 0.6", "axis \"Mouse Y\" 0");
		// The offset runs from the camera to two cells above the second chest.
		Worlds.Hover(second.GetPosition() + Vector3.up * 2 - Camera.main.transform.position);
		// The second chest opens without the first one's dirt in it.
		Assert.DoesNotContain("ChestSlot(Clone)#1/Icon", Use());

		// Breaking the second chest leaves the first one's record and contents, and no other record.
		Play.Run("click Chest/Close");
		// The block is broken directly, without the hold-to-break input.
		second.GetBlock().DestroyBlock(second);
		ChestManager.Instance.OpenChest(first);
		// The first chest still holds all 5 dirt.
		Assert.Contains("ChestSlot(Clone)#1/Icon(Clone)/Count: \"5\"", Play.Run("wait 0.1", "show"));
		Assert.False(Saving.HasKey("chest1x"));
	}

	// A placed furnace used with iron ore on the quick bar's second slot and the fuel on its third.
	static void OpenFurnaceWith(Enums.ItemType fuel, int fuelCount)
	{
		EnterWorld();
		Worlds.Give(Enums.ItemType.Block, BlockType.Furnace, 1);
		Worlds.Give(Enums.ItemType.Block, BlockType.Iron, 2);
		// Fuel items are given with BlockType.Air as their block type.
		Worlds.Give(fuel, BlockType.Air, fuelCount);
		Use();
		// The second Use opens the furnace screen, which shows the output slot.
		Assert.Contains("Furnace/Output: [Output]", Use());
		Play.Run("drag Quickbar/Slot#2 Furnace/Input", "drag Quickbar/Slot#3 Furnace/Fuel");
	}

	[Fact]
	public void FurnaceSmeltsIronOreWithCoalAndStopsWhenTheFuelIsTakenAway()
	{
		OpenFurnaceWith(Enums.ItemType.Coal, 2);
		string screen = Play.Run("wait 1", "show");
		Assert.Contains("looking at: FurnaceLit", screen);
		// One second of the five-second smelt and of the coal's twenty seconds.
		Assert.InRange(Width(screen, "SmeltProgress"), 18, 22);
		Assert.InRange(Width(screen, "BurnProgress"), 4, 6);
		// One coal is taken into the fire at once, which leaves 1 in the fuel slot.
		Assert.Contains("Furnace/Fuel/Icon(Clone)/Count: \"1\"", screen);

		// At about 5.1 seconds one smelt is done: an iron bar is in the output and 1 ore is left.
		screen = Play.Run("wait 4.1", "show");
		Assert.Contains("Furnace/Output/Icon(Clone): [IronBar]", screen);
		Assert.Contains("Furnace/Input/Icon(Clone)/Count: \"1\"", screen);

		// With the fuel slot cleared, the furnace goes back to unlit and its burn bar to 0, even
		// though the coal had time left. The second smelt never finishes.
		screen = Play.Run("drag Furnace/Fuel Quickbar/Slot#3", "wait 6", "show");
		Assert.Contains("looking at: Furnace at", screen);
		Assert.Equal(0, Width(screen, "BurnProgress"));
		Assert.Contains("Furnace/Output/Icon(Clone)/Count: \"1\"", screen);
		Assert.Contains("Furnace/Input/Icon(Clone)/Count: \"1\"", screen);
	}

	/// <summary>
	/// Reads the number that follows "&lt;bar&gt;] width " in the printed screen and runs to the
	/// end of that line; only the first match counts.
	/// </summary>
	static int Width(string screen, string bar)
	{
		string label = bar + "] width ";
		int start = screen.IndexOf(label) + label.Length;
		return int.Parse(screen.Substring(start, screen.IndexOf('\n', start) - start));
	}

	[Fact]
	public void FurnaceFuelRunningOutMidSmeltLosesTheSmeltAndKeepsTheOre()
	{
		// A stick burns three seconds, less than the five-second smelt.
		OpenFurnaceWith(Enums.ItemType.OakStick, 1);
		// At 3.5 seconds the stick has burnt out, so the furnace is unlit and the partial smelt
		// has dropped back to 0.
		string screen = Play.Run("wait 3.5", "show");
		Assert.Contains("looking at: Furnace at", screen);
		Assert.Equal(0, Width(screen, "SmeltProgress"));
		Assert.DoesNotContain("Furnace/Fuel/Icon", screen);

		// Three seconds later nothing has been smelted and both ore are still in the input.
		screen = Play.Run("wait 3", "show");
		Assert.DoesNotContain("Furnace/Output/Icon", screen);
		Assert.Contains("Furnace/Input/Icon(Clone)/Count: \"2\"", screen);
	}
}
