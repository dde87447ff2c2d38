/*
 * Names item groups, with None at zero; Last equals the count of the values before it.
 */
using UnityEngine;

namespace Enums {
    public enum ItemGroups {
        None=0,
        ChestPieces,
        Helmets,
        Axes,
        Spades,
        Swords,
        Sticks,
        Stones,
        Water,
        BasicBlocks,
        Wood,
        Pickaxes,
        Buckets,
        Hoes,
        Seeds,
        Last
    }
}
