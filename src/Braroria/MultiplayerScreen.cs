/*
 * Holds a screen that starts hidden and fades in through its transition group on Show. When
 * closed, it deactivates at once and returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Braroria
{
    namespace Screens
    {
        public class MultiplayerScreen : MonoBehaviour
        {
            public static MultiplayerScreen Instance;

            public TransitionGroup mainTransition;

            // Use this for initialization
            void Start()
            {
                Instance = this;
                // Instance is set before deactivating, so Show can still be called on the hidden
                // screen.
                gameObject.SetActive(false);
            }

            public void Hide()
            {
                gameObject.SetActive(false);
            }

            public void Show()
            {
                mainTransition.TriggerGroupTransition();
            }

            public void ClickedCloseButton()
            {
                Hide();
                MainMenuScreen.Instance.Show();
            }
        }
    }
}
