using System;
using Microsoft.Xna.Framework;

namespace DrateDex
{
    /// <summary>
    /// This is a game component that implements Get the frame Rate so you can display it.
    /// </summary>
    public class FPS : Microsoft.Xna.Framework.DrawableGameComponent
    {
        private int frameRate = 0;
        private int frameCounter = 0;
        private TimeSpan elapsedTime = TimeSpan.Zero;

        /// <summary>
        /// This is one variable it will hold the value of Frame Rate.
        /// </summary>
        public int FrameRate
        {
            // Stays 0 until the first full second has elapsed.
            get { return frameRate; }
        }

        public FPS(Game Game) : base(Game)
        {
        }

        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
            elapsedTime += gameTime.ElapsedGameTime;
            // Subtracting one second keeps the remainder: 1.02 s leaves 0.02 s for the next
            // window. After a stall longer than two seconds, the following Updates roll over again
            // with a near-zero count.
            if (elapsedTime > TimeSpan.FromSeconds(1))
            {
                elapsedTime -= TimeSpan.FromSeconds(1);
                frameRate = frameCounter;
                frameCounter = 0;
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Allows the game component to draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Draw(GameTime gameTime)
        {
            // Counts Draw calls, not Update calls, so skipped draws lower the reported rate.
            frameCounter++;

            base.Draw(gameTime);
        }
    }
}
