using System;
using System.Collections.Generic;
using UnityEngine;

namespace Braroria
{
	/// <summary>
	/// Keeps the chunks within MaxSpawnRange of the player loaded: spawns the missing ones nearest
	/// first, flags those beyond the range for removal, and runs the terrain list, the
	/// calculate-mesh queue and the update queue on the main thread with a budget of work per
	/// frame. Chunks are keyed by region and chunk index, normalised with floor division so chunk X
	/// and Z stay within 0..regionSize-1 and region Y is 0.
	/// </summary>
	public class ChunkManager : MonoBehaviour
	{
		public static ChunkManager Instance;
		public static readonly object chunkBuilderThreadLock = new object();
		// Set from chunkWidth at start.
		public static int HalfChunkWidth;

		public int chunkWidth = 16;
		public int chunkHeight = 32;
		[HideInInspector] public int squaredWidth;

		// The view distance in chunks; the options screen keeps it within 2..20.
		public int MaxSpawnRange { get; set; }

		// The chunk prefab, instantiated for every chunk.
		public Chunk chunkObject;
		// Indexed by BlockType; filled by the block editor.
		public CustomMeshData[] customMeshData;

		public int builderCount = 8;
		public int spawnsPerFrame = 16;
		public int terrainPerFrame = 4;
		public int meshesPerFrame = 4;

		public Dictionary<long, Dictionary<long, Chunk>> allChunkData = new Dictionary<long, Dictionary<long, Chunk>>();
		[HideInInspector] public int totalChunksInWorld;
		[HideInInspector] public ChunkMeshCreator playerDedicatedBuilder;

		private struct SpawnRequest
		{
			public int x, y, z, priority;
		}

		// A block write, or a facing when isDirection is set, waiting for its chunk's terrain.
		private struct Stray
		{
			public int x, y, z;
			public BlockType data;
			public bool overwriteExisting;
			public bool isDirection;
			public Direction direction;
		}

		private List<ChunkMeshCreator> builders = new List<ChunkMeshCreator>();

		private List<Chunk> terrainList = new List<Chunk>();
		private HashSet<Chunk> terrainSet = new HashSet<Chunk>();
		private List<Chunk> calculateMeshQueue = new List<Chunk>();
		private HashSet<Chunk> calculateMeshSet = new HashSet<Chunk>();
		private List<Chunk> updateQueue = new List<Chunk>();
		private HashSet<Chunk> updateSet = new HashSet<Chunk>();

		private Dictionary<(long, long), HeightMapData> heightMaps = new Dictionary<(long, long), HeightMapData>();
		private Dictionary<(long, long), List<Stray>> strays = new Dictionary<(long, long), List<Stray>>();
		private HashSet<long> loadedRegions = new HashSet<long>();

		private List<SpawnRequest> pendingSpawns = new List<SpawnRequest>();
		private int nextSpawn;

		private bool worldStarted;
		private bool playerSpawned;
		private int centreX, centreZ, centreRange;

		void Start()
		{
			Instance = this;

			squaredWidth = chunkWidth * chunkWidth;
			HalfChunkWidth = chunkWidth / 2;

			// The title screen's options store the range; 2 is its default.
			MaxSpawnRange = PlayerPrefs.HasKey("BraroriaChunkRange") ? PlayerPrefs.GetInt("BraroriaChunkRange") : 2;
		}

		/// <summary>
		/// Runs once the other game components have started: their data is needed for the builders
		/// and the first spawn.
		/// </summary>
		private void StartWorld()
		{
			worldStarted = true;

			// The creators size their lists from materialCount, so it is set before any is made;
			// every block's material index needs a submesh slot.
			int materialCount = chunkObject.meshRenderer.materials.Length;
			for (int i = 0; i < BlockDatabase.Instance.blocks.Length; i++)
			{
				if (BlockDatabase.Instance.blocks[i] != null)
				{
					materialCount = Math.Max(materialCount, BlockDatabase.Instance.blocks[i].materialIndex + 1);
				}
			}
			ChunkMeshCreator.materialCount = materialCount;
			for (int i = 0; i < builderCount; i++)
			{
				builders.Add(new ChunkMeshCreator());
			}
			playerDedicatedBuilder = new ChunkMeshCreator();

			GameData.Instance.FinishLoadingData();

			// The saved start is normalised like every chunk key, and kept within the spawned
			// layers, so the start chunk is found and announces the world ready.
			Index region = GameData.Instance.playerStartingRegion;
			Index chunk = GameData.Instance.playerStartingChunk;
			region.Y = 0;
			chunk.Y = Math.Min(Math.Max(chunk.Y, 0), LayerCount() - 1);
			Normalise(ref region, ref chunk);
			GameData.Instance.playerStartingRegion = region;
			GameData.Instance.playerStartingChunk = chunk;

			centreRange = -1;
		}

