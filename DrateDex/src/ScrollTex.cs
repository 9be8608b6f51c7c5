/*
 * Scrolls a texture without end along one axis by drawing it twice, at two positions kept in
 * levelPosition that start one screen apart. Update moves both by speed times the elapsed time
 * and, when a copy leaves the screen, places it one screen length behind the other copy. Draw then
 * draws the texture at each position in turn. OnScreen compares against Width and Height, which
 * Draw sets to the screen size, so the wrap test uses the values left by the last Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DrateDex
{
    public class ScrollTex:ITexture
    {
        const int ConstantValue = 0;
        public ScrollState currentState;
        public enum ScrollState
        {
            Vertical, Horizontal
        }

        int ScreenWidth, ScreenHeight;
        int speed;
        Vector2 offset;
        int direction = 1;
        /// <summary>
        /// Positions of the two copies along the scroll axis; the first copy starts at 0.
        /// </summary>
        float[] levelPosition = new float[2];
        public ScrollTex(Game game, SpriteBatch spriteBatch, GraphicsDevice device, ScrollState state, int speed, Vector2 offset) : base(game, spriteBatch)
        {
            this.ScreenWidth = device.PresentationParameters.BackBufferWidth;
            this.ScreenHeight = device.PresentationParameters.BackBufferHeight;
            this.speed = speed;
            currentState = state;

            // direction is -1 for a negative speed and 1 otherwise, so the second copy, and each
            // wrapped copy, is placed on the side the texture scrolls in from.
            if (speed < 0)
                direction = -1;

            position.Y = offset.Y;
            position.X = offset.X;

            // Example: horizontal, width 800, offset 0 and speed 100 put the copies at 0 and -800.
            if (state == ScrollState.Vertical)
                levelPosition[1] = -ScreenHeight * direction + offset.Y;
            else
                levelPosition[1] = -ScreenWidth * direction + offset.X;
            this.offset = offset;
        }
        /// <summary>
        /// Same as the other constructor, with the screen size given directly instead of read from
        /// the device back buffer.
        /// </summary>
        public ScrollTex(Game game, SpriteBatch spriteBatch, int width, int height, ScrollState state, int speed, Vector2 offset) : base(game, spriteBatch)
        {
            this.ScreenWidth = width;
            this.ScreenHeight = height;
            this.speed = speed;
            currentState = state;

            if (speed < 0)
                direction = -1;

            position.Y = offset.Y;
            position.X = offset.X;

            if (state == ScrollState.Vertical)
                levelPosition[1] = -ScreenHeight * direction + offset.Y;
            else
                levelPosition[1] = -ScreenWidth * direction + offset.X;

            this.offset = offset;
        }

        public void SetSpeed(int speed)
        {
            this.speed = speed;
        }
        /// <summary>
        /// True when the rectangle overlaps the area from 0 to Width and 0 to Height; merely
        /// touching an edge counts as off screen.
        /// </summary>
        public bool OnScreen(Rectangle positionRec)
        {
            if (positionRec.X + positionRec.Width > 0 && positionRec.X < this.Width
                    && positionRec.Y + positionRec.Height > 0 && positionRec.Y < this.Height)
                return true;
            return false;
        }
        public void Update(ref float timeDelta)
        {
            if (currentState ==ScrollState.Horizontal)
            {
                levelPosition[0] += speed * timeDelta;
                levelPosition[1] += speed * timeDelta;

                Rectangle positionRec =new Rectangle((int)levelPosition[0], 0, Width,Height);

                // Continuing the example, once the first copy reaches 800 while the second is at
                // 0, it moves to 0 - 800 = -800.
                if (!OnScreen(positionRec))
                    levelPosition[0] = levelPosition[1] - (ScreenWidth + offset.X) * direction - ConstantValue;

                positionRec.X = (int)levelPosition[1];

                if (!OnScreen(positionRec))
                    levelPosition[1] = levelPosition[0] - (ScreenWidth + offset.X) * direction - ConstantValue;
            }
            else
            {
                levelPosition[0] += speed * timeDelta;
                levelPosition[1] += speed * timeDelta;

                Rectangle positionRec = new Rectangle(0, (int)levelPosition[0], Width, Height);

                if (!OnScreen(positionRec))
                    levelPosition[0] = levelPosition[1] - (ScreenHeight + offset.Y) * direction - ConstantValue;

                positionRec.Y = (int)levelPosition[1];

                if (!OnScreen(positionRec))
                    levelPosition[1] = levelPosition[0] - (ScreenHeight + offset.Y) * direction - ConstantValue;
            }
        }
        public void Draw()
        {
            Width = ScreenWidth;
            Height = ScreenHeight;
            // position is overwritten for each copy, so a value set from outside along the scroll
            // axis does not last past Draw; the other axis keeps the constructor offset.
            if (this.currentState == ScrollState.Vertical)
                position.Y = levelPosition[0];
            else
                position.X = levelPosition[0];

            base.Draw();

            if (this.currentState == ScrollState.Vertical)
                position.Y = levelPosition[1];
            else
                position.X = levelPosition[1];

            base.Draw();
        }

    }
}
