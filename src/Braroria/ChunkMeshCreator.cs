/*
 * Builds one chunk's render mesh and its solid and trigger collider meshes from the chunk's block
 * grid. CalculateMesh walks every cell from the top layer down and fills growable lists. Ordinary
 * blocks get quads for their visible faces, PlayerPlacedWater cells get a shaped water volume, and
 * custom-mesh blocks get a transformed prebuilt mesh. It then copies the lists into arrays and
 * sets chunk.meshNeedsBuilt. BuildMesh later pushes those arrays into the chunk's MeshFilter and
 * two MeshColliders, while the calculating and building flags keep the two phases from
 * overlapping. Three running vertex counters keep each triangle list pointing into its own vertex
 * list.
 */
namespace Braroria
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// One creator serves one chunk at a time. Initialise sets both chunk and the chunk's
	/// meshBuilder back-reference, so while bound the two always point at each other.
	/// </summary>
	public class ChunkMeshCreator
	{
		public const int SkippedStartingBlocks = 4;
		
		/// <summary>
		/// Slots of the eight-entry neighbour arrays in CreateWaterBlock, in the order its loops
		/// fill them. First comes the z+1 row from x-1 to x+1, then x-1 and x+1 on the same row,
		/// then the z-1 row. So Forward is z+1, Back is z-1, Left is x-1 and Right is x+1.
		/// </summary>
		private const int ForwardLeft 		= 0;
		private const int Forward			= 1;
		private const int ForwardRight 		= 2;
		private const int Left 				= 3;
		private const int Right 			= 4;
		private const int BackLeft 			= 5;
		private const int Back 				= 6;
		private const int BackRight			= 7;
		
		/// <summary>
		/// Distance by which water quads are pushed outside or pulled inside a cell edge, and the
		/// lift given to some top corners. The hard-coded 0.4 and 0.6 values below are the 0.5 edge
		/// minus or plus this width.
		/// </summary>
		private const float WaterOverlapWidth = 0.1f;
		
		/// <summary>
		/// Set by Initialise; every method here reads block types, directions, decoration data and
		/// the mesh components through it.
		/// </summary>
		public Chunk chunk;
		public bool inUse = false;
		/// <summary>
		/// Static, so every creator adds to the same total. It counts each ordinary block and each
		/// water cell meshed, and this class only ever increments it.
		/// </summary>
		public static int blockCount = 0;

		/// <summary>
		/// vertexCount is the index of the next render vertex. solidVertexCount and triggerVertexCount do
		/// the same for the two collider vertex lists. Each must match the count of its own vertex
		/// list, or the triangle indices point at the wrong vertices.
		/// </summary>
		private int vertexCount, solidVertexCount, triggerVertexCount;
		
		private Mesh mesh;
		/// <summary>
		/// Finished render vertices from the last successful CalculateMesh, read by BuildMesh.
		/// faces holds one triangle index array per material, and its position becomes the submesh
		/// number.
		/// </summary>
		private Vector3[] vertices;
		private int[][] faces;
		/// <summary>
		/// Must be set before any creator is built. The constructor makes this many face lists, and
		/// every block.materialIndex used later must be below it or the faceList lookup throws.
		/// </summary>
		public static int materialCount = 0;
		
		/// <summary>
		/// The solid and trigger collider arrays below are exact-length copies of their lists,
		/// filled at the end of CalculateMesh and read by BuildMesh.
		/// </summary>
		private Vector3[] solidColliderVertices;
		private int[] solidColliderFaces;
		
		private Vector3[] triggerColliderVertices;
		private int[] triggerColliderFaces;
		
		/// <summary>
		/// Working lists refilled on each CalculateMesh. uvList entries carry u and v in x and y
		/// and the texture index in z. It must end up the same length as verticeList, or BuildMesh
		/// rejects the result.
		/// </summary>
		private CachedList<Vector3> verticeList = new CachedList<Vector3>();
		private CachedList<CachedList<int>> faceList = new CachedList<CachedList<int>>();
		private List<Vector3> uvList = new List<Vector3>();
		
		private List<Vector3> solidColliderVerticesList = new List<Vector3>();
		private List<int> solidColliderFacesList = new List<int>();
		
		private List<Vector3> triggerColliderVerticesList = new List<Vector3>();
		private List<int> triggerColliderFacesList = new List<int>();
		
		/// <summary>
		/// calculating is true while CalculateMesh runs and building while BuildMesh runs.
		/// CalculateMesh refuses to start while either is set, and BuildMesh refuses while
		/// calculating is set.
		/// </summary>
		public bool calculating = false;
		private bool building = false;
		
		/// <summary>
		/// Face lists are created only here, one per material. Initialise and CalculateMesh just
		/// clear them, so raising materialCount afterwards gives this creator no extra lists.
		/// </summary>
		public ChunkMeshCreator()
		{
			for(int i=0; i<materialCount; i++)
			{
				this.faceList.Add(new CachedList<int>());
			}
		}

		public void Initialise(Chunk chunk)
		{
			// Detaches the chunk this creator served before, so that chunk no longer points at a
			// creator that now belongs to another chunk.
			if(this.chunk!=null){
				this.chunk.meshBuilder = null;
			}

			this.chunk = chunk;
			this.chunk.meshBuilder = this;
			// Clearing both flags lets CalculateMesh start at once for the new chunk.
			this.calculating = false;
			this.building = false;
			this.inUse = true;

			// Only the render lists are cleared here; the collider lists and the three counters
			// are cleared at the start of CalculateMesh.
			this.verticeList.Clear();
			this.uvList.Clear();
			for(int i=0; i<materialCount; i++)
			{
				this.faceList[i].Clear();
			}
		}

		public void HardReset ()
		{
			// Clears the phase flags without touching any list or array, so the next CalculateMesh
			// or BuildMesh call is no longer refused.
			this.calculating = false;
			this.building = false;
		}
		
		public bool CalculateMesh()
		{
			// Returns false without work while either phase is running. On success it returns true
			// and sets chunk.meshNeedsBuilt. An exception thrown while walking the grid clears
			// calculating and returns false, leaving the arrays from the previous successful run
			// for BuildMesh.
			try{
				if(this.calculating || this.building) return false;
				this.calculating = true;

				// Every list and counter is reset together. vertexCount, solidVertexCount and
				// triggerVertexCount must start at 0, because each becomes the first triangle
				// index into its freshly emptied list.
				this.verticeList.Clear();
				for(int i=0; i<materialCount; i++)
				{
					this.faceList[i].Clear();
				}
				this.uvList.Clear();
				
				this.solidColliderVerticesList.Clear();
				this.solidColliderFacesList.Clear();
				this.triggerColliderVerticesList.Clear();
				this.triggerColliderFacesList.Clear();
				
				this.vertexCount = this.solidVertexCount = this.triggerVertexCount = 0;
				
				// These four hold the texture directions for the current block's side faces. They
				// change only for ordinary blocks whose GetBlockDirection is one of the four
				// horizontal directions; for any other value the previous block's choice carries
				// over.
				Direction uvDirection = Direction.Front;
				Direction leftDirection = Direction.Left;
				Direction rightDirection = Direction.Right;
				Direction rearDirection = Direction.Back;

				// Walks y from maxBlockHeight down to 0 inclusive, and x and z across the full
				// chunk width. The order only decides where vertices sit in the lists, not which
				// faces appear.
				for(int y = chunk.maxBlockHeight; y >-1; y--)
					for(int x=0; x<ChunkManager.Instance.chunkWidth; x++)
						for(int z=0; z<ChunkManager.Instance.chunkWidth; z++){

							BlockType blockType = this.chunk.GetBlockTypeSimple(x,y,z); 
							// The Block record supplies transparency, colliderType, customMesh and
							// materialIndex for everything emitted for this cell.
							Block block = BlockDatabase.Instance.GetBlock(blockType);

							// Water is checked first, so it gets its own shape whatever its enum
							// value is.
							if(blockType == BlockType.PlayerPlacedWater)
							{
								this.CreateWaterBlock(block, x, y, z);
							}
							else if(blockType.CompareTo(BlockType.Uncalculated) > 0)
							{
								if(!block.customMesh)
								{
									Transparency transparency = block.transparency;
									ColliderType colliderType = block.colliderType;
									var direction = this.chunk.GetBlockDirection(x,y,z);
									// Remaps textures, not geometry. For example, a block facing
									// Back shows its Back texture on the +z face, its Right
									// texture on the -x face, its Left texture on the +x face and
									// its Front texture on the -z face.
									switch(direction){
										case Direction.Front: uvDirection = Direction.Front; leftDirection = Direction.Left; rightDirection = Direction.Right; rearDirection = Direction.Back; break;
										case Direction.Back: uvDirection = Direction.Back; leftDirection = Direction.Right; rightDirection = Direction.Left; rearDirection = Direction.Front; break;
										case Direction.Left: uvDirection = Direction.Left; leftDirection = Direction.Front; rightDirection = Direction.Back; rearDirection = Direction.Right; break;
										case Direction.Right: uvDirection = Direction.Right; leftDirection = Direction.Back; rightDirection = Direction.Front; rearDirection = Direction.Left; break;
									}
									
									// Each face is emitted only if CheckAdjacent allows it. A
									// Transparent block also gets a second quad on the same
									// corners with reversed winding, so the face is drawn from
									// inside too; that copy adds no collider.
									if(this.CheckAdjacent(x,y,z, Direction.Front, transparency)){
										this.CreateFrontFace(block, x,y,z, colliderType, uvDirection);
										if(transparency == Transparency.Transparent){
											this.CreateFlippedFrontFace(block, x,y,z, uvDirection);
										}
									}
									
									if(this.CheckAdjacent(x,y,z, Direction.Back, transparency)){
										this.CreateBackFace(block, x,y,z, colliderType, rearDirection);
										if(transparency == Transparency.Transparent){
											this.CreateFlippedBackFace(block, x,y,z, rearDirection);
										}
									}
									
									if(this.CheckAdjacent(x,y,z, Direction.Top, transparency)){
										// Top and bottom always use the fixed Top and Bottom
										// textures, whatever the block's direction.
										this.CreateTopFace(block, x,y,z, colliderType, Direction.Top);
										if(transparency == Transparency.Transparent){
											this.CreateFlippedTopFace(block, x,y,z);
										}
									}

									if(this.CheckAdjacent(x,y,z, Direction.Bottom, transparency)){
										this.CreateBottomFace(block, x,y,z, colliderType, Direction.Bottom);
										if(transparency == Transparency.Transparent){
											this.CreateFlippedBottomFace(block, x,y,z);
										}
									}
									
									if(this.CheckAdjacent(x,y,z, Direction.Left, transparency)){
										this.CreateLeftFace(block, x,y,z, colliderType, leftDirection);
										if(transparency == Transparency.Transparent){
											this.CreateFlippedLeftFace(block, x,y,z, leftDirection);
										}
									}
									
									if(this.CheckAdjacent(x,y,z, Direction.Right, transparency)){
										this.CreateRightFace(block, x,y,z, colliderType, rightDirection);
										if(transparency == Transparency.Transparent){
											this.CreateFlippedRightFace(block, x,y,z, rightDirection);
										}
									}
									
									blockCount++;
								}
								else
								{
									// A custom-mesh block is skipped entirely, collider included,
									// when all six neighbours are Solid.
									if(!CheckAllAdjacent(x,y,z))
									{
										this.CreateCustomMesh(block, x, y, z);
									}
								}
							}
						}
				
				// From here the lists are copied into the arrays BuildMesh reads, each array
				// taking its list's exact length.
				this.vertices = null;
				this.vertices = this.verticeList.ToArray();
				if(this.vertices == null) this.vertices = new Vector3[0];
				
				if(this.faces == null){
					// The outer array is sized to the number of material lists. Each inner array
					// is allocated fresh at its list's count, so a material with no faces gives an
					// empty triangle array.
					this.faces = new int[this.faceList.Count][];
				}else{
					Array.Resize(ref this.faces, this.faceList.Count);
				}
				for(var i=0; i<this.faces.Length; i++){
					this.faces[i] = new int[this.faceList[i].Count];
					for(var j=0; j<this.faces[i].Length; j++){
						this.faces[i][j] = this.faceList[i][j];
					}
				}
				
				// Array.Resize allocates a new array only when the length changes, so each
				// collider array ends at exactly its list's count before the element copy.
				if(this.solidColliderVertices == null){
					this.solidColliderVertices = new Vector3[this.solidColliderVerticesList.Count];
				}else{
					Array.Resize(ref this.solidColliderVertices, this.solidColliderVerticesList.Count);
				}
				for(var i=0; i<this.solidColliderVertices.Length; i++){
					this.solidColliderVertices[i] = this.solidColliderVerticesList[i];
				}
				
				if(this.triggerColliderVertices == null){
					this.triggerColliderVertices = new Vector3[this.triggerColliderVerticesList.Count];
				}else{
					Array.Resize(ref this.triggerColliderVertices, this.triggerColliderVerticesList.Count);
				}
				for(var i=0; i<this.triggerColliderVertices.Length; i++){
					this.triggerColliderVertices[i] = this.triggerColliderVerticesList[i];
				}
				
				if(this.solidColliderFaces == null){
					this.solidColliderFaces = new int[this.solidColliderFacesList.Count];
				}else{
					Array.Resize(ref this.solidColliderFaces, this.solidColliderFacesList.Count);
				}
				for(var i=0; i<this.solidColliderFaces.Length; i++){
					this.solidColliderFaces[i] = this.solidColliderFacesList[i];
				}
				
				if(this.triggerColliderFaces == null){
					this.triggerColliderFaces = new int[this.triggerColliderFacesList.Count];
				}else{
					Array.Resize(ref this.triggerColliderFaces, this.triggerColliderFacesList.Count);
				}
				for(var i=0; i<this.triggerColliderFaces.Length; i++){
					this.triggerColliderFaces[i] = this.triggerColliderFacesList[i];
				}
				
				// calculating is cleared and the chunk flagged only after every array has been
				// filled.
				this.calculating = false;
				this.chunk.meshNeedsBuilt = true;
				return true;
			}catch(Exception){ 
				// Catches any exception; the chunk is not flagged and the caller sees false.
				this.calculating = false;
				return false;
			}
		}
		
		/* The meat */
		////////////////////////////////////////////////////////////////////////////////////////////////
		private bool CheckAdjacent(int x, int y, int z, Direction direction, Transparency transparency){
			// Decides whether the face of cell (x,y,z) toward direction is drawn by looking at the
			// neighbour cell through GetBlockType. The rules are checked in this order: an air
			// neighbour, a neighbour type below PlayerPlacedWater, a missing block record, then
			// the transparency pair.
			Index index = Index.GetAdjacentIndex(x, y, z, direction);
			BlockType blockType = chunk.GetBlockType(index.X, index.Y, index.Z); 
			
			// A face toward air is shown, transparent blocks included; air cells pass through here too
			// and show none toward air.
			if(blockType == BlockType.Air) return chunk.GetBlockTypeSimple(x,y,z) != BlockType.Air;
			// Enum values are compared, so any neighbour type ordered below PlayerPlacedWater
			// always exposes the face, whatever its transparency.
			if(blockType.CompareTo(BlockType.PlayerPlacedWater) < 0) return true;
			
			Block block = BlockDatabase.Instance.GetBlock(blockType);
			Transparency adjacentTransparency; 
			
			// A null lookup logs an error and hides the face, so the walk carries on for the rest
			// of the chunk.
			if(block != null){
				adjacentTransparency = block.transparency;
			}else{
				Debug.LogError("Null block!");
				return false;
			}
			
			// A Transparent block shows no face toward a non-air neighbour of these types, so two
			// Transparent blocks side by side draw nothing between them. Any other block shows the
			// face unless the neighbour is Solid. For example, a Solid block beside a Transparent
			// one draws its face, while the Transparent one draws none toward it.
			return transparency == Transparency.Transparent ? false : adjacentTransparency == Transparency.Solid ? false : true;
		}
		
		public bool CheckAllAdjacent(int x, int y, int z){
			// Uses Direction values 0 through 5 as the six neighbours; the first neighbour that is
			// not Solid ends the check with false.
			for(int i=0; i<6; i++){
				if(BlockDatabase.Instance.GetBlock(chunk.GetBlockType(Index.GetAdjacentIndex(x,y,z,(Direction)i))).transparency != Transparency.Solid)
					return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Must run right after the four corners of a face are added. GenerateColliderFace copies
		/// the last four render vertices, and AddUVS then advances vertexCount by four. Only Cube
		/// collider types give ordinary faces a collider quad, sent to the trigger or solid set by
		/// colliderIsTrigger.
		/// </summary>
		private void AddColliderAndUVS(Block block, ColliderType colliderType, Direction uvDirection){
			if(colliderType == ColliderType.Cube){
				if(block.colliderIsTrigger){
					this.GenerateColliderFace(ref this.triggerColliderVerticesList, ref this.triggerColliderFacesList, ref this.triggerVertexCount);
				}else{
					this.GenerateColliderFace(ref this.solidColliderVerticesList, ref this.solidColliderFacesList, ref this.solidVertexCount);
				}
			}
			this.AddUVS(block, uvDirection);
			
			// Beyond 65530 render vertices, CreateNewMeshObject is called; it only logs an error,
			// and the face stays in the same lists.
			if(this.verticeList.Count > 65530) this.CreateNewMeshObject();
		}
		
		/* Rotated meshes */
		private void CreateBackFace(Block block, int x, int y, int z, ColliderType colliderType, Direction uvDirection){
			this.CreateBackFace(x,y,z);
			this.AddColliderAndUVS(block, colliderType, uvDirection);
		}
		
		/// <summary>
		/// Corners go in the order AddUVS expects: its triangles (0,1,3) and (1,2,3) come out
		/// clockwise seen from outside the cell, which Unity treats as the front. UV (0,0) lands on
		/// corner 0. Every other face builder orders its own side the same way.
		/// </summary>
		private void CreateBackFace(int x, int y, int z){
			verticeList.Add(new Vector3(x + 0.5f, y - 0.5f, z - 0.5f));
			verticeList.Add(new Vector3(x - 0.5f, y - 0.5f, z - 0.5f));
			verticeList.Add(new Vector3(x - 0.5f, y + 0.5f, z - 0.5f));
			verticeList.Add(new Vector3(x + 0.5f, y + 0.5f, z - 0.5f));
		}
		
		/// <summary>
		/// Uses the same corners as the outward back face. AddFlippedUVS reverses the winding so
		/// the quad faces into the cell and runs v from 1 down to 0. The other flipped builders
		/// work the same way.
		/// </summary>
		private void CreateFlippedBackFace(Block block, int x, int y, int z, Direction uvDirection){
			this.CreateBackFace(x,y,z);
			this.AddFlippedUVS(block, ChunkManager.Instance.GetTextureIndex(block, uvDirection));
		}
		
		private void CreateFrontFace(Block block, int x, int y, int z, ColliderType colliderType, Direction uvDirection){
			this.CreateFrontFace(x,y,z);
			this.AddColliderAndUVS(block, colliderType, uvDirection);			
		}
		
		private void CreateFrontFace(int x, int y, int z){
			verticeList.Add(new Vector3(x - 0.5f, y - 0.5f, z + 0.5f));
			verticeList.Add(new Vector3(x + 0.5f, y - 0.5f, z + 0.5f));
			verticeList.Add(new Vector3(x + 0.5f, y + 0.5f, z + 0.5f));
			verticeList.Add(new Vector3(x - 0.5f, y + 0.5f, z + 0.5f));
		}
		
		private void CreateFlippedFrontFace(Block block, int x, int y, int z, Direction uvDirection){
			this.CreateFrontFace(x,y,z);
			this.AddFlippedUVS(block, ChunkManager.Instance.GetTextureIndex(block, uvDirection));
		}
		
		private void CreateTopFace(Block block, int x, int y, int z, ColliderType colliderType, Direction uvDirection){
			this.CreateTopFace(x,y,z);
			this.AddColliderAndUVS(block, colliderType, uvDirection);			
		}
		
		/// <summary>
		/// The top face lies at y+0.5, with corners running from the +z edge to the -z edge, so its
		/// winding is clockwise seen from above.
		/// </summary>
		private void CreateTopFace(int x, int y, int z){
			verticeList.Add(new Vector3(x - 0.5f, y + 0.5f, z + 0.5f));
			verticeList.Add(new Vector3(x + 0.5f, y + 0.5f, z + 0.5f));
			verticeList.Add(new Vector3(x + 0.5f, y + 0.5f, z - 0.5f));
			verticeList.Add(new Vector3(x - 0.5f, y + 0.5f, z - 0.5f));
		}
		
		private void CreateFlippedTopFace(Block block, int x, int y, int z){
			this.CreateTopFace(x,y,z);
			this.AddFlippedUVS(block, ChunkManager.Instance.GetTextureIndex(block, Direction.Top));
		}
		
		private void CreateBottomFace(Block block, int x, int y, int z, ColliderType colliderType, Direction uvDirection){
			this.CreateBottomFace(x,y,z);
			this.AddColliderAndUVS(block, colliderType, uvDirection);			
		}
		
		/// <summary>
		/// The bottom face lies at y-0.5 with its corners mirrored in z against the top, so it is
		/// clockwise seen from below.
		/// </summary>
		private void CreateBottomFace(int x, int y, int z){
			verticeList.Add(new Vector3(x - 0.5f, y - 0.5f, z - 0.5f));
			verticeList.Add(new Vector3(x + 0.5f, y - 0.5f, z - 0.5f));
			verticeList.Add(new Vector3(x + 0.5f, y - 0.5f, z + 0.5f));
			verticeList.Add(new Vector3(x - 0.5f, y - 0.5f, z + 0.5f));
		}
		
		private void CreateFlippedBottomFace(Block block, int x, int y, int z){
			this.CreateBottomFace(x,y,z);
			this.AddFlippedUVS(block, ChunkManager.Instance.GetTextureIndex(block, Direction.Bottom));
		}
		
		private void CreateRightFace(Block block, int x, int y, int z, ColliderType colliderType, Direction uvDirection){
			this.CreateRightFace(x,y,z);
			this.AddColliderAndUVS(block, colliderType, uvDirection);			
		}
		
		private void CreateRightFace(int x, int y, int z){
			verticeList.Add(new Vector3(x + 0.5f, y - 0.5f, z + 0.5f));
			verticeList.Add(new Vector3(x + 0.5f, y - 0.5f, z - 0.5f));
			verticeList.Add(new Vector3(x + 0.5f, y + 0.5f, z - 0.5f));
			verticeList.Add(new Vector3(x + 0.5f, y + 0.5f, z + 0.5f));
		}
		
		private void CreateFlippedRightFace(Block block, int x, int y, int z, Direction uvDirection){
			this.CreateRightFace(x,y,z);
			this.AddFlippedUVS(block, ChunkManager.Instance.GetTextureIndex(block, uvDirection));
		}
		
		private void CreateLeftFace(Block block, int x, int y, int z, ColliderType colliderType, Direction uvDirection){
			this.CreateLeftFace(x,y,z);
			this.AddColliderAndUVS(block, colliderType, uvDirection);			
		}
		
		private void CreateLeftFace(float x, float y, float z){
			verticeList.Add(new Vector3(x - 0.5f, y - 0.5f, z - 0.5f));		
			verticeList.Add(new Vector3(x - 0.5f, y - 0.5f, z + 0.5f));		
			verticeList.Add(new Vector3(x - 0.5f, y + 0.5f, z + 0.5f));		
			verticeList.Add(new Vector3(x - 0.5f, y + 0.5f, z - 0.5f));
		}
		
		private void CreateFlippedLeftFace(Block block, int x, int y, int z, Direction uvDirection){
			this.CreateLeftFace(x,y,z);
			this.AddFlippedUVS(block, ChunkManager.Instance.GetTextureIndex(block, uvDirection));
		}
		
		/* UVS */
		//////////////////////////////////////////////////////////
		private void AddUVS(Block block, Direction direction){
			// Looks up the texture index for this face direction, then builds the UVs and
			// triangles with the overload below.
			this.AddUVS(block, ChunkManager.Instance.GetTextureIndex(block, direction));
		}
		
		/// <summary>
		/// This adds the UVs and the two triangles, (0,1,3) and (1,2,3), for the last four vertices
		/// added. vertexCount moves forward by 4, so it must be called exactly once per quad.
		/// </summary>
		private void AddUVS(Block block, int textureIndex){
			this.uvList.Add(new Vector3(0f, 0f, textureIndex));
			this.uvList.Add(new Vector3(1f, 0f, textureIndex));
			this.uvList.Add(new Vector3(1f, 1f, textureIndex));
			this.uvList.Add(new Vector3(0f, 1f, textureIndex));
			
			this.faceList[block.materialIndex].Add(this.vertexCount); 	
			this.faceList[block.materialIndex].Add(this.vertexCount+1); 	
			this.faceList[block.materialIndex].Add(this.vertexCount+3); 	
			this.faceList[block.materialIndex].Add(this.vertexCount+1); 	
			this.faceList[block.materialIndex].Add(this.vertexCount+2); 	
			this.faceList[block.materialIndex].Add(this.vertexCount+3);
			this.vertexCount += 4;
		}

		/// <summary>
		/// Same triangles and vertexCount step as the plain AddUVS, but u runs only to xScale. A
		/// strip narrower than a cell therefore samples that fraction of the texture instead of
		/// squeezing all of it; for example, xScale 0.1 gives u from 0 to 0.1.
		/// </summary>
		private void AddUVS(Block block, int textureIndex, float xScale)
		{
			this.uvList.Add(new Vector3(0f, 0f, textureIndex));
			this.uvList.Add(new Vector3(xScale, 0f, textureIndex));
			this.uvList.Add(new Vector3(xScale, 1f, textureIndex));
			this.uvList.Add(new Vector3(0f, 1f, textureIndex));

			this.faceList[block.materialIndex].Add(this.vertexCount); 	
			this.faceList[block.materialIndex].Add(this.vertexCount+1); 	
			this.faceList[block.materialIndex].Add(this.vertexCount+3); 	
			this.faceList[block.materialIndex].Add(this.vertexCount+1); 	
			this.faceList[block.materialIndex].Add(this.vertexCount+2); 	
			this.faceList[block.materialIndex].Add(this.vertexCount+3);
			this.vertexCount += 4;
		}

		/// <summary>
		/// Reverses the winding to (3,2,1) and (3,1,0), turning the quad to face the other way, and
		/// lists v as 1,1,0,0. Like AddUVS it advances vertexCount by four and must follow its four
		/// corners directly.
		/// </summary>
		private void AddFlippedUVS(Block block, int textureIndex){
			this.uvList.Add(new Vector3(0f, 1f, textureIndex));
			this.uvList.Add(new Vector3(1f, 1f, textureIndex));
			this.uvList.Add(new Vector3(1f, 0f, textureIndex));
			this.uvList.Add(new Vector3(0f, 0f, textureIndex));
			
			this.faceList[block.materialIndex].Add(this.vertexCount+3);
			this.faceList[block.materialIndex].Add(this.vertexCount+2);
			this.faceList[block.materialIndex].Add(this.vertexCount+1);
			this.faceList[block.materialIndex].Add(this.vertexCount+3);
			this.faceList[block.materialIndex].Add(this.vertexCount+1);
			this.faceList[block.materialIndex].Add(this.vertexCount);
			this.vertexCount += 4;
		}

		/// <summary>
		/// Reads from verticeList; the vertices parameter is the collider list being filled. It
		/// must follow a quad's four corners before anything else is added. Example: with a counter
		/// of 8 the indices are 8,9,11,9,10,11 and the counter becomes 12.
		/// </summary>
		private void GenerateColliderFace(ref List<Vector3> vertices, ref List<int> faceList, ref int vertexCount){
			vertices.Add(verticeList[verticeList.Count-4]);
			vertices.Add(verticeList[verticeList.Count-3]);
			vertices.Add(verticeList[verticeList.Count-2]);
			vertices.Add(verticeList[verticeList.Count-1]);
			
			faceList.Add(vertexCount+0);
			faceList.Add(vertexCount+1);
			faceList.Add(vertexCount+3);
			faceList.Add(vertexCount+1);
			faceList.Add(vertexCount+2);
			faceList.Add(vertexCount+3);
			vertexCount = vertexCount + 4;
		}
		
		/* Special Blocks */
		///////////////////////////////////////////////////////////
		private void CreateWaterBlock(Block block, int x, float y, int z){
			// Builds one water cell from column heights rather than from the block grid alone. It
			// reads this column's height and the eight surrounding columns' heights from
			// WaterManager, makes them relative to the cell and derives four top corner heights.
			// It then moves the corners and four edge offsets by WaterOverlapWidth according to
			// nearby water, air and drops. Side quads follow, and the top surface comes last.
			// Every quad uses the Top texture and gets a trigger collider, never a solid one.
			int textureIndex = ChunkManager.Instance.GetTextureIndex(block, Direction.Top);
			
			float[] waterHeight = new float[8];
			float[] cornerHeight = new float[4];
			bool[] waterOverlap = new bool[4];

			bool[] sideIsAir = new bool[8];
			bool[] airAdjacent = new bool[8];
			bool[] sideIsBlock = new bool[8];

			Block tempBlock;
			
			int count = 0;
			
			// WaterManager heights are absolute, indexed by world column, which is the chunk
			// origin plus the local coordinates. Taking off the chunk's base makes them local, and
			// the next subtraction makes the height relative to this block.
			float currentWaterHeight = WaterManager.Instance.GetWaterHeight(chunk.indexX + x, chunk.indexZ + z) - chunk.indexY; 
			float tempHeight = 0, frontEdgeOffset = 0, rightEdgeOffset = 0, leftEdgeOffset = 0, backEdgeOffset = 0;
			
			// Example: a WaterManager height of 12 in a chunk whose indexY is 8, at y 3, gives
			// 12-8-3 = 1, a surface one unit above the cell's own y.
			currentWaterHeight -= y;
			
			// i is the z offset from +1 down to -1 and j the x offset from -1 to +1. Skipping the
			// centre, count walks the slots from ForwardLeft through BackRight.
			for(int i = 1; i > -2; i--)
			{ 
				for(int j = -1; j < 2; j++)
				{
					if(i == 0 && j == 0) continue;
					
					tempHeight = WaterManager.Instance.GetWaterHeight(chunk.indexX + x + j, chunk.indexZ + z + i) - chunk.indexY; 
					
					// Only a neighbour column with water above the chunk base takes this branch.
					if(tempHeight > 0)
					{
						waterHeight[count] = tempHeight;
						
						// A neighbour whose surface lies in a lower whole layer counts as 0,
						// meaning no water beside this cell. Otherwise its height is made relative
						// and kept at 0 or more. Example at y 3: a local height of 2.7 floors to
						// 2, below 3, giving 0; a height of 3.4 gives 0.4.
						if(Mathf.FloorToInt(y) > Mathf.FloorToInt(waterHeight[count]))
						{ 
							waterHeight[count] = 0;
						}
						else
						{
							waterHeight[count] -= y;
							
							if(waterHeight[count] < 0)
								waterHeight[count] = 0;
						}
					}
					else // no water so check block for decoration check
					{
						// With no water, the neighbour copies this block's own height.
						// sideIsAir is true when the cell beside is air. sideIsBlock
						// is true when it holds something other than air or Uncalculated.
						// airAdjacent is true when the cell below that neighbour is air or a
						// decoration, so the water can spill down there.
						tempBlock = chunk.GetBlock(x + j, (int)y, z + i);
						
						sideIsAir[count] = tempBlock.type == BlockType.Air ? true : false;
						sideIsBlock[count] = tempBlock.type != BlockType.Air && tempBlock.type != BlockType.Uncalculated ? true : false;
						
						waterHeight[count] = currentWaterHeight;
						
						tempBlock = chunk.GetBlock(x + j, (int)y-1, z + i);
						
						if(tempBlock.type == BlockType.Air || tempBlock.isDecoration)
							airAdjacent[count] = true;
					}
					
					count++;
				}
			}
			
			// Corner 0 is front-left, 1 front-right, 2 back-left and 3 back-right, each built from
			// its three neighbouring slots plus this cell. A corner is 0 when any of those three
			// is 0. Otherwise it takes the largest height and, above 1, is lowered by 1 with
			// waterOverlap set. Example: 1.5, 1.2 and 1.0 with an own height of 1.0 give 1.5,
			// stored as 0.5 with overlap.
			if(waterHeight[ForwardLeft] == 0 || waterHeight[Forward] == 0 || waterHeight[Left] == 0) // Forward Left	
			{ 	
				cornerHeight[0] = 0; 
			}
			else
			{
				cornerHeight[0] = Mathf.Max(new float[] { waterHeight[ForwardLeft], waterHeight[Forward], waterHeight[Left], currentWaterHeight });
				
				// add water overlay to create a smooth transition between different water heights
				if(cornerHeight[0] > 1)
				{
					cornerHeight[0]--;
					waterOverlap[0] = true;		
				}
			}
			
			if(waterHeight[Forward] == 0 || waterHeight[ForwardRight] == 0 || waterHeight[Right] == 0) // Forward Right
			{
				cornerHeight[1] = 0;
			}
			else
			{
				cornerHeight[1] = Mathf.Max(new float[] { waterHeight[Forward], waterHeight[ForwardRight], waterHeight[Right], currentWaterHeight });
				
				if(cornerHeight[1] > 1)
				{
					cornerHeight[1]--;
					waterOverlap[1] = true;					
				}
			}
			
			if(waterHeight[Left] == 0 || waterHeight[BackLeft] == 0 || waterHeight[Back] == 0) // Back Left
			{
				cornerHeight[2] = 0;
			}
			else
			{
				cornerHeight[2] = Mathf.Max(new float[] { waterHeight[Left], waterHeight[BackLeft], waterHeight[Back], currentWaterHeight });
				
				if(cornerHeight[2] > 1)
				{
					cornerHeight[2]--;
					waterOverlap[2] = true;					
				}
			}
			
			if(waterHeight[Right] == 0 || waterHeight[Back] == 0 || waterHeight[BackRight] == 0) // Back Right
			{
				cornerHeight[3] = 0;
			}
			else
			{
				cornerHeight[3] = Mathf.Max(new float[] { waterHeight[Right], waterHeight[Back], waterHeight[BackRight], currentWaterHeight });
				
				if(cornerHeight[3] > 1)
				{
					cornerHeight[3]--;	
					waterOverlap[3] = true;										
				}
			}
			// Lowers y by half a cell so it marks the cell's floor, since the face builders centre
			// cells on whole numbers. Top corners then sit at y plus cornerHeight.
			y -= .5f;
			
			// Each top corner is an offset from the cell's centre column, starting on the cell
			// edge at ±0.5 with no lift. The branches below pull a corner to 0.4, push it to 0.6
			// or lift it by WaterOverlapWidth, and the edge offsets shift the side quads likewise.
			// They run in order and later ones overwrite earlier ones, so moving a branch changes
			// the shape.
			Vector3 forthTopRight = new Vector3(0.5f, 0, 0.5f);
			Vector3 forthTopLeft = new Vector3(-0.5f, 0, 0.5f);
			Vector3 backTopRight = new Vector3(0.5f, 0, -0.5f);
			Vector3 backTopLeft = new Vector3(-0.5f, 0, -0.5f);
			
			// When both right corners step up to taller water, the right top edge is pulled in to
			// 0.4, where the step quad at x+0.4 emitted further down meets it. The next three
			// pairs do the same for the left, front and back edges.
			if(waterOverlap[1] && waterOverlap[3])
			{
				rightEdgeOffset = -WaterOverlapWidth;
				forthTopRight.x -= WaterOverlapWidth;
				backTopRight.x -= WaterOverlapWidth;
			}
			if(waterOverlap[0] && waterOverlap[2])
			{
				leftEdgeOffset = WaterOverlapWidth;
				forthTopLeft.x += WaterOverlapWidth;
				backTopLeft.x += WaterOverlapWidth;
			}
			
			if(waterOverlap[0] && waterOverlap[1])
			{
				frontEdgeOffset = -WaterOverlapWidth;
				forthTopLeft.z -= WaterOverlapWidth;
				forthTopRight.z -= WaterOverlapWidth;
				
				// Within the front pair, a shallow front-right neighbour pushes the right corners
				// out to 0.6 unless blocks stand both there and to the right. Shallow water both
				// to the left and front-left moves the left corners out to -0.6.
				if(waterHeight[ForwardRight] > 0 && waterHeight[ForwardRight] < 1)	
				{
					if(!sideIsBlock[ForwardRight] || !sideIsBlock[Right])
					{
						backTopRight.x = forthTopRight.x = 0.6f;
					}
				}
				
				if(waterHeight[ForwardLeft] < 1 && waterHeight[Left] < 1)
				{
					leftEdgeOffset = -WaterOverlapWidth;
					forthTopLeft.x = backTopLeft.x = -0.6f;
				}
			}
			
			if(waterOverlap[2] && waterOverlap[3])
			{
				backEdgeOffset = WaterOverlapWidth;
				backTopLeft.z += WaterOverlapWidth;
				backTopRight.z = -0.4f;
			}
			
			// A lone overlap at one corner: each of the four cases below reshapes only the corners
			// near that corner and sets two edge offsets.
			if(waterOverlap[0] && !waterOverlap[1] && !waterOverlap[2] && !waterOverlap[3])
			{
				leftEdgeOffset = WaterOverlapWidth;
				frontEdgeOffset = -WaterOverlapWidth;
				backTopLeft.x = -0.4f;
				forthTopLeft.x = -0.4f;
				forthTopLeft.z = 0.4f;
				forthTopRight.z = 0.4f;
			}
			
			if(waterOverlap[2] && !waterOverlap[0] && !waterOverlap[1] && !waterOverlap[3]) 
			{
				rightEdgeOffset = WaterOverlapWidth;
				frontEdgeOffset = -WaterOverlapWidth;
				backTopRight.x = 0.6f;
				forthTopRight.x = 0.6f;
				forthTopRight.z = 0.6f;
				forthTopLeft.z = 0.6f;
			}
			
			if(waterOverlap[1] && !waterOverlap[0] && !waterOverlap[2] && !waterOverlap[3])
			{
				rightEdgeOffset = WaterOverlapWidth;
				frontEdgeOffset = -WaterOverlapWidth;
				backTopRight.x = 0.4f;
				forthTopRight.x = 0.4f;
				forthTopRight.z = 0.4f;
				backTopLeft.z = -.5f;
			}
			
			if(waterOverlap[3] && !waterOverlap[0] && !waterOverlap[1] && !waterOverlap[2])
			{
				rightEdgeOffset = WaterOverlapWidth;
				frontEdgeOffset = -WaterOverlapWidth;
				forthTopRight.x = 0.4f;
				backTopRight.x = 0.4f;
				backTopRight.z = -0.4f;
				backTopLeft.z = -0.4f;
			}
			
			/* cut corner off where waterfalls overlap	*/
			if(waterHeight[Forward] > 1 && waterHeight[ForwardRight] < 1 && waterHeight[Left] < 1 && frontEdgeOffset < 0)
				rightEdgeOffset = WaterOverlapWidth;
			
			// Each of these tests pairs a side taller than one unit with a shorter diagonal and
			// side, and moves the matching edge offset, and sometimes a corner, by
			// WaterOverlapWidth.
			if(waterHeight[BackLeft] < 1 && waterHeight[Back] < 1 && waterHeight[Left] > 1)
				backEdgeOffset = -WaterOverlapWidth;
			
			if(waterHeight[Right] > 1 && waterHeight[BackRight] < 1 && waterHeight[Back] < 1)
			{
				backEdgeOffset = -WaterOverlapWidth;
				backTopRight.z = -0.6f;
			}
			
			if(waterHeight[Right] > 1 && waterHeight[ForwardRight] < 1 && waterHeight[Forward] < 1)
			{
				frontEdgeOffset = WaterOverlapWidth;
				forthTopRight.z = 0.6f;
				forthTopLeft.z = 0.6f;
			}
			
			if(waterHeight[Back] > 1 & waterHeight[BackLeft] < 1 && waterHeight[Left] < 1)
			{
				leftEdgeOffset = -WaterOverlapWidth;
				forthTopLeft.x = backTopLeft.x = -0.6f;
			}
			
			if(sideIsAir[Forward])
			{
				// Toward an air cell, the front corners go out to 0.6 to meet the front wall quad
				// emitted later at z+0.6, and a side with water height 0 also gets its edge offset
				// set. The back, left and right cases below do the same for their sides and also
				// clear the corner lift.
				frontEdgeOffset = WaterOverlapWidth;
				forthTopLeft.z = 0.6f;
				forthTopRight.z = 0.6f;
				
				if(waterHeight[Right] == 0)
					rightEdgeOffset = WaterOverlapWidth;
				
				if(waterHeight[Left] == 0)
					leftEdgeOffset = WaterOverlapWidth;
			}
			
			if(sideIsAir[Back])
			{
				backEdgeOffset = -WaterOverlapWidth;
				backTopLeft.y = 0;
				backTopRight.y = 0;
				backTopLeft.z = -0.6f;
				backTopRight.z = -0.6f;
				
				if(waterHeight[Right] == 0)
					rightEdgeOffset = WaterOverlapWidth;
				
				if(waterHeight[Left] == 0)
					leftEdgeOffset = WaterOverlapWidth;
			}
			
			if(sideIsAir[Left])
			{
				leftEdgeOffset = -WaterOverlapWidth;
				backTopLeft.y = 0;
				forthTopLeft.y = 0;
				backTopLeft.x = -0.6f;
				forthTopLeft.x = -0.6f;
				
			}
			
			if(sideIsAir[Right])
			{
				rightEdgeOffset = WaterOverlapWidth;
				forthTopRight.y = 0;
				backTopRight.y = 0;
				forthTopRight.x = 0.6f;
				backTopRight.x = 0.6f;
				
				if(waterOverlap[1])
				{
					forthTopRight.z = .5f;
				}
			}
			
			// if point walling
			
			if(waterHeight[ForwardLeft] == 0 && waterHeight[Left] > 0 && waterHeight[Forward] > 0)
			{
				// When the diagonal column has no water at this level but both sides do, the
				// shared corner is pushed out diagonally to (-0.6, 0.6) and lifted by
				// WaterOverlapWidth. The three other diagonal tests below follow the same rule for
				// their corners.
				forthTopLeft.x = -0.6f;
				forthTopLeft.y = WaterOverlapWidth;
				forthTopLeft.z = 0.6f;
			}
			
			if(waterHeight[ForwardLeft] > 1 && waterHeight[Forward] < 1)
			{
				forthTopRight.z = .5f;
			}
			
			if(waterHeight[BackLeft] == 0 && waterHeight[Left] > 0 && waterHeight[Back] > 0)
			{
				backTopLeft.x = -0.6f;
				backTopLeft.y = WaterOverlapWidth;
				backTopLeft.z = -0.6f;
			}
			
			if(waterHeight[Left] > 1 && waterHeight[Back] < 1)
			{
				backTopLeft.z = -0.6f;
			}
			
			if(waterHeight[ForwardRight] == 0 && waterHeight[Right] > 0 && waterHeight[Forward] > 0)
			{
				forthTopRight.x = 0.6f;
				forthTopRight.y = WaterOverlapWidth;
				forthTopRight.z = 0.6f;
			}
			
			if(waterHeight[BackRight] == 0 && waterHeight[Right] > 0 && waterHeight[Back] > 0)
			{
				backTopRight.x = 0.6f;
				backTopRight.y = WaterOverlapWidth;
				backTopRight.z = -0.6f;
			}
			
			/*
			 *	Shunt
			 */
			
			if(waterHeight[Right] == 0 || airAdjacent[Right])
 			{
				// When the right side has water height 0 or drops, both right corners go out to
				// x+0.6. They are lifted by WaterOverlapWidth where the nearby cells are not air,
				// and diagonal water pulls their z back to ±0.4 unless blocks stand on both cells.
				// The left block mirrors this.
				forthTopRight.x = 0.6f;
				
				if(waterHeight[ForwardRight] > 0 && !sideIsAir[ForwardRight])
				{
					if(!sideIsBlock[ForwardRight] || !sideIsBlock[Right])
					{
						forthTopRight.z = 0.4f;	
					}	
				}
				
				backTopRight.x = 0.6f;
				
				if(!sideIsAir[Right] || airAdjacent[Right])
				{
					if(!sideIsAir[BackRight] && !airAdjacent[Back])
						backTopRight.y = WaterOverlapWidth;
					
					if(!sideIsAir[ForwardRight] && waterHeight[Right] == 0)
						forthTopRight.y = WaterOverlapWidth;
				}
				
				if(waterHeight[BackRight] > 0 && !sideIsAir[BackRight])
					backTopRight.z = -0.4f;
			}
			
			if(waterHeight[Left] == 0 || airAdjacent[Left])
			{
				forthTopLeft.x = -0.6f;
				
				if(waterHeight[ForwardLeft] > 0 && !sideIsAir[ForwardLeft])
				{
					if(!sideIsBlock[ForwardLeft] || !sideIsBlock[Left])
					{
						forthTopLeft.z = .4f; 
					}	
				} 
				
				backTopLeft.x = -0.6f;
				
				if(!sideIsAir[Left] || airAdjacent[Left])
				{
					if(!sideIsAir[BackLeft] && !airAdjacent[Back])
						backTopLeft.y = WaterOverlapWidth;
					
					if(!sideIsAir[ForwardLeft] && waterHeight[Left] == 0)
						forthTopLeft.y = WaterOverlapWidth;
				}
				
				if(waterHeight[BackLeft] > 0 && !sideIsAir[BackLeft])
					backTopLeft.z = -0.4f;
			}
			
			if(waterHeight[Back] == 0 || airAdjacent[Back])
			{
				// When the back side has water height 0 or drops, the back offset is cleared and
				// both back corners go out to z-0.6, each lifted where the cells beside are not
				// air. Diagonal water pulls x in to ±0.4 unless blocks stand on both cells on that
				// side. The front block below mirrors this.
				backEdgeOffset = 0;
				
				if(waterHeight[BackLeft] > 0 && !sideIsAir[BackLeft])
				{
					if(!sideIsBlock[BackLeft] || !sideIsBlock[Left])
					{
						backTopLeft.x = -0.4f;
					}	
				}
				
				if(waterHeight[BackRight] > 0 && !sideIsAir[BackRight])
				{
					if(!sideIsBlock[BackRight] || !sideIsBlock[Right])
					{
						backTopRight.x = .4f;
					}	
				}
				
				if(!sideIsAir[Left] && !sideIsAir[BackLeft])
                    backTopLeft.y = WaterOverlapWidth;
				
				backTopLeft.z = -0.6f;
				backTopRight.z = -0.6f;
				
				if(!airAdjacent[Back] && !sideIsAir[Right])
					backTopRight.y = WaterOverlapWidth;
			
			}
			
			if(waterHeight[Forward] == 0 || airAdjacent[Forward])
			{
				frontEdgeOffset = 0;
				
				if(waterHeight[ForwardRight] > 0 && !sideIsAir[ForwardRight])
				{
					if(!sideIsBlock[ForwardRight] || !sideIsBlock[Right])
					{
						forthTopRight.x = 0.4f;
					}	
				}
				
                forthTopRight.z = 0.6f;
                forthTopLeft.z = 0.6f;

                if(!airAdjacent[Forward])
				{
					if(!sideIsAir[Left])
                        forthTopLeft.y = WaterOverlapWidth;

                    if(!sideIsAir[Right])
                        forthTopRight.y = WaterOverlapWidth;
				}
			}
			
			/*
			 *	~Shunt
			 */
			
			Vector3 forthBottomLeftOffset = new Vector3();
			// forthBottomLeftOffset is scratch for the lift and z offset of the step and fall
			// quads, reused across several corners. When the right neighbour drops, x moves one
			// cell right and y one down so the next quad hangs into the drop; the matching block
			// after it moves them back. Example: at x 5 with floor 2.5, the fall quad lands at x
			// 5.6, from y 1.5 up to 2.5 plus cornerHeight[3].
			if(airAdjacent[Right])
			{
				y--;
				x++;
					
				if(waterHeight[Forward] == 0)
					frontEdgeOffset = WaterOverlapWidth;
				
				if(waterHeight[Back] == 0)
					backEdgeOffset = -WaterOverlapWidth;

				forthBottomLeftOffset.y = cornerHeight[3];
				
			}
			else
			{
				forthBottomLeftOffset.y = WaterOverlapWidth;
			}
			
			// Toward air with no drop, a wall quad stands at x+0.6 from the floor up to the right
			// corner heights. Its ends take the front and back offsets only where those sides are
			// air too.
			if(sideIsAir[Right] && !airAdjacent[Right])
			{
				this.verticeList.Add(new Vector3(x+0.5f+WaterOverlapWidth, y + cornerHeight[3], z-0.5f+(sideIsAir[Back] ? backEdgeOffset : 0)));
				this.verticeList.Add(new Vector3(x+0.5f+WaterOverlapWidth, y + cornerHeight[1], z+0.5f+(sideIsAir[Forward] ? frontEdgeOffset : 0)));
				this.verticeList.Add(new Vector3(x+0.5f+WaterOverlapWidth, y + 0, z+0.5f+(sideIsAir[Forward] ? frontEdgeOffset : 0)));
				this.verticeList.Add(new Vector3(x+0.5f+WaterOverlapWidth, y + 0, z-0.5f+(sideIsAir[Back] ? backEdgeOffset : 0)));

				this.AddUVS(block, textureIndex);
				this.GenerateColliderFace(ref this.triggerColliderVerticesList, ref this.triggerColliderFacesList, ref this.triggerVertexCount);
			}
			
			// Step or fall quad at the left edge plus WaterOverlapWidth. It is emitted either
			// because both left corners step up to taller water, or because the right side drops
			// and x has been shifted. Its top is one unit above the floor plus the scratch lift;
			// its bottom is at the left corner heights, or at the shifted floor for a fall.
			if(waterOverlap[0] && waterOverlap[2] || airAdjacent[Right])
			{
				// Taller water on the left beside shorter diagonals trims the front and back ends
				// of the quad by WaterOverlapWidth.
				if(waterHeight[Left] > 1)
				{
					if(waterHeight[ForwardLeft] < 1)
					{
						frontEdgeOffset = WaterOverlapWidth;
					}
					if(waterHeight[BackLeft] < 1)
					{
						backEdgeOffset = -WaterOverlapWidth;
					}	
				}
				
				this.verticeList.Add(new Vector3(x-0.5f+WaterOverlapWidth, y+1+(sideIsAir[Back] ? 0 : forthBottomLeftOffset.y), z-0.5f+backEdgeOffset));
				
				if(sideIsAir[Forward])
					forthBottomLeftOffset.y = 0;
				else if(airAdjacent[Right])
					forthBottomLeftOffset.y = cornerHeight[1];
				
				this.verticeList.Add(new Vector3(x-0.5f+WaterOverlapWidth, y+1+forthBottomLeftOffset.y, z+0.5f+frontEdgeOffset));
				this.verticeList.Add(new Vector3(x-0.5f+WaterOverlapWidth, y+(airAdjacent[Right] ? 0 : cornerHeight[0]), z+0.5f+frontEdgeOffset));		
				this.verticeList.Add(new Vector3(x-0.5f+WaterOverlapWidth, y+(airAdjacent[Right] ? 0 : cornerHeight[2]), z-0.5f+backEdgeOffset));	

				this.AddUVS(block, textureIndex);
				this.GenerateColliderFace(ref this.triggerColliderVerticesList, ref this.triggerColliderFacesList, ref this.triggerVertexCount);
			}
			
			// Undoes the right-side shift and clears the offsets it set toward sides with water
			// height 0.
			if(airAdjacent[Right])
			{
				y++;
				x--;
				
				if(waterHeight[Forward] == 0)
					frontEdgeOffset = 0;
				
				if(waterHeight[Back] == 0)
					backEdgeOffset = 0;
			}

			// Shifts one cell left and one down for a fall on the left side, undone after the
			// quads below.
			if(airAdjacent[Left])
			{
				y--;
				x--;	
			}
			
			// Toward air with no drop, a wall quad stands at x-0.6 from the floor up to the left
			// corner heights.
			if(sideIsAir[Left] && !airAdjacent[Left])
			{
				this.verticeList.Add(new Vector3(x-0.5f-WaterOverlapWidth, y, z-0.5f+(sideIsAir[Back] ? backEdgeOffset : 0)));
				this.verticeList.Add(new Vector3(x-0.5f-WaterOverlapWidth, y, z+0.5f+(sideIsAir[Forward] ? frontEdgeOffset : 0)));
				this.verticeList.Add(new Vector3(x-0.5f-WaterOverlapWidth, y+cornerHeight[0], z+0.5f+(sideIsAir[Forward] ? frontEdgeOffset : 0)));
				this.verticeList.Add(new Vector3(x-0.5f-WaterOverlapWidth, y+cornerHeight[2], z-0.5f+(sideIsAir[Back] ? backEdgeOffset : 0)));	
				
				this.AddUVS(block, textureIndex);
				this.GenerateColliderFace(ref this.triggerColliderVerticesList, ref this.triggerColliderFacesList, ref this.triggerVertexCount);
			}
			
			// Step or fall quad at x+0.4, mirroring the left-edge one; its top lift depends on
			// whether the front and back sides are air.
			if(waterOverlap[1] && waterOverlap[3] || airAdjacent[Left])
			{
				if(waterHeight[Right] > 1)
				{
					if(waterHeight[ForwardRight] < 1)
					{
						frontEdgeOffset = WaterOverlapWidth;
					}
					if(waterHeight[BackRight] < 1)
					{
						backEdgeOffset = -WaterOverlapWidth;
					}
				}

				if(sideIsAir[Forward])
                    forthBottomLeftOffset.y = cornerHeight[1];
                else
                    forthBottomLeftOffset.y = WaterOverlapWidth;
				
				this.verticeList.Add(new Vector3(x+0.5f-WaterOverlapWidth, y+1+forthBottomLeftOffset.y, z+0.5f+frontEdgeOffset));
				
				if(sideIsAir[Back])
                    forthBottomLeftOffset.y = cornerHeight[3];
                else
                    forthBottomLeftOffset.y = WaterOverlapWidth;
				
				this.verticeList.Add(new Vector3(x+0.5f-WaterOverlapWidth, y+1+forthBottomLeftOffset.y, z-0.5f+backEdgeOffset));
				this.verticeList.Add(new Vector3(x+0.5f-WaterOverlapWidth, y+(airAdjacent[Left] ? 0 : cornerHeight[3]) , z-0.5f+backEdgeOffset));
				this.verticeList.Add(new Vector3(x+0.5f-WaterOverlapWidth, y+(airAdjacent[Left] ? 0 : cornerHeight[1]) , z+0.5f+frontEdgeOffset));
				
				this.AddUVS(block, textureIndex);
				this.GenerateColliderFace(ref this.triggerColliderVerticesList, ref this.triggerColliderFacesList, ref this.triggerVertexCount);
			}
			
			if(airAdjacent[Left])
			{
				y++;
				x++;
			}
			
			// For a fall at the front, z moves one ahead and y one down, and the side offsets are
			// recomputed. A right side with water height 0 gets +0.1, a left side with water
			// height 0 or beside air gets -0.1, and any other side gets 0.
			if(airAdjacent[Forward])
			{
				y--;
				z++;
				
				if(waterHeight[Right] == 0)
					rightEdgeOffset = WaterOverlapWidth;
				else
					rightEdgeOffset = 0;
				
				if(waterHeight[Left] == 0 || sideIsAir[Left])
					leftEdgeOffset = -WaterOverlapWidth;
				else
					leftEdgeOffset = 0;
			}
			
			// Toward air with no drop, a wall quad stands at z+0.6 from the floor up to the front
			// corner heights.
			if(sideIsAir[Forward] && !airAdjacent[Forward])
			{
                verticeList.Add(new Vector3(x-0.5f+(sideIsAir[Forward] ? leftEdgeOffset : 0), y, z+0.5f+WaterOverlapWidth));
                verticeList.Add(new Vector3(x+0.5f+(sideIsAir[Forward] ? rightEdgeOffset : 0), y, z+0.5f+WaterOverlapWidth));
                verticeList.Add(new Vector3(x+0.5f+(sideIsAir[Forward] ? rightEdgeOffset : 0), y+cornerHeight[1], z+0.5f+WaterOverlapWidth));
                verticeList.Add(new Vector3(x-0.5f+(sideIsAir[Forward] ? leftEdgeOffset : 0), y+cornerHeight[0], z+0.5f+WaterOverlapWidth));

                AddUVS(block, textureIndex);
                GenerateColliderFace(ref triggerColliderVerticesList, ref triggerColliderFacesList, ref triggerVertexCount);
            }
			
			// Step or fall quad at z-0.4, emitted for taller water on both back corners or after
			// the forward shift.
			if(waterOverlap[2] && waterOverlap[3] || airAdjacent[Forward])
			{
				if(waterHeight[Back] > 1)
				{
					if(waterHeight[BackRight] < 1)
					{
						rightEdgeOffset = WaterOverlapWidth;
					}
					if(waterHeight[BackLeft] < 1)
					{
						leftEdgeOffset = -WaterOverlapWidth;
					}
				}

                forthBottomLeftOffset.y = WaterOverlapWidth;
				if(airAdjacent[Forward])
                    forthBottomLeftOffset.y = cornerHeight[0];
				
				verticeList.Add(new Vector3(x+0.5f+rightEdgeOffset, y+1+forthBottomLeftOffset.y, z-0.5f+WaterOverlapWidth));

                if(airAdjacent[Forward])
                    forthBottomLeftOffset.y = cornerHeight[1];
                else
                    forthBottomLeftOffset.y = WaterOverlapWidth;
				
				verticeList.Add(new Vector3(x-0.5f+leftEdgeOffset, y+1+forthBottomLeftOffset.y, z-0.5f+WaterOverlapWidth));
				verticeList.Add(new Vector3(x-0.5f+leftEdgeOffset, y+(airAdjacent[Forward] ? 0 : cornerHeight[2]), z-0.5f+WaterOverlapWidth));
				verticeList.Add(new Vector3(x+0.5f+rightEdgeOffset, y+(airAdjacent[Forward] ? 0 : cornerHeight[3]), z-0.5f+WaterOverlapWidth));
 
                AddUVS(block, textureIndex);
                GenerateColliderFace(ref triggerColliderVerticesList, ref triggerColliderFacesList, ref triggerVertexCount);
			}
			
			if(airAdjacent[Forward])
			{
				y++;
				z--;
			}
			
			// For a fall at the back, z moves one back and y one down; sides with water height 0
			// get their offsets pushed outward.
			if(airAdjacent[Back])
			{
				y--;
				z--;
				
				if(waterHeight[Right] == 0)
					rightEdgeOffset = WaterOverlapWidth;
				
				if(waterHeight[Left] == 0)
					leftEdgeOffset = -WaterOverlapWidth;
				
				// With water to the left and the back-left cell air over a drop, a strip 0.1 deep
				// in z stands at x-0.6. It runs from the lowered floor up to one unit above it
				// plus this cell's height, textured with the narrow AddUVS. The right strip
				// mirrors it.
				if(waterHeight[Left] > 0 && sideIsAir[BackLeft] && airAdjacent[BackLeft] && !sideIsBlock[Left])
				{
					this.verticeList.Add(new Vector3(x-0.5f-WaterOverlapWidth, y+1+currentWaterHeight, z+0.5f));
					verticeList.Add(new Vector3(x-0.5f-WaterOverlapWidth, y+1+currentWaterHeight, z+0.5f-WaterOverlapWidth));
					verticeList.Add(new Vector3(x-0.5f-WaterOverlapWidth, y, z+0.5f-WaterOverlapWidth));
					verticeList.Add(new Vector3(x-0.5f-WaterOverlapWidth, y, z+0.5f));

                    AddUVS(block, textureIndex, WaterOverlapWidth);
                    GenerateColliderFace(ref triggerColliderVerticesList, ref triggerColliderFacesList, ref triggerVertexCount);
				}
				
				if(waterHeight[Right] > 0 && sideIsAir[BackRight] && airAdjacent[BackRight] && !sideIsBlock[Right])
				{
					verticeList.Add(new Vector3(x+0.5f+WaterOverlapWidth, y, z+0.5f));
					verticeList.Add(new Vector3(x+0.5f+WaterOverlapWidth, y, z+0.5f-WaterOverlapWidth));
					verticeList.Add(new Vector3(x+0.5f+WaterOverlapWidth, y+1+currentWaterHeight, z+0.5f-WaterOverlapWidth));
					verticeList.Add(new Vector3(x+0.5f+WaterOverlapWidth, y+1+currentWaterHeight, z+0.5f));
					
					this.AddUVS(block, textureIndex, WaterOverlapWidth);
					this.GenerateColliderFace(ref this.triggerColliderVerticesList, ref this.triggerColliderFacesList, ref this.triggerVertexCount);
				}
			}
			
			// Toward air with no drop, a wall quad stands at z-0.6 from the back corner heights
			// down to the floor, widened only on sides that are air.
			if(sideIsAir[Back] && !airAdjacent[Back])
			{
                verticeList.Add(new Vector3(x-0.5f+(sideIsAir[Left] ? leftEdgeOffset : 0), y+cornerHeight[2], z-0.5f-WaterOverlapWidth));
                verticeList.Add(new Vector3(x+0.5f+(sideIsAir[Right] ? rightEdgeOffset : 0), y+cornerHeight[3], z-0.5f-WaterOverlapWidth));
                verticeList.Add(new Vector3(x+0.5f+(sideIsAir[Right] ? rightEdgeOffset : 0), y, z-0.5f-WaterOverlapWidth));
                verticeList.Add(new Vector3(x-0.5f+(sideIsAir[Left] ? leftEdgeOffset : 0), y, z-0.5f-WaterOverlapWidth));
				
				this.AddUVS(block, textureIndex);
				this.GenerateColliderFace(ref this.triggerColliderVerticesList, ref this.triggerColliderFacesList, ref this.triggerVertexCount);
			}
			
			// Step or fall quad near the front edge. Its z comes from the scratch vector, 0.4 in
			// most cases, and a side with a block beside loses its edge offset so the quad stays
			// within the cell.
			if(waterOverlap[0] && waterOverlap[1] || airAdjacent[Back])
			{
				if(waterHeight[Forward] > 1)
				{
					if(waterHeight[ForwardRight] < 1)
					{
						rightEdgeOffset = WaterOverlapWidth;
					}
					if(waterHeight[ForwardLeft] < 1)
					{
						leftEdgeOffset = -WaterOverlapWidth;
					}		
				}

				// Cleared because the earlier side quads leave their own y values in the scratch
				// vector.
				forthBottomLeftOffset = Vector3.zero;

				if(airAdjacent[Back])
					forthBottomLeftOffset.z = -WaterOverlapWidth;

				if(sideIsAir[Back] && airAdjacent[Back])
				{
					forthBottomLeftOffset.y = cornerHeight[2];
					forthBottomLeftOffset.z = -WaterOverlapWidth;
				}
				else if(sideIsAir[Left] && !airAdjacent[Forward])
					forthBottomLeftOffset.y = 0;
				else
				{
					forthBottomLeftOffset.y = WaterOverlapWidth;
					forthBottomLeftOffset.z = -WaterOverlapWidth;
				}
				
				if(sideIsBlock[Right])
					rightEdgeOffset = 0;
				
				if(sideIsBlock[Left])
					leftEdgeOffset = 0;
				
				this.verticeList.Add(new Vector3(x-0.5f+leftEdgeOffset, y+1+forthBottomLeftOffset.y, z+0.5f+forthBottomLeftOffset.z));
				
				if(sideIsAir[Right] && !airAdjacent[Back])
					forthBottomLeftOffset.y = 0;
				else if(sideIsAir[Back] && airAdjacent[Back])
				{
					forthBottomLeftOffset.y = cornerHeight[3];
					forthBottomLeftOffset.z = -WaterOverlapWidth;
				}
				else
				{
					forthBottomLeftOffset.y = WaterOverlapWidth;
					forthBottomLeftOffset.z = -WaterOverlapWidth;
				}
				
				this.verticeList.Add(new Vector3(x+0.5f+rightEdgeOffset, y+1+forthBottomLeftOffset.y,  z+0.5f+forthBottomLeftOffset.z));
				this.verticeList.Add(new Vector3(x+0.5f+rightEdgeOffset, y+(airAdjacent[Back] ? 0 : cornerHeight[1]),  z+0.5f+forthBottomLeftOffset.z));
				
				if(sideIsAir[Right])
					forthBottomLeftOffset.z = -WaterOverlapWidth;
				

				this.verticeList.Add(new Vector3(x-0.5f+leftEdgeOffset, y+(airAdjacent[Back] ? 0 : cornerHeight[0]),  z+0.5f+forthBottomLeftOffset.z));

				this.AddUVS(block, textureIndex);
				this.GenerateColliderFace(ref this.triggerColliderVerticesList, ref this.triggerColliderFacesList, ref this.triggerVertexCount);
			}
			// Undoes the back shift and clears the offsets it set toward sides with water height
			// 0.
			if(airAdjacent[Back])
			{
				y++;
				z++;
				
				if(waterHeight[Right] == 0)
					rightEdgeOffset = 0;
				
				if(waterHeight[Left] == 0)
					leftEdgeOffset = 0;
			}
			
			// The top surface always comes last. Its corners are the base plus each corner's
			// cornerHeight plus the adjusted offsets. The collider quad is copied before the UVs
			// are added, which is fine because GenerateColliderFace only reads vertices.
			this.verticeList.Add(new Vector3(x, y + cornerHeight[0], z) + forthTopLeft);
			this.verticeList.Add(new Vector3(x, y + cornerHeight[1], z) + forthTopRight);
			this.verticeList.Add(new Vector3(x, y + cornerHeight[3], z) + backTopRight);
			this.verticeList.Add(new Vector3(x, y + cornerHeight[2], z) + backTopLeft);
			
			this.GenerateColliderFace(ref this.triggerColliderVerticesList, ref this.triggerColliderFacesList, ref this.triggerVertexCount);
			this.AddUVS(block, textureIndex);
			
			// y is a value parameter, so this restore stays inside the method.
			y+=.5f;
			blockCount++;
		}
		
		private void CreateCustomMesh(Block block, int x, int y, int z)
		{
			// The translation is set to (x, y-0.5, z), so a custom vertex at the origin lands on
			// the centre of the cell's floor.
			Matrix4x4 direction = ChunkManager.Instance.GetDirectionMatrix(chunk.GetBlockDirection(x,y,z));
			direction.m03 = x;
			direction.m13 = y-.5f;
			direction.m23 = z;
			this.CreateCustomMesh(block, x, y, z, direction);
		}

		/// <summary>
		/// This appends a prebuilt mesh through the given transform. Its face indices are offset by
		/// vertexCount, so the mesh's vertex and UV lists must be the same length, or later quads are
		/// misindexed.
		/// </summary>
		private void CreateCustomMesh(Block block, int x, int y, int z, Matrix4x4 direction)
		{
			// Triangles go into the list for this block's material, so a railing appended by the
			// recursive call below lands in FenceRailing's own material list.
			CachedList<int> faceList = this.faceList[block.materialIndex];
			// The decoration's x and z shift the placement. A positive w adds a uniform scale,
			// multiplied on the right so each vertex is scaled before rotation and translation and
			// the mesh grows about its own origin. Example: w 0.5 halves every vertex before it is
			// placed; w of 0 or less leaves the size unchanged.
			Vector4 decoration = chunk.GetDecorationOffsetAndScale(x, y, z);
			direction.m03 += decoration.x;
			direction.m23 += decoration.z;
			if(decoration.w > 0){
				Matrix4x4 scale = Matrix4x4.Scale(new Vector3(decoration.w, decoration.w, decoration.w));
				direction *= scale;
			}
			
			// The whole custom mesh is tested against the limit before any of it is added. Beyond
			// 65534, CreateNewMeshObject is called, which only logs, and the vertices are still
			// added.
			if(this.verticeList.Count + ChunkManager.Instance.customMeshData[(int)block.type].customMeshVertices.Length > 65534)
			{
				this.CreateNewMeshObject();
			}
			
			// add the vertices from the custom mesh, applying the necessary rotation and translation
			foreach(Vector3 vertice in ChunkManager.Instance.customMeshData[(int)block.type].customMeshVertices)
				this.verticeList.Add(direction.MultiplyPoint(vertice));
			
			// add the UV's from the custom mesh
			if(ChunkManager.Instance.customMeshData[(int)block.type].ignoreUVData){
				foreach(Vector3 uv in ChunkManager.Instance.customMeshData[(int)block.type].customMeshUVs)
					this.uvList.Add(new Vector3(uv.x, uv.y, BlockDatabase.Instance.blocks[(int)block.type].texture[0]));
			}else{
				foreach(Vector3 uv in ChunkManager.Instance.customMeshData[(int)block.type].customMeshUVs)
					this.uvList.Add(new Vector3(uv.x, uv.y, uv.z));
			}

			// add the custom faces
			foreach(int value in ChunkManager.Instance.customMeshData[(int)block.type].customMeshFaces)
				faceList.Add(vertexCount + value);

			// change the face count
			vertexCount += ChunkManager.Instance.customMeshData[(int)block.type].customMeshVerticeCount;
			
			// Fence posts link only to posts at x+1 and z+1, so each pair of posts is joined once,
			// by the post with the lower coordinate. Before appending, the railing is rotated to
			// Right or Front at this post's cell, and the shared FenceRailing block's first
			// texture is set to the neighbour's.
			if(block.eventType == BlockEventType.FencePost)
			{
				Matrix4x4 rotationMatrix;
				
				var blockInfo = this.chunk.GetBlock(x + 1, y, z);
				if(blockInfo.eventType == BlockEventType.FencePost)
				{
					rotationMatrix = ChunkManager.Instance.GetDirectionMatrix(Direction.Right);
					rotationMatrix.m03 = x;
					rotationMatrix.m13 = y-.5f;
					rotationMatrix.m23 = z;
					BlockDatabase.Instance.GetBlock(BlockType.FenceRailing).texture[0] = blockInfo.texture[0];
					this.CreateCustomMesh(BlockDatabase.Instance.GetBlock(BlockType.FenceRailing), x, y, z, rotationMatrix);
				}
				
				blockInfo = this.chunk.GetBlock(x, y, z + 1);
				if(this.chunk.GetBlock(x, y, z + 1).eventType == BlockEventType.FencePost)
				{
					rotationMatrix = ChunkManager.Instance.GetDirectionMatrix(Direction.Front);
					rotationMatrix.m03 = x;
					rotationMatrix.m13 = y-.5f;
					rotationMatrix.m23 = z;
					BlockDatabase.Instance.GetBlock(BlockType.FenceRailing).texture[0] = blockInfo.texture[0];
					this.CreateCustomMesh(BlockDatabase.Instance.GetBlock(BlockType.FenceRailing), x, y, z, rotationMatrix);
				}	
			}
			
			// if the collider type is mesh, then add the custom collider along with the custom mesh
			// if it's just a box add a box collider equivalent of the collider size
			// items with no collider "collider type none" are of course not included
			if(block.colliderType == ColliderType.Mesh){
				// A Mesh collider reuses the render geometry. The same transformed vertices and
				// face indices go to the trigger or solid set, indexed from that set's own
				// counter, which again advances by customMeshVerticeCount.
				if(block.colliderIsTrigger){
					// add colliders
					foreach(Vector3 vertice in ChunkManager.Instance.customMeshData[(int)block.type].customMeshVertices)
						this.triggerColliderVerticesList.Add(direction.MultiplyPoint(vertice));
					
					foreach(int value in ChunkManager.Instance.customMeshData[(int)block.type].customMeshFaces)
						this.triggerColliderFacesList.Add(this.triggerVertexCount + value);	
					
					this.triggerVertexCount += ChunkManager.Instance.customMeshData[(int)block.type].customMeshVerticeCount;
				}else{
					// add colliders
					foreach(Vector3 vertice in ChunkManager.Instance.customMeshData[(int)block.type].customMeshVertices)
						this.solidColliderVerticesList.Add(direction.MultiplyPoint(vertice));
					
					foreach(int value in ChunkManager.Instance.customMeshData[(int)block.type].customMeshFaces)
						this.solidColliderFacesList.Add(this.solidVertexCount + value);	
					
					this.solidVertexCount += ChunkManager.Instance.customMeshData[(int)block.type].customMeshVerticeCount;
				}
			}else if(block.colliderType == ColliderType.Cube){
				// Lifts the translation from the cell floor back to its centre, so the ±0.5
				// corners of cubeVertices fill the cell when no decoration scale applies.
				direction.m13 += .5f;
				this.AddCubeMesh(direction, block.colliderIsTrigger);
			}
		}
		
		/// <summary>
		/// 24 corners, four per face, grouped front, back, top, bottom, left and right to match
		/// cubeFaces; no two faces share a vertex.
		/// </summary>
		public static Vector3[] cubeVertices =  new Vector3[]
		{
			new Vector3(0.5f, 0.5f, 0.5f),
			new Vector3(-0.5f, 0.5f, 0.5f),
			new Vector3(-0.5f, -0.5f, 0.5f),
			new Vector3(0.5f, -0.5f, 0.5f),
			new Vector3(-0.5f, 0.5f, -0.5f),
			new Vector3(0.5f, 0.5f, -0.5f),
			new Vector3(0.5f, -0.5f, -0.5f),
			new Vector3(-0.5f, -0.5f, -0.5f),
			new Vector3(-0.5f, 0.5f, 0.5f),
			new Vector3(0.5f, 0.5f, 0.5f),
			new Vector3(0.5f, 0.5f, -0.5f),
			new Vector3(-0.5f, 0.5f, -0.5f),
			new Vector3(-0.5f, -0.5f, -0.5f),
			new Vector3(0.5f, -0.5f, -0.5f),
			new Vector3(0.5f, -0.5f, 0.5f),
			new Vector3(-0.5f, -0.5f, 0.5f),
			new Vector3(-0.5f, 0.5f, 0.5f),
			new Vector3(-0.5f, 0.5f, -0.5f),
			new Vector3(-0.5f, -0.5f, -0.5f),
			new Vector3(-0.5f, -0.5f, 0.5f),
			new Vector3(0.5f, 0.5f, -0.5f),
			new Vector3(0.5f, 0.5f, 0.5f),
			new Vector3(0.5f, -0.5f, 0.5f),
			new Vector3(0.5f, -0.5f, -0.5f)
		};
		
		/// <summary>
		/// Six quads, each split as (0,1,3) and (1,2,3) from its own first corner, giving 36
		/// indices into cubeVertices.
		/// </summary>
		public static int[] cubeFaces = new int[]{
			// front
			0,1,3,
			1,2,3,
			//back
			4,5,7,
			5,6,7,
			//top
			8,9,11,
			9,10,11,
			//bottom
			12,13,15,
			13,14,15,
			//left
			16,17,19,
			17,18,19,
			//right
			20,21,23,
			21,22,23
		};
		
		/// <summary>
		/// Places the collider cube through the matrix and appends it to the trigger or solid set.
		/// Each counter advances by 24, the length of cubeVertices, which must stay in step with
		/// cubeFaces.
		/// </summary>
		private void AddCubeMesh(Matrix4x4 direction, bool isTrigger){
			if(isTrigger){
				for(int i = 0; i < ChunkMeshCreator.cubeVertices.Length; i++)
					this.triggerColliderVerticesList.Add(direction.MultiplyPoint(ChunkMeshCreator.cubeVertices[i]));
				
				for(int i = 0; i < ChunkMeshCreator.cubeFaces.Length; i++)
					this.triggerColliderFacesList.Add(this.triggerVertexCount + ChunkMeshCreator.cubeFaces[i]);
				
				this.triggerVertexCount += 24;
			}else{
				for(int i = 0; i < ChunkMeshCreator.cubeVertices.Length; i++)
					this.solidColliderVerticesList.Add(direction.MultiplyPoint(ChunkMeshCreator.cubeVertices[i]));
				
				for(int i = 0; i < ChunkMeshCreator.cubeFaces.Length; i++)
					this.solidColliderFacesList.Add(this.solidVertexCount + ChunkMeshCreator.cubeFaces[i]);
				
				this.solidVertexCount += 24;
			}
		}
		
		/* Apply */
		///////////////////////////////////////////////////////////
		public bool BuildMesh()
		{
			try
			{
				// Refuses while a calculation runs or before any calculation has finished, since
				// faces stays null until the first one does.
				if(this.calculating || this.faces == null) return false;
				this.building = true;
				
				mesh = chunk.meshFilter.mesh;
				// Clear empties the previous geometry first, so the old triangles never index past
				// a shorter new vertex array.
				mesh.Clear();
				mesh.vertices = this.vertices;
				mesh.subMeshCount = materialCount;
				
				for(int i = 0; i < this.faces.Length; i++)
					mesh.SetTriangles( this.faces[i], i);
				
				// UVs must pair with vertices one for one; when they do not, the chunk is queued
				// for another CalculateMesh and false is returned.
				if(this.uvList.Count != this.vertices.Length)
				{
					this.building = false;
					ChunkManager.Instance.AddToCalculateMeshQueue(chunk);
					return false;
				}
				// SetUVs with Vector3 values stores three components in channel 0, so the texture
				// index carried in z reaches the shader.
				mesh.SetUVs( 0, this.uvList );	
				mesh.RecalculateNormals();
				
				// Collider meshes are built new on every call. The old shared mesh is destroyed
				// before being replaced, so replaced collider meshes do not pile up.
				Mesh sMesh = new Mesh();
				sMesh.vertices = this.solidColliderVertices;
				sMesh.triangles = this.solidColliderFaces;
				sMesh.RecalculateNormals();
				
				if(chunk.meshCollider.sharedMesh != null)
					GameObject.DestroyImmediate(chunk.meshCollider.sharedMesh);
				
				chunk.meshCollider.sharedMesh = null;
				chunk.meshCollider.sharedMesh = sMesh;
				
				Mesh tMesh = new Mesh();
				tMesh.vertices = this.triggerColliderVertices;
				tMesh.triangles = this.triggerColliderFaces;
				tMesh.RecalculateNormals();
				
				if(chunk.triggerMeshCollider.sharedMesh != null)
					GameObject.DestroyImmediate(chunk.triggerMeshCollider.sharedMesh);
				
				chunk.triggerMeshCollider.sharedMesh = null;
				chunk.triggerMeshCollider.sharedMesh = tMesh;
				
				this.building = false;
				return true;
			}
			catch(UnityException)
			{
				// Only UnityException is caught here. Any other exception leaves building true,
				// and CalculateMesh then returns false until HardReset clears it.
				this.building = false;
				return false;
			}
		}
		
		private void CreateNewMeshObject()
		{
			// Only logs an error; nothing is split, and callers keep adding to the same lists.
			Debug.LogError("*** SHIT ***");
		}
		
		/* Debug */
		///////////////////////////////////////////////////////////
		public string GetDebugInfo(){
			return string.Empty;
		}
	}
	}
