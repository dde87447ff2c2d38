/*
 * Attaches a Chunk reference to a GameObject so that object can lead back to its chunk.
 */
using UnityEngine;

namespace Braroria {
    public class ChunkMeshTrigger : MonoBehaviour {
        public Chunk chunk;
    }
}
