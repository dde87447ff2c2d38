// The "Game" scene: the block, item, tool and sound databases and the block events.
using System;
using UnityEngine;
using Braroria;

public static partial class Scenes
{
	static void BuildDatabases()
	{
		GameObject databases = Build.Obj("Databases", null);
		BlockDatabase blocks = Build.Add<BlockDatabase>(databases);
		ItemDatabase items = Build.Add<ItemDatabase>(databases);
		Build.Add<ToolManager>(databases);
		Build.Add<DurabilityManager>(databases);
		AudioDatabase audio = Build.Add<AudioDatabase>(databases);
		Build.Add<CropManager>(databases);
		// The ray for breaking and placing passes through pickups, the player and what it carries.
		Build.Add<BlockEvents>(databases).blockLayers = ~LayerMask.GetMask("Item", "Player", "CarriedItem");

		int itemCount = (int)Enums.ItemType.Last;
		items.sprites = new Sprite[itemCount];
		items.toolModels = new GameObject[itemCount];
		for (int i = 0; i < itemCount; i++)
		{
			string name = ((Enums.ItemType)i).ToString();
			items.sprites[i] = Build.Sprite(name);
			items.toolModels[i] = Build.Obj(name + "Model", prefabs);
		}
		// A blank clip per sound, named after it.
		audio.clips = new AudioClip[(int)SoundEffectType.Last];
		for (int i = 0; i < audio.clips.Length; i++)
		{
			audio.clips[i] = new AudioClip();
			audio.clips[i].name = ((SoundEffectType)i).ToString();
		}

		// A dropped item: a small box that falls to the ground; its transition ends in the pickup.
		GameObject pickUp = Build.Obj("PickUp", prefabs);
		pickUp.layer = LayerMask.NameToLayer("Item");
		Item item = pickUp.AddComponent<Item>();
		item.pickUpDistanceSquared = 4;
		item.blockRenderer = BlockVisuals(pickUp);
		BoxCollider box = pickUp.AddComponent<BoxCollider>();
		box.size = new Vector3(0.25f, 0.25f, 0.25f);
		item.collider = box;
		pickUp.AddComponent<Rigidbody>();
		item.force = pickUp.AddComponent<ConstantForce>();
		item.transition = Build.Transition(pickUp, 0.3f);
		item.transition.finishedMessage = "RegisterPickedUp";
		items.pickUpPrefab = item;

		// A column of sand or gravel that falls until it lands on a chunk.
		GameObject falling = Build.Obj("FallingBlocks", prefabs);
		FallingBlocks fallingBlocks = falling.AddComponent<FallingBlocks>();
		fallingBlocks.blockRenderer = BlockVisuals(falling);
		falling.AddComponent<Rigidbody>();
		falling.AddComponent<BoxCollider>();
		blocks.fallingBlocksPrefab = fallingBlocks;
	}

	static BlockRenderer BlockVisuals(GameObject go)
	{
		BlockRenderer renderer = go.AddComponent<BlockRenderer>();
		renderer.meshFilter = go.AddComponent<MeshFilter>();
		renderer.meshRenderer = go.AddComponent<MeshRenderer>();
		renderer.meshRenderer.material = new Material();
		renderer.spriteRenderer = go.AddComponent<SpriteRenderer>();
		return renderer;
	}
}
