/*
 * Builds a preview mesh for a single block or a vertical stack of blocks, reusing the cube
 * geometry and custom-mesh data held by ChunkMeshCreator and ChunkManager. Create uses a sprite
 * for non-block items, the stored custom mesh for blocks flagged customMesh, and otherwise the
 * shared cube with per-face UVs from GenerateUVS. CreateMultiple joins several such meshes into
 * one, a unit of height apart. Both clear the MeshFilter's mesh and set its submesh count to
 * ChunkMeshCreator.materialCount before filling it.
 */
using UnityEngine;
using System.Collections.Generic;
using Enums;

namespace Braroria
{
	public class BlockRenderer : MonoBehaviour
	{
		public BlockType blockType = BlockType.Air;
        public ItemType itemType = ItemType.Block;
		public SpriteRenderer spriteRenderer;
		public MeshFilter meshFilter;
		public MeshRenderer meshRenderer;
		
		public bool createOnStart = false;

		private Mesh mesh;

		/// <summary>
		/// Holds the last array passed to CreateMultiple.
		/// </summary>
		[HideInInspector]
		public BlockType[] types;

		private void Start()
		{
			// When createOnStart is false, nothing is built until Create or CreateMultiple is
			// called.
			if (createOnStart)
				Create();
		}

		public void Create()
		{
			this.mesh = meshFilter.mesh;

			meshRenderer.materials[0].SetInt("_ZWrite", 1);

			mesh.Clear();

			mesh.subMeshCount = ChunkMeshCreator.materialCount;

            if (itemType != ItemType.Block)
            {
                spriteRenderer.sprite = ItemDatabase.Instance.sprites[(int)itemType];
            }
			else if(BlockDatabase.Instance.blocks[(int)blockType].customMesh)
			{
				// Cloned so that the downward shift below does not change the arrays ChunkManager
				// keeps for this block type.
				Vector3[] customMeshVertices = ChunkManager.Instance.customMeshData[(int)blockType].customMeshVertices.Clone() as Vector3[];
				Vector3[] customMeshUVS = ChunkManager.Instance.customMeshData[(int)blockType].customMeshUVs.Clone() as Vector3[];

				if(customMeshVertices.Length == 0)
					Debug.LogWarning("Found custom mesh but no vertice data! Try removing and reimporting the custom mesh in the block editor");

                // Shifts every vertex down by half a unit.
                for (int i = 0; i < customMeshVertices.Length; i++)
                    customMeshVertices[i] += new Vector3(0,-0.5f, 0);
			
				List<Vector3> uvs = new List<Vector3>();
				Block block = BlockDatabase.Instance.blocks[(int)blockType];

				// The third UV component carries the block's first texture entry, where cube UVs
				// carry a per-face texture index instead.
				for (int i = 0; i < customMeshUVS.Length; i++)
					uvs.Add(new Vector3(customMeshUVS[i].x, customMeshUVS[i].y, block.texture[0]));

				mesh.vertices = customMeshVertices;
				// Custom-mesh triangles go only into the submesh numbered by the block's
				// materialIndex.
				mesh.SetTriangles(ChunkManager.Instance.customMeshData[(int)blockType].customMeshFaces, block.materialIndex);
				mesh.SetUVs(0, uvs);
			}
			else
			{
				mesh.vertices = ChunkMeshCreator.cubeVertices;
				mesh.triangles = ChunkMeshCreator.cubeFaces;
				mesh.SetUVs(0, GenerateUVS(blockType));
			}
			mesh.RecalculateNormals();
		}

