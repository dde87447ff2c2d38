using System;
using UnityEngine;
using Braroria.Biomes;

namespace Braroria.Generators
{
	/// <summary>
	/// Builds chunk terrain from the world seed. Ground height and temperature are smooth noise of
	/// the world column, so any chunk can be built alone and comes out the same every time; ores,
	/// bedrock, trees and grass decorations draw from GameData.threadedRandom seeded per chunk.
	/// </summary>
	public static class TerrainGenerator
	{
		// Separate seeds keep the noise layers and the per-chunk random stream independent.
		private const int HeightSeed = 1;
		private const int DetailSeed = 2;
		private const int TemperatureSeed = 3;
		private const int ChunkRandomSeed = 4;

		// Filler blocks (dirt or sand) lie this deep under the top block before stone starts.
		private const int FillerDepth = 3;

		// Chance per grass column of a grass tuft or a flower on top.
		private const double DecorationChance = 0.1;
		private static readonly BlockType[] GrassDecorations = { BlockType.GrassDecoration, BlockType.ThickerGrassDecoration, BlockType.AlternateGrassDecoration, BlockType.Poppy };

		public static void CalculateBiomes(Chunk chunk)
		{
			int width = ChunkManager.Instance.chunkWidth;
			chunk.biomeData = new Biome[width * width];
			for (int z = 0; z < width; z++)
			{
				for (int x = 0; x < width; x++)
				{
					int worldX = chunk.indexX + x;
					int worldZ = chunk.indexZ + z;
					chunk.biomeData[z * width + x] = Biome.Choose(GroundHeight(worldX, worldZ), Temperature(worldX, worldZ));
				}
			}
		}

		/// <summary>
		/// Sets every block of the chunk (air included, so nothing is left Uncalculated), then
		/// plants the oak trees whose ground lies in this chunk; leaves crossing a border go to the
		/// neighbour or wait as stray blocks.
		/// </summary>
		public static void GenerateTerrain(Chunk chunk)
		{
			CalculateBiomes(chunk);

			int width = ChunkManager.Instance.chunkWidth;
			int height = ChunkManager.Instance.chunkHeight;
			int seaLevel = WorldSettings.Instance.seaLevel;
			int snowLine = seaLevel + WorldSettings.Instance.maxTerrainHeight - 3;

			GameData.ChangeRandomSeed(chunk.indexX, chunk.indexY, chunk.indexZ, ChunkRandomSeed);
			System.Random random = GameData.threadedRandom;

			int highest = -1;
			for (int z = 0; z < width; z++)
			{
				for (int x = 0; x < width; x++)
				{
					int worldX = chunk.indexX + x;
					int worldZ = chunk.indexZ + z;
					int ground = GroundHeight(worldX, worldZ);
					bool freezing = Temperature(worldX, worldZ) < BiomeData.FreezingTemperature;
					Biome biome = chunk.biomeData[z * width + x];

					for (int y = 0; y < height; y++)
					{
						int worldY = chunk.indexY + y;
						BlockType type;

						if (worldY <= 0 || (worldY <= 2 && random.NextDouble() < 0.5))
						{
							type = BlockType.Bedrock;
						}
						else if (worldY > ground)
						{
							if (worldY > seaLevel)
							{
								type = BlockType.Air;
							}
							else
							{
								type = (worldY == seaLevel && freezing) ? BlockType.Ice : BlockType.Water;
							}
						}
						else if (worldY == ground)
						{
							type = (biome.type == BiomeType.StoneMountains && ground >= snowLine) ? BlockType.Snow : biome.topBlock;
						}
						else if (worldY > ground - 1 - FillerDepth)
						{
							type = biome.fillerBlock;
						}
						else
						{
							type = Ore(worldY, random.NextDouble());
						}

						chunk.SetBlockSimple(x, y, z, type, true);
						if (type != BlockType.Air && y > highest)
						{
							highest = y;
						}
					}
				}
			}
			chunk.MaxBlockHeight = highest + 1;

			PlantTrees(chunk, random);
			PlantDecorations(chunk, random);
		}

		private static BlockType Ore(int worldY, double roll)
		{
			// Rarer ores only appear deeper down.
			if (worldY < 12 && roll < 0.002)
			{
				return BlockType.Diamond;
			}
			if (worldY < 20 && roll < 0.006)
			{
				return BlockType.Gold;
			}
			if (roll < 0.014)
			{
				return BlockType.Iron;
			}
			if (roll < 0.03)
			{
				return BlockType.Coal;
			}
			return BlockType.Stone;
		}

		private static void PlantTrees(Chunk chunk, System.Random random)
		{
			int width = ChunkManager.Instance.chunkWidth;
			int height = ChunkManager.Instance.chunkHeight;

			for (int z = 0; z < width; z++)
			{
				for (int x = 0; x < width; x++)
				{
					// One roll per column whatever the biome, so the stream stays in step.
					double roll = random.NextDouble();
					Biome biome = chunk.biomeData[z * width + x];
					if (roll >= biome.treeChance)
					{
						continue;
					}

					// Only the chunk holding the ground block plants the tree, so it is planted once.
					int ground = GroundHeight(chunk.indexX + x, chunk.indexZ + z) - chunk.indexY;
					if (ground < 0 || ground >= height || chunk.GetBlockTypeSimple(x, ground, z) != biome.topBlock)
					{
						continue;
					}

					PlantOak(chunk, x, ground, z, 4 + random.Next(3));
				}
			}
		}

