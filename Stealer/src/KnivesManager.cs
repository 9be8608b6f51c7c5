/*
 * Keeps the knives in play, giving each a distinct animation index, advancing them each frame and
 * dropping a knife, with its matching spin animation, once its area leaves the screen.
 */
using DrateDex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace Stealer
{
    /// <summary>
    /// Holds all the knives in the game
    /// </summary>
    class KnivesManager
    {
        List<Knife> knives = new List<Knife>();
        ATexture textures;
        const float multiplierSpeed = 3;
        public const int width = 40;
        public const int height = 70;
        /// <summary>
        /// Index of the knife, so the animated spin knows which animation to use.
        /// </summary>
        int animationIndex;
        public AAnimatorManager aAnimatorManager;

        public static KnivesManager Me { get; set; }

        public KnivesManager(ATexture textures,AAnimatorManager manager)
        {
            aAnimatorManager = manager;
            this.textures = textures;
            Me = this;
            
            textures.Add("knifespin");
        }

        /// <summary>
        /// The index grows with each knife added and is never reused, so each knife's animation
        /// name KnifeSpin plus index is distinct.
        /// </summary>
        public void AddKnife(Vector2 position)
        {
            Knife knife = new Knife(position,animationIndex);
            knives.Add(knife);
            animationIndex++;
        }

        public List<Knife> GetKnives()
        {
            return knives;
        }
        
        public void Update(ref float timeDelta)
        {
            for (int i = 0; i < knives.Count; i++)
            {
                knives[i].Update(multiplierSpeed, timeDelta);

                Vector2 position = knives[i].GetPosition();
                // The on-screen test uses a width by height box placed 100 pixels below the
                // knife's position.
                if (!CollisionManager.OnScreen(new Rectangle((int)position.X, (int)position.Y + 100, width, height)))//Removes knife when off screen
                {
                    Remove(knives[i]);
                    // Stepped back because Remove shifts the next knife into slot i.
                    i--;
                }
            }
        }

        public void Remove(Knife knife)
        {
            knives.Remove(knife);
            // The animation name must match KnifeSpin plus the knife's index; it goes through the
            // static instance's animator.
            Me.aAnimatorManager.Remove("KnifeSpin" + knife.animationIndex);//Removes animation
        }
    }
}
