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
		/// The mesher reads blocks on its own, so no engine call is made here.
		/// </summary>
		public Block GetBlock(BlockType type)
		{
			return blocks[(int)type];
		}
	}
}
