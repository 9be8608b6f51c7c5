using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Stealer
{
    /// <summary>
    /// Shown when the game stopped on an error: the error's message until the window is closed.
    /// </summary>
    public class ExceptionGame : Game
    {
        /// <summary>
        /// The error passed in is never checked for null, and Draw reads its Message on every
        /// frame.
        /// </summary>
        Exception exception;
        SpriteBatch spriteBatch;
        SpriteFont font;

        public ExceptionGame(Exception exception)
        {
            this.exception = exception;
            //MonoGame deletes a finished game's GL context on the next game's first frame, after SDL was quit and started anew: forget it instead
            ((List<IntPtr>)typeof(GraphicsDevice).GetField("_disposeContexts", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            // GraphicsDeviceManager registers itself with the game it is given, so the new
            // instance need not be kept.
            new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Content.Load<SpriteFont>("Font");
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();
            // The text starts 20 pixels from the top-left corner and is not wrapped, so a long
            // message can run past the window edge.
            spriteBatch.DrawString(font, "The game stopped on an error:\n" + exception.Message, new Vector2(20, 20), Color.White);
            spriteBatch.End();
        }
    }
}
