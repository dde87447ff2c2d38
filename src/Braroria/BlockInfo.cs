/*
 * Pairs a block's local index with the chunk that holds it and forwards each read or write (type,
 * block definition, direction, decoration offset, state, position) to that chunk.
 * CheckForOverflows lets a caller start from an index that strays up to one chunk outside the
 * bounds. It swaps in the neighbouring chunk from ChunkManager and wraps the index back into
 * range. worldIndex combines the local index with the chunk's own index fields.
 */
using UnityEngine;

namespace Braroria
{
	public class BlockInfo
	{
		/// <summary>
		/// Coordinates inside chunk. The Index-based constructor wraps them when asked to; the
		/// int-based one stores them as given.
		/// </summary>
		public Index index;
		public Chunk chunk;

		public BlockInfo(int setX, int setY, int setZ, Chunk setChunk, bool checkForOverflows)
		{
			index.X = setX;
			index.Y = setY;
			index.Z = setZ;

			chunk = setChunk;
		}

		public BlockInfo(Index setIndex, Chunk setChunk, bool checkForOverflows)
		{
			index = setIndex;

			chunk = setChunk;

			if (checkForOverflows)
			{
				CheckForOverflows();
			}
		}

		/// <summary>
		/// Adds the chunk's indexX/indexY/indexZ to the local index, so it needs a non-null chunk.
		/// </summary>
		public Index worldIndex
		{
			get { return new Index(index.X + chunk.indexX, index.Y + chunk.indexY, index.Z + chunk.indexZ); }
		}

		/// <summary>
		/// Each axis moves at most one chunk. With chunkWidth 16, X = -1 becomes 15 in the Left
		/// neighbour and X = 16 becomes 0 in the Right one, but X = -17 only reaches -1. Z wraps by
		/// chunkWidth like X; Y wraps by chunkHeight. Later axes take the neighbour of the chunk
		/// already moved to, so a diagonal overflow ends in the diagonal chunk.
		/// </summary>
		public void CheckForOverflows()
		{
            if (chunk == null)
                return;

			try
			{
				if (index.X < 0)
				{
					chunk = ChunkManager.Instance.GetChunk(chunk.regionIndex, chunk.chunkIndex.GetAdjacentIndex(Direction.Left));
					index.X += ChunkManager.Instance.chunkWidth;
				}
				else if (index.X >= ChunkManager.Instance.chunkWidth)
				{
					chunk = ChunkManager.Instance.GetChunk(chunk.regionIndex, chunk.chunkIndex.GetAdjacentIndex(Direction.Right));
					index.X -= ChunkManager.Instance.chunkWidth;
				}

				if (index.Y < 0)
				{
					chunk = ChunkManager.Instance.GetChunk(chunk.regionIndex, chunk.chunkIndex.GetAdjacentIndex(Direction.Bottom));
					index.Y += ChunkManager.Instance.chunkHeight;
				}
				else if (index.Y >= ChunkManager.Instance.chunkHeight)
				{
					chunk = ChunkManager.Instance.GetChunk(chunk.regionIndex, chunk.chunkIndex.GetAdjacentIndex(Direction.Top));
					index.Y -= ChunkManager.Instance.chunkHeight;
				}

				if (index.Z < 0)
				{
					chunk = ChunkManager.Instance.GetChunk(chunk.regionIndex, chunk.chunkIndex.GetAdjacentIndex(Direction.Back));
					index.Z += ChunkManager.Instance.chunkWidth;
				}
				else if (index.Z >= ChunkManager.Instance.chunkWidth)
				{
					chunk = ChunkManager.Instance.GetChunk(chunk.regionIndex, chunk.chunkIndex.GetAdjacentIndex(Direction.Front));
					index.Z -= ChunkManager.Instance.chunkWidth;
				}
			}
			catch (System.Exception e)
			{
                e = null;
			}
		}

        public BlockType GetBlockTypeSimple()
        {
            return chunk.GetBlockTypeSimple(index);
        }

		/// <summary>
		/// Unlike GetBlockTypeSimple, a failed lookup is logged and reported as Air instead of
		/// thrown.
		/// </summary>
		public BlockType GetBlockType()
		{
			try
			{
				return chunk.GetBlockType(index.X, index.Y, index.Z);
			}
			catch(System.Exception)
			{
				Debug.LogError(chunk);
				return BlockType.Air;
			}
		}

		public Block GetBlock()
		{
			return BlockDatabase.Instance.GetBlock(chunk.GetBlockType(index));
		}

		public void SetBlock(BlockType data, bool updateMesh, bool asPriority)
		{
			chunk.SetBlock(index, data, updateMesh, asPriority, true);
		}

		/// <summary>
		/// Hands this position to the Block definition returned by GetBlock, which carries out the
		/// destruction.
		/// </summary>
		public void DestroyBlock()
		{
			GetBlock().DestroyBlock(this);
		}

		public Vector3 GetPosition()
		{
			return chunk.BlockIndexToPosition(index);
		}

        public void SetDirection(Direction direction)
        {
			chunk.SetBlockDirectionSimple(index, direction);
        }

        public Direction GetDirection()
        {
			return chunk.GetBlockDirection(index);
        }

        /// <summary>
        /// Scale is always passed as 1; only the offset comes from the caller.
        /// </summary>
        public void SetOffset(Vector3 offset)
        {
			chunk.SetDecorationOffsetAndScale(index.X, index.Y, index.Z, offset, 1);
        }

        public Vector3 GetOffset()
        {
			return chunk.GetDecorationOffsetAndScale(index.X, index.Y, index.Z);
        }

        public void SetState(int state)
        {
			chunk.SetBlockState(index.X, index.Y, index.Z, state);
        }

        public int GetState()
        {
			return chunk.GetBlockState(index.X, index.Y, index.Z);
        }
	}
}
