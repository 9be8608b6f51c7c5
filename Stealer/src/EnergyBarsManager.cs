/*
 * Runs the energy meter and the collectible cans that refill it. Add places 29x31 can rectangles,
 * Update scrolls them left with the level and drops those past the left edge, and UsedBar removes
 * a collected can. Once value reaches 100 the meter turns active and flashes green; Used drains it
 * until it hits the floor of 1, which turns it off. DrawEnergyBars reuses one "Can" animation: it
 * moves the animation to each visible can, draws it, and then parks it off-screen.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DrateDex;

namespace Stealer
{
    public class EnergyBarsManager : Manager
    {
        List<Rectangle> bars = new List<Rectangle>();
        /// <summary>
        /// Screen position and height of the meter; its width is value, so it runs from 1 to about
        /// 100.
        /// </summary>
        const float barX = 812;
        const float barY = 3.5f;
        const int height = 37;
        /// <summary>
        /// Starts at 1, the same floor that Used treats as empty.
        /// </summary>
        public float value = 1;
        public static EnergyBarsManager Me { get; set; }
        ATexture textures;
        Color color = Color.White;
        public EnergyBarsManager(ATexture texture,AnimatorManager manager)
        {
            Me = this;
            textures = texture;
            animationManager = manager;
            animationManager.AddAnimation(5, 4, 0.036f, "Can", "cansheet", true, true, false, 35,55, 18);
            // The shared can animation is kept at x -100 whenever it isn't drawing a can.
            animationManager.GetTexture("Can").position = new Vector2(-100, 0);
            animationManager.GetTexture("Can").playAnimation = true;
            animationManager.GetTexture("Can").Active = true;
            textures.Add("energy");
        }
        public override void Add(Vector2 position)
        {
            Rectangle rectangle = new Rectangle();
            rectangle.X = (int)position.X;
            rectangle.Y = (int)position.Y;
            rectangle.Width = 29;
            rectangle.Height = 31;
            bars.Add(rectangle);
            base.Add(position);
        }
        public void MoveToPoint(float point)
        {
            for (int i = 0; i < bars.Count; i++)
            {
                Rectangle temp = bars[i];
                temp.X += (int)point;
                bars[i] = temp;
            }
        }
        float colorTimer;
        public bool active;
        AnimatorManager animationManager;
        public void Update(GameTime time)
        {
            float timeDelta = (float)time.ElapsedGameTime.TotalSeconds;
            // Update can only switch the meter on; only Used switches it off.
            if(value>= 100)
            {
                active = true;
            }
            for (int i = 0; i < bars.Count; i++)
            {
                Rectangle temp = bars[i];
                temp.X -= Convert.ToInt32(ScrollingLevel.Me.speed * timeDelta);
                bars[i] = temp;
                if (bars[i].X + bars[i].Width < 0)
                {
                    // i-- keeps the next can from being skipped after a removal.
                    bars.RemoveAt(i); i--;
                }
            }
            colorTimer += timeDelta;
            if (active)
            {
                // Every 0.1 seconds the colour swaps between full and half green.
                if (colorTimer >= 0.1f)
                {
                    colorTimer = 0;
                    if (color == Color.Green * 0.5f)
                        color = Color.Green;
                    else
                        color = Color.Green * 0.5f;
                }
            }
            else if (!active)
                color = Color.Green * 0.5f;
        }
        public void DrawBar()
        {
            // Width is (int)value, e.g. 62.5 draws 62 wide.
            textures.Draw("bar", barX, barY, (int)value, height, color);
        }
        public void DrawEnergyBars()
        {
            for (int i = 0; i < bars.Count; i++)
            {
                if (CollisionManager.OnScreen(bars[i]))
                {
                    animationManager.GetTexture("Can").position = new Vector2(bars[i].X, bars[i].Y);
                    animationManager.Draw("Can");
                }
            }
            // Moves the shared animation back off-screen after the cans are drawn.
            animationManager.GetTexture("Can").position = new Vector2(-100, 0);
        }
        public List<Rectangle> GetBars()
        {
            return bars;
        }
        public void Used()
        {
                // From 100, the first 198 calls bring it down to exactly 1; the 199th goes to 0.5,
                // is clamped to 1 and turns the meter off.
                value -= 0.5f;
            if (value < 1)
            {
                value = 1;
                active = false;
            }
        }
        public void UsedBar(int i)
        {
            bars.RemoveAt(i);
            // While the meter is active a can is still removed but adds nothing. From 1, four cans
            // reach 101, and the next Update turns the meter active.
            if (!this.active)
                value += 25;
        }
    }
}
