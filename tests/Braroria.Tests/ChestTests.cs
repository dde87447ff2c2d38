using Braroria;
using UnityEngine;
using Xunit;

public class ChestTests
{
	static ItemData Stack(Enums.ItemType type, BlockType blockType, int count)
	{
		ItemData data = new ItemData();
		data.type = type;
		data.blockType = blockType;
		data.count = count;
		return data;
	}

	[Fact]
	public void ChestDataOverflowTopsUpTheSameBlockThenFillsAnEmptySlot()
	{
		Play.Start();
		Build.Add<ItemDatabase>(Build.Obj("Databases", null));
		Host.Frame();
		ChestData chest = new ChestData(new Index(1, 2, 3), new Index(0, 0, 0), new Index(0, 0, 0), new ItemData[] {
			Stack(Enums.ItemType.Block, BlockType.Stone, 60),
			Stack(Enums.ItemType.Block, BlockType.Dirt, 10),
			Stack(Enums.ItemType.Block, BlockType.Stone, 62),
			Stack(Enums.ItemType.None, BlockType.Uncalculated, 0) });

		chest.ChangeCount(0, 10);

		Assert.Equal(64, chest.contents[0].count);
		Assert.Equal(10, chest.contents[1].count);
		Assert.Equal(64, chest.contents[2].count);
		Assert.Equal(Enums.ItemType.Block, chest.contents[3].type);
		Assert.Equal(BlockType.Stone, chest.contents[3].blockType);
		Assert.Equal(4, chest.contents[3].count);

		chest.ChangeCount(1, -10);
		Assert.Equal(Enums.ItemType.None, chest.contents[1].type);
	}
}
