/*
 * Names each kind of item as numbered values rising from None at zero.
 */
using UnityEngine;

namespace Enums {
    public enum ItemType {
        /// <summary>
        /// Adding a member mid-list shifts the value of every later member.
        /// </summary>
        None = 0,
        StoneAxe,
        StoneSpade,
        StoneSword,
        OakStick,
        Block,
        StonePickaxe,
        Coal,
        IronBar,
        GoldBar,
        Bucket,
        BucketOfWater,
        IronPickaxe,
        IronAxe,
        IronSpade,
        Sheers,
        IronHoe,
        StoneHoe,
        IronSword,
        WheatSeeds,
        Wheat,
        Last // No items can be after this.
    }
}
