// Breaking, placing, farming and falling blocks in a world entered from the title, driven by the typed commands.
using System.Collections.Generic;
using UnityEngine;
using Braroria;
using Braroria.Screens;
using Xunit;
using Index = Braroria.Index;
using ItemType = Enums.ItemType;

public class BlockTests
{
	// A new world on a fixed seed, entered from the title; returns once the player has spawned.
	static void Enter()
	{
		Play.Start();
		Worlds.EnterNew();
	}

	// The cell dx, dy, dz away from the ground cell the player stands on.
	static BlockInfo Cell(int dx, int dy, int dz)
	{
		Vector3 feet = Player.Instance.transform.position;
		int x = Mathf.RoundToInt(feet.x) + dx, y = Mathf.FloorToInt(feet.y - 1) + dy, z = Mathf.RoundToInt(feet.z) + dz;
		Chunk chunk = ChunkManager.Instance.PositionToChunk(new Vector3(x, y, z));
		return new BlockInfo(new Index(x - chunk.indexX, y - chunk.indexY, z - chunk.indexZ), chunk, false);
	}

	// The dy of the top layer of the chunk below the ground's chunk.
	static int ChunkTop()
	{
		return -(Mathf.FloorToInt(Player.Instance.transform.position.y - 1) % ChunkManager.Instance.chunkHeight) - 1;
	}

	// Lays a 3x3 floor of the given block two cells ahead at ground level, with air above it, a column of
	// the given blocks standing on its middle, and has the camera look at the top of that column.
	static BlockInfo Ground(BlockType floor, params BlockType[] column)
	{
		HashSet<Chunk> changed = new HashSet<Chunk>();
		for (int dx = -1; dx <= 1; dx++)
			for (int dz = 1; dz <= 3; dz++)
				for (int dy = 0; dy <= 6; dy++)
				{
					BlockInfo cell = Cell(dx, dy, dz);
					BlockType type = dy == 0 ? floor : dx == 0 && dz == 2 && dy <= column.Length ? column[dy - 1] : BlockType.Air;
					cell.SetBlock(type, false, false);
					changed.Add(cell.chunk);
				}
		foreach (Chunk chunk in changed)
			chunk.RebuildMeshInstantly();
		Play.Run("wait 0.1");
		BlockInfo target = Cell(0, column.Length, 2);
		Aim(target, 0.5f);
		return target;
	}

	// Turns the camera to the cell, height above its centre; the mouse look is off so it stays there.
	static void Aim(BlockInfo cell, float height)
	{
		Player.Instance.DisableEnableCamera(false);
		Camera.main.transform.LookAt(cell.GetPosition() + new Vector3(0, height, 0), Vector3.up);
	}

	// Puts items on a quickbar slot as a pickup would and selects that slot with its number key.
	static ItemData Give(int slot, ItemType type, BlockType blockType, int count)
	{
		InventoryScreen.Instance.CreateStack(HUDScreen.Instance.quickbarSlots[slot], type, blockType, count);
		Play.Run("key " + (slot + 1));
		return HUDScreen.Instance.GetCurrentItem();
	}

	// Clicks on the cell, as holding Destroy does, until it breaks.
	static int Hits(BlockInfo cell)
	{
		int hits = 0;
		while (cell.GetBlockType() != BlockType.Air && hits < 50)
		{
			Player.Instance.BlockClicked(cell);
			hits++;
		}
		return hits;
	}

	[Fact]
	public void HoldingDestroyBreaksGrassIntoTheQuickbarAndTheStatsScreenCountsIt()
	{
		Enter();
		BlockInfo grass = Ground(BlockType.Grass);

		Play.Run("hold Destroy", "wait 1", "release Destroy");
		Assert.Equal(BlockType.Air, grass.GetBlockType());
		Play.Run("wait 2.5");
		ItemData item = HUDScreen.Instance.GetCurrentItem();
		Assert.Equal(ItemType.Block, item.type);
		Assert.Equal(BlockType.Grass, item.blockType);
		Assert.Equal(1, item.count);
		Assert.Contains("held Block", Play.Run("show"));

		Play.Run("quit");
		Play.Restart();
		Play.Run("click Stats", "wait 1");
		string stats = Play.Run("show");
		Assert.Matches("Blocks Shovelled\"\\n[^\\n]*\"1\"", stats);
		Assert.Matches("Blocks Mined\"\\n[^\\n]*\"0\"", stats);
	}

