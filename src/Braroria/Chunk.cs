using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

using Braroria.Biomes;
using Braroria.Generators;
using UnityEngine.SceneManagement;


namespace Braroria
{
	public class Chunk : MonoBehaviour
	{

		[HideInInspector] public Transform       	transform;
        public List<Herd> herds = new List<Herd>();

		public MeshCollider 	    meshCollider;
    	public MeshCollider         triggerMeshCollider;
    	public MeshFilter           meshFilter;
    	public MeshRenderer         meshRenderer;
        public TransitionalObject   spawningFade;

        [HideInInspector] public int spawnPriority = 0;
        [HideInInspector] public BlockType[]	blocks;			//Block data
		[HideInInspector] public Direction[]    blockDirections;
		[HideInInspector] public Vector4[]    offsetsAndScale;
        [HideInInspector] public Biome[]	 	biomeData;		//Contains a reference to the bionme for a given block area, updated when the block data is generated
		[HideInInspector] public Index			chunkIndex;		//The index of each chunk in the world
		public Index			regionIndex;		//The index of the region this chunk belongs to
		[HideInInspector] public int[]    blockState; //An array containing an int32 for per-block state data



        [HideInInspector] public bool terrainNeedsGenerated            = false;    //Determines whether this chunk needs it's terrain data setting up above all else
		[HideInInspector] public bool meshNeedsBuilt             = false;    //Determines whether the mesh for this chunk needs built, doesn't trigger anything – it's an update fail safe, so that a chunk gets updated once it's been spawned
		[HideInInspector] public bool meshNeedsCalculated             = false;    //Determines whether the mesh for this chunk needs calculated – this is the more expensive job compared to the rebuild mesh call, which is just for a flag update
		[HideInInspector] public bool inUpdateQueue      = false;    //Indicates whether the chunk is in the update queue – used to check if it should be in the update queue if it ever becomes misplaced
		[HideInInspector] public bool needsRemoved       = false;    //Indicates whether the chunk needs removed from the update queue, freeing resources

		public int maxBlockHeight = 0;               //How far up does the chunk go (only care about populated blocks)
		public ChunkMeshCreator meshBuilder              = null;       //The mesh builder for the dedicated blocks
		public int indexX, indexY, indexZ;                 //The indices of the chunks, set during construction, so it isn't calculated all the time
        [HideInInspector] public bool needsSaved = false;

		[HideInInspector] public int MaxBlockHeight
		{
			set
			{
				if (value > maxBlockHeight)
                { 
					// The height only grows and is capped at chunkHeight - 1 so it stays a valid
					// local y.
					maxBlockHeight = Mathf.Min(value, ChunkManager.Instance.chunkHeight-1); 
				}
			}
		}




        
		//This handles most of the chunk construction
		public void Initialise(Index regionIndex, Index chunkIndex, int spawnPriority)
		{
            transform 	             	= base.transform;				
			terrainNeedsGenerated       = true;                             //Initially we've not built any terrain, this sets it to build when able
			
			this.regionIndex	= regionIndex;
			this.chunkIndex   	= chunkIndex;
			this.spawnPriority = spawnPriority;
			
			// World origin of the chunk: chunks across regions are laid out as region * regionSize
			// + chunk, times the width.
			indexX 		= this.chunkIndex.X * ChunkManager.Instance.chunkWidth + regionIndex.X * RegionData.Instance.regionSize * ChunkManager.Instance.chunkWidth;
			indexY 		= this.chunkIndex.Y * ChunkManager.Instance.chunkHeight;
			indexZ 		= this.chunkIndex.Z * ChunkManager.Instance.chunkWidth + regionIndex.Z * RegionData.Instance.regionSize * ChunkManager.Instance.chunkWidth;

            blocks      = new BlockType[ChunkManager.Instance.chunkHeight * ChunkManager.Instance.squaredWidth];  //Create this "simple" array to contain all the blocks
			blockDirections = new Direction[blocks.Length];
			offsetsAndScale = new Vector4[blocks.Length];
            blockState = new int[blocks.Length];
			needsRemoved = false;

            
            transform.position = new Vector3(indexX, indexY, indexZ);					//Set it's position in the world
			
			if (!ChunkManager.Instance.allChunkData.ContainsKey(regionIndex.HashIndex))
			{
        		ChunkManager.Instance.allChunkData.Add(regionIndex.HashIndex, new Dictionary<long, Chunk>());	//If there's no columns in that chunk yet, add a new column list for the column's index
			}
			// Adding throws if this chunk index is already registered in the region, so each index
			// may be initialised only once.
			ChunkManager.Instance.allChunkData[regionIndex.HashIndex].Add(chunkIndex.HashIndex, this);		//Add the column to the column list
			
			ChunkManager.Instance.totalChunksInWorld++;
			
			
			//	Add it to all the initialisation lists as it exists
			ChunkManager.Instance.RegisterTerrainNeedsSpawned(this);
		}

