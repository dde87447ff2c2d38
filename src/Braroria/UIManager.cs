using UnityEngine;

namespace Braroria
{
    namespace Screens
    {
        /// <summary>
        /// Tracks which GUI is open in play. While one is open, clicking on blocks is disabled,
        /// the cursor is free and mouse look is off; CloseGUI hides whatever is open and returns
        /// to Playing.
        /// </summary>
        public class UIManager : MonoBehaviour
        {
            public enum State
            {
                Playing,
                Options,
                Smelting,
                ChestInventory,
                Inventory,
                Crafting
            }

            public static UIManager Instance;

            public State state = State.Playing;
            // Covers the scene from its start until the player spawns.
            public TransitionalObject loadingWorldOverlay;

            void Start()
            {
                Instance = this;
                state = State.Playing;
                BlockEvents.clickingDisabled = false;
                loadingWorldOverlay.gameObject.SetActive(true);
                loadingWorldOverlay.JumpToEnd();
            }

            public void OpenGUI(State newState)
            {
                state = newState;
                BlockEvents.clickingDisabled = true;
                Cursor.lockState = CursorLockMode.None;
                Player.Instance.DisableEnableCamera(false);

                // Every GUI but the options works on the player's items, so the inventory opens
                // beside it.
                if (newState != State.Options)
                {
                    InventoryScreen.Instance.transition.TriggerTransition();
                }
            }

            public void CloseGUI()
            {
                State closing = state;
                // Set first, so the screens' Hide methods that call back here do nothing more.
                state = State.Playing;
                BlockEvents.clickingDisabled = false;

                if (FollowMouse.Instance.hasObject)
                {
                    FollowMouse.Instance.StopFollowing(true);
                }

                switch (closing)
                {
                    case State.Options:
                        OptionsScreen.Instance.Hide();
                        break;
                    case State.Smelting:
                        FurnaceUI.Instance.Hide();
                        break;
                    case State.ChestInventory:
                        ChestScreen.Instance.Hide();
                        break;
                }
                if (closing != State.Options && closing != State.Playing)
                {
                    InventoryScreen.Instance.Hide();
                }

                Cursor.lockState = CursorLockMode.Locked;
                Player.Instance.DisableEnableCamera(true);
            }
        }
    }
}
