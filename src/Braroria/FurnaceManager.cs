using System;
using System.Collections.Generic;
using UnityEngine;
using Braroria.Screens;

namespace Braroria
{
	/// <summary>
	/// Runs every furnace: fuel burns for its burn time, and while it burns the input smelts into
	/// the output one item per smeltingTime. Timers run whether the panel is shown or not and are
	/// saved with the contents, and a burning furnace shows as the lit furnace block.
	/// </summary>
	public class FurnaceManager : MonoBehaviour
	{
		public enum GridType
		{
			Input,
			Fuel,
			Output,
		}

		[Serializable]
		public class SmeltingRecipe
		{
			public Enums.ItemType inputType;
			public BlockType inputBlockType;
			public Enums.ItemType outputType;
			public BlockType outputBlockType;
		}

		[Serializable]
		public class Fuel
		{
			public Enums.ItemType type;
			public BlockType blockType;
			public float burnTime;
		}

		/// <summary>
		/// One furnace block, found by its position in its chunk, the chunk and the region.
		/// </summary>
		public class FurnaceData
		{
			public Index position;
			public Index chunkIndex;
			public Index regionIndex;
			public ItemData input;
			public ItemData fuel;
			public ItemData output;
			public bool smelting;
			public float smeltTime;
			public float burnTime;
			public float burnLeft;
			public bool lit;
		}

		public static FurnaceManager Instance;

		public float smeltingTime = 5;
		public SmeltingRecipe[] recipes;
		public Fuel[] fuels;

		private List<FurnaceData> furnaces = new List<FurnaceData>();
		private FurnaceData current;

		void Start()
		{
			Instance = this;
			LoadData();
		}

		void Update()
		{
			for (int i = 0; i < furnaces.Count; i++)
			{
				if (Tick(furnaces[i], Time.deltaTime))
				{
					SaveData(i);
				}
			}
		}

		void OnApplicationQuit()
		{
			for (int i = 0; i < furnaces.Count; i++)
			{
				SaveData(i);
			}
		}

		/// <summary>
		/// Advances one furnace and returns whether its contents changed. When the fuel runs out
		/// with no more to burn, the smelt in progress is lost.
		/// </summary>
		bool Tick(FurnaceData furnace, float deltaTime)
		{
			bool changed = false;
			SmeltingRecipe recipe = FindRecipe(furnace);

			if (furnace.burnLeft > 0)
			{
				furnace.burnLeft -= deltaTime;
			}
			if (furnace.burnLeft <= 0 && recipe != null)
			{
				Fuel fuel = FindFuel(furnace.fuel);
				if (fuel != null)
				{
					furnace.burnTime = fuel.burnTime;
					furnace.burnLeft = fuel.burnTime;
					TakeOne(furnace, GridType.Fuel);
					if (Showing(furnace))
					{
						FurnaceUI.Instance.RunBurningAnimation(furnace.burnTime, Time.realtimeSinceStartup);
					}
					changed = true;
				}
			}

			bool burning = furnace.burnLeft > 0;
			SetLit(furnace, burning);

			if (burning && recipe != null)
			{
				if (!furnace.smelting)
				{
					furnace.smelting = true;
					furnace.smeltTime = 0;
					if (Showing(furnace))
					{
						FurnaceUI.Instance.RunSmeltingAnimation(smeltingTime);
					}
				}
				furnace.smeltTime += deltaTime;
				if (furnace.smeltTime >= smeltingTime)
				{
					// The next smelt, if the input lasts, starts its bar on the next frame.
					furnace.smelting = false;
					furnace.smeltTime = 0;
					TakeOne(furnace, GridType.Input);
					AddOutput(furnace, recipe);
					changed = true;
				}
			}
			else if (furnace.smelting)
			{
				furnace.smelting = false;
				furnace.smeltTime = 0;
				if (Showing(furnace))
				{
					FurnaceUI.Instance.StopSmeltingAnimation();
				}
			}
			return changed;
		}

		static bool IsEmpty(ItemData data)
		{
			return data == null || data.count <= 0 || data.type == Enums.ItemType.None;
		}

