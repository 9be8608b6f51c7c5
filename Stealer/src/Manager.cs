/*
 * Base type whose Add(Vector2) does nothing unless a subclass overrides it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using DrateDex;
namespace Stealer
{
    public class Manager
    {
        public virtual void Add(Vector2 position)
        {

        }
    }
}
