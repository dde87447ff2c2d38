namespace Braroria.Biomes
{
	/// <summary>
	/// What the ground of a biome is made of. One shared instance per BiomeType, so chunks hold
	/// references to the same biome.
	/// </summary>
	public class Biome
	{
		private static Biome[] biomes;

		public BiomeType type;
		public BlockType topBlock;
		public BlockType fillerBlock;
		// Chance per surface column of an oak tree.
		public float treeChance;

		public Biome(BiomeType type, BlockType topBlock, BlockType fillerBlock, float treeChance)
		{
			this.type = type;
			this.topBlock = topBlock;
			this.fillerBlock = fillerBlock;
			this.treeChance = treeChance;
		}

		public static Biome Get(BiomeType type)
		{
			if (biomes == null)
			{
				Biome[] table = new Biome[(int)BiomeType.Last];
				for (int i = 0; i < table.Length; i++)
				{
					table[i] = new Biome((BiomeType)i, BlockType.Grass, BlockType.Dirt, 0);
				}
				table[(int)BiomeType.Ocean] = new Biome(BiomeType.Ocean, BlockType.Sand, BlockType.Sand, 0);
				table[(int)BiomeType.Beach] = new Biome(BiomeType.Beach, BlockType.Sand, BlockType.Sand, 0);
				table[(int)BiomeType.Desert] = new Biome(BiomeType.Desert, BlockType.Sand, BlockType.Sand, 0);
				table[(int)BiomeType.StoneMountains] = new Biome(BiomeType.StoneMountains, BlockType.Stone, BlockType.Stone, 0);
				table[(int)BiomeType.Taiga] = new Biome(BiomeType.Taiga, BlockType.Snow, BlockType.Dirt, 0);
				table[(int)BiomeType.Forest] = new Biome(BiomeType.Forest, BlockType.Grass, BlockType.Dirt, 0.03f);
				table[(int)BiomeType.Plains] = new Biome(BiomeType.Plains, BlockType.Grass, BlockType.Dirt, 0.004f);
				table[(int)BiomeType.Savanna] = new Biome(BiomeType.Savanna, BlockType.SavanaGrass, BlockType.Dirt, 0.002f);
				biomes = table;
			}
			return biomes[(int)type];
		}

		/// <summary>
		/// Picks the biome of a column from its ground height and temperature: low ground is ocean
		/// or beach, high ground is stone, and the rest goes by the BiomeData thresholds.
		/// </summary>
		public static Biome Choose(int groundHeight, float temperature)
		{
			int seaLevel = WorldSettings.Instance.seaLevel;
			if (groundHeight < seaLevel)
			{
				return Get(BiomeType.Ocean);
			}
			if (groundHeight <= seaLevel + 1)
			{
				return Get(BiomeType.Beach);
			}
			if (groundHeight >= seaLevel + WorldSettings.Instance.maxTerrainHeight - 6)
			{
				return Get(BiomeType.StoneMountains);
			}
			if (temperature < BiomeData.FreezingTemperature)
			{
				return Get(BiomeType.Taiga);
			}
			if (temperature < BiomeData.ColdTemperature)
			{
				return Get(BiomeType.Forest);
			}
			if (temperature < BiomeData.WarmTemperature)
			{
				return Get(BiomeType.Plains);
			}
			if (temperature < BiomeData.HotTemperature)
			{
				return Get(BiomeType.Savanna);
			}
			return Get(BiomeType.Desert);
		}
	}
}
