/*
 * Each frame rotates the needle about Z by the player's Y Euler angle, turning it with the
 * player's heading.
 */
using UnityEngine;

namespace Braroria
{
    public class Compass : MonoBehaviour
    {
        public static Compass Instance;
        public Transform needleImage;

        void Start() 
        {
            Instance = this;
        }

        void Update()
        {
            needleImage.rotation = Quaternion.Euler(new Vector3(0, 0, Player.Instance.transform.rotation.eulerAngles.y));
        }
    }
}