		static bool Matches(ItemData data, Enums.ItemType type, BlockType blockType)
		{
			return !IsEmpty(data) && data.type == type && (type != Enums.ItemType.Block || data.blockType == blockType);
		}

		/// <summary>
		/// The recipe for the input, or null when there is none or the output slot cannot take
		/// its result.
		/// </summary>
		SmeltingRecipe FindRecipe(FurnaceData furnace)
		{
			for (int i = 0; i < recipes.Length; i++)
			{
				if (Matches(furnace.input, recipes[i].inputType, recipes[i].inputBlockType))
				{
					if (IsEmpty(furnace.output))
					{
						return recipes[i];
					}
					if (Matches(furnace.output, recipes[i].outputType, recipes[i].outputBlockType) && furnace.output.count < ItemDatabase.Instance.items[(int)recipes[i].outputType].maxStackCount)
					{
						return recipes[i];
					}
					return null;
				}
			}
			return null;
		}

		Fuel FindFuel(ItemData data)
		{
			for (int i = 0; i < fuels.Length; i++)
			{
				if (Matches(data, fuels[i].type, fuels[i].blockType))
				{
					return fuels[i];
				}
			}
			return null;
		}

		void TakeOne(FurnaceData furnace, GridType slot)
		{
			ItemData data = slot == GridType.Fuel ? furnace.fuel : furnace.input;
			data.count--;
			bool showing = Showing(furnace);
			if (showing && data.visuals != null)
			{
				data.visuals.UpdateCountLabel(data.count);
			}
			if (data.count > 0)
			{
				return;
			}

			if (slot == GridType.Fuel)
			{
				furnace.fuel = null;
				if (showing)
				{
					FurnaceUI.Instance.HideFuel();
				}
			}
			else
			{
				furnace.input = null;
				if (showing)
				{
					FurnaceUI.Instance.HideInput();
				}
			}
		}

		void AddOutput(FurnaceData furnace, SmeltingRecipe recipe)
		{
			if (IsEmpty(furnace.output))
			{
				furnace.output = new ItemData(ItemDatabase.Instance.items[(int)recipe.outputType], recipe.outputBlockType, 1);
			}
			else
			{
				furnace.output.count++;
			}
			if (Showing(furnace))
			{
				ShowSlot(FurnaceUI.Instance.output, furnace.output, ref FurnaceUI.Instance.hiddenOutputIcon, GridType.Output);
			}
		}

		void SetLit(FurnaceData furnace, bool lit)
		{
			if (furnace.lit == lit)
			{
				return;
			}
			Chunk chunk = ChunkManager.Instance.GetChunk(furnace.regionIndex, furnace.chunkIndex);
			if (chunk == null)
			{
				return;
			}
			BlockType type = chunk.GetBlockType(furnace.position);
			BlockType wanted = lit ? BlockType.FurnaceLit : BlockType.Furnace;
			if ((type == BlockType.Furnace || type == BlockType.FurnaceLit) && type != wanted)
			{
				chunk.SetBlock(furnace.position, wanted, true, false, true);
			}
			furnace.lit = lit;
		}

		bool Showing(FurnaceData furnace)
		{
			return furnace == current && FurnaceUI.Instance != null && FurnaceUI.Instance.gameObject.activeSelf;
		}

