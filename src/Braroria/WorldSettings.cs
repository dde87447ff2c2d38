using UnityEngine;

namespace Braroria
{
	/// <summary>
	/// The heights the world is built to, all in world blocks except groundLevelChunkY, which is a
	/// chunk index.
	/// </summary>
	public class WorldSettings : MonoBehaviour
	{
		public static WorldSettings Instance;

		public int seaLevel = 24;
		// Terrain never reaches seaLevel + maxTerrainHeight, which is where ground scans start.
		public int maxTerrainHeight = 24;
		// Chunks are spawned in the layers that cover 0 to totalWorldHeight.
		public int totalWorldHeight = 64;
		public int groundLevelChunkY = 0;

		void Awake()
		{
			// Set in Awake rather than Start: Player.Start reads these values.
			Instance = this;
		}
	}
}
