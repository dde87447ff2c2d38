/*
 * Broad item categories, from None at zero up to a closing Last.
 */
using UnityEngine;

namespace Enums {
    public enum SuperGroups {
        None=0,
        Armour,
        Tools,
        Weapons,
        Materials,
        Blocks,
        Last,
    }
}