		FurnaceData Find(BlockInfo info)
		{
			for (int i = 0; i < furnaces.Count; i++)
			{
				if (furnaces[i].position.Equals(info.index) && furnaces[i].chunkIndex.Equals(info.chunk.chunkIndex) && furnaces[i].regionIndex.Equals(info.chunk.regionIndex))
				{
					return furnaces[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Shows the panel for the furnace block, making its record on first use.
		/// </summary>
		public void OpenFurnace(BlockInfo info)
		{
			current = Find(info);
			if (current == null)
			{
				current = new FurnaceData();
				current.position = info.index;
				current.chunkIndex = info.chunk.chunkIndex;
				current.regionIndex = info.chunk.regionIndex;
				current.lit = info.GetBlockType() == BlockType.FurnaceLit;
				furnaces.Add(current);
				SaveData(furnaces.Count - 1);
			}

			AudioDatabase.Instance.PlayClip(info.GetBlock().onInteractionSound, info.GetPosition());
			FurnaceUI.Instance.Show();

			FurnaceUI ui = FurnaceUI.Instance;
			ShowSlot(ui.input, current.input, ref ui.hiddenInputIcon, GridType.Input);
			ShowSlot(ui.fuel, current.fuel, ref ui.hiddenFuelIcon, GridType.Fuel);
			ShowSlot(ui.output, current.output, ref ui.hiddenOutputIcon, GridType.Output);

			if (current.smelting)
			{
				ui.RunSmeltingAnimation(smeltingTime, current.smeltTime);
			}
			else
			{
				ui.StopSmeltingAnimation();
			}
			// A start time further back than the burn time draws an empty bar.
			if (current.burnLeft > 0)
			{
				ui.RunBurningAnimation(current.burnTime, Time.realtimeSinceStartup - (current.burnTime - current.burnLeft));
			}
			else
			{
				ui.RunBurningAnimation(1, Time.realtimeSinceStartup - 2);
			}
		}

		/// <summary>
		/// Makes a panel slot show the data: an empty slot hides its icon, otherwise the slot's
		/// icon, a hidden one or a new one shows the stack.
		/// </summary>
		void ShowSlot(DropGridItem slot, ItemData data, ref InventoryUIItem hidden, GridType type)
		{
			if (IsEmpty(data))
			{
				if (slot.attachedChild != null)
				{
					if (type == GridType.Input)
					{
						FurnaceUI.Instance.HideInput();
					}
					else if (type == GridType.Fuel)
					{
						FurnaceUI.Instance.HideFuel();
					}
					else
					{
						FurnaceUI.Instance.HideOutput();
					}
				}
				return;
			}

			InventoryUIItem icon = (InventoryUIItem)slot.attachedChild;
			if (icon == null)
			{
				if (hidden != null)
				{
					icon = hidden;
					hidden = null;
				}
				else
				{
					icon = InventoryScreen.Instance.CreateIcon();
				}
				icon.gameObject.SetActive(true);
				icon.transform.SetParent(slot.transform);
				icon.transform.localPosition = Vector3.zero;
				icon.transform.localScale = Vector3.one;
				icon.originalParent = slot;
				slot.attachedChild = icon;
			}

			icon.data = data;
			data.visuals = icon;
			icon.SetSpriteIcon(data.type, data.blockType);
			icon.UpdateCountLabel(data.count);
			if (type == GridType.Input)
			{
				icon.inventoryType = DraggableGridItem.InventoryType.FurnaceInput;
			}
			else if (type == GridType.Fuel)
			{
				icon.inventoryType = DraggableGridItem.InventoryType.FurnaceFuel;
			}
			else
			{
				icon.inventoryType = DraggableGridItem.InventoryType.FurnaceOutput;
			}
		}

		public void ItemDropped(GridType slot, ItemData item)
		{
			if (current == null)
			{
				return;
			}
			if (slot == GridType.Input)
			{
				current.input = item;
			}
			else if (slot == GridType.Fuel)
			{
				current.fuel = item;
			}
			SaveData(furnaces.IndexOf(current));
		}

		/// <summary>
		/// Taking the fuel away puts the fire out at once; taking the input away stops the smelt
		/// on the next frame.
		/// </summary>
		public void OnDraggedAway(GridType slot)
		{
			if (current == null)
			{
				return;
			}
			if (slot == GridType.Input)
			{
				current.input = null;
			}
			else if (slot == GridType.Fuel)
			{
				current.fuel = null;
				current.burnLeft = 0;
				SetLit(current, false);
				if (Showing(current))
				{
					FurnaceUI.Instance.RunBurningAnimation(1, Time.realtimeSinceStartup - 2);
				}
			}
			else
			{
				current.output = null;
			}
			SaveData(furnaces.IndexOf(current));
		}

		/// <summary>
		/// Drops the broken furnace's contents and forgets it.
		/// </summary>
		public void DeleteFurnace(BlockInfo info)
		{
			FurnaceData furnace = Find(info);
			if (furnace == null)
			{
				return;
			}
			ItemData[] contents = { furnace.input, furnace.fuel, furnace.output };
			for (int i = 0; i < contents.Length; i++)
			{
				if (!IsEmpty(contents[i]))
				{
					ItemDatabase.Instance.SpawnPickUp(contents[i].type, contents[i].blockType, contents[i].count, info.GetPosition(), false);
				}
			}
			if (furnace == current)
			{
				current = null;
				FurnaceUI.Instance.Hide();
			}

			// Later furnaces move down one index, so all are saved again and the last index freed.
			furnaces.Remove(furnace);
			for (int i = 0; i < furnaces.Count; i++)
			{
				SaveData(i);
			}
			DeleteSaveData(furnaces.Count);
		}

		void LoadData()
		{
			for (int i = 0; Saving.HasKey("furnace" + i + "location"); i++)
			{
				int[] location = Saving.GetIntArray("furnace" + i + "location");
				int[] slots = Saving.GetIntArray("furnace" + i + "slots");
				FurnaceData furnace = new FurnaceData();
				furnace.position = new Index(location[0], location[1], location[2]);
				furnace.chunkIndex = new Index(location[3], location[4], location[5]);
				furnace.regionIndex = new Index(location[6], location[7], location[8]);
				furnace.input = LoadSlot(slots, 0);
				furnace.fuel = LoadSlot(slots, 3);
				furnace.output = LoadSlot(slots, 6);
				furnace.smelting = Saving.GetInt("furnace" + i + "smelting") == 1;
				furnace.smeltTime = Saving.GetFloat("furnace" + i + "smeltTime");
				furnace.burnTime = Saving.GetFloat("furnace" + i + "burnTime");
				furnace.burnLeft = Saving.GetFloat("furnace" + i + "burnLeft");
				// The saved block may still be lit, so the first frame sets it to match.
				furnace.lit = true;
				furnaces.Add(furnace);
			}
		}

		static ItemData LoadSlot(int[] slots, int start)
		{
			if (slots[start + 2] <= 0)
			{
				return null;
			}
			// Built as ChestManager loads its slots, without the database, which may not be ready.
			ItemData data = new ItemData();
			data.type = (Enums.ItemType)slots[start];
			data.blockType = (BlockType)slots[start + 1];
			data.count = slots[start + 2];
			return data;
		}

		void SaveData(int index)
		{
			FurnaceData furnace = furnaces[index];
			Saving.SetIntArray("furnace" + index + "location", new int[] {
				furnace.position.X, furnace.position.Y, furnace.position.Z,
				furnace.chunkIndex.X, furnace.chunkIndex.Y, furnace.chunkIndex.Z,
				furnace.regionIndex.X, furnace.regionIndex.Y, furnace.regionIndex.Z });
			int[] slots = new int[9];
			ItemData[] contents = { furnace.input, furnace.fuel, furnace.output };
			for (int i = 0; i < contents.Length; i++)
			{
				if (!IsEmpty(contents[i]))
				{
					slots[i * 3] = (int)contents[i].type;
					slots[i * 3 + 1] = (int)contents[i].blockType;
					slots[i * 3 + 2] = contents[i].count;
				}
			}
			Saving.SetIntArray("furnace" + index + "slots", slots);
			Saving.SetInt("furnace" + index + "smelting", furnace.smelting ? 1 : 0);
			Saving.SetFloat("furnace" + index + "smeltTime", furnace.smeltTime);
			Saving.SetFloat("furnace" + index + "burnTime", furnace.burnTime);
			Saving.SetFloat("furnace" + index + "burnLeft", furnace.burnLeft);
		}

		void DeleteSaveData(int index)
		{
			Saving.DeleteKey("furnace" + index + "location");
			Saving.DeleteKey("furnace" + index + "slots");
			Saving.DeleteKey("furnace" + index + "smelting");
			Saving.DeleteKey("furnace" + index + "smeltTime");
			Saving.DeleteKey("furnace" + index + "burnTime");
			Saving.DeleteKey("furnace" + index + "burnLeft");
		}
	}
}
