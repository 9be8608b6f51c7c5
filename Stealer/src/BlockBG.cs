/*
 * Plain data record for one background building: where it sits, how wide it is, which of the seven
 * building kinds it shows, and whether it is active.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using DrateDex;

namespace Stealer
{
    public class BlockBG
    {
        public enum BlockType
        {
            building1,
            building2,
            building3,
            building4,
            building5,
            building6,
            building7,
        }

        public Vector2 position;
        public int width;
        public BlockType type;
        /// <summary>
        /// Starts true, so each new background building counts as active.
        /// </summary>
        public bool active = true;
    }
}
