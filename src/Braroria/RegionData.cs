/*
 * Caches saved chunk data per region in memory, keyed by region hash and then chunk hash, and
 * stores one file per region in the folder for the current save number. SaveRegions has the chunk
 * manager save every chunk, then for each region marked by ShowChunkNeedsSaved writes the chunk
 * count followed by every int in each chunk's list. LoadRegion reads the file back into lists laid
 * out the same way, keeping the header values, so a loaded region saves back to the same bytes.
 * Ints are written low byte first.
 */
using UnityEngine;
using System.Collections.Generic;
using Braroria;
using ZalmeRa;
using System.IO;

namespace Braroria
{
	public class RegionData : MonoBehaviour
	{
		public static RegionData Instance;

		string path;

		/// <summary>
		/// Chunks per region along X and Z; used by ChunkIndexToRegion and by the player's save on
		/// quit.
		/// </summary>
		public int regionSize = 24;
		public Dictionary<long, Dictionary<long, CachedList<int>>> chunkData = new Dictionary<long, Dictionary<long, CachedList<int>>>(); //Region hash to chunk hash, the CachedList is the data for that chunk

		/// <summary>
		/// Regions that SaveRegions rewrites; entries are only added, and are cleared by
		/// DeleteWorldSaveFiles.
		/// </summary>
		public List<Index> activeRegions = new List<Index>();

		//Layout - number of chunks, then for each chunk:
	// x y z
	// number of established blocks
	// number of lenient blocks
	//...and then the data

		void Start ()
		{
			Instance = this;
		}
		
		/// <summary>
		/// Each region has its own file, named from Index.ToString, inside the current world's
		/// folder.
		/// </summary>
		private string GetPath(Index regionIndex)
		{
			// The folder is made and cached again whenever the world changes.
			if(path != Application.persistentDataPath + "/world" + GameData.Instance.saveFileNumber)
			{
				if(!Directory.Exists(Application.persistentDataPath + "/world" + GameData.Instance.saveFileNumber))
				{
					Directory.CreateDirectory(Application.persistentDataPath + "/world" + GameData.Instance.saveFileNumber);
				}

				path = Application.persistentDataPath + "/world" + GameData.Instance.saveFileNumber;
			}
			return path + "/region" + regionIndex.ToString() + ".lcd";
		}

		/// <summary>
		/// Marks the region for the next SaveRegions; a region already listed is not added twice.
		/// </summary>
		public void ShowChunkNeedsSaved(Index regionIndex, Index chunkIndex)
		{
			if(!activeRegions.Contains(regionIndex))
			{
				activeRegions.Add(regionIndex);
			}
		}

		public void SaveRegions()
		{
			// Nothing is written while saveFileNumber is negative.
			if(GameData.Instance.saveFileNumber > -1)
			{
				ChunkManager.Instance.SaveAllChunks();

				List<byte> data = new List<byte>();
				CachedList<int> chunkValues;
				//Save active regions
				for(int i = 0; i < activeRegions.Count; i++)
				{
					data.Clear();

					if(!chunkData.ContainsKey(activeRegions[i].HashIndex))
					{
						// A marked region with no cached chunks still gets a file holding only a
						// count of 0.
						chunkData.Add(activeRegions[i].HashIndex, new Dictionary<long, CachedList<int>>());
					}
					
					AddIntToByteList(chunkData[activeRegions[i].HashIndex].Count, data);

					foreach(KeyValuePair<long, CachedList<int>> chunkValuePair in chunkData[activeRegions[i].HashIndex])
					{
						chunkValues = chunkValuePair.Value;
						//Loop through every block in the region data
						
						for(int j = 0; j < chunkValues.Count; j++)
						{
							// Each list is written as is, so it must already hold the x, y, z,
							// count and builder values LoadRegion expects, not just block data.
							AddIntToByteList(chunkValues[j], data);
						}
					}
					
					File.Delete(GetPath(activeRegions[i]));
					File.WriteAllBytes(GetPath(activeRegions[i]), data.ToArray());
				}
			}
		}
		
