/*
 * Stores integer x, y, z coordinates as a mutable value type that compares by coordinates and has
 * a lazily computed 64-bit key, which every setter invalidates. Helpers step to a neighbouring
 * index in one of six directions, pick a direction from the signs of an offset, flatten
 * coordinates for one-dimensional arrays, wrap X and Z, and convert to and from vectors and
 * "x,y,z" strings. As with any struct, mutating methods change only the copy they are called on.
 */
using UnityEngine;
using System;
using System.Text;

namespace Braroria
{
    public struct Index : IEquatable<Index>
    {
        /// <summary>
        /// Uses int.MaxValue on every axis as the marker for no valid index.
        /// </summary>
        public static Index Invalid = new Index(int.MaxValue, int.MaxValue, int.MaxValue);
        private static StringBuilder builder = new StringBuilder();

        int x;
        int y;
        int z;
        /// <summary>
        /// Holds long.MaxValue while the key needs computing; the constructors and every coordinate
        /// change store that value.
        /// </summary>
        long hashIndex;

        public Index(int setX, int setY, int setZ)
        {
            x = setX;
            y = setY;
            z = setZ;
            hashIndex = long.MaxValue;
        }
        public Index(Vector3 setIndex)
        {
            x = (int)setIndex.x;
            y = (int)setIndex.y;
            z = (int)setIndex.z;
            hashIndex = long.MaxValue;
        }

        public int X { get { return x; } 
            set { 
                x = value;
                hashIndex = long.MaxValue;
            }
        }
        public int Y { get { return y; }
            set
            {
                y = value;
                hashIndex = long.MaxValue;
            }
        }
        public int Z { get { return z; }
            set
            {
                z = value;
                hashIndex = long.MaxValue;
            }
        }

        public long HashIndex 
        { 
            get 
            { 
                // Each coordinate is shifted into its own 20-bit field; for (1, 2, 3) the key is
                // ((3 << 20 ^ 2) << 20) ^ 1 = 3298536980481.
                if (hashIndex == long.MaxValue) {
                    //Use long here to help prevent overflows at larger world sizes
                    hashIndex = ((((long)z << 20) ^ y) << 20) ^ x;
                }
                return hashIndex; 
            } 
        }

        public Vector3 ToVector3()
        {
            return new Vector3(X, Y, Z);
        }

        public Index GetAdjacentIndex(Direction direction) {
            return GetAdjacentIndex(x, y, z, direction);
        }
        public Index GetAdjacentIndex(Direction direction, int distance)
        {
            return GetAdjacentIndex(x, y, z, direction, distance);
        }

        public Index GetAdjacentIndex(Index index, Direction direction) {
            return GetAdjacentIndex(index.X, index.Y, index.Z, direction);
        }
        public static Index GetAdjacentIndex(int x, int y, int z, Direction direction) {
            return GetAdjacentIndex(x, y, z, direction, 1);
        }
        /// <summary>
        /// distance moves along one axis in the chosen direction, and a negative distance steps the
        /// opposite way. An unknown direction logs an error and returns the same coordinates.
        /// </summary>
        public static Index GetAdjacentIndex(int x, int y, int z, Direction direction, int distance) {
            switch (direction) {

                case Direction.Bottom:
                    return new Index(x, y - distance, z);
                case Direction.Top:
                    return new Index(x, y + distance, z);
                case Direction.Left:
                    return new Index(x - distance, y, z);
                case Direction.Right:
                    return new Index(x + distance, y, z);
                case Direction.Back:
                    return new Index(x, y, z - distance);
                case Direction.Front:
                    return new Index(x, y, z + distance);
                default:
					Debug.LogError("Failed to find adjacent index for: " + x + ", " + y + ", " + z + " Direction: " + direction);
                    return new Index(x, y, z);
            }
        }
        /// <summary>
        /// X is checked before Y and Y before Z, so (1, -1, 0) gives Right; a zero offset or any
        /// positive Z gives Front.
        /// </summary>
        public static Direction GetDirection(int x, int y, int z)
        {
            if (x > 0)
            {
                return Direction.Right;
            }
            else if (x < 0)
            {
                return Direction.Left;
            }
            else if (y > 0)
            {
                return Direction.Top;
            }
            else if (y < 0)
            {
                return Direction.Bottom;
            }
            else if (z < 0)
            {
                return Direction.Back;
            }
            else
            {
                return Direction.Front;
            }
        }


        /// <summary>
        /// Get a simple integer index for the given 3 dimensional values.  Used for accessing 1 dimensional arrays as if they were 3 dimensional.
        /// </summary>
        public int GetSimpleIndex() {
            // With chunkWidth 16 and squaredWidth 256, (1, 2, 3) maps to 3*256 + 2*16 + 1 = 801.
            return Z * ChunkManager.Instance.squaredWidth + (Y * ChunkManager.Instance.chunkWidth) + X;
        }

        public void ModifyX(int change) {
            X = X + change;
        }
        public void ModifyY(int change) {
            Y = Y + change;
        }
        public void ModifyZ(int change) {
            Z = Z + change;
        }
        public void SetX(int x)
        {
            X = x;
        }
        public void SetY(int y)
        {
            Y = y;
        }
        public void SetZ(int z)
        {
            Z = z;
        }
        public override string ToString()
        {
            // One builder is shared by every Index and cleared on each call, giving strings such
            // as "1,-2,3".
            if (builder.Length > 0)
            {
                builder.Remove(0, builder.Length);
            }

            builder.Append(X);
            builder.Append(",");
            builder.Append(Y);
            builder.Append(",");
            builder.Append(Z);

            return builder.ToString();
        }
        public bool Equals(Index other)
        {
            return other.X == X && other.Y == Y && other.Z == Z;
        }

        /// <summary>
        /// Wraps the X and Z values round so they stay below the given maximum.
        /// </summary>
        /// <param name="maxValue">The maximum value before the Index looping round</param>
        public void Clamp(int maxValue) {
            // C# % keeps the sign of the left operand, so with a maximum of 16 an X of 17 wraps to
            // 1 but -3 stays -3; Y is untouched.
            x = x % maxValue;
            z = z % maxValue;
            hashIndex = long.MaxValue;
        }
        public void NegativeClamp(int maxValue) {
            x = ZalmeRa.LairMaths.NegativeMod(x, maxValue);
            z = ZalmeRa.LairMaths.NegativeMod(z, maxValue);
            hashIndex = long.MaxValue;
        }

        public bool InSameColumn(Index other)
        {
            // True only when this index is strictly below the other in the same X, Z column; an
            // equal index gives false.
            return other.X == X && other.Z == Z && Y < other.Y;
        }

        public Index Clone()
        {
            return new Index(X, Y, Z);
        }
        public static Index FromString(string indexString)
        {
            string[] indexStringValues = indexString.Split(new char[] { ',' });
            try {
                // Parts past the third are ignored, so "1,2,3,4" parses as (1, 2, 3).
                return new Index(int.Parse(indexStringValues[0]), int.Parse(indexStringValues[1]), int.Parse(indexStringValues[2]));
            } catch (Exception) {
                // Fewer than three parts or a non-integer part lands here and returns (0, 0, 0),
                // whose zero cached key equals the computed one.
                Debug.LogError("Index.FromString: Invalid format. String must be in \"x,y,z\" format.");
                return new Index();
            }
        }
    }
}
