using UnityEngine;
using UnityEngine.UI;

namespace Braroria
{
    namespace Screens
    {
        /// <summary>
        /// A bar drawn as a row of icons, one per unit of maxValue. For example, 3.5 of 10 shows
        /// three full icons and a fourth at half opacity; the rest are hidden.
        /// </summary>
        public class IconProgressBar : MonoBehaviour
        {
            public Image iconPrefab;
            public float maxValue = 10;

            Image[] icons;
            float currentValue;

            public float CurrentValue
            {
                get
                {
                    return currentValue;
                }
                set
                {
                    currentValue = value;
                    Redraw();
                }
            }

            // Use this for initialization
            void Start()
            {
                int count = (int)maxValue;
                if (count < maxValue)
                {
                    count++;
                }
                icons = new Image[count];
                for (int i = 0; i < count; i++)
                {
                    GameObject obj = Instantiate(iconPrefab.gameObject);
                    obj.transform.SetParent(transform, false);
                    icons[i] = obj.GetComponent<Image>();
                }
                Redraw();
            }

            void Redraw()
            {
                // A value set before Start is drawn once the icons exist.
                if (icons == null)
                {
                    return;
                }
                for (int i = 0; i < icons.Length; i++)
                {
                    float fill = currentValue - i;
                    if (fill > 1)
                    {
                        fill = 1;
                    }
                    icons[i].gameObject.SetActive(fill > 0);
                    Color colour = icons[i].color;
                    icons[i].color = new Color(colour.r, colour.g, colour.b, fill);
                }
            }
        }
    }
}
