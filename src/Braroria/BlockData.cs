/*
 * Defines block event kinds, block sub-types and every block type, each enum numbered in declared
 * order from zero.
 */
using UnityEngine;
namespace Braroria
{
    /// <summary>
    /// None, not Default, is the value a BlockEventType field holds until assigned.
    /// </summary>
    public enum BlockEventType
    {
        None = 0,
        Default,
        Water,
        Chest,
        CraftingBench,
        Sapling,
        Seed,
        Door,
        Furnace,
        Ladder,
        FencePost,
        Last // No BlockEventTypes can be after this.
    }

    /// <summary>
    /// Has no None member, so Shovelled is zero and is the value of any unset field.
    /// </summary>
    public enum BlockSubType
    {
        Shovelled,
        Mined,
        Chopped,
        Scooped,
        Attacked,
    }

    public enum BlockType
    {
        /// <summary>
        /// Zero, so a newly created BlockType array holds Uncalculated in every slot until it is
        /// filled.
        /// </summary>
        Uncalculated = 0,
        Air,
        CheckNeighbour,
        PlayerPlacedWater,
        Dirt,
        Grass,
        Stone,
        Ice,
        Sand,
        Water, 
        StoneTiles,
        CraftingBench,
        OakSapling,
        OakLeaves,
        OakWood,
        TilledDirt,
        WheatSeeds,
        YewWood,
        Wheat,
        Furnace,
        OakChest,
        StoneChest,
        FurnaceLit,
        SavanaDecoration,
        SavanaGrass,
        WoodenDoor,
        Snow,
        Bedrock,
        Gravel,
        Lava,
        Coal,
        Gold,
        Diamond,
        Iron,
        GrassDecoration,
        StoneSteps,
        FencePost,
        FenceRailing,
        WoodenSteps,
        CornerSteps,
        Poppy,
        OpenedOakChest,
        OpenedStoneChest,
        ThickerGrassDecoration,
        WoodenLadder,
        AlternateGrassDecoration,
        StoneDoor,
        Last, // No block types can be after this.
    }

}