		void Update()
		{
			if (!worldStarted)
			{
				// The world starts once the components it reads have started.
				if (GameData.Instance == null || RegionData.Instance == null || BlockDatabase.Instance == null || SaveLoadChunks.Instance == null)
				{
					return;
				}
				StartWorld();
			}

			UpdateSpawnArea();
			ProcessUpdateQueue();
			SpawnPending();
			ProcessTerrainList();
			ProcessCalculateMeshQueue();
		}

		private int LayerCount()
		{
			return Math.Max(1, (WorldSettings.Instance.totalWorldHeight + chunkHeight - 1) / chunkHeight);
		}

		/// <summary>
		/// Centres the area on the saved start until the player has spawned, then on the player.
		/// When the centre or the range changes, chunks beyond the range are flagged for removal
		/// and the missing ones are listed for spawning, ring by ring from the centre.
		/// </summary>
		private void UpdateSpawnArea()
		{
			if (!playerSpawned && Player.Instance != null && Player.Instance.enabled)
			{
				playerSpawned = true;
			}

			int x, z;
			if (playerSpawned)
			{
				Vector3 position = Player.Instance.transform.position;
				x = Mathf.FloorToInt(position.x / chunkWidth);
				z = Mathf.FloorToInt(position.z / chunkWidth);
			}
			else
			{
				x = GameData.Instance.playerStartingRegion.X * RegionData.Instance.regionSize + GameData.Instance.playerStartingChunk.X;
				z = GameData.Instance.playerStartingRegion.Z * RegionData.Instance.regionSize + GameData.Instance.playerStartingChunk.Z;
			}

			if (x == centreX && z == centreZ && MaxSpawnRange == centreRange)
			{
				return;
			}
			centreX = x;
			centreZ = z;
			centreRange = MaxSpawnRange;

			// Chunks still in range take their new distance as priority.
			List<Chunk> outOfRange = new List<Chunk>();
			foreach (Dictionary<long, Chunk> region in allChunkData.Values)
			{
				foreach (Chunk chunk in region.Values)
				{
					if (chunk.needsRemoved)
					{
						continue;
					}
					if (Distance(chunk) > MaxSpawnRange)
					{
						outOfRange.Add(chunk);
					}
					else
					{
						chunk.spawnPriority = Distance(chunk);
					}
				}
			}
			for (int i = 0; i < outOfRange.Count; i++)
			{
				outOfRange[i].FlagToRemove();
			}

			pendingSpawns.Clear();
			nextSpawn = 0;
			int layers = LayerCount();
			for (int ring = 0; ring <= MaxSpawnRange; ring++)
			{
				for (int dx = -ring; dx <= ring; dx++)
				{
					for (int dz = -ring; dz <= ring; dz++)
					{
						if (Math.Max(Math.Abs(dx), Math.Abs(dz)) != ring)
						{
							continue;
						}
						for (int y = 0; y < layers; y++)
						{
							pendingSpawns.Add(new SpawnRequest { x = x + dx, y = y, z = z + dz, priority = ring });
						}
					}
				}
			}
		}

		private int Distance(Chunk chunk)
		{
			int x = chunk.regionIndex.X * RegionData.Instance.regionSize + chunk.chunkIndex.X;
			int z = chunk.regionIndex.Z * RegionData.Instance.regionSize + chunk.chunkIndex.Z;
			return Math.Max(Math.Abs(x - centreX), Math.Abs(z - centreZ));
		}

		private void SpawnPending()
		{
			int spawned = 0;
			while (nextSpawn < pendingSpawns.Count && spawned < spawnsPerFrame)
			{
				SpawnRequest request = pendingSpawns[nextSpawn++];
				Index region = new Index(0, 0, 0);
				Index chunkIndex = new Index(request.x, request.y, request.z);
				Normalise(ref region, ref chunkIndex);

				if (GetChunk(region, chunkIndex) != null)
				{
					continue;
				}

				// A region's saved chunks are read before any of its chunks loads.
				if (loadedRegions.Add(region.HashIndex))
				{
					RegionData.Instance.LoadRegion(region);
				}

				GameObject chunkGameObject = Instantiate(chunkObject.gameObject);
				chunkGameObject.SetActive(true);
				chunkGameObject.transform.SetParent(transform);
				chunkGameObject.GetComponent<Chunk>().Initialise(region, chunkIndex, request.priority);
				spawned++;
			}
		}