		public void FinishedFading()
		{
			// Switches the material back to opaque Standard shader settings once the spawn fade is
			// done; renderQueue -1 uses the shader's default queue.
			Material mat = meshRenderer.materials[0];

			mat.SetFloat("_Mode", 0.0f);			
			mat.SetInt("_SrcBlend", (int) UnityEngine.Rendering.BlendMode.One);
			mat.SetInt("_DstBlend", (int) UnityEngine.Rendering.BlendMode.Zero);
			mat.SetInt("_ZWrite", 1);
			mat.DisableKeyword("_ALPHATEST_ON");
			mat.DisableKeyword("_ALPHABLEND_ON");
			mat.DisableKeyword("_ALPHAPREMULTIPLY_ON");
			mat.renderQueue = -1;
		
            UnityEngine.Object.Destroy(spawningFade.FirstTransition);
			UnityEngine.Object.Destroy(spawningFade);
		}


		public bool TryLoadBlockData()
		{
			return SaveLoadChunks.Instance.Load(this);
		}

		//This goes through the process for filling the chunk with the basic block data it needs
		//BLOCKBUILD
		public bool GenerateBlocks()
		{
			if (TryLoadBlockData())
			{
				// Loaded chunks skip generation and need no save until edited; their height cache
				// and biomes are rebuilt from the loaded blocks.
				terrainNeedsGenerated = false;
				meshNeedsCalculated = true;

				CalculateHeightMap();
				TerrainGenerator.CalculateBiomes(this);
				return true;
			}
			
			TerrainGenerator.GenerateTerrain(this);	
			meshNeedsCalculated = true;					//We have terrain, we need a mesh
            needsSaved = true;
			terrainNeedsGenerated = false;				//We don't need more terrain
			return true;
		}

		private void CalculateHeightMap()
		{
			int[] heightMap = new int[ChunkManager.Instance.chunkWidth * ChunkManager.Instance.chunkWidth];
			int index = 0;
			for (int z = 0; z < ChunkManager.Instance.chunkWidth; z++)
			{
				for (int x = 0; x < ChunkManager.Instance.chunkWidth; x++)
				{
					heightMap[index] = GetGroundPosition(x, z);
					MaxBlockHeight = heightMap[index] + 1;
					++index;
				}
			}
		}

		
		//And this brings in the first step of the mesh building thing
		//MESH 1 BUILD
		public bool CalculateMesh()
		{
			if (meshNeedsCalculated)
			{
				if (meshBuilder == null)
				{
					lock (ChunkManager.chunkBuilderThreadLock)
					{
						ChunkManager.Instance.GetMeshBuilder(this);
					}
				
					if (meshBuilder == null)
					{
						return false;
					}
				}
				
				if (meshBuilder.CalculateMesh())
				{
					meshNeedsCalculated = false;
					meshNeedsBuilt = true;
					ChunkManager.Instance.AddToUpdateQueue(this);
				}
				else
				{
                    // On failure the builder goes back to the pool and the chunk is queued to
                    // calculate again later.
                    FreeMeshBuilder();
                    meshNeedsCalculated = false;
					ChunkManager.Instance.AddToCalculateMeshQueue(this);
				}	
				
			}
			else if (!meshNeedsBuilt && inUpdateQueue)
            {
				meshNeedsBuilt = true;
				ChunkManager.Instance.AddToUpdateQueue(this);
			}
			else
			{
				//This chunk doesn't need calculated, or built, so we get to ignore it
			}
			
			
			return true;
		}




        public void SetBlockSimple(int rawIndex, BlockType data, bool overwriteExisting)
        {
            
            if (overwriteExisting)
            {
                blocks[rawIndex] = data;
            }
            else if (blocks[rawIndex] <= BlockType.Air) //For caves
            {
                blocks[rawIndex] = data;
            }
        }
        public void SetBlockSimple(int x, int y, int z, BlockType data, bool overwriteExisting)
        {
            int index = ConvertBlockIndex(x, y, z);
            if (overwriteExisting)
            {
                blocks[index] = data;
            }
            else if (blocks[index] <= BlockType.Air) //For caves
            {
                blocks[index] = data;
            }
        }
        public void SetBlockSimple(Index index, BlockType data)
        {
            SetBlockSimple(index.X, index.Y, index.Z, data, true);
        }


        /*   Used for setting blocks   */
        /*   Raw setting, with overflow to adjacent worlds   */
        public void SetBlock(Index index, BlockType data, bool updateMesh)
        {
            SetBlock(index.X, index.Y, index.Z, data, updateMesh, false, false, false);
        }
        public void SetBlock(Index index, BlockType data, bool updateMesh, bool asPriority, bool overwriteExisting)
        {
            SetBlock(index.X, index.Y, index.Z, data, updateMesh, asPriority, overwriteExisting, false);
        }

