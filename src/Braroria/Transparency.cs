/*
 * Three transparency levels; Solid is zero and so the default.
 */
using UnityEngine;
namespace Braroria
{
    public enum Transparency
    {
        Solid,
        SemiTransparent,
        Transparent,
    }
}
