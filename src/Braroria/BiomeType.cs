/*
 * Names biome kinds; Ocean is zero, so an unset BiomeType field reads as Ocean.
 */
using UnityEngine;
namespace Braroria
{
    public enum BiomeType
    {
        Ocean,
        Plains,
        Desert,
        StoneMountains,
        Forest,
        Taiga,
        Swamp,
        River,
        Beach,
        Jungle,
        BirchForest,
        MegaTaiga,
        Savanna,
        Last,
    }
}
