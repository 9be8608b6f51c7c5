/*
 * Rocket enemy that, once within 800 pixels ahead of the player, plays its sound, starts ramping
 * up controller vibration and drifts against the scroll; within 200 pixels it also falls until it
 * meets a building. On hitting one it marks itself crashed, rumbles at full strength for 0.05
 * seconds and then turns vibration off. Multiplayer uses the rocket's own gamepad number, other
 * modes the connected controller.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System;

namespace Stealer
{
    /// <summary>
    /// A rocket enemy
    /// </summary>
    public class Rocket : Enemy
    {
        //Statics only accessed in this class
        const float speed = 1362.5f;
        const int soundDistance = 800;
        const int showDistance = 200;
        const float gameTime = 0.0166666675f;

        public Vector2 position;
        float speedX;
        Vector2 velocity;
        public bool crashed;
        private float vibration = 0.1f;//Vibration speed of controller
        private float vibrationTimer;

        public bool got;

        public int gamepadNum;//Gamepad the rocket is connected to. Only applies to multiplayer.


        /// <summary>
        /// Updates the rocket until it crashes or off the screen.
        /// </summary>
        /// <param name="timeDelta"></param>
        public void Update(float timeDelta)
        {
            float distance = rectangle.X - Player.Me.GetActiveTexture().position.X;
            velocity.X = -ScrollingLevel.Me.speed;
            //Start making sound and starts
            if (!makeSound)
            {
                appeared = false;
            }
            if (distance < soundDistance && makeSound)
            {
                appeared = true;
                makeSound = false;
                BaseGame.Me.sound.Play("rocket2");
                // Fixed at launch from the scroll speed at that moment.
                speedX = ScrollingLevel.Me.speed + 227.5f;//speed when the rocket is travelling;
            }
            //Starts vibrating controller
            if (!makeSound)
            {
                // Grows by 0.005 each Update from 0.1, so after 100 frames both motors are at 0.6.
                vibration += 0.005f;
                if (BaseGame.Me.CurrentGameState == BaseGame.gameStates.MultiPlayer)
                {
                    Microsoft.Xna.Framework.Input.GamePad.SetVibration((PlayerIndex)gamepadNum, vibration, vibration);
                }
                else
                {
                    Microsoft.Xna.Framework.Input.GamePad.SetVibration((PlayerIndex)BaseGame.playerConnectedController, vibration, vibration);
                }
            }
            //Falls down when close to the player
            if (distance < showDistance)
            {
                velocity.Y = speed;
            }

            // Tests for a building with the rectangle raised by 54 pixels.
            if (!CollisionManager.CheckBuildingsCollision(new Rectangle(rectangle.X, rectangle.Y - 54, rectangle.Width, rectangle.Height)))
            {
                position.Y += velocity.Y * timeDelta;
                // Y is accumulated in the float position and copied to the rectangle, so small
                // per-frame steps are not lost to integer rounding.
                rectangle.Y = (int)position.Y;

                if (!makeSound)//If the rockets starts to fall
                {
                    // velocity.X was reset to minus the scroll speed above, so this gives speedX
                    // minus twice the scroll speed. With scroll 500 kept since launch, speedX is
                    // 727.5 and velocity.X is -272.5, slower than the ground.
                    velocity.X -= ScrollingLevel.Me.speed - speedX;
                }
            }
            else//Rocket Crashed.
            {
                vibrationTimer += timeDelta;
                if (vibrationTimer < 0.05f)//Vibrates then stops vibrating.
                {
                    if (BaseGame.Me.CurrentGameState == BaseGame.gameStates.MultiPlayer)
                    {
                        Microsoft.Xna.Framework.Input.GamePad.SetVibration((PlayerIndex)gamepadNum, 1, 1);
                    }
                    else
                    {
                        // Set after the ramp call above in the same Update, so full strength wins
                        // for that frame.
                        Microsoft.Xna.Framework.Input.GamePad.SetVibration((PlayerIndex)BaseGame.playerConnectedController, 1, 1);
                    }
                }
                crashed = true;
            }

            // Runs last, so once 0.05 seconds of crash time pass it overrides both earlier
            // vibration calls.
            if (vibrationTimer >= 0.05f)
            {
                if (BaseGame.Me.CurrentGameState == BaseGame.gameStates.MultiPlayer)
                {
                    Microsoft.Xna.Framework.Input.GamePad.SetVibration((PlayerIndex)gamepadNum, 0, 0);
                }
                else
                {
                    Microsoft.Xna.Framework.Input.GamePad.SetVibration((PlayerIndex)BaseGame.playerConnectedController, 0, 0);
                }
            }

            if (!Player.Me.die)
            {
                // While the player is dying the rocket's X stays put.
                rectangle.X += Convert.ToInt32(velocity.X * timeDelta);
            }
        }
    }
}