        public void SetBlock(int x, int y, int z, BlockType data)
		{
			SetBlock(x, y, z, data, false, false, true, false);
		}
		public void SetBlock(int x, int y, int z, BlockType data, bool overwriteExisting)
		{
			SetBlock(x, y, z, data, false, false, overwriteExisting, false);
		}
		public void SetBlock(int x, int y, int z, BlockType data, bool updateMesh, bool asPriority, bool overwriteExisting, bool caveGeneration)
		{
			/* This checks the transform to see if we're seamlessly overflowing the setBlock call to an adjacent chunk, this just makes sure the call gets 
             * to the right chunk by shifting the target index relative to the true chunk index.
             * 
             * This is mostly used on borders, where we need to update two chunks simultaneously if possible
             */
            if (x < 0) {
                // The chunk offset is |x / width| + 1 because integer division truncates toward
                // zero, e.g. x = -3 gives 0 + 1 = one chunk to the left, and x = -20 with width 16
                // gives 1 + 1 = two.
                Index adjacent = chunkIndex.GetAdjacentIndex(Direction.Left, Mathf.Abs(x / ChunkManager.Instance.chunkWidth)+1);
                Chunk adjacentChunk = ChunkManager.Instance.GetChunk(regionIndex, adjacent);

                // Maps a negative x into the neighbour's local range, e.g. width 16 and x = -3
                // gives 16 - 3 = 13. An exact multiple such as x = -16 gives 16, which is still
                // outside the neighbour and sends the call on again from there.
                x = (ChunkManager.Instance.chunkWidth) - ((x * -1) % ChunkManager.Instance.chunkWidth);
                if (!ReferenceEquals(adjacentChunk, null) && !adjacentChunk.terrainNeedsGenerated)
                {
                    adjacentChunk.SetBlock(x, y, z, data, updateMesh, asPriority, overwriteExisting, caveGeneration);
                }
                else
                {
                    // If the target chunk is not loaded or has no terrain yet, the edit is handed
                    // to the manager with the already wrapped local coordinates, so it can be
                    // applied once that chunk exists. Writing into a chunk before its terrain is
                    // generated would be overwritten by generation.
                    ChunkManager.Instance.RegisterStrayBlock(regionIndex, adjacent, x, y, z, data, overwriteExisting);
                }
                
				return;
            }
            if (x >= ChunkManager.Instance.chunkWidth) {
                // For positive overflow no +1 is needed, e.g. x = 20 with width 16 gives 20 / 16 =
                // 1 chunk to the right and local x = 4.
                Index adjacent = chunkIndex.GetAdjacentIndex(Direction.Right, x / ChunkManager.Instance.chunkWidth);
                Chunk adjacentChunk = ChunkManager.Instance.GetChunk(regionIndex, adjacent);

                x %= ChunkManager.Instance.chunkWidth;
                if (!ReferenceEquals(adjacentChunk, null) && !adjacentChunk.terrainNeedsGenerated)
                {
                    adjacentChunk.SetBlock(x, y, z, data, updateMesh, asPriority, overwriteExisting, caveGeneration);
                }
                else
                {
                    ChunkManager.Instance.RegisterStrayBlock(regionIndex, adjacent, x, y, z, data, overwriteExisting);
                }
                
				return;
            }
            if (y < 0) {
                Index adjacent = chunkIndex.GetAdjacentIndex(Direction.Bottom, Mathf.Abs(y / ChunkManager.Instance.chunkHeight) + 1);
                Chunk adjacentChunk = ChunkManager.Instance.GetChunk(regionIndex, adjacent);

                y = (ChunkManager.Instance.chunkHeight) - ((y * -1) % ChunkManager.Instance.chunkHeight);
                if (!ReferenceEquals(adjacentChunk, null) && !adjacentChunk.terrainNeedsGenerated)
                {
                    adjacentChunk.SetBlock(x, y, z, data, updateMesh, asPriority, overwriteExisting, caveGeneration);
                }
                else
                {
                    ChunkManager.Instance.RegisterStrayBlock(regionIndex, adjacent, x, y, z, data, overwriteExisting);
                }
                
				return;
            }
            if (y >= ChunkManager.Instance.chunkHeight) {
                Index adjacent = chunkIndex.GetAdjacentIndex(Direction.Top, y / ChunkManager.Instance.chunkHeight);
                Chunk adjacentChunk = ChunkManager.Instance.GetChunk(regionIndex, adjacent);

                y %= ChunkManager.Instance.chunkHeight;
                if (!ReferenceEquals(adjacentChunk, null) && !adjacentChunk.terrainNeedsGenerated)
                {
                    adjacentChunk.SetBlock(x, y, z, data, updateMesh, asPriority, overwriteExisting, caveGeneration);
                }
                else
                {
                    ChunkManager.Instance.RegisterStrayBlock(regionIndex, adjacent, x, y, z, data, overwriteExisting);
                }
                
				return;
            }
            if (z < 0) {
                Index adjacent = chunkIndex.GetAdjacentIndex(Direction.Back, Mathf.Abs(z / ChunkManager.Instance.chunkWidth) + 1);
                Chunk adjacentChunk = ChunkManager.Instance.GetChunk(regionIndex, adjacent);

                z = (ChunkManager.Instance.chunkWidth) - ((z * -1) % ChunkManager.Instance.chunkWidth);
                if (!ReferenceEquals(adjacentChunk, null) && !adjacentChunk.terrainNeedsGenerated)
                {
                    adjacentChunk.SetBlock(x, y, z, data, updateMesh, asPriority, overwriteExisting, caveGeneration);
                }
                else
                {
                    ChunkManager.Instance.RegisterStrayBlock(regionIndex, adjacent, x, y, z, data, overwriteExisting);
                }
                
				return;
            }
            if (z >= ChunkManager.Instance.chunkWidth)
            {
                Index adjacent = chunkIndex.GetAdjacentIndex(Direction.Front, z / ChunkManager.Instance.chunkWidth);
                Chunk adjacentChunk = ChunkManager.Instance.GetChunk(regionIndex, adjacent);

                z %= ChunkManager.Instance.chunkWidth;
                if (!ReferenceEquals(adjacentChunk, null) && !adjacentChunk.terrainNeedsGenerated)
                {
                    adjacentChunk.SetBlock(x, y, z, data, updateMesh, asPriority, overwriteExisting, caveGeneration);
                }
                else
                {
                    ChunkManager.Instance.RegisterStrayBlock(regionIndex, adjacent, x, y, z, data, overwriteExisting);
                }
                
				return;
            }


			// Passing -1 clears this column's cached ground height, so GetGroundPosition
			// recalculates it on next read; any value below 1 triggers the recalculation.
			ChunkManager.Instance.UpdateHeightMap(regionIndex, chunkIndex, x, z, -1);

            if (y >= maxBlockHeight) { MaxBlockHeight = y + 1; } //Update the chunk's maximum block height to include this one
			
			int index = ConvertBlockIndex(x, y, z);
			// Cave carving only runs on columns whose blocks are already filled in, and it never
			// touches anything at or above the ground surface, so caves do not cut open the top
			// layer.
			if (caveGeneration && blocks[index] != BlockType.Uncalculated)
			{
				var groundPos = GetGroundPosition(x, z);
				if (groundPos <= y)
				{

					return;
				}
			}

            if (overwriteExisting)
            {
                blocks[index] = data;
            }
            else if (blocks[index] <= BlockType.Air) //For caves
            {
                blocks[index] = data;
            }
			// BlockType.Last ends the valid block types; the entry is still indexed below, so an
			// out-of-range type will also throw from the database lookup.
			if (data >= BlockType.Last)
			{
				Debug.LogError("Adding bad block: "+data);
			}
			
			// Custom-mesh blocks take the player's current facing, so this also runs for blocks
			// placed by generation, not just by the player.
			if (BlockDatabase.Instance.blocks[(int)data].customMesh)
			{
				SetBlockDirectionSimple(x, y, z, Player.Instance.GetDirectionFacing(true));
			}

			needsSaved = true;	//We've modified the chunk in a way that calls for it to be saved


            if (updateMesh) //Sometimes we don't want to update the mesh straight away, for calculating structures where we're only making 20000 calls, and don't want it to be totally slow
            {
                // Neighbours are checked before this chunk rebuilds so that faces along a shared
                // border update together.
                ChunkManager.Instance.RunNeighbourChunkChecks(this, x, y, z, asPriority); //Update the adjacent regions, because borders are cool
                // If a calculation is already pending, queuing for update is enough; otherwise a
                // priority edit rebuilds at once and a normal edit queues a recalculation.
                if (!meshNeedsCalculated)
                    {
                        if (asPriority)
                        {
                            RebuildMeshInstantly();
                        }
                        else
                        {
                            ChunkManager.Instance.AddToCalculateMeshQueue(this);
                        }
                    }
                    else
                    {
                        ChunkManager.Instance.AddToUpdateQueue(this);
                    }
				
			}
		}
        public void SetBlockForStructure(int index, Index offset, int floorLength, BlockType data)
        {
            // The structure grid is indexed like a chunk array; floorLength is subtracted from X
            // and Z to centre the footprint on offset, e.g. raw x 0 with floorLength 2 and
            // offset.X 10 lands at x 8.
            Index offsetLocation = ConvertBlockIndex(index);

            offsetLocation.X -= floorLength;
            offsetLocation.Z -= floorLength;

            offsetLocation.X += offset.X;
			offsetLocation.Y += offset.Y;
			offsetLocation.Z += offset.Z;

            SetBlock(offsetLocation, data, false, false, true);
        }

