/*
 * Fills one row of the stats list and staggers its entrance. The static index counts rows across
 * all instances, so each SetData delays its row 0.03 seconds more than the previous one. The
 * caller resets index to 0 before building a list.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Braroria
{
    namespace Screens
    {
        public class StatisticUIItem : MonoBehaviour
        {
            public static int index;

            public Image backing;
            public Text title;
            public Text count;

            public TransitionalObject transition;

            public void SetData(string title, string count, bool tintBacking)
            {
                this.title.text = title;
                this.count.text = count;

                // Tinted rows get half alpha; the colour channels are kept.
                if (tintBacking)
                    backing.color = new Color(backing.color.r, backing.color.g, backing.color.b, 0.5f);
                else
                    backing.color = new Color(backing.color.r, backing.color.g, backing.color.b, 1f);

                transition.Delay = 0.03f * index;
                index++;
            }
        }
    }
}
