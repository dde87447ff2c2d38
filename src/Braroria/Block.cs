using System;
using System.Collections.Generic;
using UnityEngine;

namespace Braroria
{
	/// <summary>
	/// One entry of the block table, read by the mesher, and the edits the player makes to the
	/// world: placing, changing and destroying blocks.
	/// </summary>
	[Serializable]
	public class Block
	{
		public BlockType type;
		// Texture slice per face, indexed by Direction.
		public int[] texture;
		public int materialIndex;
		public bool customMesh;
		public Transparency transparency;
		public ColliderType colliderType;
		public bool colliderIsTrigger;
		public BlockEventType eventType;
		public Color mapPreviewColour;
		public SoundEffectType onInteractionSound;
		public bool isDecoration;

		public static bool PlaceBlock(BlockInfo target, BlockType type)
		{
			return PlaceBlock(target, type, true, true);
		}

		/// <summary>
		/// Puts the block into an empty, water or decoration cell and returns whether it did. A
		/// player's placement may not overlap the player, is counted and registers chests;
		/// updateMesh rebuilds the chunk at once.
		/// </summary>
		public static bool PlaceBlock(BlockInfo target, BlockType type, bool byPlayer, bool updateMesh)
		{
			if (target.chunk == null || !CanReplace(target.chunk.GetBlockType(target.index)))
			{
				return false;
			}

			Block block = BlockDatabase.Instance.GetBlock(type);
			if (byPlayer && block.colliderType != ColliderType.None && !block.colliderIsTrigger && InsidePlayer(target))
			{
				return false;
			}

			target.chunk.SetBlock(target.index, type, updateMesh, updateMesh, true);

			if (byPlayer)
			{
				Statistics.blocksPlaced++;
				AudioDatabase.Instance.PlayClip(SoundEffectType.GenericPlace, target.GetPosition());

				if (type == BlockType.OakChest || type == BlockType.StoneChest)
				{
					ChestManager.Instance.RegisterChest(target);
				}
			}

			StartFalling(target.chunk, target.index);
			return true;
		}

		/// <summary>
		/// Replaces the block in place: nothing is dropped and nothing is counted.
		/// </summary>
		public static void ChangeBlock(BlockInfo target, BlockType newType, bool updateMesh)
		{
			target.SetBlock(newType, updateMesh, updateMesh);
		}

		/// <summary>
		/// Removes the block, leaving air, drops its item, counts it and lets sand or gravel above
		/// it fall.
		/// </summary>
		public void DestroyBlock(BlockInfo info)
		{
			BlockType destroyed = info.GetBlockType();
			Vector3 position = info.GetPosition();

			if (destroyed == BlockType.OakChest || destroyed == BlockType.StoneChest || destroyed == BlockType.OpenedOakChest || destroyed == BlockType.OpenedStoneChest)
			{
				ChestManager.Instance.DeleteChest(info);
			}
			else if (destroyed == BlockType.Furnace || destroyed == BlockType.FurnaceLit)
			{
				FurnaceManager.Instance.DeleteFurnace(info);
			}

			info.SetBlock(BlockType.Air, true, true);

			DropItems(destroyed, position);
			Statistics.BlockDestroyed(destroyed);
			AudioDatabase.Instance.PlayClip(SoundEffectType.GenericDestroy, position);

			StartFalling(info.chunk, info.index.GetAdjacentIndex(Direction.Top));
		}

		static void DropItems(BlockType destroyed, Vector3 position)
		{
			switch (destroyed)
			{
			case BlockType.Wheat:
				ItemDatabase.Instance.SpawnPickUp(Enums.ItemType.Wheat, BlockType.Air, 1, position, false);
				ItemDatabase.Instance.SpawnPickUp(Enums.ItemType.WheatSeeds, BlockType.Air, 1, position, false);
				return;
			case BlockType.WheatSeeds:
			case BlockType.GrassDecoration:
			case BlockType.ThickerGrassDecoration:
			case BlockType.AlternateGrassDecoration:
			case BlockType.SavanaDecoration:
				ItemDatabase.Instance.SpawnPickUp(Enums.ItemType.WheatSeeds, BlockType.Air, 1, position, false);
				return;
			case BlockType.OpenedOakChest:
				destroyed = BlockType.OakChest;
				break;
			case BlockType.OpenedStoneChest:
				destroyed = BlockType.StoneChest;
				break;
			case BlockType.FurnaceLit:
				destroyed = BlockType.Furnace;
				break;
			}
			ItemDatabase.Instance.SpawnPickUp(Enums.ItemType.Block, destroyed, 1, position, false);
		}

		static bool CanReplace(BlockType current)
		{
			if (current == BlockType.Air || current == BlockType.Water || current == BlockType.PlayerPlacedWater)
			{
				return true;
			}
			Block block = BlockDatabase.Instance.GetBlock(current);
			return current != BlockType.Uncalculated && block.isDecoration;
		}

		static bool InsidePlayer(BlockInfo target)
		{
			Bounds body = Player.Instance.motor.controller.bounds;
			Vector3 centre = target.GetPosition();
			return body.max.x > centre.x - 0.5f && body.min.x < centre.x + 0.5f
				&& body.max.y > centre.y - 0.5f && body.min.y < centre.y + 0.5f
				&& body.max.z > centre.z - 0.5f && body.min.z < centre.z + 0.5f;
		}

		/// <summary>
		/// When the cell holds sand or gravel with nothing solid below, that block and any sand or
		/// gravel stacked on it are taken out of the chunk and fall as one FallingBlocks column.
		/// </summary>
		public static void StartFalling(Chunk chunk, Index index)
		{
			BlockType below = chunk.GetBlockType(index.GetAdjacentIndex(Direction.Bottom));
			if (!CanReplace(below))
			{
				return;
			}

			List<BlockType> column = new List<BlockType>();
			Index cell = index;
			BlockType type = chunk.GetBlockType(cell);
			while (type == BlockType.Sand || type == BlockType.Gravel)
			{
				column.Add(type);
				chunk.SetBlock(cell.X, cell.Y, cell.Z, BlockType.Air, true, true, true, false);
				cell = cell.GetAdjacentIndex(Direction.Top);
				type = chunk.GetBlockType(cell);
			}
			if (column.Count == 0)
			{
				return;
			}

			GameObject fallingObject = UnityEngine.Object.Instantiate(BlockDatabase.Instance.fallingBlocksPrefab.gameObject, chunk.BlockIndexToPosition(index), Quaternion.identity);
			fallingObject.SetActive(true);
			FallingBlocks falling = fallingObject.GetComponent<FallingBlocks>();
			falling.targetChunkX = chunk.indexX;
			falling.targetChunkZ = chunk.indexZ;
			falling.startingBlockX = index.X;
			falling.startingBlockZ = index.Z;
			falling.blockRenderer.CreateMultiple(column.ToArray());

			// The box covers the whole column and reaches a little below the lowest block, so the
			// landing height read from the position truncates to the cell above the ground.
			BoxCollider box = fallingObject.GetComponent<BoxCollider>();
			if (box != null)
			{
				box.size = new Vector3(0.9f, column.Count + 0.1f, 0.9f);
				box.center = new Vector3(0, (column.Count - 1) * 0.5f - 0.05f, 0);
			}
		}
	}
}
