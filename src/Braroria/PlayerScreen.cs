/*
 * Holds a screen that starts hidden, fades in and out through its transition group, and returns to
 * the main menu when its close button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Braroria
{
    namespace Screens
    {
        public class PlayerScreen : MonoBehaviour
        {
            public static PlayerScreen Instance;

            public TransitionGroup mainTransition;

            // Use this for initialization
            void Start()
            {
                Instance = this;
                gameObject.SetActive(false);
            }

            public void Hide()
            {
                // Fades the group out rather than deactivating the object at once.
                mainTransition.TriggerGroupFadeOut();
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
