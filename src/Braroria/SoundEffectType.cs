/*
 * Names sound effects, from None at zero to a closing Last.
 */
using UnityEngine;
namespace Braroria
{
    public enum SoundEffectType {
        None = 0,
        GenericPickUp,
        HitWood,
        HitStone,
        GenericPlace,
        GenericDestroy,
        Last,
    }
}
