using UnityEngine;

namespace Braroria
{
	/// <summary>
	/// Holds the base tool values for every item type; an empty hand uses the None entry.
	/// </summary>
	public class ToolManager : MonoBehaviour
	{
		public static ToolManager Instance;

		// Indexed by Enums.ItemType, so it must cover every item type.
		public Tools[] toolBaseValues;

		void Start()
		{
			Instance = this;
		}

		public Tools GetTool(ItemData item)
		{
			if (item == null)
			{
				return toolBaseValues[(int)Enums.ItemType.None];
			}
			return toolBaseValues[(int)item.type];
		}
	}
}
