using UnityEngine;

namespace Braroria
{
    namespace Screens
    {
        /// <summary>
        /// Menu opened by right-clicking an item icon. Its Split button makes the next drag of
        /// that icon carry off half of the stack. A right click that has already placed a block
        /// sets supressMenu, so the same click opens no menu.
        /// </summary>
        public class RightClickMenu : MonoBehaviour
        {
            public static RightClickMenu Instance;

            public GameObject menu;
            [HideInInspector]
            public bool supressMenu;

            InventoryUIItem target;
            bool supressSeen;

            void Start()
            {
                Instance = this;
                menu.SetActive(false);
            }

            void Update()
            {
                // The flag belongs to one click only, so it lapses on the frame after it is seen.
                if (!supressMenu)
                {
                    supressSeen = false;
                }
                else if (supressSeen)
                {
                    supressMenu = false;
                    supressSeen = false;
                }
                else
                {
                    supressSeen = true;
                }
            }

            public void Show(InventoryUIItem item)
            {
                if (supressMenu)
                {
                    supressMenu = false;
                    return;
                }
                target = item;
                menu.transform.position = item.transform.position;
                menu.SetActive(true);
            }

            public void Hide()
            {
                menu.SetActive(false);
                target = null;
            }

            public void ClickedSplit()
            {
                if (target != null)
                {
                    target.splitRequested = true;
                }
                Hide();
            }
        }
    }
}