		public Block GetBlock(int x, int y, int z)
		{
			BlockType block = GetBlockType(x, y, z);
            // Last is a sentinel rather than a real block, so it reads as Uncalculated.
            if (block == BlockType.Last)
			{
                block = BlockType.Uncalculated;
            }
			
			try 					{ return BlockDatabase.Instance.blocks[(int)block]; }
			catch (Exception ex) 	{ Debug.LogError(ex); return BlockDatabase.Instance.blocks[0]; }
		}		
		public Block GetBlock(Index index)
		{
			return BlockDatabase.Instance.blocks[(int) GetBlockType(index.X, index.Y, index.Z)];
		}
        
		public static int ConvertBlockIndex(int x, int y, int z)
		{
			//This takes in a 3D position, and spits out the flat array index
			return (y * ChunkManager.Instance.squaredWidth) + (z * ChunkManager.Instance.chunkWidth) + x;
		}
		public static Index ConvertBlockIndex(int rawIndex)
		{
			// Inverse of the 3-argument form: 561 gives x = 561 % 16 = 1, y = 561 / 256 = 2, z =
			// (561 % 256) / 16 = 3.
			int x = rawIndex % ChunkManager.Instance.chunkWidth;
			int y = rawIndex / ChunkManager.Instance.squaredWidth;
			int z = (rawIndex % ChunkManager.Instance.squaredWidth) / ChunkManager.Instance.chunkWidth;
			
			return new Index(x, y, z);
		}

