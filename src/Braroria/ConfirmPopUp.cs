/*
 * Shows a confirmation dialog that runs a caller-supplied action only when the player confirms.
 * Show stores the action, plays the group transition and makes the fade layer catch raycasts,
 * which blocks clicks behind the dialog. Both buttons fade the dialog out and switch that blocking
 * off again; only HitConfirm runs the action, and it does so first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Braroria
{
    namespace Screens
    {
        public class ConfirmPopUp : MonoBehaviour
        {
            public delegate void DefaultDelegate();
            /// <summary>
            /// Replaced on each Show. HitConfirm invokes it without a null check, so Show must run
            /// before any confirm.
            /// </summary>
            private DefaultDelegate confirmDelegate;

            public static ConfirmPopUp Instance;

            public RawImage fadeLayer;
            public Text titleLabel;
            public Text mainLabel;
            public TransitionGroup mainTransition;

            // Use this for initialization
            void Start()
            {
                Instance = this;
                mainTransition.JumpToStart();
                // Blocking starts off so that the hidden dialog does not swallow clicks.
                fadeLayer.raycastTarget = false;
            }

            public void Show(DefaultDelegate confirmDelegate)
            {
                this.confirmDelegate = confirmDelegate;
                mainTransition.TriggerGroupTransition();
                fadeLayer.raycastTarget = true;
            }

            public void HitConfirm()
            {
                confirmDelegate();
                mainTransition.TriggerGroupFadeOut();
                fadeLayer.raycastTarget = false;
            }

            public void HitCancel()
            {
                mainTransition.TriggerGroupFadeOut();
                fadeLayer.raycastTarget = false;
            }
        }
    }
}