		/// <summary>
		/// Every chunk in the queue gets its CustomUpdate each frame, removals first; a chunk that
		/// returns false stays queued.
		/// </summary>
		private void ProcessUpdateQueue()
		{
			if (updateQueue.Count == 0)
			{
				return;
			}

			List<Chunk> work = new List<Chunk>(updateQueue);
			SortByPriority(work);
			updateQueue.Clear();
			updateSet.Clear();

			for (int i = 0; i < work.Count; i++)
			{
				Chunk chunk = work[i];
				if (chunk == null)
				{
					continue;
				}
				if (!chunk.CustomUpdate())
				{
					AddToUpdateQueue(chunk);
				}
			}
		}

		/// <summary>
		/// Generates or loads terrain for the nearest chunks, then applies the writes that waited
		/// for them and has the neighbours mesh again against the new blocks.
		/// </summary>
		private void ProcessTerrainList()
		{
			SortByPriority(terrainList);
			int generated = 0;
			while (terrainList.Count > 0 && generated < terrainPerFrame)
			{
				Chunk chunk = terrainList[0];
				terrainList.RemoveAt(0);
				terrainSet.Remove(chunk);

				if (chunk == null || chunk.needsRemoved || !chunk.terrainNeedsGenerated)
				{
					continue;
				}

				chunk.GenerateBlocks();
				generated++;

				// The column's ground heights change with this chunk's blocks.
				Array.Clear(GetHeightMap(chunk.regionIndex, chunk.chunkIndex).data, 0, squaredWidth);

				ApplyStrays(chunk);
				AddToCalculateMeshQueue(chunk);

				for (int dx = -1; dx <= 1; dx++)
				{
					for (int dy = -1; dy <= 1; dy++)
					{
						for (int dz = -1; dz <= 1; dz++)
						{
							Chunk neighbour = GetChunk(chunk.regionIndex, new Index(chunk.chunkIndex.X + dx, chunk.chunkIndex.Y + dy, chunk.chunkIndex.Z + dz));
							if (neighbour != null && neighbour != chunk && !neighbour.terrainNeedsGenerated && !neighbour.needsRemoved && !neighbour.meshNeedsCalculated)
							{
								AddToCalculateMeshQueue(neighbour);
							}
						}
					}
				}
			}
		}

		private void ApplyStrays(Chunk chunk)
		{
			(long, long) key = (chunk.regionIndex.HashIndex, chunk.chunkIndex.HashIndex);
			List<Stray> waiting;
			if (!strays.TryGetValue(key, out waiting))
			{
				return;
			}
			strays.Remove(key);

			// Applied in the order they were made; the full SetBlock sends coordinates that are
			// still out of range on to the right chunk.
			for (int i = 0; i < waiting.Count; i++)
			{
				Stray stray = waiting[i];
				if (stray.isDirection)
				{
					chunk.SetBlockDirectionSimple(stray.x, stray.y, stray.z, stray.direction);
				}
				else
				{
					chunk.SetBlock(stray.x, stray.y, stray.z, stray.data, false, false, stray.overwriteExisting, false);
				}
			}
		}

		/// <summary>
		/// Calculates meshes for the nearest queued chunks; a chunk that found no free builder
		/// stays queued.
		/// </summary>
		private void ProcessCalculateMeshQueue()
		{
			SortByPriority(calculateMeshQueue);
			int calculated = 0;
			int i = 0;
			while (i < calculateMeshQueue.Count && calculated < meshesPerFrame)
			{
				Chunk chunk = calculateMeshQueue[i];
				calculateMeshQueue.RemoveAt(i);
				calculateMeshSet.Remove(chunk);

				if (chunk == null || chunk.needsRemoved)
				{
					continue;
				}

				if (chunk.CalculateMesh())
				{
					calculated++;
				}
				else if (calculateMeshSet.Add(chunk))
				{
					calculateMeshQueue.Insert(i, chunk);
					i++;
				}
			}
		}

