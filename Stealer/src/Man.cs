using Microsoft.Xna.Framework;
using DrateDex;

namespace Stealer
{
    /// <summary>
    /// A person of the level's start (the running man, the coach), drawn as one animation of the animation manager.
    /// </summary>
    public class Man
    {
        public AnimateTexture animationTexture;

        public Man(AnimatorManager animationManager, int rowNumber, int columnsNumber, int texturesNumber, float speed, string path, string animationName,
            int widthDecrease, int heightDecrease, Vector2 position, bool Continue)
        {
            // The returned animation is kept so the man can be placed and moved directly.
            animationTexture = animationManager.AddAnimation(rowNumber, columnsNumber, speed, animationName, path, Continue, false, false, widthDecrease, heightDecrease, texturesNumber);
            animationTexture.position = position;
        }

        /// <summary>
        /// Moves relative to the current position; it does not set it.
        /// </summary>
        public void AddPosition(Vector2 amount)
        {
            animationTexture.position += amount;
        }

        public void Draw()
        {
            animationTexture.draw();
        }
    }
}