        public BlockType GetBlockTypeSimple(int rawIndex)
        {
            return blocks[rawIndex];
        }

        public BlockType GetBlockTypeSimple(int x, int y, int z)
		{
			return blocks[ConvertBlockIndex(x, y, z)];
		}
        public BlockType GetBlockTypeSimple(Index index)
		{
			return GetBlockTypeSimple(index.X, index.Y, index.Z);
		}


		//This is a step beyond the ConvertBlockIndex, as it also handles block values in neighbouring chunks
		public BlockType GetBlockType(int x, int y, int z)
		{
			if (x < 0)
			{
				// Only one neighbouring step is taken per call, but the call recurses, so
				// coordinates several chunks away still resolve. A missing neighbour reads as
				// Uncalculated, not Air.
				Chunk adjacent = ChunkManager.Instance.GetChunk(regionIndex, chunkIndex.GetAdjacentIndex(Direction.Left));
				if (!ReferenceEquals(adjacent, null))
				{
					return adjacent.GetBlockType(x + ChunkManager.Instance.chunkWidth, y, z);
				}
				return BlockType.Uncalculated;
			}
            if (x >= ChunkManager.Instance.chunkWidth)
            {
                Chunk adjacent = ChunkManager.Instance.GetChunk(regionIndex, chunkIndex.GetAdjacentIndex(Direction.Right));
                if (!ReferenceEquals(adjacent, null))
                {
                    return adjacent.GetBlockType(x - ChunkManager.Instance.chunkWidth, y, z);
                }
                return BlockType.Uncalculated;
            }
            if (y < 0)
            {
                Chunk adjacent = ChunkManager.Instance.GetChunk(regionIndex, chunkIndex.GetAdjacentIndex(Direction.Bottom));
                if (!ReferenceEquals(adjacent, null))
                {
                    return adjacent.GetBlockType(x, y + ChunkManager.Instance.chunkHeight, z);
                }
                return BlockType.Uncalculated;
            }
            if (y >= ChunkManager.Instance.chunkHeight)
            {
                Chunk adjacent = ChunkManager.Instance.GetChunk(regionIndex, chunkIndex.GetAdjacentIndex(Direction.Top));
                if (!ReferenceEquals(adjacent, null))
                {
                    return adjacent.GetBlockType(x, y - ChunkManager.Instance.chunkHeight, z);
                }
                return BlockType.Uncalculated;
            }
            if (z < 0)
            {
                Chunk adjacent = ChunkManager.Instance.GetChunk(regionIndex, chunkIndex.GetAdjacentIndex(Direction.Back));
                if (!ReferenceEquals(adjacent, null))
                {
                    return adjacent.GetBlockType(x, y, z + ChunkManager.Instance.chunkWidth);
                }
                return BlockType.Uncalculated;
            }
            if (z >= ChunkManager.Instance.chunkWidth)
            {
                Chunk adjacent = ChunkManager.Instance.GetChunk(regionIndex, chunkIndex.GetAdjacentIndex(Direction.Front));
                if (!ReferenceEquals(adjacent, null))
                {
                    return adjacent.GetBlockType(x, y, z - ChunkManager.Instance.chunkWidth);
                }
                return BlockType.Uncalculated;
            }

			return GetBlockTypeSimple(x, y, z);
		}
		public BlockType GetBlockType(Index index)
		{
			return GetBlockType(index.X, index.Y, index.Z);
		}
        public Color GetTopBlockColor(int x, int z)
		{
			if (x < 0)
			{
				x += ChunkManager.Instance.chunkWidth;
				Chunk adjacent = ChunkManager.Instance.GetChunk(regionIndex, chunkIndex.GetAdjacentIndex(Direction.Left));
				if (adjacent != null)
				{
					return adjacent.GetTopBlockColor(x, z);
				}
				return Color.clear;
            }
            else if (x >= ChunkManager.Instance.chunkWidth)
            {
				x -= ChunkManager.Instance.chunkWidth;
                Chunk adjacent = ChunkManager.Instance.GetChunk(regionIndex, chunkIndex.GetAdjacentIndex(Direction.Right));
                if (adjacent != null)
                {
                    return adjacent.GetTopBlockColor(x, z);
                }
                return Color.clear;
            }
            else if (z < 0)
            {
				z += ChunkManager.Instance.chunkWidth;
                Chunk adjacent = ChunkManager.Instance.GetChunk(regionIndex, chunkIndex.GetAdjacentIndex(Direction.Back));
                if (adjacent != null)
                {
                    return adjacent.GetTopBlockColor(x, z);
                }
                return Color.clear;
            }
            else if (z >= ChunkManager.Instance.chunkWidth)
            {
				z -= ChunkManager.Instance.chunkWidth;
                Chunk adjacent = ChunkManager.Instance.GetChunk(regionIndex, chunkIndex.GetAdjacentIndex(Direction.Front));
                if (adjacent != null)
                {
                    return adjacent.GetTopBlockColor(x, z);
                }
                return Color.clear;
            }

			BlockType block;
			int groundPosition = GetGroundPosition(x, z);
			// Ground height is in world space; when it falls in this chunk's vertical span it
			// reads locally, otherwise GetBlockType follows it into the chunk above or below.
			if (groundPosition > indexY && groundPosition < indexY + ChunkManager.Instance.chunkHeight)
			{
				block = GetBlockTypeSimple(x, groundPosition - this.indexY, z);
				if (block > BlockType.Air)
				{
					return BlockDatabase.Instance.blocks[(int)block].mapPreviewColour;
				}
			}
			else
			{
				block = this.GetBlockType(x, groundPosition - indexY, z);
				if (block > BlockType.Air)
				{
					return BlockDatabase.Instance.blocks[(int)block].mapPreviewColour;
				}
			}
			
			return Color.clear;
        }
        public void SetBlockDirectionSimple(Index index, Direction direction)
        {
            SetBlockDirectionSimple(index.X, index.Y, index.Z, direction);
        }
        public void SetBlockDirectionSimple(int x, int y, int z, Direction direction)
        {
            int index = ConvertBlockIndex(x, y, z);
            blockDirections[index] = direction;
        }
        public void SetBlockDirection(int x, int y, int z, Direction direction)
        {
            Chunk chunk = this;
            Index chunkIndex = this.chunkIndex.Clone();

            // Walks one chunk per loop so any distance wraps, e.g. x = -20 with width 16 steps
            // left twice to local 12. The chunk from the last step is the one written to, and null
            // sends the data to the manager instead.
            while (x < 0)
            {

                chunkIndex = chunkIndex.GetAdjacentIndex(Direction.Left);
                chunk = ChunkManager.Instance.GetChunk(regionIndex, chunkIndex);
				x += ChunkManager.Instance.chunkWidth;
			}
            while (x >= ChunkManager.Instance.chunkWidth)
            {
                chunkIndex = chunkIndex.GetAdjacentIndex(Direction.Right);
                chunk = ChunkManager.Instance.GetChunk(regionIndex, chunkIndex);
				x -= ChunkManager.Instance.chunkWidth;
			}
            while (z < 0)
            {

                chunkIndex = chunkIndex.GetAdjacentIndex(Direction.Back);
                chunk = ChunkManager.Instance.GetChunk(regionIndex, chunkIndex);
				z += ChunkManager.Instance.chunkWidth;
			}
            while (z >= ChunkManager.Instance.chunkWidth)
            {
                chunkIndex = chunkIndex.GetAdjacentIndex(Direction.Front);
                chunk = ChunkManager.Instance.GetChunk(regionIndex, chunkIndex);
				z -= ChunkManager.Instance.chunkWidth;
			}
            while (y < 0)
            {

                chunkIndex = chunkIndex.GetAdjacentIndex(Direction.Bottom);
                chunk = ChunkManager.Instance.GetChunk(regionIndex, chunkIndex);
				y += ChunkManager.Instance.chunkHeight;
			}
            while (y >= ChunkManager.Instance.chunkHeight)
            {
                chunkIndex = chunkIndex.GetAdjacentIndex(Direction.Top);
                chunk = ChunkManager.Instance.GetChunk(regionIndex, chunkIndex);
				y -= ChunkManager.Instance.chunkHeight;
			}

            if (chunk != null)
            {
                chunk.SetBlockDirectionSimple(x, y, z, direction);
            }
            else
            {
                ChunkManager.Instance.RegisterStrayDirectionData(regionIndex, chunkIndex, x, y, z, direction);
            }

        }