		public void LoadRegion(Index regionIndex)
		{
			// The region's cache is emptied or created first, so a region without a file ends up
			// empty rather than keeping old data.
			if(chunkData.ContainsKey(regionIndex.HashIndex))
			{
				chunkData[regionIndex.HashIndex].Clear();
			}
			else
			{
				chunkData.Add(regionIndex.HashIndex, new Dictionary<long, CachedList<int>>());
			}
			//Load chunk
			if(File.Exists(GetPath(regionIndex)))
			{
				byte[] data = File.ReadAllBytes(GetPath(regionIndex));

				int bytesPerInt = 4;

				// BitConverter uses the machine's byte order, which matches AddIntToByteList's
				// low-byte-first writing only on little-endian machines.
				int chunkCount = System.BitConverter.ToInt32(data, 0);
				int bytesOffset = bytesPerInt;
				
				Index chunkIndex;
				int xx, yy, zz;
				int numberOfEstablishedBlocks, numberOfLenientBlocks;

				//Loop through all of the chunks in the region and load them
				for(int i = 0; i < chunkCount; i++)
				{
					// One chunk with 2 established blocks, 1 lenient block and no builders takes 9
					// ints, so a file holding just that chunk is 4 + 36 = 40 bytes.
					xx = System.BitConverter.ToInt32(data, bytesOffset);
					bytesOffset += bytesPerInt;
					yy = System.BitConverter.ToInt32(data, bytesOffset);
					bytesOffset += bytesPerInt;
					zz = System.BitConverter.ToInt32(data, bytesOffset);
					bytesOffset += bytesPerInt;

					chunkIndex = new Index(xx, yy, zz);

					numberOfEstablishedBlocks = System.BitConverter.ToInt32(data, bytesOffset);
					bytesOffset += bytesPerInt;
					
					numberOfLenientBlocks = System.BitConverter.ToInt32(data, bytesOffset);
					bytesOffset += bytesPerInt;

					//The first 5 values are the chunk index and the block counts
					CachedList<int> chunkValues = new CachedList<int>();
					chunkValues.Add(xx);
					chunkValues.Add(yy);
					chunkValues.Add(zz);
					chunkValues.Add(numberOfEstablishedBlocks);
					chunkValues.Add(numberOfLenientBlocks);

					for(int j = 0; j < numberOfEstablishedBlocks; j++)
					{
						chunkValues.Add(System.BitConverter.ToInt32(data, bytesOffset));
						bytesOffset += bytesPerInt;
					}

					for(int j = 0; j < numberOfLenientBlocks; j++)
					{
						chunkValues.Add(System.BitConverter.ToInt32(data, bytesOffset));
						bytesOffset += bytesPerInt;
					}

					int numberOfBuilders = System.BitConverter.ToInt32(data, bytesOffset);
					chunkValues.Add(numberOfBuilders);
					bytesOffset += bytesPerInt;

					// Each builder takes five ints after the builder count.
					for(int j = 0; j < numberOfBuilders * 5; j++)
					{
						chunkValues.Add(System.BitConverter.ToInt32(data, bytesOffset));
						bytesOffset += bytesPerInt;
					}
					
					if(this.chunkData[regionIndex.HashIndex].ContainsKey(chunkIndex.HashIndex))
					{
						// A repeated chunk hash is logged and skipped, so the first copy in the
						// file is kept.
						Debug.LogError("Duplicate: " + i + ", " + chunkIndex.HashIndex + " X: " + chunkIndex.X + " Y: " + chunkIndex.Y + " Z: " + chunkIndex.Z);
						continue;
					}

					this.chunkData[regionIndex.HashIndex].Add(chunkIndex.HashIndex, chunkValues);
				}
			}
		}

		public void DeleteWorldSaveFiles()
		{
			chunkData.Clear();
			activeRegions.Clear();
			// Only this world's folder goes, when it was made; the next save makes it again.
			if(Directory.Exists(Application.persistentDataPath + "/world" + GameData.Instance.saveFileNumber))
			{
				Directory.Delete(Application.persistentDataPath + "/world" + GameData.Instance.saveFileNumber, true);
			}
			// Clearing the cached path makes the next GetPath build and create the folder again.
			path = null;


			Debug.Log("Deleted world save files");
		}

		/// <summary>
		/// Drops cached chunk data but leaves activeRegions marked.
		/// </summary>
		public void ClearData()
		{
			chunkData.Clear();
		}

		public Index ChunkIndexToRegion(Index existingRegion, Index chunkIndex)
		{
			Index index;
			index = new Index();
			
			// Integer division truncates toward zero: regionSize 24, existing X 1 and chunk X 30
			// give 1 + 1 = 2; chunk X −5 adds 0.
			index.X = (existingRegion.X + (chunkIndex.X / regionSize));
			index.Y = 0;
			index.Z = (existingRegion.Z + (chunkIndex.Z / regionSize));
			
			// Values above regionSize are divided down repeatedly, so 50 becomes 2; Y is always 0.
			while(index.X > regionSize)
			{
				index.X /= regionSize;
			}
			while(index.Z > regionSize)
			{
				index.Z /= regionSize;
			}

			return index;
		}

		/// <summary>
		/// Writes the most significant byte first: 258 becomes 0, 0, 1, 2.
		/// </summary>
		private void AddIntToByteListBE(int source, List<byte> destination)
		{
			int count = 0;
			int byteIndex = 3;
			while(count < 4)
			{
				destination.Add((byte)(source >> 8 * byteIndex));
				count++;
				byteIndex--;
			}
		}

		/// <summary>
		/// Writes the least significant byte first, the order LoadRegion reads: 258 becomes 2, 1,
		/// 0, 0; the byte cast keeps the low 8 bits of each shift.
		/// </summary>
		public static void AddIntToByteList(int source, List<byte> destination)
		{
			int count = 0;
			int byteIndex = 0;
			while(count < 4)
			{
				destination.Add((byte)(source >> 8 * byteIndex));
				count++;
				byteIndex++;
			}
		}

		/// <summary>
		/// Overwrites four existing bytes low byte first, so startingPoint + 3 must be inside the
		/// list or the indexer throws.
		/// </summary>
		public static void ReplaceIntInByteList(int startingPoint, int source, List<byte> destination)
		{
			int count = 0;
			int byteIndex = 0;
			while(count < 4)
			{
				destination[startingPoint + byteIndex] = (byte)(source >> 8 * byteIndex);
				count++;
				byteIndex++;
			}
		}
	}
}
