/*
 * Polls the mouse only when Update is called and keeps the current and previous snapshots in two
 * static fields, so every query reads the same state until the next Update. The held and released
 * checks read only the current snapshot. The Frame checks compare both snapshots to catch the one
 * Update in which a button went down, so Update should run once per frame before any query.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
namespace DrateDex
{
    public static class AMouse
    {
        static MouseState state,lastState;
        public static void Update()
        {
            // The old snapshot is saved before polling; in the other order both fields would hold
            // the same state and the Frame checks could never be true.
            lastState = state;
            state = Mouse.GetState();
        }
        public static bool LeftButtonPressed()
        {
            if (state.LeftButton == ButtonState.Pressed)
                return true;
            return false;
        }
        public static bool RightButtonPressed()
        {
            if (state.RightButton== ButtonState.Pressed)
                return true;
            return false;
        }
        public static bool LeftButtonRealesed()
        {
            if (state.LeftButton == ButtonState.Released)
                return true;
            return false;
        }
        public static bool RightButtonRealesed()
        {
            if (state.RightButton == ButtonState.Released)
                return true;
            return false;
        }
        /// <summary>
        /// True only when the button is pressed now and was released at the previous Update, so a
        /// held button reports true for a single frame.
        /// </summary>
        public static bool LeftButtonFrame()
        {
            if (state.LeftButton == ButtonState.Pressed && lastState.LeftButton ==ButtonState.Released)
            {
                return true;
            }
            return false;
        }
        public static bool RightButtonFrame()
        {
            if (state.RightButton == ButtonState.Pressed && lastState.RightButton == ButtonState.Released)
            {
                return true;
            }
            return false;
        }
        public static Vector2 Position()
        {
            return new Vector2(state.X,state.Y);
        }
        public static Vector2 LastPosition()
        {
            return new Vector2(lastState.X, lastState.Y);
        }
    }
}