        public void SetDirectionForStructure(int rawIndex, Index offset, Direction direction, int floorLength)
        {
            Index offsetLocation = ConvertBlockIndex(rawIndex);

            offsetLocation.X -= floorLength;
            offsetLocation.Z -= floorLength;

            offsetLocation.X += offset.X;
            offsetLocation.Y += offset.Y;
            offsetLocation.Z += offset.Z;

            SetBlockDirection(offsetLocation.X, offsetLocation.Y, offsetLocation.Z, direction);
        }

        public Direction GetBlockDirection(Index index)
        {
            return GetBlockDirection(index.X, index.Y, index.Z);
        }
        public Direction GetBlockDirection(int x, int y, int z)
        {
          return blockDirections[ConvertBlockIndex(x, y, z)];
        }

        public void SetDecorationOffsetAndScale(int x, int y, int z, Vector3 offset, float scale)
        {
            offsetsAndScale[ConvertBlockIndex(x, y, z)] = new Vector4(offset.x, offset.y, offset.z, scale);
        }
        public Vector4 GetDecorationOffsetAndScale(int x, int y, int z)
        {
            return offsetsAndScale[ConvertBlockIndex(x, y, z)];
        }

        public void SetBlockState(int x, int y, int z, int state)
        {
            blockState[ConvertBlockIndex(x, y, z)] = state;
        }
        public int GetBlockState(int x, int y, int z)
        {
            return blockState[ConvertBlockIndex(x, y, z)];
        }


