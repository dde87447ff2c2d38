/*
 * Runs the options menu, which opens either from the title screen or during play; the presence of
 * UIManager and ChunkManager tells the two apart. Show and Hide track an opened flag so that Open
 * can toggle, and during play they also switch UIManager's state and the HUD. The video panel
 * edits chunk distance between 2 and 20. It writes straight to ChunkManager during play, or to the
 * local value and PlayerPrefs on the title screen, under the same key that Start reads back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Braroria
{
    namespace Screens
    {
        public class OptionsScreen : MonoBehaviour
        {
            public static OptionsScreen Instance;

            /// <summary>
            /// Chunk range used when no ChunkManager exists. It defaults to 2 and is replaced by
            /// the saved value in Start.
            /// </summary>
            private int maxSpawnRange = 2;

            public TransitionGroup mainTransition;
            public TransitionalObject mainButtonsTransition;
            public TransitionalObject videoOptionsTransition;

            public Text chunkDistanceLabel;

            private bool opened;
            public GameObject panelBeforeQuit;

            private string ANDROID_RATE_URL = "https://play.google.com/store/apps/details?id=com.example.blockgame";

            // Use this for initialization
            void Start()
            {
                Instance = this;

                gameObject.SetActive(false);

                if (ChunkManager.Instance != null)
                {
                    chunkDistanceLabel.text = ChunkManager.Instance.MaxSpawnRange.ToString();
                }

                // A saved value, if present, overwrites the label that was just set from
                // ChunkManager.
                if (PlayerPrefs.HasKey("BraroriaChunkRange"))
                {
                    maxSpawnRange = PlayerPrefs.GetInt("BraroriaChunkRange");
                    chunkDistanceLabel.text = maxSpawnRange.ToString();
                }
            }

            public void Open()
            {
                // Toggles on the opened flag, so a second Open closes the menu.
                if (opened)
                {
                    Hide();
                }
                else
                {
                    Show();
                }
            }

            public void Hide()
            {
                // Does nothing on a closed menu. During play it hands control back to the HUD and
                // UIManager; on the title screen it returns to the main menu.
                if (opened)
                {
                    mainTransition.TriggerGroupFadeOut();
                    opened = false;

                    if (UIManager.Instance)
                    {
                        HUDScreen.Instance.Show();
                        UIManager.Instance.CloseGUI();
                    }
                    else
                        MainMenuScreen.Instance.Show();
                }
            }

            public void Show()
            {
                mainTransition.TriggerGroupTransition();
                opened = true;

                // Unity's implicit bool test treats a missing or destroyed UIManager as false, so
                // state changes happen only during play.
                if (UIManager.Instance)
                {
                    UIManager.Instance.OpenGUI(UIManager.State.Options);
                    HUDScreen.Instance.Hide();
                }
            }

            public void ClickedCloseButton()
            {
                Hide();

                MainMenuScreen.Instance.Show();

                //Options menu can be interacted with from the title screen, and the playing state
                if (ChunkManager.Instance == null)
                {
                    Saving.Save();
                }
            }

            public void ShowVideoOptions()
            {
                videoOptionsTransition.TriggerTransition();
                mainButtonsTransition.TriggerFadeOut();
            }

            public void HideVideoOptions()
            {
                videoOptionsTransition.TriggerFadeOut();
                mainButtonsTransition.TriggerTransition();

                if (ChunkManager.Instance != null)
                {
                    // During play the live range is stored here. On the title screen the plus and
                    // minus buttons have already stored it.
                    PlayerPrefs.SetInt("BraroriaChunkRange", ChunkManager.Instance.MaxSpawnRange);
                }

                PlayerPrefs.Save();
            }

            public void PlusChunkDistance()
            {
                if (ChunkManager.Instance != null)
                {
                    // The range is capped at 20. A press at 20 leaves the value unchanged but
                    // still refreshes the label.
                    if (ChunkManager.Instance.MaxSpawnRange < 20)
                        ChunkManager.Instance.MaxSpawnRange++;

                    chunkDistanceLabel.text = ChunkManager.Instance.MaxSpawnRange.ToString();
                }
                else
                {
                    if (maxSpawnRange < 20)
                        maxSpawnRange++;

                    chunkDistanceLabel.text = maxSpawnRange.ToString();
                    PlayerPrefs.SetInt("BraroriaChunkRange", maxSpawnRange);
                }
            }

            public void MinusChunkDistance()
            {
                if (ChunkManager.Instance != null)
                {
                    // The range floor is 2, the same as the default.
                    if (ChunkManager.Instance.MaxSpawnRange > 2)
                        ChunkManager.Instance.MaxSpawnRange--;

                    chunkDistanceLabel.text = ChunkManager.Instance.MaxSpawnRange.ToString();
                }
                else
                {
                    if (maxSpawnRange > 2)
                        maxSpawnRange--;

                    chunkDistanceLabel.text = maxSpawnRange.ToString();
                    PlayerPrefs.SetInt("BraroriaChunkRange", maxSpawnRange);
                }
            }

            public void ButtonSave()
            {
                PlayerPrefs.Save();
            }

            public void ClickedQuitForRate()
            {
                panelBeforeQuit.SetActive(true);
            }

            public void ClickedRate()
            {
                Application.OpenURL(ANDROID_RATE_URL);
            }

            public void QuitGame()
            {
                Application.Quit();
            }
        }
    }
}
