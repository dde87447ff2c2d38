/*
 * Text helpers: one splits camel-case words with padding, and the other reads a vector written
 * with one wrapping character on each side and commas between the parts.
 */
using UnityEngine;

namespace ZalmeRa
{
	public class LairStrings
	{
		public static string PadCamelCases(string input, string paddingChars, int startIndex)
		{
			string returnValue = input;
			int offset = 0;
			for (int i = startIndex; i < input.Length; i++)
			{
				if (char.IsUpper(input[i]))
				{
					// offset counts the inserted characters so indexes from the original input
					// still land correctly in the growing copy: "PlayerHealth" with " " from index
					// 1 gives "Player Health", and each capital in a run is padded, so "HPBar"
					// gives "H P Bar".
					returnValue = returnValue.Insert(i + offset, paddingChars);
					offset += paddingChars.Length;
				}
			}
			return returnValue;
		}
		
		public static string PadCamelCases(string input, string paddingChar)
		{
			return PadCamelCases(input, paddingChar, 1);
		}

		public static Vector3 ParseVector3(string input)
		{
			// Drops the first and last characters, such as the parentheses from Vector3.ToString;
			// fewer than three parts throws, and extra parts are ignored.
			string[] split = input.Substring(1, input.Length - 2).Split(',');
			float x = float.Parse(split[0]);
			float y = float.Parse(split[1]);
			float z = float.Parse(split[2]);
			return new Vector3(x,y,z);
		}

	}
}