	[Fact]
	public void ToolsWearBlocksByTheirStrengthForTheSubType()
	{
		Enter();
		BlockInfo dirt = Ground(BlockType.Stone, BlockType.Stone, BlockType.Dirt);
		BlockInfo stone = Cell(0, 1, 2);
		BlockInfo floor = Cell(0, 0, 2);
		Give(0, ItemType.StonePickaxe, BlockType.Uncalculated, 1);
		Assert.Equal(ToolType.Pickaxe, Player.Instance.currentTool.type);

		// Durability 3 for dirt, 12 for stone; a stone pickaxe shovels at 1 and mines at 3.
		Assert.Equal(3, Hits(dirt));
		Assert.Equal(4, Hits(stone));

		// A bare hand mines at 1, and wear starts again on another block.
		Play.Run("key 9");
		Assert.Equal(ToolType.None, Player.Instance.currentTool.type);
		Player.Instance.BlockClicked(floor);
		Player.Instance.BlockClicked(Cell(1, 0, 2));
		Assert.Equal(12, Hits(floor));
	}

	[Fact]
	public void PlacingFromTheQuickbarUsesOneAndAWaterBucketBecomesEmpty()
	{
		Enter();
		Ground(BlockType.Dirt);
		ItemData stone = Give(0, ItemType.Block, BlockType.Stone, 3);

		Play.Run("hold Place", "wait 0.1", "release Place");
		Assert.Equal(BlockType.Stone, Cell(0, 1, 2).GetBlockType());
		Assert.Equal(2, stone.count);
		Assert.Equal(1, Statistics.blocksPlaced);

		ItemData bucket = Give(1, ItemType.BucketOfWater, BlockType.Uncalculated, 1);
		Aim(Cell(1, 0, 2), 0.5f);
		Play.Run("wait 0.3", "hold Place", "wait 0.1", "release Place");
		Assert.Equal(BlockType.PlayerPlacedWater, Cell(1, 1, 2).GetBlockType());
		Assert.Equal(ItemType.Bucket, bucket.type);
		Assert.Equal(1, bucket.count);
		Worlds.PlayAgain();
		Assert.Contains("Quickbar/Slot#2/Icon(Clone): [Bucket]\n", Play.Run("show"));
	}

	[Fact]
	public void AnEmptyBucketFillsFromWaterAndScoopsPouredWaterBackUp()
	{
		Enter();
		BlockInfo sea = Ground(BlockType.Dirt, BlockType.Water);
		ItemData bucket = Give(0, ItemType.Bucket, BlockType.Uncalculated, 1);
		Play.Run("hold Place", "wait 0.1", "release Place");
		Assert.Equal(ItemType.BucketOfWater, bucket.type);
		Assert.Equal(BlockType.Water, sea.GetBlockType());

		// Poured water is taken back out of the world.
		Aim(Cell(1, 0, 2), 0.5f);
		Play.Run("wait 0.3", "hold Place", "wait 0.1", "release Place");
		BlockInfo poured = Cell(1, 1, 2);
		Assert.Equal(BlockType.PlayerPlacedWater, poured.GetBlockType());
		Assert.Equal(ItemType.Bucket, bucket.type);
		Aim(poured, 0.5f);
		Play.Run("wait 0.3", "hold Place", "wait 0.1", "release Place");
		Assert.Equal(BlockType.Air, poured.GetBlockType());
		Assert.Equal(ItemType.BucketOfWater, bucket.type);
		Worlds.PlayAgain();
		Assert.Contains("Quickbar/Slot#1/Icon(Clone): [BucketOfWater]\n", Play.Run("show"));
	}

	[Fact]
	public void GrassDecorationsStandOnGrassAndBreakIntoWheatSeeds()
	{
		Enter();
		// The generator puts grass tufts and flowers on some grass tops of the loaded world.
		int decorations = 0;
		foreach (Chunk chunk in Object.FindObjectsOfType<Chunk>())
			for (int x = 0; x < ChunkManager.Instance.chunkWidth; x++)
				for (int z = 0; z < ChunkManager.Instance.chunkWidth; z++)
					for (int y = 1; y < ChunkManager.Instance.chunkHeight; y++)
						if (chunk.GetBlock(x, y, z).isDecoration)
						{
							decorations++;
							Assert.Contains(chunk.GetBlockTypeSimple(x, y - 1, z), new[] { BlockType.Grass, BlockType.SavanaGrass });
						}
		Assert.True(decorations > 0);

		BlockInfo tuft = Ground(BlockType.Grass, BlockType.ThickerGrassDecoration);
		Play.Run("hold Destroy", "wait 0.2", "release Destroy");
		Assert.Equal(BlockType.Air, tuft.GetBlockType());
		// The seeds lie two cells ahead, just beyond the pickup range, so the player steps towards them.
		Play.Run("axis Vertical 1", "wait 0.2", "axis Vertical 0", "wait 2.5");
		ItemData seeds = HUDScreen.Instance.GetCurrentItem();
		Assert.Equal(ItemType.WheatSeeds, seeds.type);
		Assert.Equal(1, seeds.count);
	}

