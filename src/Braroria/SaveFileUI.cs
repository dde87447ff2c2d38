/*
 * Shows one save slot and switches between the empty and filled layouts. For a filled slot it
 * fills in the world name and last played time from Saving keys that end in the file index. A name
 * edit is saved straight away, and play and delete pass the index on to WorldSelectScreen.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Braroria
{
    namespace Screens
    {
        public class SaveFileUI : MonoBehaviour
        {
            public Text fileNumberLabel;
            public Text lastPlayedDateLabel;
            public InputField worldNameLabel;

            public Transform emptySlotUI;
            public Transform fullSlotUI;

            public int fileIndex;

            public void Initialise(int fileIndex, bool empty)
            {
                this.fileIndex = fileIndex;

                emptySlotUI.gameObject.SetActive(empty);
                fullSlotUI.gameObject.SetActive(!empty);
                if (!empty)
                {
                    if (Saving.HasKey("lastPlayTime" + fileIndex + "_lowBits"))
                    {
                        // The stored long is read as DateTime ticks and shown as day/month/year
                        // hour:minute. Hour and minute are padded to two digits (hour 9, minute 7
                        // shows 09:07); day and month are not.
                        System.DateTime time = new System.DateTime(Saving.GetLong("lastPlayTime" + fileIndex));
                        lastPlayedDateLabel.text = time.Day + "/" + time.Month + "/" + time.Year + " " + (time.Hour < 10 ? "0" : string.Empty) + time.Hour + ":" + (time.Minute < 10 ? "0" : string.Empty) + time.Minute;
                    }
                    if (Saving.HasKey("worldName" + fileIndex))
                    {
                        worldNameLabel.text = Saving.GetString("worldName" + fileIndex);
                    }
                }

                // Labels count from 1, so fileIndex 0 shows as 1.
                fileNumberLabel.text = (fileIndex + 1).ToString();
            }

            public void FinishedEditingName()
            {
                Saving.SetString("worldName" + fileIndex, worldNameLabel.text);
                Saving.Save();
            }

            public void ClickedPlay()
            {
                WorldSelectScreen.Instance.LoadWorld(fileIndex);
            }

            public void ClickedDelete()
            {
                WorldSelectScreen.Instance.DeleteWorld(fileIndex);
            }
        }
    }
}