		/// <summary>
		/// Puts grass tufts and flowers on some grass tops with air above, savanna grass on
		/// savanna tops, each moved and scaled a little so they do not line up.
		/// </summary>
		private static void PlantDecorations(Chunk chunk, System.Random random)
		{
			int width = ChunkManager.Instance.chunkWidth;
			int height = ChunkManager.Instance.chunkHeight;

			for (int z = 0; z < width; z++)
			{
				for (int x = 0; x < width; x++)
				{
					// The same rolls for every column, so the stream stays in step.
					double roll = random.NextDouble();
					BlockType decoration = GrassDecorations[random.Next(GrassDecorations.Length)];
					Vector3 offset = new Vector3((float)random.NextDouble() * 0.2f - 0.1f, 0, (float)random.NextDouble() * 0.2f - 0.1f);
					float scale = 0.6f + (float)random.NextDouble() * 0.2f;

					int ground = GroundHeight(chunk.indexX + x, chunk.indexZ + z) - chunk.indexY;
					if (roll >= DecorationChance || ground < 0 || ground + 1 >= height || chunk.GetBlockTypeSimple(x, ground + 1, z) != BlockType.Air)
					{
						continue;
					}
					BlockType top = chunk.GetBlockTypeSimple(x, ground, z);
					if (top == BlockType.SavanaGrass)
					{
						decoration = BlockType.SavanaDecoration;
					}
					else if (top != BlockType.Grass)
					{
						continue;
					}

					chunk.SetBlockSimple(x, ground + 1, z, decoration, true);
					chunk.SetDecorationOffsetAndScale(x, ground + 1, z, offset, scale);
				}
			}
		}

		private static void PlantOak(Chunk chunk, int x, int ground, int z, int trunkHeight)
		{
			chunk.SetBlock(x, ground, z, BlockType.Dirt, true);
			for (int i = 1; i <= trunkHeight; i++)
			{
				chunk.SetBlock(x, ground + i, z, BlockType.OakWood, true);
			}

			// Two wide layers round the top of the trunk and two narrow ones above, corners cut.
			int top = ground + trunkHeight;
			for (int dy = -2; dy <= 1; dy++)
			{
				int radius = dy < 0 ? 2 : 1;
				for (int dx = -radius; dx <= radius; dx++)
				{
					for (int dz = -radius; dz <= radius; dz++)
					{
						if (Math.Abs(dx) == radius && Math.Abs(dz) == radius && radius == 2)
						{
							continue;
						}
						// Leaves only fill air, so they never replace a trunk or the ground.
						chunk.SetBlock(x + dx, top + dy, z + dz, BlockType.OakLeaves, false);
					}
				}
			}
		}

		/// <summary>
		/// World height of the top ground block of a column: from six below sea level up to just
		/// under seaLevel + maxTerrainHeight.
		/// </summary>
		public static int GroundHeight(int worldX, int worldZ)
		{
			int lowest = WorldSettings.Instance.seaLevel - 6;
			int highest = WorldSettings.Instance.seaLevel + WorldSettings.Instance.maxTerrainHeight - 1;
			float noise = Noise(worldX / 48f, worldZ / 48f, HeightSeed) * 0.75f + Noise(worldX / 12f, worldZ / 12f, DetailSeed) * 0.25f;
			return lowest + (int)(noise * (highest - lowest));
		}

		/// <summary>
		/// Temperature of a column, 0 to 50, compared with the BiomeData thresholds.
		/// </summary>
		public static float Temperature(int worldX, int worldZ)
		{
			return Noise(worldX / 96f, worldZ / 96f, TemperatureSeed) * 50f;
		}

		/// <summary>
		/// Smoothed value noise in 0..1: random values on a unit grid, blended between corners.
		/// </summary>
		private static float Noise(float x, float z, int seed)
		{
			int x0 = (int)Math.Floor(x);
			int z0 = (int)Math.Floor(z);
			float fx = x - x0;
			float fz = z - z0;
			fx = fx * fx * (3 - 2 * fx);
			fz = fz * fz * (3 - 2 * fz);

			float bottom = Lerp(Hash(x0, z0, seed), Hash(x0 + 1, z0, seed), fx);
			float top = Lerp(Hash(x0, z0 + 1, seed), Hash(x0 + 1, z0 + 1, seed), fx);
			return Lerp(bottom, top, fz);
		}

		private static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * t;
		}

		private static float Hash(int x, int z, int seed)
		{
			unchecked
			{
				uint hash = (uint)(x * 374761393 + z * 668265263 + seed * 1274126177 + GameData.Instance.worldSeed * 1442695041);
				hash = (hash ^ (hash >> 13)) * 1274126177u;
				hash ^= hash >> 16;
				return (hash & 0xFFFFFF) / 16777216f;
			}
		}
	}
}