		public void FlagToRemove()
		{
			needsRemoved = true;
            // Priority 1 puts removal ahead of normal spawn work in the update queue.
            spawnPriority = 1;	//Removals are high priority
			ChunkManager.Instance.AddToUpdateQueue(this);
		}

		//This is the custom update stack, which handles the rebuilding of meshes, and chunk removal, in order of priority
		public bool CustomUpdate()
		{
            if (needsRemoved)											//If a chunk needs removed, it will destroy itself
            {
				//Destroy the chunk
				if (needsSaved)
				{
					// Saving comes before unregistering and destroying so the block arrays are
					// still valid when written.
					SaveLoadChunks.Instance.Save(this);
				}
				ChunkManager.Instance.allChunkData[regionIndex.HashIndex].Remove(chunkIndex.HashIndex);
				
				FreeMeshBuilder();
				
				try
				{
					if (meshFilter != null)
					{
						if (meshFilter.mesh != null)
						{
							Destroy(meshFilter.mesh);
						}

						Destroy(meshFilter);
					}


					for (int i = 0; i < meshRenderer.materials.Length; i++)
					{
						Destroy(meshRenderer.materials[i]);
					}
            

					if (meshCollider != null && meshCollider.sharedMesh != null)
					{
						Destroy(meshCollider.sharedMesh);
					}
            
					if (triggerMeshCollider != null && triggerMeshCollider.sharedMesh != null)
					{
						Destroy(triggerMeshCollider.sharedMesh);
					}
            
					if (triggerMeshCollider != null)
					{
						Destroy(triggerMeshCollider.gameObject);
					}

					// The game object is destroyed under the builder lock so a builder thread
					// holding this chunk is not using it mid-destroy.
					lock (ChunkManager.chunkBuilderThreadLock)
					{
						DestroyImmediate(gameObject);
					}
            
                    ChunkManager.Instance.totalChunksInWorld--;
				}
				catch (Exception ex)
				{
					Debug.LogError(ex);
				}
                
 
                return true;
			}
			
			

			
			// A chunk without terrain goes back to the spawn list at priority 0 and leaves the
			// update queue; returning true means the queue drops it.
			if (terrainNeedsGenerated)								//If it doesn't have terrain, we don't need to do anything, because eventually the whole lot will be cleaned up before update is ever invoked
            {
                spawnPriority = 0;
				ChunkManager.Instance.RegisterTerrainNeedsSpawned(this);
				inUpdateQueue = false;
				return true;
			}

            foreach (Herd herd in herds) {
                herd.EnableAnimals();
            }
			
			
			
			//If we're not removing the chunk, and it has terrain, it needs the mesh built
			if (RebuildMesh())
			{
				inUpdateQueue   = false;

				if (regionIndex.Equals(GameData.Instance.playerStartingRegion) && chunkIndex.Equals(GameData.Instance.playerStartingChunk))
				{
					Player.Instance.WorldReady();
				}
				return true;
			}
			return false;
        }


		private void FreeMeshBuilder()
		{
			if (meshBuilder != null)
			{
				meshBuilder.inUse		= false;
				meshBuilder.chunk		= null;
			}
		    meshBuilder             = null;
		}

		public void SetRebuildFlags()
		{
			meshNeedsBuilt               = true;
			meshNeedsCalculated          = true;
		}

		public void RebuildMeshInstantly()
		{
			if (meshBuilder != null)
			{
                // Setting the priority past the spawn range pushes the released pooled builder's
                // chunk behind everything in range before the dedicated builder takes over.
                spawnPriority = ChunkManager.Instance.MaxSpawnRange + 1;
			    ClearMeshBuilderData();
            }
            

			// The player's dedicated builder is expected to assign itself to meshBuilder here,
			// since HardReset is called on it right after.
			ChunkManager.Instance.playerDedicatedBuilder.Initialise(this);
			meshBuilder.HardReset();
			SetRebuildFlags();
			RebuildMesh();
		}
		//MESH REBUILD
		public bool RebuildMesh()
		{
			if (meshBuilder == null) //Designate a chunk builder
			{
				lock (ChunkManager.chunkBuilderThreadLock)
				{
					ChunkManager.Instance.GetMeshBuilder(this); //This will sort one out
				}
			
				if (meshBuilder == null)
				{
					return false;
				}
			}
			
			try
			{
				// A builder with no chunk that has nothing left to do is given back to the pool at
				// once.
				if (meshBuilder.chunk == null)
				{
					if (meshNeedsCalculated || meshNeedsBuilt)
					{
						meshBuilder.chunk		= this;				
					}
					else
					{
						meshBuilder.inUse = false;
						return true; //Both required chunk data bools are false, so this operation doesn't need to do anything...
					}
				}


				if (meshNeedsCalculated)
				{
					if (meshBuilder.CalculateMesh())
					{
						meshNeedsCalculated = false;
					}
					else
					{
						// A calculation that is not finished keeps the builder and the flags, so
						// the next call continues.
						return false;
					}
				}
				
				//	Maybe it only needs the calculations doing at the moment, maybe there's other tasks, those can wait
				
				
				if (meshNeedsBuilt)
				{
		    		if (meshBuilder.BuildMesh())
					{
						meshNeedsBuilt = false;

                        if (spawningFade != null)
                        {
                            // The fade starts only after the first successful build, so an empty
                            // chunk is never faded in.
                            spawningFade.TriggerTransition();
                        }

                        ClearMeshBuilderData();
						return true;
					}
					
					return false;
				}
                else
                {
                    ClearMeshBuilderData();
                }

            }
            catch (Exception e)
			{
				// Any exception keeps the chunk queued for a retry instead of stopping the update
				// loop.
				Debug.LogException(e);
				return false;
			}
			return false;
			
		}


