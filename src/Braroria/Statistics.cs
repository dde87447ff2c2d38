using UnityEngine;

namespace Braroria
{
	/// <summary>
	/// Play counters shown on the Stats screen. They are kept in PlayerPrefs outside any world, so
	/// the title screen shows what every world recorded.
	/// </summary>
	public static class Statistics
	{
		public static int blocksChopped { get { return Get("blocksChopped"); } set { Set("blocksChopped", value); } }
		public static int blocksDug { get { return Get("blocksDug"); } set { Set("blocksDug", value); } }
		public static int blocksMined { get { return Get("blocksMined"); } set { Set("blocksMined", value); } }
		public static int blocksPlaced { get { return Get("blocksPlaced"); } set { Set("blocksPlaced", value); } }
		public static int enemiesKilled { get { return Get("enemiesKilled"); } set { Set("enemiesKilled", value); } }
		public static int timesDied { get { return Get("timesDied"); } set { Set("timesDied", value); } }
		public static int animalRaised { get { return Get("animalRaised"); } set { Set("animalRaised", value); } }
		public static int animalsKilled { get { return Get("animalsKilled"); } set { Set("animalsKilled", value); } }
		public static int cropsHarvested { get { return Get("cropsHarvested"); } set { Set("cropsHarvested", value); } }
		public static int foodEaten { get { return Get("foodEaten"); } set { Set("foodEaten", value); } }

		static int Get(string name)
		{
			return PlayerPrefs.GetInt("statistics_" + name);
		}

		static void Set(string name, int value)
		{
			PlayerPrefs.SetInt("statistics_" + name, value);
		}

		/// <summary>
		/// Counts a destroyed block by how it is broken; wheat also counts as a harvested crop.
		/// </summary>
		public static void BlockDestroyed(BlockType type)
		{
			if (type == BlockType.Wheat)
			{
				cropsHarvested++;
			}

			switch (BlockDatabase.Instance.blockSubTypes[(int)type])
			{
			case BlockSubType.Chopped:
				blocksChopped++;
				break;
			case BlockSubType.Shovelled:
				blocksDug++;
				break;
			case BlockSubType.Mined:
				blocksMined++;
				break;
			}
		}
	}
}
