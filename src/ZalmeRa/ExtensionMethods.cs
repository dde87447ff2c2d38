/*
 * Adds a Transform reparent with an optional local reset, plus System.Random helpers for long,
 * float and bool values. Every long overload funnels into the min/max version.
 */
using UnityEngine;

namespace ZalmeRa
{
    public static class ExtensionMethods
    {
        public static void SetParent(this Transform transform, Transform parent, bool worldPositionStays, bool setToZero)
        {
            transform.SetParent(parent, worldPositionStays);
            // The reset puts the object at the parent's origin with unit scale and no rotation,
            // whatever worldPositionStays did.
            if (setToZero)
            {
                transform.localPosition = Vector3.zero;
                transform.localScale = Vector3.one;
                transform.localRotation = Quaternion.identity;
            }
        }

        /// <summary>
        /// Returns a random long value across the whole long range.
        /// http://stackoverflow.com/questions/6651554/random-number-in-long-range-is-this-the-way
        /// </summary>
        public static long NextLong(this System.Random random)
        {
            return NextLong(random, long.MinValue, long.MaxValue);
        }

        public static long NextLong(this System.Random random, long max)
        {
            return NextLong(random, 0, max);
        }

        /// <summary>
        /// Returns a value from min up to but excluding max. Random 64-bit draws above the largest
        /// multiple of the range are redrawn, so the remainder does not favour low offsets. For
        /// example, a range of 10 rejects draws of 18446744073709551610 and above.
        /// </summary>
        public static long NextLong(this System.Random random, long min, long max)
        {
            ulong uRange = (ulong)(max - min);
            ulong ulongRand;

            do
            {
                byte[] buf = new byte[8];
                random.NextBytes(buf);
                ulongRand = (ulong)System.BitConverter.ToInt64(buf, 0);
            }
            while (ulongRand > ulong.MaxValue - ((ulong.MaxValue % uRange) + 1) % uRange);

            return (long)(ulongRand % uRange) + min;
        }

        public static float NextFloat(this System.Random random)
        {
            return (float)random.NextDouble();
        }

        public static bool NextBool(this System.Random random)
        {
            return random.NextDouble() < 0.5;
        }
    }
}
