/*
 * Plain data for one checkpoint save; index -1 means no checkpoint has been reached yet.
 */
using Microsoft.Xna.Framework;

namespace Stealer
{
    public class SavedPoint
    {
        public Vector2 playerPosition;
        public Vector2 currentCheckPoint;
        public float levelMoved;
        public Vector2 cameraPosition;
        public int index = -1;
    }
}
