/*
 * Each frame, turns the Horizontal and Vertical axes and the Jump button from CnInputManager into
 * CharacterMotor input. Holding Jump while the motor is already jumping turns on flight. While
 * climbing, stick input becomes vertical movement whose sign follows the camera pitch and which is
 * capped by CanClimbHigher. Otherwise input is rotated by the body's facing.
 */
using UnityEngine;
using Braroria;

namespace Moving
{

    [AddComponentMenu("Character/FPS Input Controller")]
    [RequireComponent(typeof(CharacterMotor))]
    public class FPSInputController : MonoBehaviour
    {

        public CharacterMotor motor;

        void Update()
        {
            // Get the input vector from kayboard or analog stick
            Vector3 directionVector = new Vector3(CnControls.CnInputManager.GetAxis("Horizontal"), 0, CnControls.CnInputManager.GetAxis("Vertical"));

            if (directionVector != Vector3.zero)
            {
                // Get the length of the directon vector and then normalize it
                // Dividing by the length is cheaper than normalizing when we already have the length anyway
                float directionLength = directionVector.magnitude;
                directionVector = directionVector / directionLength;

                // Make sure the length is no bigger than 1
                directionLength = Mathf.Min(1, directionLength);

                // Make the input vector more sensitive towards the extremes and less sensitive in the middle
                // This makes it easier to control slow speeds when using analog sticks
                directionLength = directionLength * directionLength;

                // Multiply the normalized direction vector by the modified length
                directionVector = directionVector * directionLength;
            }
            motor.inputJump = CnControls.CnInputManager.GetButton("Jump");

            // Jump counts as held every frame, so flight turns on whenever the button is down
            // while the motor's jump flag is set.
            if (motor.inputJump && motor.jumping.jumping)
            {
                Braroria.Player.Instance.EnableFlying();
            }

            if (motor.climbing.enabled)
            {
                // Vertical climbing applies when airborne or before the climb is initialised. A
                // grounded climber whose climb is initialised walks normally.
                if (!motor.grounded || !motor.climbing.initialisedClimb)
                {
                    float direction;
                    // Unity stores an upward pitch as values just below 360, so x above 180 means
                    // looking up. Looking level or up to 30 degrees down makes forward climb
                    // upward, and looking further down reverses it.
                    if (Camera.main.transform.rotation.eulerAngles.x > 180 || Camera.main.transform.rotation.eulerAngles.x < 30)
                    {
                        direction = 1;
                    }
                    else
                    {
                        direction = -1;
                    }
                    // Holding Jump always climbs up at full rate, overriding the stick.
                    motor.inputMoveDirection = new Vector3(0, (motor.inputJump) ? 1 : direction * directionVector.z, 0);

                    if (motor.inputMoveDirection.y > 0 && !Braroria.Player.Instance.CanClimbHigher())
                    {
                        motor.inputMoveDirection.y = 0;
                    }
                }
                else
                {
                    motor.inputMoveDirection = transform.rotation * directionVector;
                }
            }
            else
            {
                // Rotate the input vector into camera space so up is camera's up and right is camera's right
                motor.inputMoveDirection = transform.rotation * directionVector;
            }
        }
    }
}
