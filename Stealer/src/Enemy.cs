using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Stealer
{
    /// <summary>
    /// An enemy overall class.  
    /// </summary>
    public class Enemy
    {
        /// <summary>
        /// Starts false and can only be changed from derived classes.
        /// </summary>
        protected bool appeared;
        /// <summary>
        /// False when enemy passed the player a little bit.
        /// </summary>
        public bool Appeared
        {
            get { return appeared; }
        }
        /// <summary>
        /// Kept as a field so the += below changes this stored struct in place.
        /// </summary>
        public Rectangle rectangle = new Rectangle();
        /// <summary>
        /// Play sound only once.
        /// </summary>
        protected bool makeSound = true;

        public bool MakeSound
        {
            get { return makeSound; }
        }
        /// <summary>
        /// The enemy is active when screen is scrolling during play.  Is not active through the rest of the game.
        /// </summary>
        public bool active = true;//When not active, not wanted to do none of the calculations during collisions

        /// <summary>
        /// Moves the enemy to a certain point so the world appears.
        /// </summary>
        /// <param name="point"></param>
        public void MoveToPoint(float point)
        {
            // Adds the offset rather than setting a position. The cast truncates toward zero, so
            // 2.7 moves by 2 and -2.7 by -2, and fractions are lost on every call.
            rectangle.X += (int)point;
        }
    }
}
