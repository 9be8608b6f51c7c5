/*
 * Holds the cops and gives each new one a sequential animation index. Update runs only the cops
 * still flagged to update, and MoveToPoint shifts every cop on restore, dropping those near or
 * behind the player. The constructor sets the static Me, so other code such as the checkpoint
 * restore reaches the most recently created instance.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using DrateDex;

namespace Stealer
{
    public class CopsManager : Manager
    {
        private int animationIndex;
        List<Cop> cops = new List<Cop>();
        public AAnimatorManager aAnimatorManager;
        public static CopsManager Me { get; set; }
        public int soundDistnace = 600;
        public CopsManager(AAnimatorManager manager)
        {
            aAnimatorManager = manager;
            Me = this;
        }
        public List<Cop> GetCops()
        {
            return cops;
        }
        public override void Add(Vector2 position)
        {
            // Indices start at 0 and rise by one per added cop.
            Cop cop = new Cop(this.animationIndex);
            this.animationIndex++;
            cop.position = position;
            cops.Add(cop);
            base.Add(position);
        }
        public void Update(float timeDelta) 
        {
            for (int i = 0; i < cops.Count;i++)
            {
                if (cops[i].update)
                {
                    cops[i].Update(timeDelta);
                    // A cop stops updating once its right edge is more than 1000 units left of
                    // zero, but it stays in the list.
                    if (cops[i].rectangle.X + cops[i].rectangle.Width + 1000 < 0)
                    {
                        cops[i].update = false;
                    }
                }
            }
        }
        public void MoveToPoint(float point)
        {
            for (int i = 0; i < cops.Count; i++)
            {
                cops[i].MoveToPoint(point);
                // After the shift, cops less than 300 units ahead of the player, or left of zero,
                // are removed; i-- stops the loop from skipping the cop that moves into slot i.
                if (cops[i].rectangle.X - 300 < Player.Me.GetPosition().X || cops[i].rectangle.X < 0)
                {
                    cops.Remove(cops[i]); i--;
                }
            }
        }
    }
}
