using Microsoft.Xna.Framework;

namespace DrateDex
{
    /// <summary>
    /// A class for camera 2D that handel position, rotation and zoom.
    /// </summary>
    public class Camera2D
    {
        public Vector2 position;
        public float rotation;
        public float zoom = 1;
        /// <summary>
        /// Get the transformed Matrix which will be used in Spritebatch.
        /// </summary>
        /// <param name="viewportWidth">The width of the camera (its your screen width).</param>
        /// <param name="viewportHeight">The height of the camera (its your screen height).</param>
        /// <returns>The float matrix which will be used to transform the spritebatch</returns>
        public Matrix GetTransformations(float viewportWidth, float viewportHeight)
        {
            // Shifts the world so position sits at the origin, then rotates and zooms about it.
            // With position (100,50), zoom 2 and no rotation, the point (110,50) maps to (20,0).
            Matrix result =  Matrix.CreateTranslation(new Vector3(-position.X, -position.Y, 0)) *
                Matrix.CreateRotationZ(rotation) *
                Matrix.CreateScale(new Vector3(zoom, zoom, 0));
            return result;
        }
        public Matrix GetTransformations(float viewportWidth, float viewportHeight, float heightDevider)
        {
            // Only the Y offset is divided. Position.Y 300 with heightDevider 2 shifts by 150. A
            // zero divider gives an infinite offset.
            Matrix result = Matrix.CreateTranslation(new Vector3(-position.X, -position.Y/heightDevider, 0)) *
                Matrix.CreateRotationZ(rotation) *
                Matrix.CreateScale(new Vector3(zoom, zoom, 0));
            return result;
        }
    }
}
