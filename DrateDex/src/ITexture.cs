/*
 * A base drawable sprite: it holds a texture, a design-space position and size, an optional source
 * rectangle and a color, and draws through a shared SpriteBatch scaled from 1920x1080 to the back
 * buffer. Load sets the texture and resets Width and Height to its size. Both Draw methods rebuild
 * the destination from the public fields on every call.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DrateDex
{
    public class ITexture
    {
        SpriteBatch spriteBatch;
        public Color color = Color.White;
        public Vector2 position;
        public int Width,Height;
        public int SourceX, SourceY, SourceWidth, SourceHeight;
        public int widthDecrease, heightDecrease;
        protected Nullable<Rectangle> Source;
        protected Rectangle destination;
        protected Texture2D texture;
        public int layer = 1;
        ContentManager content;
        string path;
        float xOffset, yOffset;
        public ITexture(Game game, SpriteBatch SpriteBatch)
        {
            spriteBatch = SpriteBatch;
            // Each instance creates its own ContentManager on the Content folder, which the
            // finalizer unloads.
            content = new ContentManager(game.Services, "Content");
            // With the fixed 1920x1080 design resolution, a 1280x720 back buffer gives 0.666... on
            // both axes.
            xOffset = spriteBatch.GraphicsDevice.PresentationParameters.BackBufferWidth / 1920f;
            yOffset = spriteBatch.GraphicsDevice.PresentationParameters.BackBufferHeight / 1080f;
        }
        public void Load(string Path)
        {
            texture = content.Load<Texture2D>(Path);
            Width = texture.Width;
            Height = texture.Height;
            this.path = Path;
        }
        /// <summary>
        /// Leaves path unset, so Draw(string) will not match a texture loaded this way.
        /// </summary>
        public void Load(Texture2D texture)
        {
            this.texture = texture;
            Width = texture.Width;
            Height = texture.Height;
        }
        ~ITexture()
        {
            content.Unload();
            content.Dispose();
        }
        public void Draw(string Path)
        {
            // Throws unless Path equals the path given to the last Load(string).
            if (path != Path) throw new Exception("The texture is not loaded yet , in itexture");
            destination = new Rectangle(Convert.ToInt32(position.X * xOffset), (int)(position.Y * yOffset), (int)(Width * xOffset), (int)(Height * yOffset));
            // A source rectangle is used only when SourceWidth and SourceHeight are both nonzero;
            // the drawn size is then the source size minus widthDecrease and heightDecrease, and
            // Width and Height are ignored. For example, a 128-wide frame with widthDecrease 8
            // draws 120 units wide.
            if (SourceHeight != 0 && SourceWidth != 0)
            {
                destination = new Rectangle(Convert.ToInt32(position.X * xOffset), (int)(position.Y * yOffset), (int)((SourceWidth - widthDecrease) * xOffset), (int)((SourceHeight - heightDecrease) * yOffset));
                Source = new Rectangle(SourceX, SourceY, SourceWidth, SourceHeight);
            }
            else
                Source = null;
            spriteBatch.Draw(texture, destination, Source, color, 0f, Vector2.Zero, SpriteEffects.None,layer);
        }
        public void Draw()
        {
            // If either size is 0, both are reset to the texture's size.
            if (Width == 0 || Height == 0)
            {
                Width = texture.Width;
                Height = texture.Height;
            }
            // X is rounded by Convert.ToInt32, while Y and the sizes are truncated by the cast;
            // for example, 100.7 becomes 101 for X but 100 for Y.
            destination = new Rectangle(Convert.ToInt32(position.X * xOffset), (int)(position.Y * yOffset), (int)(Width * xOffset), (int)(Height * yOffset));
            if (SourceHeight != 0 && SourceWidth != 0)
            {
                destination = new Rectangle(Convert.ToInt32(position.X * xOffset), (int)(position.Y * yOffset), (int)((SourceWidth - widthDecrease) *xOffset), (int)((SourceHeight - heightDecrease) * yOffset));
                Source = new Rectangle(SourceX,SourceY,SourceWidth,SourceHeight);
            }
            else
                Source = null;
            spriteBatch.Draw(texture, destination, Source, color, 0f, Vector2.Zero, SpriteEffects.None, layer);
        }
    }
}