		private void ClearMeshBuilderData()
		{
			lock (ChunkManager.chunkBuilderThreadLock)
			{
				if (meshBuilder != null)
				{
					meshBuilder.chunk = null;
				}

				if (meshBuilder != null)
				{
					meshBuilder.inUse = false;
				}
                meshBuilder = null;
			}
		}
		
		public bool CheckForWater(Index index)
		{
			if (GetBlockType(index.GetAdjacentIndex(Direction.Back)) == BlockType.Water) { return true; }
			if (GetBlockType(index.GetAdjacentIndex(Direction.Front)) == BlockType.Water) { return true; }
			if (GetBlockType(index.GetAdjacentIndex(Direction.Left)) == BlockType.Water) { return true; }
			if (GetBlockType(index.GetAdjacentIndex(Direction.Right)) == BlockType.Water) { return true; }
			if (GetBlockType(index.GetAdjacentIndex(Direction.Top)) == BlockType.Water) { return true; }
			
			return false;
		}
		
		public bool CheckForAir(Index index)
		{
			if (GetBlockType(index.GetAdjacentIndex(Direction.Back)) == BlockType.Air) { return true; }
			if (GetBlockType(index.GetAdjacentIndex(Direction.Front)) == BlockType.Air) { return true; }
			if (GetBlockType(index.GetAdjacentIndex(Direction.Left)) == BlockType.Air) { return true; }
			if (GetBlockType(index.GetAdjacentIndex(Direction.Right)) == BlockType.Air) { return true; }
			if (GetBlockType(index.GetAdjacentIndex(Direction.Bottom)) == BlockType.Air) { return true; }

			return false;
		}
		
		//This takes in a world space position, and converts it to the local position of the chunk, then converts that into a block index based on that position
		//This emulates a ray hit, where it doesn't provide the normal for whatever plane was hit
		public Index PositionToBlockIndex(Vector3 position)
		{
			Vector3 localPosition   = transform.InverseTransformPoint(position);
			// Rounding assumes block centres sit on whole local coordinates.
			return new Index(Mathf.RoundToInt(localPosition.x), Mathf.RoundToInt(localPosition.y), Mathf.RoundToInt(localPosition.z));
		}
		public Vector3 BlockIndexToPosition(Index index)
		{
			Vector3 pos = transform.TransformPoint(Vector3.zero); //Parent chunk position
			pos += index.ToVector3(); //Add local block position
			return pos; //Return world point based on block offset
		}
        public Vector3 BlockIndexToPosition(int x, int y, int z)
        {
            return transform.TransformPoint(new Vector3(x, y, z));
        }


		//Emulates a ray hit, where we DO give the normal for the plane that was hit
		//We give it a normal to offset the position so that it's JUST inside of the block
		//So we can place a block in the correct place in the adjacent block
		public Index PositionToBlockIndex(Vector3 position, Vector3 normal)
		{
			// Moves the hit point 0.05 units back along the normal so rounding lands inside the
			// block that was hit rather than the one next to it.
			position -= normal * 0.05f;
			Vector3 localPosition   = transform.InverseTransformPoint(position);

			return new Index(Mathf.RoundToInt(localPosition.x), Mathf.RoundToInt(localPosition.y), Mathf.RoundToInt(localPosition.z));
		}


		public Biome GetBiome(int x, int z)
		{
			// Biome data is one entry per column, laid out z then x.
			return biomeData[(z * ChunkManager.Instance.chunkWidth) + x];
		}
        
		public int GetGroundPosition(int x, int z)
            {
			HeightMapData data = ChunkManager.Instance.GetHeightMap(this.regionIndex, this.chunkIndex);
			int groundHeight = data.data[z * ChunkManager.Instance.chunkWidth + x];
			
			// Heights below 1 count as not cached; the scan result is stored, but a result of -1
			// is stored too and so gets scanned again on every read.
			if (groundHeight < 1)
			{
				groundHeight = CalculateGroundPosition(x, z);
				ChunkManager.Instance.UpdateHeightMap(this.regionIndex, this.chunkIndex, x, z, groundHeight);
			}
			
			return groundHeight;
            }
		
		public int CalculateGroundPosition(int x, int z)
		{
			// Scans down from the highest possible terrain height; y is in world space and is
			// turned local by subtracting indexY, so reads above or below this chunk go through
			// its neighbours.
			for (int y = (WorldSettings.Instance.seaLevel + WorldSettings.Instance.maxTerrainHeight); y > 0; y--)
			{
				BlockType blockType = GetBlock(x, y - this.indexY, z).type;
				if (blockType != BlockType.Air && blockType != BlockType.Uncalculated)
				{
					return y;
				}
			}
			return -1;
		}







	}
}
