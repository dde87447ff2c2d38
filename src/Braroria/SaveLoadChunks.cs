using System.Collections.Generic;
using UnityEngine;

namespace Braroria
{
	/// <summary>
	/// Moves chunk blocks between the chunks and RegionData's in-memory region lists, in the list
	/// layout RegionData writes to disk: x, y, z, the established and lenient counts, the
	/// established ints, the lenient ints, then the builder count.
	/// Established ints are runs over the chunk's block array: the type in bits 0-7, the direction
	/// in bits 8-10 and the run length from bit 11. Lenient ints are pairs of a block index and its
	/// non-zero block state. No builders are written.
	/// </summary>
	public class SaveLoadChunks : MonoBehaviour
	{
		public static SaveLoadChunks Instance;

		private const int DirectionShift = 8;
		private const int RunShift = 11;

		void Start()
		{
			Instance = this;
		}

		public void Save(Chunk chunk)
		{
			BlockType[] blocks = chunk.blocks;
			Direction[] directions = chunk.blockDirections;

			// The counts come before the data and the list has no setter, so they are counted
			// first.
			int established = 0;
			int lenient = 0;
			for (int i = 0; i < blocks.Length; i++)
			{
				if (i == 0 || blocks[i] != blocks[i - 1] || directions[i] != directions[i - 1])
				{
					established++;
				}
				if (chunk.blockState[i] != 0)
				{
					lenient += 2;
				}
			}

			CachedList<int> data = new CachedList<int>();
			data.Add(chunk.chunkIndex.X);
			data.Add(chunk.chunkIndex.Y);
			data.Add(chunk.chunkIndex.Z);
			data.Add(established);
			data.Add(lenient);

			int start = 0;
			for (int i = 1; i <= blocks.Length; i++)
			{
				if (i == blocks.Length || blocks[i] != blocks[start] || directions[i] != directions[start])
				{
					data.Add((int)blocks[start] | ((int)directions[start] << DirectionShift) | ((i - start) << RunShift));
					start = i;
				}
			}
			for (int i = 0; i < blocks.Length; i++)
			{
				if (chunk.blockState[i] != 0)
				{
					data.Add(i);
					data.Add(chunk.blockState[i]);
				}
			}
			data.Add(0);

			Dictionary<long, CachedList<int>> region;
			if (!RegionData.Instance.chunkData.TryGetValue(chunk.regionIndex.HashIndex, out region))
			{
				region = new Dictionary<long, CachedList<int>>();
				RegionData.Instance.chunkData.Add(chunk.regionIndex.HashIndex, region);
			}
			region[chunk.chunkIndex.HashIndex] = data;

			RegionData.Instance.ShowChunkNeedsSaved(chunk.regionIndex, chunk.chunkIndex);
			chunk.needsSaved = false;
		}

		/// <summary>
		/// Fills the chunk from its saved list; false when the chunk was never saved.
		/// </summary>
		public bool Load(Chunk chunk)
		{
			Dictionary<long, CachedList<int>> region;
			CachedList<int> data;
			if (!RegionData.Instance.chunkData.TryGetValue(chunk.regionIndex.HashIndex, out region) || !region.TryGetValue(chunk.chunkIndex.HashIndex, out data))
			{
				return false;
			}

			int established = data[3];
			int lenient = data[4];
			int read = 5;
			int block = 0;
			int highest = -1;
			for (int i = 0; i < established; i++)
			{
				int entry = data[read++];
				BlockType type = (BlockType)(entry & 0xFF);
				Direction direction = (Direction)((entry >> DirectionShift) & 0x7);
				int run = entry >> RunShift;
				for (int j = 0; j < run; j++)
				{
					chunk.blocks[block] = type;
					chunk.blockDirections[block] = direction;
					block++;
				}
				if (type != BlockType.Air)
				{
					highest = block - 1;
				}
			}
			// Blocks are stored layer by layer, so the last one that is not air is in the highest
			// layer that needs meshing.
			if (highest >= 0)
			{
				chunk.MaxBlockHeight = highest / ChunkManager.Instance.squaredWidth + 1;
			}
			for (int i = 0; i < lenient; i += 2)
			{
				chunk.blockState[data[read]] = data[read + 1];
				read += 2;
			}
			return true;
		}
	}
}