		private static void SortByPriority(List<Chunk> chunks)
		{
			// Destroyed chunks sort first and are dropped by the consumers.
			chunks.Sort((a, b) => (a == null ? -1 : a.spawnPriority).CompareTo(b == null ? -1 : b.spawnPriority));
		}

		public void RegisterTerrainNeedsSpawned(Chunk chunk)
		{
			if (terrainSet.Add(chunk))
			{
				terrainList.Add(chunk);
			}
		}

		public void AddToCalculateMeshQueue(Chunk chunk)
		{
			// Chunk.CalculateMesh only works on chunks flagged for it.
			chunk.meshNeedsCalculated = true;
			if (calculateMeshSet.Add(chunk))
			{
				calculateMeshQueue.Add(chunk);
			}
		}

		public void AddToUpdateQueue(Chunk chunk)
		{
			chunk.inUpdateQueue = true;
			if (updateSet.Add(chunk))
			{
				updateQueue.Add(chunk);
			}
		}

		/// <summary>
		/// Binds a free pooled builder to the chunk, or leaves its meshBuilder null when none is
		/// free. Callers hold chunkBuilderThreadLock.
		/// </summary>
		public void GetMeshBuilder(Chunk chunk)
		{
			for (int i = 0; i < builders.Count; i++)
			{
				if (!builders[i].inUse && !builders[i].calculating)
				{
					builders[i].Initialise(chunk);
					return;
				}
			}
		}

		/// <summary>
		/// Brings a region and chunk pair into the normal form: chunk X and Z in 0..regionSize-1,
		/// the overflow carried into the region by floor division, and region Y 0.
		/// </summary>
		private void Normalise(ref Index regionIndex, ref Index chunkIndex)
		{
			int regionSize = RegionData.Instance.regionSize;
			if (chunkIndex.X < 0 || chunkIndex.X >= regionSize || chunkIndex.Z < 0 || chunkIndex.Z >= regionSize || regionIndex.Y != 0)
			{
				int x = regionIndex.X * regionSize + chunkIndex.X;
				int z = regionIndex.Z * regionSize + chunkIndex.Z;
				chunkIndex = new Index(x, chunkIndex.Y, z);
				chunkIndex.NegativeClamp(regionSize);
				regionIndex = new Index((x - chunkIndex.X) / regionSize, 0, (z - chunkIndex.Z) / regionSize);
			}
		}

		/// <summary>
		/// The loaded chunk at a region and chunk index, which may run past the region's edges; a
		/// real null when none is loaded.
		/// </summary>
		public Chunk GetChunk(Index regionIndex, Index chunkIndex)
		{
			Normalise(ref regionIndex, ref chunkIndex);

			Dictionary<long, Chunk> region;
			Chunk chunk;
			if (allChunkData.TryGetValue(regionIndex.HashIndex, out region) && region.TryGetValue(chunkIndex.HashIndex, out chunk))
			{
				return chunk;
			}
			return null;
		}

		/// <summary>
		/// The loaded chunk holding a world position, or null; x = -3 is in chunk -1.
		/// </summary>
		public Chunk PositionToChunk(Vector3 worldPosition)
		{
			Index chunkIndex = new Index(Mathf.FloorToInt(worldPosition.x / chunkWidth), Mathf.FloorToInt(worldPosition.y / chunkHeight), Mathf.FloorToInt(worldPosition.z / chunkWidth));
			return GetChunk(new Index(0, 0, 0), chunkIndex);
		}

		public Chunk GetPlayersChunk()
		{
			return PositionToChunk(Player.Instance.transform.position);
		}

		/// <summary>
		/// Keeps a write aimed at a chunk that is not loaded or has no terrain yet; it is applied
		/// once that chunk's terrain exists.
		/// </summary>
		public void RegisterStrayBlock(Index regionIndex, Index chunkIndex, int x, int y, int z, BlockType data, bool overwriteExisting)
		{
			AddStray(regionIndex, chunkIndex, new Stray { x = x, y = y, z = z, data = data, overwriteExisting = overwriteExisting });
		}

		public void RegisterStrayDirectionData(Index regionIndex, Index chunkIndex, int x, int y, int z, Direction direction)
		{
			AddStray(regionIndex, chunkIndex, new Stray { x = x, y = y, z = z, isDirection = true, direction = direction });
		}

		private void AddStray(Index regionIndex, Index chunkIndex, Stray stray)
		{
			Normalise(ref regionIndex, ref chunkIndex);
			(long, long) key = (regionIndex.HashIndex, chunkIndex.HashIndex);

			List<Stray> waiting;
			if (!strays.TryGetValue(key, out waiting))
			{
				waiting = new List<Stray>();
				strays.Add(key, waiting);
			}
			waiting.Add(stray);
		}

