using UnityEngine;
using CnControls;
using Braroria.Screens;

namespace Braroria
{
	/// <summary>
	/// Turns the player's input into block actions. A ray from the camera finds the block looked
	/// at: holding "Destroy" hits it, "Place" uses its event (chest, crafting bench, furnace, water) or
	/// places the held item in the cell beside it.
	/// </summary>
	public class BlockEvents : MonoBehaviour
	{
		public static BlockEvents Instance;

		// True while a GUI is open; set by UIManager.
		public static bool clickingDisabled;

		public float reach = 6;
		public int blockLayers = ~0;

		private float destroyWait;
		private float clickWait;
		private float holdWait;

		void Start()
		{
			Instance = this;
		}

		void Update()
		{
			destroyWait -= Time.deltaTime;
			clickWait -= Time.deltaTime;
			holdWait -= Time.deltaTime;

			if (clickingDisabled || Player.Instance == null || !Player.Instance.enabled)
			{
				return;
			}

			// Hits repeat at the max clicking speed while Destroy is held.
			if (CnInputManager.GetButton("Destroy") && destroyWait <= 0)
			{
				destroyWait = Player.Instance.clickingDelay;
				BlockInfo target = GetTarget(false);
				if (target != null && target.GetBlockType() > BlockType.CheckNeighbour)
				{
					Player.Instance.BlockClicked(target);
				}
			}

			// A new press is limited by clickingDelay; holding repeats every holdingDelay.
			bool pressed = CnInputManager.GetButtonDown("Place") && clickWait <= 0;
			if (pressed || (CnInputManager.GetButton("Place") && holdWait <= 0))
			{
				clickWait = Player.Instance.clickingDelay;
				holdWait = Player.Instance.holdingDelay;
				Use(pressed);
			}
		}

		/// <summary>
		/// A block event runs only on a new press, so holding the button does not reopen its
		/// screen; placing repeats while held.
		/// </summary>
		void Use(bool pressed)
		{
			BlockInfo target = GetTarget(false);
			if (target == null)
			{
				return;
			}

			BlockEventType eventType = target.GetBlock().eventType;
			if (!pressed && (eventType == BlockEventType.Chest || eventType == BlockEventType.CraftingBench || eventType == BlockEventType.Furnace || eventType == BlockEventType.Water))
			{
				return;
			}

			switch (eventType)
			{
			case BlockEventType.Chest:
				OpenChest(target);
				return;
			case BlockEventType.CraftingBench:
				InventoryScreen.Instance.Show(true);
				return;
			case BlockEventType.Furnace:
				FurnaceManager.Instance.OpenFurnace(target);
				return;
			case BlockEventType.Water:
				if (FillBucket(target))
				{
					return;
				}
				break;
			}

			HUDScreen.Instance.PlaceBlock(GetTarget(true));
		}

		/// <summary>
		/// An empty bucket held on water is filled in place, the counterpart of
		/// HUDScreen.PlaceBlock pouring it. Player-placed water is taken out; the generated water
		/// stays.
		/// </summary>
		bool FillBucket(BlockInfo target)
		{
			ItemData held = HUDScreen.Instance.GetCurrentItem();
			if (held == null || held.type != Enums.ItemType.Bucket)
			{
				return false;
			}

			if (target.GetBlockType() == BlockType.PlayerPlacedWater)
			{
				Block.ChangeBlock(target, BlockType.Air, true);
			}
			RightClickMenu.Instance.supressMenu = true;
			held.type = Enums.ItemType.BucketOfWater;
			held.visuals.SetSpriteIcon(Enums.ItemType.BucketOfWater, BlockType.Air);
			held.visuals.SaveData();
			return true;
		}

		/// <summary>
		/// The chest turns into its opened block while its screen is open; CloseChest turns it
		/// back.
		/// </summary>
		void OpenChest(BlockInfo target)
		{
			BlockType type = target.GetBlockType();
			if (type == BlockType.OakChest)
			{
				target.SetBlock(BlockType.OpenedOakChest, true, true);
			}
			else if (type == BlockType.StoneChest)
			{
				target.SetBlock(BlockType.OpenedStoneChest, true, true);
			}
			ChestManager.Instance.OpenChest(target);
		}

		/// <summary>
		/// The block hit by the camera ray, or with beside the cell in front of the face that was
		/// hit; null when the ray meets no chunk or the cell lies in no loaded chunk.
		/// </summary>
		internal BlockInfo GetTarget(bool beside)
		{
			Transform view = Camera.main.transform;
			RaycastHit hit;
			// Crops and decorations have trigger colliders, and they are hit too.
			if (!Physics.Raycast(new Ray(view.position, view.forward), out hit, reach, blockLayers, QueryTriggerInteraction.Collide))
			{
				return null;
			}

			// Trigger blocks have their collider on a child of the chunk.
			Chunk chunk = hit.collider.GetComponent<Chunk>();
			if (chunk == null && hit.collider.transform.parent != null)
			{
				chunk = hit.collider.transform.parent.GetComponent<Chunk>();
			}
			if (chunk == null)
			{
				return null;
			}

			// The reversed normal moves the point out of the hit block into its neighbour.
			Index index = chunk.PositionToBlockIndex(hit.point, beside ? -hit.normal : hit.normal);
			BlockInfo target = new BlockInfo(index, chunk, true);
			// Past the edge of the loaded world there is no chunk to change.
			return target.chunk == null ? null : target;
		}
	}
}
