/*
 * A full-screen overlay built on ITexture whose alpha steps toward 0 in the In state or toward 255
 * in the Out state. Update accumulates elapsed time and applies one alpha step each time
 * AlphaChangeDuration is reached, and Ended reports when the target is hit. AddAlpha resets alpha
 * to the starting end for the current state, so the usual order is to set CurrentState, call
 * AddAlpha, then call Update and draw each frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DrateDex
{
    public class Fade : ITexture
    {
        public float AlphaChangeDuration { get; set; }
        public byte alphaSpeed;
        public enum FadeStates { In = 0, Out }
        private float timer;
        public FadeStates CurrentState;

        public Fade(Game game, SpriteBatch SpriteBatch, GraphicsDevice graphicsDevice, byte alphaSpeed) : base(game, SpriteBatch)
        {
            // Loads the fadeTexture asset from the Content folder; Width and Height are then
            // overwritten so the texture stretches over the viewport.
            Load("fadeTexture");
            Width = graphicsDevice.Viewport.Width;
            Height = graphicsDevice.Viewport.Height;
            this.alphaSpeed = alphaSpeed;
        }
        public Fade(Game game, SpriteBatch SpriteBatch, GraphicsDevice graphicsDevice, byte alphaSpeed,int wantedWidth,int wantedHeight) : base(game, SpriteBatch)
        {
            Load("fadeTexture");
            Width = wantedWidth;
            Height = wantedHeight;
            this.alphaSpeed = alphaSpeed;
        }
        public Fade(Game game, SpriteBatch SpriteBatch, GraphicsDevice graphicsDevice, byte alphaSpeed, FadeStates state) : base(game, SpriteBatch)
        {
            Load("fadeTexture");
            Width = graphicsDevice.Viewport.Width;
            Height = graphicsDevice.Viewport.Height;
            this.alphaSpeed = alphaSpeed;
            CurrentState = state;
        }
        public bool Ended()
        {
            // In fades the overlay away and ends fully transparent; Out ends fully opaque.
            if (CurrentState == FadeStates.In && color.A == 0)
            {
                return true;
            }
            else if (CurrentState == FadeStates.Out && color.A == 255)
            {
                return true;
            }
            return false;
        }
        private void UpdateFadeInAlpha()
        {
            // The byte operands widen to int, so with alphaSpeed 0 the test is always true and
            // alpha never changes. For example, A 10 with speed 4 gives 6, then 2, and then 2 is
            // not above 3, so alpha snaps to 0.
            if (color.A > alphaSpeed - 1)
            {
                color.A -= alphaSpeed;
            }
            else
            {
                color.A = 0;
            }
        }
        private void UpdateFadeOutAlpha()
        {
            if (color.A < 255)
            {
                // The sum is an int and can pass 255: A 250 plus speed 10 gives 260, which is
                // clamped to 255.
                if (color.A + alphaSpeed > 255)
                {
                    color.A = 255;
                }
                else
                {
                    color.A += alphaSpeed;
                }
            }
        }
        public void Update(ref float timeDelta)
        {
            timer += timeDelta;
            // With AlphaChangeDuration left at 0, every call steps. A long frame still steps only
            // once and the leftover time carries over; for example, duration 0.05 and delta 0.12
            // steps once and leaves 0.07.
            if (timer >= AlphaChangeDuration)
            {
                timer -= AlphaChangeDuration;
                if (CurrentState == FadeStates.In)
                {
                    UpdateFadeInAlpha();
                }
                else
                {
                    UpdateFadeOutAlpha();
                }
            }
        }
        public void AddAlpha()
        {
            if (CurrentState == FadeStates.In)
            {
                color.A = 255;
            }
            else
            {
                color.A = 0;
            }
        }
        public void draw()
        {
            Draw();
        }
    }
}
