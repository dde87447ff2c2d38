using UnityEngine;

namespace Braroria
{
    namespace Screens
    {
        /// <summary>
        /// A right click that has already placed a block sets supressMenu.
        /// </summary>
        public class RightClickMenu : MonoBehaviour
        {
            public static RightClickMenu Instance;

            [HideInInspector]
            public bool supressMenu;

            void Start()
            {
                Instance = this;
            }
        }
    }
}
