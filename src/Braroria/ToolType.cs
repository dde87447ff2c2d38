/*
 * Names tool kinds, from None at zero through Bucket and Sheers to Last.
 */
using UnityEngine;
namespace Braroria
{
    public enum ToolType
    {
        None = 0,
        Block,
        Weapon,
        Pickaxe,
        Axe,
        Spade,
        Hoe,
        Bucket,
        Sheers,
        Last
    }
}
