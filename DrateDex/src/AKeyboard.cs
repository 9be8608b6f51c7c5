using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DrateDex
{
    /// <summary>
    /// To ease using the Keyboard input.
    /// </summary>
    public static class AKeyboard
    {
        /// <summary>
        /// The State of the last frame.
        /// </summary>
        static KeyboardState state, lastState;

        /// <summary>
        /// checks whether the key is pressed for the whole frame.
        /// </summary>
        /// <param name="key">The key to test</param>
        /// <returns></returns>
        public static bool ButtonPressed(Keys key)
        {
            // True on every frame the key is held, unlike KeyPressedFrame.
            if (state.IsKeyDown(key))
                return true;
            return false;
        }

        /// <summary>
        /// cheks the key is up.
        /// </summary>
        /// <param name="key">The key you want to test.</param>
        /// <returns></returns>
        public static bool ButtonUp(Keys key)
        {
            if (state.IsKeyUp(key))
                return true;
            return false;

        }

        /// <summary>
        /// Checks whether the key is pressed for [only] one frame.
        /// </summary>
        /// <param name="key">The key You want to check</param>
        /// <returns>Returns whether the key is pressed or not</returns>
        public static bool KeyPressedFrame(Keys key)
        {
            // True only on the frame the key goes from up to down. After Reset, a key already held
            // counts as newly pressed on the next Update.
            if (state.IsKeyDown(key) && lastState.IsKeyUp(key))
                return true;
            return false;
        }

        /// <summary>
        /// Reset all the values for the current and before frame's state.
        /// </summary>
        public static void Reset()
        {
            // Default states report every key as up.
            lastState = new KeyboardState();
            state = new KeyboardState();
        }

        /// <summary>
        /// Update the Keyboard state.
        /// </summary>
        public static void Update()
        {

            // Copy before polling. The reverse order would make both states equal, and
            // KeyPressedFrame would never fire. Call this once per frame.
            lastState = state;
            state = Keyboard.GetState();
        }
    }
}
