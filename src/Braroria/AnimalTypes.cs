/*
 * Names the kinds of animal, from None through Last.
 */
using UnityEngine;
namespace Braroria
{
    public enum AnimalTypes
    {
        None,
        Sheep,
        Cow,
        Last,
    }
}
