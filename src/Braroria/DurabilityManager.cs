using UnityEngine;

namespace Braroria
{
	/// <summary>
	/// Wears the block being hit. Hits add up on one block; hitting another block starts again,
	/// and the block breaks once the wear reaches its durability.
	/// </summary>
	public class DurabilityManager : MonoBehaviour
	{
		public static DurabilityManager Instance;

		// Indexed by BlockType. Zero means the block never breaks (air, water, bedrock).
		public int[] blockDurabilities;

		private Chunk wornChunk;
		private Index wornIndex;
		private BlockType wornType;
		private int wear;

		void Start()
		{
			Instance = this;
		}

		public void ChangeDurability(BlockInfo block, int amount, bool playSound)
		{
			if (amount <= 0)
			{
				return;
			}

			BlockType type = block.GetBlockType();
			int durability = blockDurabilities[(int)type];
			if (durability <= 0)
			{
				return;
			}

			if (wornChunk != block.chunk || !wornIndex.Equals(block.index) || wornType != type)
			{
				wornChunk = block.chunk;
				wornIndex = block.index;
				wornType = type;
				wear = 0;
			}

			wear += amount;

			if (playSound)
			{
				BlockSubType subType = BlockDatabase.Instance.blockSubTypes[(int)type];
				AudioDatabase.Instance.PlayClip(subType == BlockSubType.Chopped ? SoundEffectType.HitWood : SoundEffectType.HitStone, block.GetPosition());
			}

			if (wear >= durability)
			{
				wornChunk = null;
				wear = 0;
				block.DestroyBlock();
			}
		}
	}
}
