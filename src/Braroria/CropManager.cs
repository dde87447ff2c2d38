using UnityEngine;
using System.Collections;

namespace Braroria {
    /// <summary>
    /// Plants seeds on tilled dirt and swaps them for grown crops after a random delay.
    /// </summary>
    public class CropManager : MonoBehaviour
    {
        public static CropManager Instance;
        public float minGrowTime;
        public float maxGrowTime;
        void Start() 
        {
            Instance = this;
        }

        /// <summary>
        /// Handles inputted wheat seeds (i.e. finds out who the target is and tryign to plant it in the right area 
        /// </summary>
        public void PlaceSeeds(ItemData current, BlockInfo block)
        {
            // The index is moved down one block so the target block is the soil under the seed,
            // into the chunk below when the seed cell is a chunk's bottom layer.
            block.index = block.index.GetAdjacentIndex(Direction.Bottom);
            block.CheckForOverflows();
            if (block.GetBlockTypeSimple() == BlockType.TilledDirt)
            {
                 switch (current.type)
                {
                    case Enums.ItemType.WheatSeeds:
                        block.SetBlock(BlockType.WheatSeeds, true, true);
                        break;
                    default:
                        Debug.LogError("Tried to place a seed but its not been coded! Double click here and add to the enum above");
                        return;
                }
                // One seed is taken only after planting works; unknown seeds return before the
                // count changes.
                current.visuals.UpdateCount(-1);
                StartCoroutine(Grow(block));
            }
        }

        /// <summary>
        /// Apply the growth effect to the next wheat, by setting the inputted block as tilled dirt and the above block as wheat
        /// </summary>
        public IEnumerator Grow(BlockInfo info)
        {
            // Growth waits a random time between minGrowTime and maxGrowTime.
            yield return new WaitForSeconds(Random.Range(minGrowTime, maxGrowTime));
            BlockType oldSeedType = info.GetBlockTypeSimple();
            // The soil cell becomes tilled dirt again, then the index moves up to the crop cell,
            // into the chunk above when the soil is a chunk's top layer.
            info.SetBlock(BlockType.TilledDirt, false, false);
            info.index = info.index.GetAdjacentIndex(Direction.Top);
            info.CheckForOverflows();
            BlockType setOutputType;
            switch (oldSeedType)
            {
                case BlockType.WheatSeeds:
                    setOutputType = BlockType.Wheat;
                    break;
                default:
                    Debug.LogError("No output type set for this seed! Double click this error and add the output type to the switch statement");
                    setOutputType = oldSeedType;
                    break;
            }
            // A crop in the chunk above stands on its bottom layer, and placing it there rebuilds
            // the soil's chunk below as a neighbour.
            Block.PlaceBlock(info, setOutputType, false, true);
        }
    }
}
