/*
 * Wraps an int array in a serializable struct so Unity can store it as a field.
 */
using Enums;
using System;
using UnityEngine;

namespace Braroria.Generators
{
    [System.Serializable]
    public struct ShapeData
    {
        public int[] data;
    }
}
