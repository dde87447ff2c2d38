/*
 * A serializable min/max pair whose value property draws a fresh UnityEngine.Random.Range sample
 * on every read, so two reads usually differ.
 */
using UnityEngine;

namespace ZalmeRa
{
    [System.Serializable]
    public class FloatRange
    {
        public float min;
        public float max;

        /// <summary>
        /// Returns a random number within our created range
        /// </summary>
        public float value
        {
            get
            {
                return UnityEngine.Random.Range(min, max);
            }
        }
    }
}
