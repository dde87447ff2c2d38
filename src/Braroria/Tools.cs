using System;
using UnityEngine;

namespace Braroria
{
	/// <summary>
	/// A tool's kind and its strength against each block sub-type.
	/// </summary>
	[Serializable]
	public class Tools
	{
		public ToolType type;
		public float choppingStrength = 1;
		public float attackingStrength = 1;
		public float miningStrength = 1;
		public float shovellingStrength = 1;
	}
}
