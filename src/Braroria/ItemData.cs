using System;
using UnityEngine;
using Braroria.Screens;

namespace Braroria
{
	/// <summary>
	/// One stack of items. The database holds one per item type as the template for its group and
	/// stack size; an empty slot is type None, block type Uncalculated and count 0.
	/// </summary>
	[Serializable]
	public class ItemData
	{
		public Enums.ItemType type;
		public BlockType blockType;
		public int count;
		public Enums.ItemGroups group;
		public int maxStackCount;
		[NonSerialized]
		public InventoryUIItem visuals;

		public ItemData()
		{
		}

		public ItemData(ItemData template, BlockType blockType, int count)
		{
			type = template.type;
			group = template.group;
			maxStackCount = template.maxStackCount;
			this.blockType = blockType;
			this.count = count;
		}

		/// <summary>
		/// The copy has no visuals, so it never acts on the icon of the stack it came from.
		/// </summary>
		public ItemData Clone()
		{
			return new ItemData(this, blockType, count);
		}
	}
}
