/*
 * Controls the title menu, whose buttons hide it and open the world select, options or stats
 * screens. Start shows it at launch. Each Show resets the button group to its start first, so the
 * buttons replay their entrance. Quitting first opens a panel that offers a store rating page
 * before the game closes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Braroria
{
    namespace Screens
    {
        public class MainMenuScreen : MonoBehaviour
        {
            public static MainMenuScreen Instance;

            public TransitionalObject mainTransition;
            public TransitionGroup buttonTransitionGroup;

            public GameObject panelBeforeQuit;

            /// <summary>
            /// Store page that ClickedRate opens.
            /// </summary>
            private string ANDROID_RATE_URL = "https://play.google.com/store/apps/details?id=com.example.blockgame";

            // Use this for initialization
            void Start()
            {
                panelBeforeQuit.SetActive(false);
                Instance = this;
                Show();
            }

            public void Show()
            {
                buttonTransitionGroup.JumpToStart();
                mainTransition.TriggerTransition();
            }

            public void Hide()
            {
                // Deactivates at once with no fade-out, unlike Show, which plays a transition.
                gameObject.SetActive(false);
            }

            public void ClickedSinglePlayer()
            {
                Hide();

                WorldSelectScreen.Instance.Show();
            }

            public void ClickedOptions()
            {
                Hide();

                OptionsScreen.Instance.Show();
            }

            public void ClickedStats()
            {
                Hide();

                StatsScreen.Instance.Show();
            }

            public void ClickedQuitForRate()
            {
                // Only shows the panel; the game closes only when ClickedQuit runs.
                panelBeforeQuit.SetActive(true);
            }

            public void ClickedRate()
            {
                Application.OpenURL(ANDROID_RATE_URL);
            }

            public void ClickedQuit()
            {
                Application.Quit();
            }

            void OnApplicationQuit()
            {
                //Make sure any un-saved data will be saved
                PlayerPrefs.Save();
            }
        }
    }
}
