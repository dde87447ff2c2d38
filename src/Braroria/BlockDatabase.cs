using UnityEngine;

namespace Braroria
{
	/// <summary>
	/// The block table. blocks and blockSubTypes are indexed by BlockType, so blocks[i].type is
	/// (BlockType)i.
	/// </summary>
	public class BlockDatabase : MonoBehaviour
	{
		public static BlockDatabase Instance;

		public Block[] blocks;
		public BlockSubType[] blockSubTypes;
		public FallingBlocks fallingBlocksPrefab;

		void Start()
		{
			Instance = this;
		}

		/// <summary>
		/// Returns null for a type outside the table; the mesher reads blocks on its own, so no
		/// engine call is made here.
		/// </summary>
		public Block GetBlock(BlockType type)
		{
			int index = (int)type;
			if (index < 0 || index >= blocks.Length)
			{
				return null;
			}
			return blocks[index];
		}
	}
}
