/*
 * Names tree kinds, from None at zero to a closing Last.
 */
using UnityEngine;
namespace Braroria
{
    public enum TreeType
    {
        None,
        Oak,
        Pine,
        Birch,
        African,
        Last,
    }
}
