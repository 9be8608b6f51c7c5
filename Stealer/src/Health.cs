/*
 * A hit object that falls off the screen. Deactivate clears active and gives an upward kick that
 * grows with the scroll speed. From then on Update adds gravity, carries it right at 1.2 times the
 * level speed, spins it and blinks it. MoveToPoint is an empty virtual method that subclasses can
 * override.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DrateDex;
namespace Stealer
{
    public class Health
    {
        public bool active = true;
        public Rectangle rectangle;
        public float timestamp;
        public bool beingTouched, deactive;
        public float rotation;
        Vector2 velocity = new Vector2(3, 0);
        bool changeColor;
        float colorTimer;
        public Color color = Color.White;
        public void Deactivate()
        {
            this.active = false;
            // Negative Y velocity moves up the screen, so a faster level gives a higher kick.
            velocity.Y -= ScrollingLevel.Me.speed * 0.4f;
        }
        public virtual void MoveToPoint(float point)
        {
        }
        public virtual void Update(float timeDelta)
        {
            timestamp += timeDelta;
            if (!active)
            {
                rotation -= 0.02f;
                // 12.5 is added each frame, not scaled by timeDelta, so the fall speeds up per
                // frame.
                velocity.Y += 12.5f;
                if (velocity.X > 0)
                    velocity.X -= 12.5f;
                rectangle.Y += (int)(velocity.Y * timeDelta);
                rectangle.X += (int)(ScrollingLevel.Me.speed*1.2f * timeDelta);
                // The blink counts a fixed 1/60 per frame instead of timeDelta, so visibility
                // flips about every third frame whatever the frame rate.
                colorTimer += 1f / 60f;
                if (colorTimer >= 0.05f)
                {
                    changeColor = !changeColor;
                    colorTimer = 0;
                }
                if (changeColor)
                    color = Color.White;
                else
                    color = Color.Transparent;
            }
        }
    }
}