		public void CreateMultiple(BlockType[] types)
		{
			List<Vector3> vertices = new List<Vector3>();
			List<Vector3> uvs = new List<Vector3>();
			List<int> tris = new List<int>();
			List<int> triOrder = new List<int>();

			this.types = types;
			
			mesh = meshFilter.mesh;
			mesh.Clear();
			mesh.subMeshCount = ChunkMeshCreator.materialCount;

			// Counts vertices already added, so each block's face indices are shifted to point at
			// its own vertices. For example, a cube followed by a second block starts the second
			// block's indices at 24.
			int tricounter = 0;

			for(int i = 0; i < types.Length; i++)
			{
				// Block i sits i units above block 0.
				Vector3 offset = new Vector3(0,i,0);
				Block block = BlockDatabase.Instance.blocks[(int)types[i]];

				if(BlockDatabase.Instance.blocks[(int)types[i]].customMesh)
				{
					Vector3[] customMeshVertices = ChunkManager.Instance.customMeshData[(int)types[i]].customMeshVertices.Clone() as Vector3[];
					Vector3[] customMeshUVS = ChunkManager.Instance.customMeshData[(int)types[i]].customMeshUVs.Clone() as Vector3[];

					for(int j = 0; j < customMeshVertices.Length;j++)
						customMeshVertices[j] += new Vector3(0,-0.5f,0);
				
					for (int j = 0; j < customMeshUVS.Length; j++)
						uvs.Add(new Vector3(customMeshUVS[j].x, customMeshUVS[j].y, block.texture[0]));

					for (int j = 0; j < customMeshVertices.Length; j++)
						vertices.Add(customMeshVertices[j] + offset);

					for (int j = 0; j < ChunkManager.Instance.customMeshData[(int)types[i]].customMeshFaces.Length; j ++)
					{
						tris.Add(tricounter + ChunkManager.Instance.customMeshData[(int)types[i]].customMeshFaces[j]);
						triOrder.Add(block.materialIndex);
					}
					// Custom meshes advance the counter by their stored vertex count.
					tricounter += ChunkManager.Instance.customMeshData[(int)types[i]].customMeshVerticeCount;
				}
				else
				{
					uvs.AddRange(GenerateUVS(types[i]));

					for (int j = 0; j < ChunkMeshCreator.cubeVertices.Length; j++)
						vertices.Add(ChunkMeshCreator.cubeVertices[j] + offset);

					for (int j = 0; j < ChunkMeshCreator.cubeFaces.Length; j++)
					{
						tris.Add(tricounter + ChunkMeshCreator.cubeFaces[j]);
						triOrder.Add(block.materialIndex);
					}
					// 24 matches the six faces of four vertices each that GenerateUVS emits for a
					// cube.
					tricounter += 24;
				}
			}

			mesh.vertices = vertices.ToArray();

			for(int i = 0; i < ChunkMeshCreator.materialCount; i++)
				mesh.SetTriangles(tris.ToArray(), i);

			mesh.SetUVs(0, uvs);
			mesh.RecalculateNormals();
		}

		/// <summary>
		/// Returns 24 UVs, four per face, in the order Back, Front, Top, Bottom, Left, Right. Unity
		/// pairs UVs with vertices by index, so this order has to line up with
		/// ChunkMeshCreator.cubeVertices.
		/// </summary>
		private List<Vector3> GenerateUVS(BlockType type)
		{
			List<Vector3> uvs = new List<Vector3>();
			
			Block block = BlockDatabase.Instance.blocks[(int)type];

			AddUVS(block, Direction.Back, ref uvs);
			AddUVS(block, Direction.Front, ref uvs);
			AddUVS(block, Direction.Top, ref uvs);
			AddUVS(block, Direction.Bottom, ref uvs);
			AddUVS(block, Direction.Left, ref uvs);
			AddUVS(block, Direction.Right, ref uvs);

			return uvs;
		}

		/// <summary>
		/// The z component holds the texture index ChunkManager picks for this face. The corners go
		/// (0,1), (1,1), (1,0), (0,0), which in UV space is top-left, top-right, bottom-right,
		/// bottom-left.
		/// </summary>
		void AddUVS(Block block, Direction direction, ref List<Vector3> uvs)
		{
			int textureIndex = ChunkManager.Instance.GetTextureIndex(block, direction);

			uvs.Add(new Vector3(0,1,textureIndex));
			uvs.Add(new Vector3(1,1,textureIndex));
			uvs.Add(new Vector3(1,0,textureIndex));
			uvs.Add(new Vector3(0,0,textureIndex));
		}
	}
}
