using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Braroria
{
    namespace Screens
    {
        /// <summary>
        /// Lists the world save slots. A slot counts as full once it has been played, which is
        /// when its lastPlayTime is written.
        /// </summary>
        public class WorldSelectScreen : MonoBehaviour
        {
            public static WorldSelectScreen Instance;

            public TransitionalObject mainTransition;
            public SaveFileUI saveFilePrefab;
            public Transform saveFileList;
            public int saveSlotCount = 3;

            List<SaveFileUI> saveFiles = new List<SaveFileUI>();

            // Use this for initialization
            void Start()
            {
                Instance = this;
                gameObject.SetActive(false);
            }

            public void Show()
            {
                mainTransition.TriggerTransition();

                for (int i = 0; i < saveSlotCount; i++)
                {
                    if (i == saveFiles.Count)
                    {
                        GameObject slot = Instantiate(saveFilePrefab.gameObject);
                        slot.transform.SetParent(saveFileList, false);
                        slot.SetActive(true);
                        saveFiles.Add(slot.GetComponent<SaveFileUI>());
                    }
                    saveFiles[i].Initialise(i, !Saving.HasKey("lastPlayTime" + i + "_lowBits"));
                }
            }

            public void Hide()
            {
                gameObject.SetActive(false);
            }

            public void ClickedCloseButton()
            {
                Hide();

                MainMenuScreen.Instance.Show();
            }

            public void LoadWorld(int fileIndex)
            {
                // Slot keys are never scoped to a world, so the time can be written either side
                // of selecting the slot.
                Saving.SetLong("lastPlayTime" + fileIndex, System.DateTime.Now.Ticks);
                Saving.SaveFileNumber = fileIndex;
                Saving.Save();

                SceneManager.LoadScene("Game");
            }

            public void DeleteWorld(int fileIndex)
            {
                ConfirmPopUp.Instance.Show(delegate
                {
                    Saving.DeleteWorld(fileIndex);
                    saveFiles[fileIndex].Initialise(fileIndex, true);
                });
            }
        }
    }
}
