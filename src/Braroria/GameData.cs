/*
 * Reads the saved player start and world seed at start-up, generating and storing a random seed
 * when none is saved, and seeds two System.Random instances from it. A missing saved player
 * position marks the game as a new save file. The starting chunk is read separately in
 * FinishLoadingData, falling back to chunk (0, groundLevelChunkY, 0). Update relocks the cursor on
 * F and shows or hides the UI root on K.
 */
using UnityEngine;
using Braroria.Screens;

namespace Braroria
{
    public class GameData : MonoBehaviour
    {
        public const string EnumsFolderLocation = "Prirovex Games/Braroria/Scripts/Enums";
        public static System.Random threadedRandom;
        public static System.Random mainThreadRandom;
        public int saveFileNumber;
        public int worldSeed;
        [HideInInspector]
       public bool newSaveFile = false;
        [HideInInspector]
        public Vector3 playerStartingPosition;
        [HideInInspector]
        public Vector3 playerStartingDirection;
        public Index playerStartingRegion;
        public Index playerStartingChunk;
        public static GameData Instance;

        void Start()
        {
            Instance = this;

            saveFileNumber = Saving.SaveFileNumber;

            if (Saving.HasKey("playerPosition")) {
                playerStartingPosition = Saving.GetVector3("playerPosition");
            } else {
                newSaveFile = true;
            }
            if (Saving.HasKey("playerDirection"))
            {
                // The stored direction is divided by 1000 before use.
                playerStartingDirection = Saving.GetVector3("playerDirection") / 1000f;
            }
            if (Saving.HasKey("playerRegion"))
            {
                playerStartingRegion = new Index(Saving.GetVector3("playerRegion"));
            }
            if (Saving.HasKey("worldSeed"))
            {
                worldSeed = Saving.GetInt("worldSeed");
            }
            else
            {
                // Random.Range with ints excludes the maximum, so the seed lies between 0 and
                // int.MaxValue - 1.
                worldSeed = Random.Range(0, int.MaxValue);
                Saving.SetInt("worldSeed", worldSeed);
            }
            threadedRandom = new System.Random(worldSeed);
            mainThreadRandom = new System.Random(worldSeed);

            Cursor.lockState = CursorLockMode.Locked;
        }

        /// <summary>
        /// Call this method any time you need a specific, but seeded random number (e.g some ore patches that you want to somewhat randomised but the same at 
        /// the same place to anywhere).  I use this on the main thread and on other threads.  The other thread will have its own random instance.
        /// </summary>       
        public static void ChangeRandomSeed (int x, int y, int z, int individualSeed) 
        {
            // Needs Instance set by Start. With worldSeed 3, (x, y, z) = (1, 2, 4) and
            // individualSeed 5, the seed is (3 + 20 + 2) * 3 = 75; larger values wrap in unchecked
            // int arithmetic.
            threadedRandom = new System.Random((x * Instance.worldSeed + individualSeed * z + y) * Instance.worldSeed);
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.F))
            {
                Cursor.lockState = CursorLockMode.Locked;
            }
            if (Input.GetKeyDown(KeyCode.K))
            {
                UIManager.Instance.gameObject.SetActive(!UIManager.Instance.gameObject.activeSelf);
            }
        }

        void OnApplicationQuit()
        {
            // Quitting saves regions only; SaveAllData also calls Saving.Save.
            RegionData.Instance.SaveRegions();
        }

        public void SaveAllData()
        {
            RegionData.Instance.SaveRegions();
            Saving.Save();
        }

        public void FinishLoadingData()
        {
               if (Saving.HasKey("playerChunk")) {
                playerStartingChunk = new Index(Saving.GetVector3("playerChunk"));
            } else {
                playerStartingChunk = new Index(0, WorldSettings.Instance.groundLevelChunkY, 0);
            }
        }
    }
}
