/*
 * Sets up the window and the objects every screen reaches through static or public fields, then
 * adds the intro as the first screen. Each Update refreshes the input helpers and copies every
 * button of pad gamepadIndex into inputs before the components run. Each Draw has all components
 * draw into one render target and then copies it to the back buffer, either whole or in
 * multiplayer as two halves with faded earlier frames over the top half. ActiveGameState sets the
 * state that Draw depends on, and Reset puts camera, blur and state back.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DrateDex;

namespace Stealer
{
    /// <summary>
    /// The game: creates what every screen shares, starts with the intro, and puts what the screens drew onto the screen.
    /// </summary>
    public class BaseGame : Game
    {
        /// <summary>
        /// Chooses the Draw layout: MultiPlayer splits the screen into halves, and the other states
        /// copy the frame whole.
        /// </summary>
        public enum gameStates { SinglePlayer, MultiPlayer, ChallengeMode }

        /// <summary>
        /// Which buttons are down on the pad gamepadIndex this frame.
        /// </summary>
        public class Inputs
        {
            /// <summary>
            /// Filled for every Buttons value on each Update, so after the first Update any key is
            /// present; before it, the indexer throws KeyNotFoundException.
            /// </summary>
            public Dictionary<Buttons, bool> buttons = new Dictionary<Buttons, bool>();
        }

        /// <summary>
        /// Set by the constructor, so it points at the game built last; the tests reach the sound
        /// through it.
        /// </summary>
        public static BaseGame Me;
        public static SpriteBatch spriteBatch;
        public static Fade fade;
        public static AnimatorManager animationManager;
        public static AAnimatorManager aAnimationManager;
        public static int playerConnectedController;
        public static int multiplayerConnectedController = 1;

        public Sound sound;
        public Asound aSound;
        public Camera2D camera2D = new Camera2D();
        public RenderTarget2D backGroundRT;
        public RenderTarget2D[] renderTargets = new RenderTarget2D[1];
        public RenderTarget2D[] multplayerRenderTargets = new RenderTarget2D[4];
        /// <summary>
        /// Sets the opacity of the multiplayer trail in Draw: 25500 / 625 = 40.8, which the byte
        /// cast makes 40, about 16% of full.
        /// </summary>
        public float motionBlurValue = 625;
        public ushort gamepadIndex;
        public Inputs inputs = new Inputs();
        public gameStates CurrentGameState;

        GraphicsDeviceManager graphics;
        ATexture textures;
        bool paused;

        public BaseGame()
        {
            Me = this;
            graphics = new GraphicsDeviceManager(this);
            // These sizes are only preferred; the render targets take the back buffer's actual
            // size.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            textures = new ATexture(this, spriteBatch, 1920, 1080, Content);
            animationManager = new AnimatorManager(this, spriteBatch, 1920, 1080, Content);
            aAnimationManager = new AAnimatorManager(textures);
            sound = new Sound("Sounds", "Stealer");
            aSound = new Asound();
            aSound.LoadSound("ThiefEscape.wav", true);

            // Created in Initialize rather than in the constructor because they need
            // GraphicsDevice, which does not exist yet while the constructor runs.
            backGroundRT = CreateRenderTarget();
            for (int i = 0; i < renderTargets.Length; i++)
                renderTargets[i] = CreateRenderTarget();
            for (int i = 0; i < multplayerRenderTargets.Length; i++)
                multplayerRenderTargets[i] = CreateRenderTarget();

            // Added before base.Initialize so that call initializes them; the intro is the first
            // screen to update and draw.
            Components.Add(new GamerServicesComponent(this));
            Components.Add(new GameIntro(this, textures));
            base.Initialize();
        }

        RenderTarget2D CreateRenderTarget()
        {
            PresentationParameters pp = GraphicsDevice.PresentationParameters;
            // PreserveContents keeps what a target holds when it is set as the target again, so an
            // earlier frame can still be drawn from it.
            return new RenderTarget2D(GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);
        }

        /// <summary>
        /// Adds the play state as the running screen and records which game it is.
        /// </summary>
        public void ActiveGameState<T>(T state, gameStates gameState) where T : PlayState
        {
            // Set before the add, so the state's Initialize, which Components.Add runs once the
            // game is initialized, already sees the new game state.
            CurrentGameState = gameState;
            Components.Add(state);
        }

        public void PauseGame()
        {
            paused = true;
        }

        public void UnPauseGame()
        {
            paused = false;
        }

        public bool GamePaused()
        {
            return paused;
        }

        /// <summary>
        /// Puts back what a play state changed, when it hands back to a menu.
        /// </summary>
        public void Reset()
        {
            // A new camera drops whatever a play state set on the old one, and SinglePlayer
            // returns Draw to the full-screen copy.
            camera2D = new Camera2D();
            motionBlurValue = 625;
            CurrentGameState = gameStates.SinglePlayer;
        }

        protected override void Update(GameTime gameTime)
        {
            // The helpers are refreshed before the buttons are read and before the components
            // update, so everything in this frame sees the same input.
            controller.Update();
            AKeyboard.Update();
            foreach (Buttons button in Enum.GetValues(typeof(Buttons)))
                inputs.buttons[button] = controller.ButtonPressed(button, gamepadIndex);
            sound.Update();
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            // The components draw into renderTargets[0], cleared to black, instead of the back
            // buffer, so the frame can then be placed whole or split.
            GraphicsDevice.SetRenderTarget(renderTargets[0]);
            GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
            GraphicsDevice.SetRenderTarget(null);
            GraphicsDevice.Clear(Color.Black);

            int width = GraphicsDevice.PresentationParameters.BackBufferWidth;
            int height = GraphicsDevice.PresentationParameters.BackBufferHeight;
            spriteBatch.Begin();
            if (CurrentGameState == gameStates.MultiPlayer)
            {
                //player 1 above with the trail of its last frames (the faster, the longer it stays), player 2 below
                Rectangle half = new Rectangle(0, 0, width, height / 2);
                // Clamp works on floats: a motionBlurValue of 0 gives infinity, which becomes 255,
                // and a negative value becomes 0.
                byte trail = (byte)MathHelper.Clamp(25500 / motionBlurValue, 0, 255);
                // Drawn from the last index down to 0 so that the untinted index 0 ends on top of
                // the faded ones; each draw copies only the top half of its target.
                for (int i = multplayerRenderTargets.Length - 1; i >= 0; i--)
                    spriteBatch.Draw(multplayerRenderTargets[i], half, half, i == 0 ? Color.White : new Color(trail, trail, trail, trail));
                // The source and destination are both width × height/2, so the top half of the
                // frame goes unscaled into the lower half of the screen.
                spriteBatch.Draw(renderTargets[0], new Rectangle(0, height / 2, width, height / 2), half, Color.White);
            }
            else
                spriteBatch.Draw(renderTargets[0], Vector2.Zero, Color.White);
            spriteBatch.End();
        }
    }
}
