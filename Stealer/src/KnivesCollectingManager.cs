/*
 * Keeps the knife pickups as 20×50 rectangles. Update slides them left by the level's scroll
 * distance and drops any that are fully past the left edge. One shared rotation, advanced every
 * update, spins all of them. Draw renders only the on-screen knives, rotated about their centres.
 * The constructor publishes the instance through the static Me, and MoveToPoint shifts every knife
 * at once.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using DrateDex;

namespace Stealer
{
    class KnivesCollectingManager : Manager
    {
        /// <summary>
        /// Rotation step applied per Update call, not scaled by time.
        /// </summary>
        const float rotationSpeed = 0.05f;
        float rotation;

        ATexture textures;

        public static KnivesCollectingManager Me { get; set; }
        List<Rectangle> knivesBars = new List<Rectangle>();

        public KnivesCollectingManager(ATexture textures)
        {
            this.textures = textures;
            Me = this;
        }

        public override void Add(Vector2 position)
        {
            Rectangle rec = new Rectangle((int)position.X, (int)position.Y, 20, 50);
            knivesBars.Add(rec);
            base.Add(position);
        }

        public void Clear()
        {
            knivesBars.Clear();
        }

        /// <summary>
        /// Rectangle equality is by value, so this removes the first knife with identical bounds.
        /// </summary>
        public void Remove(Rectangle knife)
        {
            knivesBars.Remove(knife);
        }

        public List<Rectangle> GetKnives()
        {
            return knivesBars;
        }

        public void Update(ref float timeDelta)
        {
            for (int i = 0; i < knivesBars.Count; i++)
            {
                // Rectangle is a struct, so each list entry is replaced with a moved copy.
                knivesBars[i] = new Rectangle(knivesBars[i].X - Convert.ToInt32(ScrollingLevel.Me.speed * timeDelta), knivesBars[i].Y, knivesBars[i].Width, knivesBars[i].Height);
                if (knivesBars[i].X + knivesBars[i].Width < 0)
                    knivesBars.Remove(knivesBars[i--]);
            }

            rotation += rotationSpeed;
        }

        public void Draw()
        {
            for (int i = 0; i < knivesBars.Count; i++)
            {
                // Drawing at the centre with a half-size origin makes each knife spin in place.
                if (CollisionManager.OnScreen(knivesBars[i]))
                    textures.Draw("knife", knivesBars[i].X + knivesBars[i].Width / 2, knivesBars[i].Y + knivesBars[i].Height / 2, knivesBars[i].Width, knivesBars[i].Height,
                        Color.White, new Vector2(knivesBars[i].Width / 2, knivesBars[i].Height / 2), rotation, 0);
            }
        }

        public void MoveToPoint(float point)
        {
            for (int i = 0; i < knivesBars.Count; i++)
            {
                knivesBars[i] = new Rectangle(knivesBars[i].X + (int)point, knivesBars[i].Y, knivesBars[i].Width, knivesBars[i].Height);
            }
        }
    }
}
