using UnityEngine;

namespace Braroria {
    /// <summary>
    /// A falling column of blocks that is written into its target chunk once it lands on top of
    /// something.
    /// </summary>
    public class FallingBlocks : MonoBehaviour {
        public BlockRenderer blockRenderer;
        [HideInInspector]
        public int targetChunkX;
        [HideInInspector]
        public int targetChunkZ;
        [HideInInspector]
        public int startingBlockX;
        [HideInInspector]
        public int startingBlockZ;
       
        void OnCollisionEnter(Collision other) {
            // Only contacts whose normal points mostly upward count as landing, so side hits are
            // ignored.
            if (Vector3.Dot(other.contacts[0].normal, Vector3.up) > 0.5f) {
                Item item = other.gameObject.GetComponent<Item>();
                if (item != null) {
                    item.collider.isTrigger = true;
                    item.GetComponent<Rigidbody>().useGravity = false;
                    // Items that are hit become triggers without gravity and are pushed toward the
                    // player.
                    item.GetComponent<Rigidbody>().AddForce(Player.Instance.transform.position - item.transform.position, ForceMode.Impulse);
                }
                Chunk chunk = other.gameObject.GetComponent<Chunk>();
                // Blocks are written only when the chunk hit is the target chunk, otherwise the
                // column keeps falling.
                if (chunk != null && chunk.indexX == targetChunkX && chunk.indexZ == targetChunkZ) {
                    for (int i = 0; i < blockRenderer.types.Length; i++) {
                        // Block i goes i cells above the landing height, which is taken relative
                        // to the chunk's indexY. The mesh of the chunk each block lands in, which
                        // may be the one above, is rebuilt at once so the landed blocks appear.
                        chunk.SetBlock(startingBlockX, (int)transform.position.y - chunk.indexY + i, startingBlockZ, blockRenderer.types[i], true, true, true, false);
                    }
                    Destroy(gameObject);                    
                }
            }
        }
    }
}
