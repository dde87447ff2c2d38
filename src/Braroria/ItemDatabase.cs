using UnityEngine;
using Braroria.Screens;

namespace Braroria
{
	/// <summary>
	/// Item templates, sprites and tool models, each indexed by Enums.ItemType, and the pickup
	/// prefab that dropped items are made from.
	/// </summary>
	public class ItemDatabase : MonoBehaviour
	{
		public static ItemDatabase Instance;

		public ItemData[] items;
		public Sprite[] sprites;
		public GameObject[] toolModels;
		public Item pickUpPrefab;

		void Start()
		{
			Instance = this;
		}

		/// <summary>
		/// Drops count items of the type at position. With pickUpNow the items go straight to the
		/// player instead of waiting to be collected.
		/// </summary>
		public void SpawnPickUp(Enums.ItemType type, BlockType blockType, int count, Vector3 position, bool pickUpNow)
		{
			GameObject pickUp = Instantiate(pickUpPrefab.gameObject, position, Quaternion.identity);
			pickUp.SetActive(true);
			Item item = pickUp.GetComponent<Item>();
			item.Initialise(type, blockType, count);

			if (pickUpNow)
			{
				item.RegisterPickedUp();
			}
		}

		/// <summary>
		/// Finds the live icon for a slot of an inventory, or null.
		/// </summary>
		public InventoryUIItem FindItem(int inventoryIndex, DraggableGridItem.InventoryType inventoryType)
		{
			InventoryUIItem[] icons = FindObjectsOfType<InventoryUIItem>();
			for (int i = 0; i < icons.Length; i++)
			{
				if (icons[i].inventoryIndex == inventoryIndex && icons[i].inventoryType == inventoryType)
				{
					return icons[i];
				}
			}
			return null;
		}
	}
}
