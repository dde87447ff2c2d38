/*
 * Holds one int per cell of a square chunk; ChunkManager.Instance must exist before construction.
 */
using UnityEngine;

namespace Braroria
{
    public class HeightMapData {
        public int[] data;


        public HeightMapData() {
            var width = ChunkManager.Instance.chunkWidth;
            data = new int[width * width];
        }



    }
}
