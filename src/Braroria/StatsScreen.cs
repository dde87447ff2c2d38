/*
 * Rebuilds the statistics list each time the screen is shown and tears it down when it is hidden.
 * Show resets the shared row counter, then instantiates one row per statistic under the scroll
 * view, with alternating tinted backings. It then triggers every row's transition, so the rows
 * enter one after another using the delays set in SetData. Hide deactivates the screen and
 * destroys every row, so the next Show starts from an empty list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Braroria
{
    namespace Screens
    {
        public class StatsScreen : MonoBehaviour
        {
            public static StatsScreen Instance;

            public TransitionGroup mainTransition;
            public Transform mainScrollView;
            public StatisticUIItem prefabItem;

            /// <summary>
            /// Rows created since the last Hide; Hide destroys them and clears the list.
            /// </summary>
            List<StatisticUIItem> uiElements = new List<StatisticUIItem>();

            // Use this for initialization
            void Start()
            {
                Instance = this;
                gameObject.SetActive(false);
            }

            public void Hide()
            {
                gameObject.SetActive(false);

                for (int i = 0; i < uiElements.Count; i++)
                {
                    Destroy(uiElements[i].gameObject);
                }

                uiElements.Clear();
            }

            public void Show()
            {
                mainTransition.TriggerGroupTransition();

                //Spawn UI elements
                StatisticUIItem.index = 0;
                // Resetting StatisticUIItem.index first gives this row a delay of 0. The booleans
                // alternate, so every second row gets the half-alpha backing.
                GetNewStatItem().SetData("Blocks Chopped", Statistics.blocksChopped.ToString(), false);
                GetNewStatItem().SetData("Blocks Shovelled", Statistics.blocksDug.ToString(), true);
                GetNewStatItem().SetData("Blocks Mined", Statistics.blocksMined.ToString(), false);
                GetNewStatItem().SetData("Blocks Placed", Statistics.blocksPlaced.ToString(), true);
                GetNewStatItem().SetData("Enemies Killed", Statistics.enemiesKilled.ToString(), false);
                GetNewStatItem().SetData("Times Died", Statistics.timesDied.ToString(), true);
                GetNewStatItem().SetData("Animals Raised", Statistics.animalRaised.ToString(), false);
                GetNewStatItem().SetData("Animals Killed", Statistics.animalsKilled.ToString(), true);
                GetNewStatItem().SetData("Crops Harvested", Statistics.cropsHarvested.ToString(), false);
                GetNewStatItem().SetData("Food Items Eaten", Statistics.foodEaten.ToString(), true);

                // Fourteen more rows with a fixed title and a value of 1 follow the ten counters,
                // making 24 rows; the last one starts 0.69 seconds after the first.
                GetNewStatItem().SetData("Other Stats", "1", false);
                GetNewStatItem().SetData("Other Stats", "1", true);
                GetNewStatItem().SetData("Other Stats", "1", false);
                GetNewStatItem().SetData("Other Stats", "1", true);
                GetNewStatItem().SetData("Other Stats", "1", false);
                GetNewStatItem().SetData("Other Stats", "1", true);
                GetNewStatItem().SetData("Other Stats", "1", false);
                GetNewStatItem().SetData("Other Stats", "1", true);
                GetNewStatItem().SetData("Other Stats", "1", false);
                GetNewStatItem().SetData("Other Stats", "1", true);
                GetNewStatItem().SetData("Other Stats", "1", false);
                GetNewStatItem().SetData("Other Stats", "1", true);
                GetNewStatItem().SetData("Other Stats", "1", false);
                GetNewStatItem().SetData("Other Stats", "1", true);

                // Transitions are triggered only after every row exists and has its delay.
                for (int i = 0; i < uiElements.Count; i++)
                {
                    uiElements[i].transition.TriggerTransition();
                }
            }

            public void ClickedCloseButton()
            {
                Hide();

                MainMenuScreen.Instance.Show();
            }

            StatisticUIItem GetNewStatItem()
            {

                GameObject row = GameObject.Instantiate(prefabItem.gameObject);
                // Assigning transform.parent keeps the world transform, so scale and local
                // position are copied from the prefab afterwards.
                row.transform.parent = mainScrollView.transform;
                row.transform.localScale = prefabItem.transform.localScale;
                row.transform.localPosition = prefabItem.transform.localPosition;
                uiElements.Add(row.GetComponent<StatisticUIItem>());

                // Returns the row just added, so the caller can fill it in.
                return uiElements[uiElements.Count - 1];
            }
        }
    }
}
