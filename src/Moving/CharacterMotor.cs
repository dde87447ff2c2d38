/*
 * Moves the player's CharacterController from the input that FPSInputController sets each frame:
 * walking at up to maxForwardSpeed, gravity, jumping and ladder climbing. Next to a ladder that
 * still goes higher, stick input is vertical; once a climb has come down to the ground, the
 * player walks normally until leaving the ladder. The swimming values drive flight: with a
 * jumping multiplier above zero, holding Jump in a jump keeps rising.
 */
using UnityEngine;

namespace Moving
{
    [RequireComponent(typeof(CharacterController))]
    public class CharacterMotor : MonoBehaviour
    {
        [System.Serializable]
        public class Movement
        {
            public float maxForwardSpeed = 6;
            public float gravity = 20;
            public float maxFallSpeed = 30;
            // The velocity of the last move. It is zero while standing, and y is negative while
            // falling.
            [HideInInspector]
            public Vector3 velocity;
        }

        [System.Serializable]
        public class Jumping
        {
            public bool enabled = true;
            public float height = 1.2f;
            [HideInInspector]
            public bool jumping;
        }

        [System.Serializable]
        public class Climbing
        {
            public float climbSpeed = 3;
            [HideInInspector]
            public bool enabled;
            [HideInInspector]
            public bool initialisedClimb;
        }

        [System.Serializable]
        public class Swimming
        {
            // Scales horizontal speed while airborne in this mode; zero leaves it off.
            public float swimmingSpeed;
            // Scales the rise while Jump is held in the air; zero leaves it off.
            public float jumpingMultiplier;
        }

        public Movement movement = new Movement();
        public Jumping jumping = new Jumping();
        public Climbing climbing = new Climbing();
        public Swimming swimming = new Swimming();

        public CharacterController controller;
        [HideInInspector]
        public bool grounded;
        [HideInInspector]
        public bool inputJump;
        [HideInInspector]
        public Vector3 inputMoveDirection;

        void Awake()
        {
            if (controller == null)
            {
                controller = GetComponent<CharacterController>();
            }
        }

        void Update()
        {
            float deltaTime = Time.deltaTime;

            UpdateClimbing();

            Vector3 velocity = movement.velocity;
            float jumpSpeed = Mathf.Sqrt(2 * jumping.height * movement.gravity);

            if (climbing.enabled && (!grounded || !climbing.initialisedClimb))
            {
                // FPSInputController has already turned the input into a vertical direction.
                velocity = inputMoveDirection * climbing.climbSpeed;
                jumping.jumping = false;
            }
            else
            {
                float speed = movement.maxForwardSpeed;
                if (!grounded && swimming.swimmingSpeed > 0)
                {
                    speed *= 1 + swimming.swimmingSpeed;
                }
                velocity.x = inputMoveDirection.x * speed;
                velocity.z = inputMoveDirection.z * speed;

                if (grounded)
                {
                    jumping.jumping = false;
                    // A small downward move each frame keeps the controller pressed to the ground,
                    // so walking off an edge is noticed.
                    velocity.y = -movement.gravity * deltaTime;
                    if (inputJump && jumping.enabled)
                    {
                        velocity.y = jumpSpeed;
                        jumping.jumping = true;
                    }
                }
                else if (inputJump && jumping.jumping && swimming.jumpingMultiplier > 0)
                {
                    velocity.y = jumpSpeed * swimming.jumpingMultiplier;
                }
                else
                {
                    velocity.y -= movement.gravity * deltaTime;
                    if (velocity.y < -movement.maxFallSpeed)
                    {
                        velocity.y = -movement.maxFallSpeed;
                    }
                }
            }

            // Set before moving, so a landing reported during Move sees the falling speed.
            movement.velocity = velocity;
            controller.Move(velocity * deltaTime);
            grounded = controller.isGrounded;

            if (grounded && movement.velocity.y < 0)
            {
                movement.velocity.y = 0;
            }
        }

        /// <summary>
        /// Climbing is on while a ladder beside the player goes higher. A climber who reaches the
        /// ground counts as initialised, so from there the stick walks instead of climbing.
        /// </summary>
        void UpdateClimbing()
        {
            Braroria.Player player = Braroria.Player.Instance;
            climbing.enabled = player != null && player.CanClimbHigher();
            if (!climbing.enabled)
            {
                climbing.initialisedClimb = false;
            }
            else if (grounded && inputMoveDirection.y < 0)
            {
                climbing.initialisedClimb = true;
            }
        }
    }
}
