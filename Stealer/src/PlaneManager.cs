using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using DrateDex;

namespace Stealer
{
    /// <summary>
    /// Singleton for the level's planes. Planes are added as 113×35 rectangles, updated while
    /// active, drawn when on screen and handed out through GetPlanes. MoveToPoint moves them all,
    /// then keeps only the planes at or right of x = 0 that are at least 200 pixels ahead of the
    /// player.
    /// </summary>
    public class PlaneManager : Manager
    {
        #region Input
        ATexture textures;
        #endregion
        public static PlaneManager Me;
        #region Objects
        List<Plane> planes = new List<Plane>();
        #endregion

        public PlaneManager(ATexture textures)
        {
            this.textures = textures;
            textures.Add("Plane");
            Me = this;
        }

        public override void Add(Vector2 position)
        {
            Plane newPlane = new Plane();
            newPlane.rectangle = new Rectangle((int)position.X, (int)position.Y, 113, 35);
            planes.Add(newPlane);
            base.Add(position);
        }

        public void MoveToPoint(float point)
        {
            for (int i = 0; i < planes.Count; i++)
            {
                planes[i].MoveToPoint(point);

                    // For a player at x = 500, a plane at 650 is removed because 450 < 500, while
                    // a plane at 700 is kept.
                    if (planes[i].rectangle.X - 200 < Player.Me.GetPosition().X || planes[i].rectangle.X < 0)
                {
                    planes.Remove(planes[i]);
                    // Stepping the index back keeps the element that shifted into slot i from
                    // being checked twice or skipped.
                    i--;
                }
            }
        }

        public void Update(ref float timeDelta)
        {
            foreach(Plane plane in planes)
            {
                if (plane.active)
                {
                    plane.Update(timeDelta);
                    // A plane stops updating once its left edge is below -1113, that is 113 wide
                    // plus 1000 past the edge. It stays in the list and can still be drawn.
                    if (plane.rectangle.X + plane.rectangle.Width + 1000 < 0)
                    {
                        plane.active = false;
                    }
                }
            }
        }

        public void Draw()
        {
            foreach (Plane plane in planes)
            {
                if(CollisionManager.OnScreen(plane.rectangle))
                textures.Draw("Plane", plane.rectangle.X, plane.rectangle.Y, plane.rectangle.Width, plane.rectangle.Height, Color.White, 0, 1);
            }
        }

        public  List<Plane> GetPlanes()
        {
            // Returns the live list rather than a copy.
            return planes;
        }
    }
}
