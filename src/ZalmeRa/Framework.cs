/*
 * Static helpers that replace a caller's array with a rebuilt one through ref parameters, return
 * name-sorted copies of object arrays, and log a transform's name with its ancestors.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZalmeRa
{
	public class Framework
	{
	
		#region array manipulation
		public static void ResizeArray<T>(ref T[,] original, int x, int y) {
			var newArray = new T[x,y];
			var minDim0 = Mathf.Min (original.GetLength (0), newArray.GetLength (0));
			var minDim1 = Mathf.Min (original.GetLength (1), newArray.GetLength (1));
			
			for(var j=0; j<minDim0; ++j)
				System.Array.Copy(original, j * original.GetLength (1), newArray, j * newArray.GetLength (1), minDim1);
			// Only the caller's variable is replaced; other references still see the old array.
			original = newArray;
		}

		public static void RemoveFromArray<T>(ref T[] input, int indexToRemove)
		{
			List<T> tmpList = new List<T>();
			
			for (int i = 0; i < input.Length; i++)
			{
				// An index outside 0..Length-1 removes nothing and still returns a new copy.
				if (indexToRemove != i)
				{
					tmpList.Add(input[i]);
				}
			}
			input = tmpList.ToArray();
		}

		#endregion

		#region Sorting

		public static GameObject[] SortAlphabetically(GameObject[] input)
		{
			return SortAlphabetically(input, true);
		}

		public static GameObject[] SortAlphabetically(GameObject[] input, bool sortAscending)
		{
			string[] sortedNames = new string[input.Length];
			GameObject[] returnValue = new GameObject[input.Length];

			for (int i = 0; i < input.Length; i++)
			{
				sortedNames[i] = input[i].name;
			}

			System.Array.Sort(sortedNames);

			if (!sortAscending)
				System.Array.Reverse(sortedNames);

			for (int i = 0; i < input.Length; i++)
			{
				for (int j = 0; j < input.Length; j++)
				{
					// With duplicate names, each slot takes the first matching object not placed yet.
					if (sortedNames[i].Equals(input[j].name) && System.Array.IndexOf(returnValue, input[j]) < 0)
					{
						returnValue[i] = input[j];
						break;
					}
				}
			}
			return returnValue;
		}
		#endregion

		//this function is useful for debugging, but I don't know exactly where to put it.
		public static void PrintHeirarchy(Transform transform)
		{			
			string debugString = transform.name + ": ";
			Transform originalParent = transform.parent;

			// Without a parent, the log is just the name and a colon; ancestor names are appended
			// with no separator.
			if (transform.parent != null)
			{
				debugString += transform.parent.name;
				while (transform.parent.parent != null) 
				{
					transform.parent = transform.parent.parent;
					debugString += transform.parent.name;
				}
			}
			transform.parent = originalParent;

			Debug.Log(debugString);
		}
	}
}
