using UnityEngine;

namespace Braroria
{
	/// <summary>
	/// Answers the water surface height of world columns for the water mesher.
	/// </summary>
	public class WaterManager : MonoBehaviour
	{
		public static WaterManager Instance;

		void Start()
		{
			Instance = this;
		}

		/// <summary>
		/// The surface height of the highest player-placed water block in the column, in world
		/// space; 0 means the column holds no such water.
		/// </summary>
		public float GetWaterHeight(int worldX, int worldZ)
		{
			ChunkManager chunkManager = ChunkManager.Instance;
			for (int y = WorldSettings.Instance.totalWorldHeight - 1; y >= 0; y--)
			{
				Chunk chunk = chunkManager.PositionToChunk(new Vector3(worldX, y, worldZ));
				if (ReferenceEquals(chunk, null) || chunk.terrainNeedsGenerated)
				{
					// Skips the rest of this chunk's layer.
					y -= y % chunkManager.chunkHeight;
					continue;
				}

				if (chunk.GetBlockTypeSimple(worldX - chunk.indexX, y - chunk.indexY, worldZ - chunk.indexZ) == BlockType.PlayerPlacedWater)
				{
					// A full block of water at y has height y + 1: the mesher measures the fill from
					// the block's base, so 1 reaches its top face.
					return y + 1;
				}
			}
			return 0;
		}
	}
}
