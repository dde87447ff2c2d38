/*
 * Names structure kinds, from None at zero to a closing Last.
 */
using UnityEngine;
namespace Braroria
{
    public enum Structures {
        None,
        SpiralSteps,
        WeirdHut,
        StoneWallSection,
        Last,
    }
}
