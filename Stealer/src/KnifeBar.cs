/*
 * Holds a private list of rectangles and exposes no members.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;
namespace Stealer
{
    class KnifeBar
    {
        List<Rectangle> rectangle = new List<Rectangle>();
    }
}
