/*
 * Registers the scene-wide recipe list that Crafting searches, in order, for the first craftable
 * match.
 */
using UnityEngine;

namespace Braroria
{
    public class CraftingDatabase : MonoBehaviour
    {
        public static CraftingDatabase Instance;

        public CraftingRecipe[] recipies;

        // Use this for initialization
        void Start()
        {
            Instance = this;
        }
    }
}
