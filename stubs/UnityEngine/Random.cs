// Stand-in for the Unity engine: Random (a sealed class, not static, since the game declares a field of this type).
using System;

namespace UnityEngine
{
	public sealed class Random
	{
		static System.Random generator = new System.Random();

		// 0..1, both ends included, as in Unity.
		public static float value { get { return (float)(generator.Next(0, 16777217) / 16777216.0); } }

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// The upper bound is exclusive; an empty range returns min.
		public static int Range(int min, int max)
		{
			return max > min ? generator.Next(min, max) : min;
		}
	}
}