	[Fact]
	public void NothingIsPlacedIntoAnOccupiedCellOrIntoThePlayer()
	{
		Enter();
		BlockInfo stone = Ground(BlockType.Dirt, BlockType.Stone);
		ItemData sand = Give(0, ItemType.Block, BlockType.Sand, 2);

		Assert.False(Block.PlaceBlock(stone, BlockType.Sand));
		Assert.Equal(BlockType.Stone, stone.GetBlockType());
		BlockInfo feet = Cell(0, 1, 0);
		BlockType free = feet.GetBlockType();
		HUDScreen.Instance.PlaceBlock(feet);
		Assert.Equal(free, feet.GetBlockType());
		Assert.Equal(2, sand.count);
		Assert.Equal(0, Statistics.blocksPlaced);
	}

	[Fact]
	public void AHoeTillsDirtAndSeedsGrowIntoWheatThatIsHarvested()
	{
		Enter();
		BlockInfo soil = Ground(BlockType.Grass);
		Give(0, ItemType.StoneHoe, BlockType.Uncalculated, 1);
		Play.Run("hold Destroy", "wait 0.1", "release Destroy");
		Assert.Equal(BlockType.TilledDirt, soil.GetBlockType());

		ItemData seeds = Give(1, ItemType.WheatSeeds, BlockType.Uncalculated, 5);
		Play.Run("hold Place", "wait 0.1", "release Place");
		Assert.Equal(BlockType.WheatSeeds, soil.GetBlockType());
		Assert.Equal(4, seeds.count);

		// Soil on a chunk's top layer takes seeds planted in the chunk above.
		Cell(1, ChunkTop(), 2).SetBlock(BlockType.TilledDirt, false, false);
		Cell(1, ChunkTop() + 1, 2).SetBlock(BlockType.Air, false, false);
		HUDScreen.Instance.PlaceBlock(Cell(1, ChunkTop() + 1, 2));
		Assert.Equal(BlockType.WheatSeeds, Cell(1, ChunkTop(), 2).GetBlockType());

		Play.Run("wait " + CropManager.Instance.maxGrowTime);
		Assert.Equal(BlockType.TilledDirt, soil.GetBlockType());
		BlockInfo wheat = Cell(0, 1, 2);
		Assert.Equal(BlockType.Wheat, wheat.GetBlockType());
		Assert.Equal(BlockType.Wheat, Cell(1, ChunkTop() + 1, 2).GetBlockType());

		Aim(wheat, 0.5f);
		Play.Run("key 3", "hold Destroy", "wait 0.2", "release Destroy");
		Assert.Equal(BlockType.Air, wheat.GetBlockType());
		Assert.Equal(1, Statistics.cropsHarvested);
	}

	[Fact]
	public void DiggingUnderSandMakesTheColumnFallAndSettleOnTheGround()
	{
		Enter();
		Ground(BlockType.Stone, BlockType.Dirt, BlockType.Sand, BlockType.Gravel);
		Aim(Cell(0, 1, 2), -0.3f);
		Play.Run("hold Destroy", "wait 0.7", "release Destroy", "wait 1");
		Assert.Equal(BlockType.Sand, Cell(0, 1, 2).GetBlockType());
		Assert.Equal(BlockType.Gravel, Cell(0, 2, 2).GetBlockType());
		Assert.Equal(BlockType.Air, Cell(0, 3, 2).GetBlockType());
		Assert.Empty(Object.FindObjectsOfType<FallingBlocks>());

		// Sand landing on a chunk's top layer is drawn in the chunk above, seen and broken there.
		int top = ChunkTop();
		BlockType[] shaft = { BlockType.Stone, BlockType.Sand, BlockType.Sand, BlockType.Air, BlockType.Air };
		for (int i = 0; i < shaft.Length; i++)
			Cell(0, top + i, 5).SetBlock(shaft[i], true, true);
		Hits(Cell(0, top + 1, 5));
		Play.Run("wait 1");
		BlockInfo landed = Cell(0, top + 1, 5);
		Assert.Equal(BlockType.Sand, landed.GetBlockType());
		Camera.main.transform.position = landed.GetPosition() + new Vector3(0.2f, 2.2f, 0);
		Camera.main.transform.LookAt(landed.GetPosition() + new Vector3(0, 0.5f, 0), Vector3.up);
		Assert.Contains("looking at: Sand at " + landed.GetPosition(), Play.Run("show"));
		Play.Run("hold Destroy", "wait 0.7", "release Destroy");
		Assert.Equal(BlockType.Air, landed.GetBlockType());
	}
}
