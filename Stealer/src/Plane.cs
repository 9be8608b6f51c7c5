using Microsoft.Xna.Framework;
using System;

namespace Stealer
{
    /// <summary>
    /// Plane enemy class.
    /// </summary>
    public class Plane : Enemy
    {
        /// <summary>
        /// The sound distance (1700) is larger than the show distance (1450), so the warning sound
        /// plays before the plane starts charging.
        /// </summary>
        const int showDistance = 1450;
        const int soundDistance = 1700;
        const float speed = 962.5f;
        public bool got;

        Vector2 velocity;//Will only move along the X plane only.

        /// <summary>
        /// Plane is launched at the player for a certain distance.
        /// </summary>
        /// <param name="timeDelta"></param>
        public void Update(float timeDelta)
        {
            float distance = rectangle.X - Player.Me.GetRunningTexture().position.X;
            velocity.X = -ScrollingLevel.Me.speed;

            if (!makeSound)//Once not making any more sounds, it means that it passed a position when it didn't appear.
            {
                appeared = false;
            }
            if (distance < soundDistance && makeSound)//Start moving along X plane at a certain position
            {
                appeared = true;
                // Clearing makeSound means the sound and appeared both trigger once per approach.
                makeSound = false;
                BaseGame.Me.sound.Play("hyperspace_activate");
            }
            if (distance < showDistance)
            {
                velocity.X -= speed;
            }

            // rectangle.X is an int, so the per-frame step is rounded to a whole pixel.
            rectangle.X += Convert.ToInt32(velocity.X * timeDelta);
        }
    }
}
