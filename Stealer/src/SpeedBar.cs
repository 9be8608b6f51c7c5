/*
 * Displays the level's scroll speed as a bar 0–100 units wide: 500 maps to 0 and PlayState's
 * MaxSpeed to 100. Example: speed 1000 with MaxSpeed 1500 targets 50. The drawn width moves toward
 * that target at 15 per second, so speed changes animate.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using DrateDex;

namespace Stealer
{
    public class SpeedBar
    {
        public static SpeedBar Me { get; set; }

        private int newWidth;
        private float currentWidth;
        private float scrollingLevelSpeed;

        private ATexture textures;

        public SpeedBar(ATexture texture)
        {
            Me = this;
            textures = texture;
            textures.Add("speed");

            currentWidth = newWidth = (int)((ScrollingLevel.Me.speed - 500f) / (PlayState.Me.MaxSpeed - 500f) * 100f);
            scrollingLevelSpeed = ScrollingLevel.Me.speed;
        }

        public void Update(ref float timeDelta)
        {
            // Below 312, the bar is frozen entirely.
            if (ScrollingLevel.Me.speed < 312f)
                return;

            // The target is recomputed only when the speed changed since the last update.
            if (scrollingLevelSpeed != ScrollingLevel.Me.speed)
            {
                newWidth = (int)((ScrollingLevel.Me.speed - 500f) / (PlayState.Me.MaxSpeed - 500f) * 100f);
            }

            // Speeds under 500 would give a negative width, so the target is clamped to 0–100.
            newWidth = (int)MathHelper.Clamp(newWidth, 0, 100f);

            if (currentWidth > newWidth)
            {
                currentWidth -= timeDelta * 15f;
                // Snaps to the target instead of overshooting it.
                if (currentWidth < newWidth)
                    currentWidth = newWidth;
            }
            else
                if (currentWidth < newWidth)
                {
                    currentWidth += timeDelta * 15f;
                    if (currentWidth > newWidth)
                        currentWidth = newWidth;
                }

            scrollingLevelSpeed = ScrollingLevel.Me.speed;
        }

        public void Draw()
        {
            textures.Draw("speed", 585, 2, 105, 40);
            // The red fill is drawn over the "speed" frame, slightly inset.
            textures.Draw("bar", 587, 3, (int)currentWidth, 37, Color.Red);
        }
    }
}
