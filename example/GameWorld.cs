// The "Game" scene: the world: chunk manager, regions, game data, settings and the chunk prefab.
using UnityEngine;
using TransitionalObjects;
using Braroria;

public static partial class Scenes
{
	static void BuildWorld()
	{
		GameObject world = Build.Obj("World", null);
		Build.Add<GameData>(world);
		Build.Add<RegionData>(world);
		Build.Add<WorldSettings>(world);
		Build.Add<SaveLoadChunks>(world);
		Build.Add<WaterManager>(world);
		ChunkManager chunks = Build.Add<ChunkManager>(Build.Obj("Chunks", null));
		chunks.chunkObject = ChunkPrefab();
		// Custom meshes are art from the block editor: a blank one for every block type.
		chunks.customMeshData = new CustomMeshData[(int)BlockType.Last];
		for (int i = 0; i < chunks.customMeshData.Length; i++)
		{
			chunks.customMeshData[i].customMeshVertices = new Vector3[0];
			chunks.customMeshData[i].customMeshUVs = new Vector3[0];
			chunks.customMeshData[i].customMeshFaces = new int[0];
		}
	}

	// The chunk prefab: its mesh, a solid and a trigger collider, and the spawn fade that tells the chunk when it is done.
	static Chunk ChunkPrefab()
	{
		GameObject go = Build.Obj("Chunk", prefabs);
		go.layer = LayerMask.NameToLayer("Ground");
		Chunk chunk = go.AddComponent<Chunk>();
		chunk.meshFilter = go.AddComponent<MeshFilter>();
		chunk.meshRenderer = go.AddComponent<MeshRenderer>();
		Material material = new Material();
		material.name = "Blocks";
		chunk.meshRenderer.materials = new Material[] { material };
		chunk.meshCollider = go.AddComponent<MeshCollider>();
		GameObject trigger = Build.Obj("Triggers", go.transform);
		trigger.layer = go.layer;
		chunk.triggerMeshCollider = trigger.AddComponent<MeshCollider>();
		chunk.triggerMeshCollider.isTrigger = true;
		trigger.AddComponent<ChunkMeshTrigger>().chunk = chunk;
		chunk.spawningFade = go.AddComponent<TransitionalObject>();
		FadingTransition fade = go.AddComponent<FadingTransition>();
		fade.transitionInTime = 0.5f;
		chunk.spawningFade.transitions = new BaseTransition[] { fade };
		chunk.spawningFade.finishedMessage = "FinishedFading";
		return chunk;
	}
}