		/// <summary>
		/// After an edit on a chunk face, the chunk across that face meshes again so the faces
		/// along the shared border match.
		/// </summary>
		public void RunNeighbourChunkChecks(Chunk chunk, int x, int y, int z, bool asPriority)
		{
			if (x == 0) { UpdateNeighbour(chunk, Direction.Left, asPriority); }
			if (x == chunkWidth - 1) { UpdateNeighbour(chunk, Direction.Right, asPriority); }
			if (y == 0) { UpdateNeighbour(chunk, Direction.Bottom, asPriority); }
			if (y == chunkHeight - 1) { UpdateNeighbour(chunk, Direction.Top, asPriority); }
			if (z == 0) { UpdateNeighbour(chunk, Direction.Back, asPriority); }
			if (z == chunkWidth - 1) { UpdateNeighbour(chunk, Direction.Front, asPriority); }
		}

		private void UpdateNeighbour(Chunk chunk, Direction direction, bool asPriority)
		{
			Chunk neighbour = GetChunk(chunk.regionIndex, chunk.chunkIndex.GetAdjacentIndex(direction));
			if (neighbour == null || neighbour.terrainNeedsGenerated || neighbour.needsRemoved)
			{
				return;
			}

			if (asPriority)
			{
				neighbour.RebuildMeshInstantly();
			}
			else
			{
				AddToCalculateMeshQueue(neighbour);
			}
		}

		/// <summary>
		/// Height maps hold world ground heights, so one map serves every chunk layer of a column;
		/// a missing map is made empty, meaning nothing is cached.
		/// </summary>
		public HeightMapData GetHeightMap(Index regionIndex, Index chunkIndex)
		{
			Normalise(ref regionIndex, ref chunkIndex);
			(long, long) key = (regionIndex.HashIndex, new Index(chunkIndex.X, 0, chunkIndex.Z).HashIndex);

			HeightMapData heightMap;
			if (!heightMaps.TryGetValue(key, out heightMap))
			{
				heightMap = new HeightMapData();
				heightMaps.Add(key, heightMap);
			}
			return heightMap;
		}

		public void UpdateHeightMap(Index regionIndex, Index chunkIndex, int x, int z, int height)
		{
			GetHeightMap(regionIndex, chunkIndex).data[z * chunkWidth + x] = height;
		}

		/// <summary>
		/// The texture slice of one side of a block: block.texture holds one entry per Direction
		/// (Top, Bottom, Right, Left, Front, Back), and a shorter array uses its last entry for the
		/// remaining sides, so one entry covers the whole block.
		/// </summary>
		public int GetTextureIndex(Block block, Direction direction)
		{
			int[] texture = block.texture;
			if (texture == null || texture.Length == 0)
			{
				return 0;
			}
			return texture[Math.Min((int)direction, texture.Length - 1)];
		}

		/// <summary>
		/// The rotation about Y that turns a custom mesh authored facing Front to the given facing.
		/// Top, Bottom and unknown facings keep the authored rotation.
		/// </summary>
		public Matrix4x4 GetDirectionMatrix(Direction direction)
		{
			// Cosine and sine of the turn; Back is half a turn, Right and Left a quarter each way.
			float cos = 1, sin = 0;
			switch (direction)
			{
				case Direction.Back: cos = -1; sin = 0; break;
				case Direction.Right: cos = 0; sin = 1; break;
				case Direction.Left: cos = 0; sin = -1; break;
			}

			Matrix4x4 matrix = new Matrix4x4();
			matrix.m00 = cos;
			matrix.m02 = sin;
			matrix.m11 = 1;
			matrix.m20 = -sin;
			matrix.m22 = cos;
			matrix.m33 = 1;
			return matrix;
		}

		/// <summary>
		/// Pushes every loaded chunk with unsaved changes into RegionData before the region files
		/// are written.
		/// </summary>
		public void SaveAllChunks()
		{
			foreach (Dictionary<long, Chunk> region in allChunkData.Values)
			{
				foreach (Chunk chunk in region.Values)
				{
					if (chunk.needsSaved && !chunk.terrainNeedsGenerated)
					{
						SaveLoadChunks.Instance.Save(chunk);
					}
				}
			}
		}
	}
}
