/*
 * Names the six face directions from Top at zero; Last equals six.
 */
using UnityEngine;

namespace Braroria
{
    public enum Direction
    {
        Top = 0,
        Bottom,
        Right,
        Left,
        Front,
        Back,
        Last
    }
}
