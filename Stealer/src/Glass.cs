using Microsoft.Xna.Framework;
using DrateDex;

namespace Stealer
{
    /// <summary>
    /// The window glass that breaks when the player jumps out of the start building in the even levels.
    /// </summary>
    public class Glass
    {
        AnimatorManager animationManager;
        public Vector2 GlassVelocity;

        /// <summary>
        /// The animation is looked up by the "Glass" name on each get, so Load must have run first
        /// to register it.
        /// </summary>
        public AnimateTexture Texture
        {
            get { return animationManager.GetTexture("Glass"); }
        }

        public Glass(AnimatorManager animationManager)
        {
            this.animationManager = animationManager;
        }

        public void Load()
        {
            animationManager.AddAnimation(5, 2, 0.04f, "Glass", "glass", false, false, false);
        }
    }
}
