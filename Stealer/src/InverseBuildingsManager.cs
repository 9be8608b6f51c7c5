using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using DrateDex;

namespace Stealer
{
    /// <summary>
    /// Singleton for the level's billboard blocks; the constructor sets Me and registers the "Ad"
    /// texture.
    /// </summary>
    class InverseBuildingsManager : Manager
    {
        public static InverseBuildingsManager Me { get; set; }

        #region Constants
        /// <summary>
        /// Every block gets this fixed width and height, whatever position it is added at.
        /// </summary>
        const int width = 320;
        const int height = 252;
        #endregion

        #region Input
        ATexture textures;
        #endregion

        #region Objects
        List<InverseBlock> blocks = new List<InverseBlock>();
        #endregion

        public InverseBuildingsManager(ATexture textures)
        {
            this.textures = textures;
            Me = this;
            textures.Add("Ad");
        }

        public override void Add(Vector2 position)
        {
            InverseBlock newBlock = new InverseBlock();
            newBlock.rectangle.X = (int)position.X;
            newBlock.rectangle.Y = (int)position.Y;
            newBlock.rectangle.Width = width;
            newBlock.rectangle.Height = height;
            blocks.Add(newBlock);
            base.Add(position);
        }

        public void Update(ref float timeDelta)
        {
            for (int i = 0; i < blocks.Count; i++)
			{
			// Scrolls left by the level speed. Convert.ToInt32 rounds, so a speed of 300 at 0.016
			// seconds moves the block 5 pixels rather than 4.8.
			blocks[i].rectangle.X -= Convert.ToInt32(ScrollingLevel.Me.speed * timeDelta);
                // A block is dropped once its right edge is more than 400 pixels left of the
                // screen's edge.
                if (blocks[i].rectangle.X + blocks[i].rectangle.Width < -400)
                {
                    blocks.RemoveAt(i);
                    // Stepping the index back keeps the element that shifted into slot i from
                    // being skipped.
                    i--;
                }
			}
        }
        public void Draw()
        {
            for (int i = 0; i < blocks.Count; i++)
            {
                // Blocks off screen stay in the list but are not drawn.
                if (CollisionManager.OnScreen(blocks[i].rectangle))
                textures.Draw("Ad", blocks[i].rectangle.X, blocks[i].rectangle.Y, blocks[i].rectangle.Width, blocks[i].rectangle.Height, Color.White, Vector2.Zero, 0, -0.2f);
            }
        }

        public void MoveToPoint(float point)
        {
            for (int i = 0; i < blocks.Count; i++)
            {
                // Shifts every block by the same amount, casting it to an integer.
                blocks[i].rectangle.X += (int)point;
            }
        }

        public List<InverseBlock> GetBlocks()
        {
            // Returns the live list, so callers see and change the same blocks.
            return blocks;
        }
    }
}
