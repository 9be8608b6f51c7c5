/*
 * Tests axis-aligned rectangle overlap between sprites, taking sizes from textures cached in a
 * shared ATexture or from ITexture fields. Positions are truncated to int and no resolution
 * scaling is applied, so all coordinates are in design units.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DrateDex
{
    public class CollisionManager
    {
        ATexture Atexture;

        public CollisionManager(ATexture atexture)
        {
            this.Atexture = atexture;
        }
        public bool Collision(Vector2 pos1,string path1, Vector2 pos2, string path2)
        {
            Texture2D temp1 = Atexture.GetTexture(path1);
            // Uses the full texture size, so for a sprite sheet the whole sheet is tested rather
            // than one frame.
            Rectangle r1 = new Rectangle((int)pos1.X, (int)pos1.Y, temp1.Width, temp1.Height);
            Texture2D temp2 = Atexture.GetTexture(path2);
            Rectangle r2 = new Rectangle((int)pos2.X, (int)pos2.Y, temp2.Width, temp2.Height);

            // Intersects is strict: the rectangles (0,0,10,10) and (10,0,10,10) only touch, so the
            // result is false.
            return r1.Intersects(r2);
        }
        public bool Collision(ITexture texture,Vector2 pos,string path)
        {
            Texture2D temp = Atexture.GetTexture(path);
            Rectangle r1 = new Rectangle((int)pos.X, (int)pos.Y, temp.Width, temp.Height);
            // Uses the ITexture's Width and Height fields, which can differ from the drawn size
            // when a source rectangle is set.
            Rectangle r2 = new Rectangle((int)texture.position.X, (int)texture.position.Y, texture.Width, texture.Height);
            return r1.Intersects(r2);
        }
        public bool Collision(ITexture texture, Vector2 pos,int width ,int height)
        {
            Rectangle r2 = new Rectangle((int)pos.X, (int)pos.Y, width, height);
            Rectangle r1 = new Rectangle((int)texture.position.X, (int)texture.position.Y, texture.Width, texture.Height);
            return r1.Intersects(r2);
        }
    }
}
