/*
 * Draws strings in a loaded SpriteFont through a shared SpriteBatch, scaling position and size
 * from a chosen design resolution to the real back buffer. The constructor loads the font and
 * computes both factors once. Each shorter Draw overload fills in defaults and passes on to the
 * full one, which calls SpriteBatch.DrawString.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DrateDex
{
    public class AText
    {
        public SpriteFont Font { get { return font; } }
        SpriteFont font;
        SpriteBatch spriteBatch;
        float xOffset, yOffset;
        public AText(ContentManager content, string FontPath, SpriteBatch SpriteBatch, float wantedWidth, float wantedHeight)
        {
            font = content.Load<SpriteFont>(FontPath);
            spriteBatch = SpriteBatch;
            // This is float division because wantedWidth is a float; for example, a 1920-wide back
            // buffer with wantedWidth 1280 gives 1.5. The factors are fixed here, so a later
            // back-buffer resize is not picked up.
            xOffset = spriteBatch.GraphicsDevice.PresentationParameters.BackBufferWidth / wantedWidth;
            yOffset = spriteBatch.GraphicsDevice.PresentationParameters.BackBufferHeight / wantedHeight;

        }
        public void Draw(string Text)
        {
            Draw(Text, Vector2.Zero);
        }
        public void Draw(string Text, Vector2 position)
        {
            Draw(Text, position, Color.White);
        }
        public void Draw(string Text, Vector2 position, Color color)
        {
            Draw(Text, position, color, 0, Vector2.Zero);
        }
        public void Draw(string Text, Vector2 position, Color color, float rotation, Vector2 origin)
        {
            Draw(Text, position, color, rotation, origin, Vector2.One);
        }
        public void Draw(string Text, Vector2 position, Color color, float rotation, Vector2 origin, Vector2 scale)
        {
            // Both position and scale are multiplied by the factors, so with both at 1.5, text at
            // (100, 40) with scale 1 lands at (150, 60) and is drawn 1.5 times larger.
            spriteBatch.DrawString(font, Text, new Vector2(position.X * xOffset, position.Y * yOffset), color, rotation, origin, new Vector2(scale.X * xOffset, scale.Y * yOffset), SpriteEffects.None, 0);
        }
    }
}
