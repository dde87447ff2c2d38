/*
 * Checks the Index value type, the chunk's flat block index, region save files and chest space
 * checks. Index tests call its methods directly. The tests that need a ChunkManager, RegionData or
 * ItemDatabase reset the host and add those components by hand, since the game code reads them
 * through their Instance fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Braroria;
using Enums;
using UnityEngine;
using Xunit;
using Index = Braroria.Index;

// The game's own rules that the world rests on, run without a scene.
public class CoreRulesTests
{
	[Fact]
	public void IndexNeighboursHashAndParsing()
	{
		Index index = new Index(1, 2, 3);
		// Top and Bottom move along Y, Right and Left along X, and Front and Back along Z.
		Assert.Equal(new Index(1, 3, 3), index.GetAdjacentIndex(Direction.Top));
		Assert.Equal(new Index(1, 1, 3), index.GetAdjacentIndex(Direction.Bottom));
		Assert.Equal(new Index(2, 2, 3), index.GetAdjacentIndex(Direction.Right));
		Assert.Equal(new Index(0, 2, 3), index.GetAdjacentIndex(Direction.Left));
		Assert.Equal(new Index(1, 2, 4), index.GetAdjacentIndex(Direction.Front));
		Assert.Equal(new Index(1, 2, 2), index.GetAdjacentIndex(Direction.Back));
		// The second argument is a step count: 5 below Y 2 gives Y -3.
		Assert.Equal(new Index(1, -3, 3), index.GetAdjacentIndex(Direction.Bottom, 5));

		// The hash packs Z at bit 40, Y at bit 20 and X at bit 0, so swapping X and Z changes it.
		Assert.Equal((3L << 40) ^ (2L << 20) ^ 1L, index.HashIndex);
		Assert.NotEqual(index.HashIndex, new Index(3, 2, 1).HashIndex);
		// Setting a coordinate refreshes the hash.
		index.X = 5;
		Assert.Equal(new Index(5, 2, 3).HashIndex, index.HashIndex);

		Assert.Equal(new Index(4, -5, 6), Index.FromString("4,-5,6"));
		// A string that does not parse gives the zero index.
		Assert.Equal(new Index(0, 0, 0), Index.FromString("4,x"));
	}

	[Fact]
	public void ClampKeepsTheSignNegativeClampWraps()
	{
		Index clamped = new Index(-3, 7, 25);
		long hash = clamped.HashIndex;
		// Clamp(24) takes 25 to 1 but leaves -3 negative, whereas NegativeClamp wraps -3 to 21.
		// Both refresh the hash.
		clamped.Clamp(24);
		Assert.Equal(new Index(-3, 7, 1), clamped);
		Index wrapped = new Index(-3, 7, 25);
		wrapped.NegativeClamp(24);
		Assert.Equal(new Index(21, 7, 1), wrapped);
		Assert.Equal(new Index(21, 7, 1).HashIndex, wrapped.HashIndex);
		Assert.NotEqual(hash, clamped.HashIndex);
	}

	[Fact]
	public void BlockIndexConvertsBothWays()
	{
		Play.Start();
		Host.Reset();
		ChunkManager manager = Build.Add<ChunkManager>(new GameObject("ChunkManager"));
		// One frame runs after the component is added, and the manager is then the current
		// instance.
		Host.Frame();
		Assert.Same(manager, ChunkManager.Instance);
		// The flat index is y*256 + z*16 + x, so (1, 2, 3) gives 512 + 48 + 1 = 561.
		Assert.Equal(2 * 256 + 3 * 16 + 1, Chunk.ConvertBlockIndex(1, 2, 3));
		Assert.Equal(new Index(1, 2, 3), Chunk.ConvertBlockIndex(561));
		// Every seventh flat index over a 16x16x32 chunk converts back to itself.
		for (int raw = 0; raw < 16 * 16 * 32; raw += 7)
		{
			Index index = Chunk.ConvertBlockIndex(raw);
			Assert.InRange(index.X, 0, 15);
			Assert.InRange(index.Z, 0, 15);
			Assert.Equal(raw, Chunk.ConvertBlockIndex(index.X, index.Y, index.Z));
		}
	}

	[Fact]
	public void RegionFileReadsBackAndDropsDuplicateChunks()
	{
		Play.Start();
		Host.Reset();
		GameObject world = new GameObject("World");
		GameData.Instance = world.AddComponent<GameData>();
		GameData.Instance.saveFileNumber = 0;
		ChunkManager.Instance = Build.Add<ChunkManager>(world);
		RegionData regions = Build.Add<RegionData>(world);
		Index region = new Index(1, 0, -2);
		int[] first = { 3, 5, 7, 2, 1, 10, 11, 12, 1, 20, 21, 22, 23, 24 };
		int[] other = { 0, 1, 2, 1, 0, 9, 0 };
		// Each list begins with its chunk's index. Lists 1 and 2 both begin with 3, 5, 7, so they
		// are duplicates of one chunk.
		regions.chunkData[region.HashIndex] = new Dictionary<long, CachedList<int>>
		{
			{ 1, List(first) }, { 2, List(3, 5, 7, 0, 0, 0) }, { 3, List(other) }
		};
		regions.ShowChunkNeedsSaved(region, new Index(3, 5, 7));
		regions.SaveRegions();

		byte[] file = File.ReadAllBytes(Path.Combine(Play.dataFolder, "world0", "region1,0,-2.lcd"));
		// The file starts with the list count, 3, followed by every list's ints, the duplicate
		// included.
		Assert.Equal(3, BitConverter.ToInt32(file, 0));
		Assert.Equal(4 * (1 + first.Length + 6 + other.Length), file.Length);
		// Entry 4 exists only in memory, so the load must drop it.
		regions.chunkData[region.HashIndex][4] = List(9, 9, 9, 0, 0, 0);
		regions.LoadRegion(region);
		Dictionary<long, CachedList<int>> chunks = regions.chunkData[region.HashIndex];
		// Loading keys each list by the hash of its first three values, keeps the first list for
		// 3, 5, 7 and drops entry 4.
		Assert.Equal(2, chunks.Count);
		Assert.Equal(first, chunks[new Index(3, 5, 7).HashIndex].ToArray());
		Assert.Equal(other, chunks[new Index(0, 1, 2).HashIndex].ToArray());
	}

	static CachedList<int> List(params int[] values)
	{
		CachedList<int> list = new CachedList<int>();
		foreach (int value in values)
			list.Add(value);
		return list;
	}

	/// <summary>
	/// Each chest gets a freshly reset host with a new item database.
	/// </summary>
	static ChestData Chest(params ItemData[] contents)
	{
		Host.Reset();
		ItemDatabase.Instance = Build.Add<ItemDatabase>(new GameObject("ItemDatabase"));
		return new ChestData(new Index(1, 2, 3), new Index(0, 0, 0), new Index(0, 0, 0), contents);
	}

	static ItemData Slot(ItemType type, int count, BlockType block = BlockType.Uncalculated)
	{
		return new ItemData { type = type, count = count, blockType = block };
	}

	[Fact]
	public void ChestHasSpaceChecksTheFirstMatchingStack()
	{
		// Coal at 60 takes 3 more but not 10, when the other slot is full of sticks.
		Assert.True(Chest(Slot(ItemType.Coal, 60), Slot(ItemType.OakStick, 64)).HasSpace(ItemType.Coal, 3));
		Assert.False(Chest(Slot(ItemType.Coal, 60), Slot(ItemType.OakStick, 64)).HasSpace(ItemType.Coal, 10));
		// Beside a second coal stack at 50, 10 more fit; beside one at 62 they do not.
		Assert.True(Chest(Slot(ItemType.Coal, 60), Slot(ItemType.Coal, 50)).HasSpace(ItemType.Coal, 10));
		Assert.False(Chest(Slot(ItemType.Coal, 60), Slot(ItemType.Coal, 62)).HasSpace(ItemType.Coal, 10));
		// An empty None slot takes any item, but a chest with only a full stick stack takes no
		// coal.
		Assert.True(Chest(Slot(ItemType.OakStick, 64), Slot(ItemType.None, 0)).HasSpace(ItemType.Coal, 1));
		Assert.False(Chest(Slot(ItemType.OakStick, 64)).HasSpace(ItemType.Coal, 1));
	}
}
