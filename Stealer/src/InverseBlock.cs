/*
 * Holds the bounding rectangle of one billboard block.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DrateDex;

namespace Stealer
{
    class InverseBlock
    {
        public Rectangle rectangle;
    }
}
