using UnityEngine;
using Braroria;
using Xunit;
using Index = Braroria.Index;

// Enters a world as a player does, from the title's slot list, and waits until the player has spawned.
public static class Worlds
{
	// A seed whose start is dry land.
	public const int Seed = 7;

	// A new world in slot one; with a seed, that slot is given it first.
	public static void EnterNew(int seed = Seed)
	{
		Saving.SaveFileNumber = 0;
		Saving.SetInt("worldSeed", seed);
		Saving.SaveFileNumber = -1;
		Enter("Slot(Clone)#1/Empty/New");
	}

	public static void Enter(string slotButton)
	{
		Play.Run("click SinglePlayer", "wait 0.4", "click \"" + slotButton + "\"");
		for (int i = 0; i < 100 && !Player.Instance.enabled; i++)
			Play.Run("wait 0.1");
		Assert.True(Player.Instance.enabled, "the player did not spawn");
	}

	// Quits, starts the program again on the same data and plays slot one.
	public static void PlayAgain()
	{
		Play.Run("quit");
		Play.Restart();
		Enter("Slot(Clone)#1/Full/Play");
	}

	// Collected at once, as a drop that reaches the player is.
	public static void Give(Enums.ItemType type, BlockType blockType, int count)
	{
		ItemDatabase.Instance.SpawnPickUp(type, blockType, count, Player.Instance.transform.position, true);
	}

	// The loaded chunk at a chunk index counted from the world's origin.
	public static Chunk ChunkAt(int x, int y, int z)
	{
		return ChunkManager.Instance.GetChunk(new Index(0, 0, 0), new Index(x, y, z));
	}

	// Moves the player without its motor, so it hovers where it is put.
	public static void Hover(Vector3 offset)
	{
		Player.Instance.motor.enabled = false;
		Player.Instance.transform.position += offset;
	}
}

public class WorldTests
{
	[Fact]
	public void EnteringAWorldSpawnsThePlayerOnTheGround()
	{
		Play.Start();
		Worlds.EnterNew();
		string screen = Play.Run("wait 0.6", "show");

		Assert.DoesNotContain("LoadingWorld", screen);
		Assert.Contains("Canvas/HUD/Panel/Options", screen);
		Vector3 feet = Player.Instance.transform.position;
		Chunk chunk = ChunkManager.Instance.GetPlayersChunk();
		int ground = chunk.GetGroundPosition(Mathf.RoundToInt(feet.x) - chunk.indexX, Mathf.RoundToInt(feet.z) - chunk.indexZ);
		// The capsule's centre is one unit above the ground's top face, in the middle of the column.
		Assert.Equal(ground + 1.5f, feet.y, 1);
		Assert.Equal(chunk.indexX + ChunkManager.HalfChunkWidth, feet.x, 2);
		Assert.Equal(chunk.indexZ + ChunkManager.HalfChunkWidth, feet.z, 2);
		Assert.True(Player.Instance.motor.grounded);
		Assert.True(chunk.meshCollider.sharedMesh.vertexCount > 0);
		// Five by five columns of two layers at view distance 2.
		Assert.Equal(50, ChunkManager.Instance.totalChunksInWorld);

		// The player's builder, bound to another chunk, lets go of the one it served.
		ChunkManager.Instance.playerDedicatedBuilder.Initialise(chunk);
		ChunkManager.Instance.playerDedicatedBuilder.Initialise(Worlds.ChunkAt(1, 1, 1));
		Assert.Null(chunk.meshBuilder);
	}

	[Fact]
	public void TheSameSeedGivesTheSameBlocks()
	{
		Play.Start();
		Worlds.EnterNew(1234);
		BlockType[] first = (BlockType[])Worlds.ChunkAt(1, 1, 1).blocks.Clone();

		Play.Start();
		Worlds.EnterNew(1234);
		Assert.Equal(first, Worlds.ChunkAt(1, 1, 1).blocks);

		Play.Start();
		Worlds.EnterNew(1235);
		Assert.NotEqual(first, Worlds.ChunkAt(1, 1, 1).blocks);
	}

	[Fact]
	public void ChunksBeyondTheRangeAreRemovedAndSaved()
	{
		Play.Start();
		Worlds.EnterNew();
		Chunk start = Worlds.ChunkAt(0, 1, 0);

		Worlds.Hover(new Vector3(6 * 16, 0, 0));
		Play.Run("wait 1");

		Assert.True(start == null);
		Assert.Null(Worlds.ChunkAt(0, 1, 0));
		Assert.NotNull(Worlds.ChunkAt(6, 1, 0));
		Assert.Equal(50, ChunkManager.Instance.totalChunksInWorld);
		Assert.True(RegionData.Instance.chunkData[new Index(0, 0, 0).HashIndex].ContainsKey(new Index(0, 1, 0).HashIndex));
	}

	[Fact]
	public void AnEditedBlockSurvivesSaveAndReload()
	{
		Play.Start();
		Worlds.EnterNew();
		Worlds.ChunkAt(1, 1, 1).SetBlock(3, 30, 4, BlockType.StoneTiles, true, false, true, false);
		Worlds.PlayAgain();
		Assert.Equal(BlockType.StoneTiles, Worlds.ChunkAt(1, 1, 1).GetBlockTypeSimple(3, 30, 4));
	}

	[Fact]
	public void AWriteAcrossAChunkBorderLandsInTheNeighbourOrWaitsForIt()
	{
		Play.Start();
		Worlds.EnterNew();
		Chunk chunk = Worlds.ChunkAt(0, 1, 0);

		chunk.SetBlock(-1, 30, 5, BlockType.StoneTiles, false, false, true, false);
		Assert.Equal(BlockType.StoneTiles, Worlds.ChunkAt(-1, 1, 0).GetBlockTypeSimple(15, 30, 5));

		// Four chunks east is beyond the range: the write waits until that chunk has its terrain.
		chunk.SetBlock(4 * 16 + 2, 30, 5, BlockType.StoneTiles, false, false, true, false);
		Assert.Null(Worlds.ChunkAt(4, 1, 0));
		Worlds.Hover(new Vector3(3 * 16, 0, 0));
		Play.Run("wait 1");
		Assert.Equal(BlockType.StoneTiles, Worlds.ChunkAt(4, 1, 0).GetBlockTypeSimple(2, 30, 5));
	}
}
