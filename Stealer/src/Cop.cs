/*
 * An enemy cop that scrolls left with the level at the level's speed. It plays the siren once when
 * it comes within the CopsManager sound distance of the player, and jumps when the player is
 * within 1000 units behind it. During a jump, gravity is added each frame, and landing on a
 * building ends the jump. Building collisions count only after the cop has once been clear of all
 * buildings. Its death animation is registered per animationIndex and is moved to the cop's
 * position every update.
 */
using System;
using Microsoft.Xna.Framework; 
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using DrateDex;

namespace Stealer
{
    public class Cop : Enemy
    {
        /// <summary>
        /// How far ahead of the player the cop may be when it jumps.
        /// </summary>
        const int gettingUpDistance = 1000;

        public Vector2 position;
        Vector2 velocity;
        /// <summary>
        /// Added to vertical velocity every frame, not scaled by timeDelta.
        /// </summary>
        float gravity = 62.5f;

        bool active;

        public bool Active
        {
            get
            {
                return active;
            }
            set { active = value; }
        }

        /// <summary>
        /// Set the first time the cop's rectangle overlaps no building, so a cop that starts inside
        /// a building does not "land" at once.
        /// </summary>
        public bool startCheckingCollision;

        public int animationIndex;

        private AAnimateTexture currentTexture;

        /// <summary>
        /// Set by the score handling once the player passes this cop, so its bonus is paid once.
        /// </summary>
        public bool got;

        public bool alive = true;
        public bool update = true;

        /// <summary>
        /// Registers a non-playing "CopDie" animation for this index and parks it at x 2000 until
        /// Update moves it.
        /// </summary>
        public Cop(int animationIndex)
        {
            CopsManager.Me.aAnimatorManager.AddAnimation(5, 4, 0.06f, "CopDie" + animationIndex, "Cop", false, true, false, 170, 65, 18);
            currentTexture = CopsManager.Me.aAnimatorManager.GetTexture("CopDie" + animationIndex);
            currentTexture.playAnimation = false;
            currentTexture.position = new Vector2(2000, 0);

            rectangle.Width = 122;
            rectangle.Height = 90;
            this.animationIndex = animationIndex;
        }

        

        /// <summary>
        /// Shifts the cop horizontally and syncs the rectangle, so collisions see the new place
        /// immediately.
        /// </summary>
        public void MoveToPoint(float point)
        {
            position.X += point;
            rectangle.X = (int)position.X;
            rectangle.Y = (int)position.Y;
        }

        public void Die()
        {
            currentTexture.SetFrame(1, 0);
            currentTexture.playAnimation = true;
            alive = false;
        }

        public void Update(float timeDelta)
        {
            velocity.X = -ScrollingLevel.Me.speed;

            float distance = position.X - Player.Me.GetRunningTexture().position.X;

            // appeared is true only during the frame the siren starts.
            if (!makeSound)
                appeared = false;

            if (distance < CopsManager.Me.soundDistnace && makeSound)
            {
                appeared = true;
                BaseGame.Me.sound.Play("Police");
                makeSound = false;
            }

            // velocity.Y is left non-zero after landing (-1075 plus steps of 62.5 never equals 0
            // exactly), so a cop jumps at most once.
            if (distance < gettingUpDistance && Player.Me.GetRunningTexture().position.X < position.X && !active && velocity.Y == 0)
            {
                active = true;
                velocity.Y = -1075f;
            }

            if (active)
            {
                velocity.Y += gravity;

                if (!CollisionManager.CheckBuildingsCollision(rectangle))
                    startCheckingCollision = true;

                // Landing is tested on next frame's predicted vertical move; hitting a building
                // ends the jump.
                Rectangle theoreticalRectangle = new Rectangle(rectangle.X, rectangle.Y + Convert.ToInt32(velocity.Y * timeDelta), rectangle.Width, rectangle.Height);
                if (startCheckingCollision)
                    if (CollisionManager.CheckBuildingsCollision(theoreticalRectangle))
                        active = false;

                position.Y += velocity.Y * timeDelta;
            }

            // The rectangle is synced before the X step, so it trails position by one frame
            // horizontally.
            rectangle.X = (int)position.X;
            rectangle.Y = (int)position.Y;

            // The horizontal step is rounded to whole units.
            position.X += Convert.ToInt32(velocity.X * timeDelta);

            CopsManager.Me.aAnimatorManager.GetTexture("CopDie" + animationIndex).position = position;
        }

        
    }
}
