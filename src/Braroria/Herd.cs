using System.Collections.Generic;
using UnityEngine;

namespace Braroria
{
	/// <summary>
	/// A group of animals that belongs to a chunk. The animals wait inactive until the chunk's
	/// mesh is there to stand on.
	/// </summary>
	public class Herd
	{
		public List<GameObject> animals = new List<GameObject>();
		public bool animalsEnabled;

		public void EnableAnimals()
		{
			// Called on every mesh attempt of the chunk, so only the first call does anything.
			if (animalsEnabled)
			{
				return;
			}
			animalsEnabled = true;

			for (int i = 0; i < animals.Count; i++)
			{
				if (animals[i] != null)
				{
					animals[i].SetActive(true);
				}
			}
		}
	}
}
