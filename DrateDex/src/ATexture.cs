/*
 * Caches textures by content path and draws them through a SpriteBatch, scaling destination
 * rectangles from a design resolution to the back buffer. Add loads a path once into two
 * index-aligned lists, and GetTexture and the string-keyed Draw overloads find the texture by its
 * position in the path list, while the Texture2D overloads skip the cache. Source rectangles are
 * never scaled; they stay in texel units. Textures come from this object's own ContentManager,
 * which the finalizer unloads, so Texture2D objects handed out by Add or GetTexture go with it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
namespace DrateDex
{
    public class ATexture
    {
        /// <summary>
        /// Runs parallel to Paths: the texture at index i was loaded from Paths[i], and Add and
        /// Remove change both lists together.
        /// </summary>
        List<Texture2D> textures;
        List<string> Paths;
        ContentManager content;
        SpriteBatch spriteBatch;
        float xOffset, yOffset;
        /// <summary>
        /// Runs at garbage collection and unloads every asset this instance's ContentManager
        /// loaded.
        /// </summary>
        ~ATexture()
        {
            content.Unload();
            content.Dispose();
        }
        public ATexture(Game game, SpriteBatch spriteBatch,float wantedWidth,float wantedHeight, ContentManager content)
        {
            //a manager of its own, on the same services and folder: the finalizer unloads what this ATexture loaded, not the caller's
            this.content = new ContentManager(content.ServiceProvider, content.RootDirectory);
            Paths = new List<string>();
            textures = new List<Texture2D>();
            this.spriteBatch = spriteBatch;
            // Uses the same scale factors as AText; for example, a 1280x720 back buffer with
            // wanted 1920x1080 gives 0.666..., so a 300-wide sprite is drawn 200 pixels wide.
            xOffset = spriteBatch.GraphicsDevice.PresentationParameters.BackBufferWidth / wantedWidth;
            yOffset = spriteBatch.GraphicsDevice.PresentationParameters.BackBufferHeight / wantedHeight;
        }
        public void SetSpriteBatch(SpriteBatch spriteBatch)
        {
            this.spriteBatch = spriteBatch;
        }
        public void Draw(string TexturePath)
        {
            Draw(TexturePath, 0, 0);
        }
        public void Draw(string TexturePath,float x, float y)
        {
            Draw(TexturePath, x, y, Color.White);
        }
        public void Draw(string TexturePath, float x, float y,Color color)
        {
            // Draws at the texture's own size before scaling. A path never passed to Add gives
            // index -1, and the list indexer throws ArgumentOutOfRangeException.
            Texture2D texture = textures[Paths.IndexOf(TexturePath)];
            Draw(texture, x, y, texture.Width, texture.Height, color);
        }
        public void Draw(string TexturePath, float x, float y, int width , int height)
        {
            Draw(TexturePath, x, y, width, height, Color.White);
        }
        public void Draw(string TexturePath, float x, float y, int width, int height, Color color)
        {
            int index = Paths.IndexOf(TexturePath);
            // Each scaled value is truncated by the int cast; for example, x 100 at factor
            // 0.666... becomes 66.
            spriteBatch.Draw(textures[index], new Rectangle((int)(x * xOffset), (int)(y * yOffset), (int)(width * xOffset), (int)(height * yOffset)), color);
        }
        public void Draw(string TexturePath, float x, float y,int width,int height,int sourceX,int sourceY,int sourceWidth,int sourceHeight, Color color)
        {
            // The source rectangle selects texels of the unscaled texture, so sprite-sheet
            // coordinates need no conversion; layer depth is fixed at 1.
            spriteBatch.Draw(textures[Paths.IndexOf(TexturePath)], new Rectangle((int)(x * xOffset), (int)(y * yOffset), (int)(width * xOffset), (int)(height * yOffset)), new Rectangle(sourceX, sourceY, sourceWidth, sourceHeight), color, 0, Vector2.Zero, SpriteEffects.None, 1);
        }
        public void Draw(string TexturePath, float x, float y, int width, int height, Color color, float rotation)
        {
            Draw(TexturePath, x, y, width, height, color, rotation, 1f);
        }
        public void Draw(string TexturePath, float x, float y, int width, int height, Color color, SpriteEffects effect)
        {
            // The source covers the whole texture, so only the flip effect and the half-size
            // origin set this apart from the plain sized overload.
            spriteBatch.Draw(textures[Paths.IndexOf(TexturePath)], new Rectangle((int)(x * xOffset), (int)(y * yOffset), (int)(width * xOffset), (int)(height * yOffset)), new Rectangle(0, 0, textures[Paths.IndexOf(TexturePath)].Width, textures[Paths.IndexOf(TexturePath)].Height), color, 0, new Vector2(width / 2f, height / 2f), effect, 1f);
        }
        public void Draw(string TexturePath, float x, float y, Color color,float layer)
        {
            // Draws at the texture's own size like the color-only overload, but passes the
            // caller's layer depth, which only affects ordering when the batch was begun with a
            // depth sort mode.
            spriteBatch.Draw(textures[Paths.IndexOf(TexturePath)], new Rectangle((int)(x * xOffset), (int)(y * yOffset), (int)(textures[Paths.IndexOf(TexturePath)].Width * xOffset), (int)(textures[Paths.IndexOf(TexturePath)].Height * yOffset)),null, color, 0, Vector2.Zero, SpriteEffects.None, layer);
        }
        public void Draw(string TexturePath, float x, float y,int width, int height, Color color, float rotation,float layer)
        {
            spriteBatch.Draw(textures[Paths.IndexOf(TexturePath)], new Rectangle((int)(x * xOffset), (int)(y * yOffset), (int)(width * xOffset), (int)(height * yOffset)),new Rectangle(0,0,textures[Paths.IndexOf(TexturePath)].Width,textures[Paths.IndexOf(TexturePath)].Height), color, rotation, new Vector2(width / 2f, height / 2f), SpriteEffects.None, layer);
        }
        public void Draw(string TexturePath, float x, float y, int width, int height,int xSource,int ySource,int sourceWidth,int sourceHeight, Color color, float rotation, float layer)
        {
            // The origin is half the source size, so rotation turns about the middle of the
            // selected frame.
            spriteBatch.Draw(textures[Paths.IndexOf(TexturePath)], new Rectangle((int)(x * xOffset), (int)(y * yOffset), (int)(width * xOffset), (int)(height * yOffset)), new Rectangle(xSource, ySource, sourceWidth, sourceHeight), color, rotation, new Vector2(sourceWidth / 2f, sourceHeight / 2f), SpriteEffects.None, layer);
        }
        public void Draw(string TexturePath, float x, float y, int width, int height, Color color, Vector2 origin, float rotation, float layer)
        {
            spriteBatch.Draw(textures[Paths.IndexOf(TexturePath)], new Rectangle((int)(x * xOffset), (int)(y * yOffset), (int)(width * xOffset), (int)(height * yOffset)), new Rectangle(0, 0, textures[Paths.IndexOf(TexturePath)].Width, textures[Paths.IndexOf(TexturePath)].Height), color, rotation, origin, SpriteEffects.None, layer);
        }
        public void Draw(Texture2D texture)
        {
            Draw(texture, 0, 0);
        }
        public void Draw(Texture2D texture,float x, float y)
        {
            Draw(texture, x, y, Color.White);
        }
        public void Draw(Texture2D texture, float x, float y, Color color)
        {
            Draw(texture, x, y, texture.Width, texture.Height, color);
        }
        /// <summary>
        /// A null source draws the whole texture.
        /// </summary>
        public void Draw(Texture2D texture, float x, float y, int width, int height, Color color)
        {
            spriteBatch.Draw(texture, new Rectangle((int)(x * xOffset), (int)(y * yOffset), (int)(width * xOffset), (int)(height * yOffset)),null,color);
        }
        public void Draw(Texture2D texture, float x, float y, int width, int height,int sourceX, int sourceY, int sourceWidth, int sourceHeight, Color color)
        {
            Draw(texture, x, y, width, height, new Rectangle(sourceX, sourceY, sourceWidth, sourceHeight), color, 1f);
        }
        public void Draw(Texture2D texture, float x, float y, int width, int height, Rectangle? source, Color color,float layer)
        {
            spriteBatch.Draw(texture, new Rectangle((int)(x * xOffset), (int)(y * yOffset), (int)(width * xOffset), (int)(height * yOffset)), source, color, 0, Vector2.Zero, SpriteEffects.None, layer);
        }
        public void Draw(Texture2D texture, float x, float y, int width, int height, Color color, Vector2 origin, float rotation, float layer)
        {
            spriteBatch.Draw(texture, new Rectangle((int)(x * xOffset), (int)(y * yOffset), (int)(width * xOffset), (int)(height * yOffset)), new Rectangle(0, 0, texture.Width, texture.Height), color, rotation, origin, SpriteEffects.None, layer);
        }
        public Texture2D GetTexture(string TexturePath)
        {
            return textures[Paths.IndexOf(TexturePath)];
        }
        /// <summary>
        /// A repeated path returns the cached texture without a second load, so calling Add again
        /// for a known path costs only a list search.
        /// </summary>
        public Texture2D Add(string TexturePath)
        {
            if (!Paths.Contains(TexturePath))
            { 
                Paths.Add(TexturePath);
                Texture2D t = content.Load<Texture2D>(TexturePath);
                textures.Add(t);
                return t;
            }
            else
            { 
                return GetTexture(TexturePath);
            }
        }
        public void Remove(string TexturePath)
        {
            // The index is read while the path is still in Paths, so textures is trimmed first; an
            // unknown path throws here with both lists unchanged. The asset stays loaded in the
            // ContentManager, so a later Add of the same path gets that cached asset back.
            textures.RemoveAt(Paths.IndexOf(TexturePath));
            Paths.Remove(TexturePath);
        }
    }
}
