using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DrateDex
{
    /// <summary>
    /// A Class to handel multiple inputs form multiple XBox 360 controllers.
    /// </summary>
    public static class controller
    {
        /// <summary>
        /// The state for the current and the last frame for the four gamepads possible.
        /// </summary>
        static GamePadState[] state= new GamePadState[4], lastState= new GamePadState[4];
        /// <summary>
        /// A state to check whether the gamepads are connected or not
        /// </summary>
        static bool[] connected=new bool[4];

        /// <summary>
        /// A function to tell you whether the controller X is connected or not.
        /// </summary>
        /// <param name="gamePadNo">The number of the gamepad.</param>
        /// <returns></returns>
        public static bool IsConnected(int gamePadNo)
        {
            // gamePadNo must be 0 to 3, or the array index throws. This stays false for every pad
            // until the first Update.
            return connected[gamePadNo];
        }
        /// <summary>
        /// Return the X of the left thumb stick.
        /// </summary>
        /// <param name="gamePadNo">The number of the gamepad you want (from 0 to 3).</param>
        /// <returns>The value of the tumb stick between -1 and 1. where -1 is as far left and 1 as far right.</returns>
        public static float LeftThumbStickX(int gamePadNo)
        {
            // Reads the state captured by the last Update, and reads 0 before the first one.
            return (state[gamePadNo].ThumbSticks.Left.X);
        }

        /// <summary>
        /// Checks if the specific button is pressed.
        /// </summary>
        /// <param name="button">The button.</param>
        /// <param name="gamePadNo">The number of the gamepad you want (from 0 to 3).</param>
        /// <returns>Returns true if the button is pressed at least for one frame (made my jump too high too fast).</returns>
        public static bool ButtonPressed(Buttons button, int gamePadNo)
        {
            // True on every frame the button is held, so an action driven by this repeats each
            // frame. ButtonPressedFrame fires once.
            if (state[gamePadNo].IsButtonDown(button))
                return true;
            return false;
        }

        /// <summary>
        /// Check if the button is raised not pressed.
        /// </summary>
        /// <param name="button">The button.</param>
        /// <param name="gamePadNo">The game pad you want to check.</param>
        /// <returns>Returns true if the button is raised.</returns>
        public static bool ButtonUp(Buttons button, int gamePadNo)
        {
            if (state[gamePadNo].IsButtonUp(button))
                return true;
            return false;

        }
        /// <summary>
        /// Check if the button is pressed for only one frame.
        /// </summary>
        /// <param name="button">The button.</param>
        /// <param name="gamePadNo">The game pad you want to check.</param>
        /// <returns>Return true if the button was pressed for the current frame and not the previous one or else return false.</returns>
        public static bool ButtonPressedFrame(Buttons button, int gamePadNo)
        {
            // Compares against the previous Update, so it needs exactly one Update per frame.
            if (state[gamePadNo].IsButtonDown(button) && lastState[gamePadNo].IsButtonUp(button))
                return true;
            return false;
        }
        /// <summary>
        /// Reset the previous buttons pressed and released states of all the buttons of all 4 gamepads.
        /// </summary>
        public static void Reset() 
        {
            // The connected flags are left as they are until the next Update.
            for (int i = 0; i < state.Length; i++)
            {
                lastState[i] = new GamePadState();
                state[i] = new GamePadState();
            }
        }

        /// <summary>
        /// Update all the gamepads.
        /// </summary>
        public static void Update()
        {
            // Indices 0 to 3 are cast straight to PlayerIndex, matching the fixed array size of 4.
            for (int i = 0; i < 4; i++)
            {
                // Must run before the new poll, or the previous state is lost and
                // ButtonPressedFrame never fires.
                lastState[i] = state[i];
                state[i] = GamePad.GetState((PlayerIndex)i);
                // Connection comes from a separate capabilities query, not from the polled state.
                GamePadCapabilities conCap = GamePad.GetCapabilities((PlayerIndex)i);
                connected[i] = conCap.IsConnected;
            }
        }
    }
}
