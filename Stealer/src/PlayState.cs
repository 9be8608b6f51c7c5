/*
 * Runs one round of the scrolling chase game and drives the pause menu, deaths and restarts.
 * RebuildGame loads textures and creates the level, player and obstacle managers. Update first
 * deals with a disconnected controller, then with the player's death, then with pause menu input,
 * and finally checks whether the player has fallen. UpdateGame raises the scroll speed over time
 * and updates each manager. The draw helpers render the background, the HUD and the pause window.
 * Several singletons on BaseGame are shared: the sound, the fade, the camera, the pause flag and
 * the controller indices.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DrateDex;

namespace Stealer
{
    /// <summary>
    /// The static Me always points at the most recently constructed instance, so ScrollingLevel.Me
    /// and PlayState.Me follow the current round.
    /// </summary>
    public class PlayState : State
    {
       #region enum

        protected enum LoadState { Loading, GameStarted }
        protected enum GameState { Starting, Ending, Playing }

        #endregion

        #region properties

        /// <summary>
        /// Read-only; maxSpeed is set to zero when the player dies, and UpdateGame compares it with
        /// the scroll speed.
        /// </summary>
        public float MaxSpeed
        {
            get { return maxSpeed; }
        }
        #endregion
        #region private attributes

        /// <summary>
        /// Amount subtracted from the player's running texture Speed and saveTextureSpeed at each
        /// 62.5 scroll speed step in UpdateGame.
        /// </summary>
        protected const float speedIncrease = 0.005f;

        public static PlayState Me;
        protected float startSpeed,maxSpeed; 
        protected float speedTimer;
        protected string[] yesNoChoices = new string[] { "Yes", "No" };
        protected string[] pauseMenuChoices = new string[] { "Return to the game", "Game controls", "Exit game" };
        protected string[] multiplayerPauseMenuChoices = new string[] { "Return to the game", "Exit game" };
        protected int currentPauseChoice;
        private float endGameTimer;
        protected CopsManager copsManager;
        protected SlowingBar slowingBar;
        protected AAnimatorManager aAnimatorManager;
        protected ScrollingLevel scrollingLevel;
        protected PlaneManager planeManager;
        protected RocketManager rocketManager;
        protected AnimatorManager animationManager;
        protected CollisionManager collisionManager;
        protected Player player;
        protected ConstraintsManager constraintsManager;
        protected GameState currentGameState;
        protected LoadState currentLoadState;
        protected int loading;
        protected SpeedBar speedBar;
        private ScrollTex clouds;
        /// <summary>
        /// Offset passed to DrawBGBlocks only for the copy drawn into backGroundRT.
        /// </summary>
        Vector2 bgBlockOffset = new Vector2(500,-200);
        #endregion

        /// <summary>
        /// The animation managers come from BaseGame, so every state that uses them shares them.
        /// </summary>
        public PlayState(Game game, ATexture textures)
            : base(game, textures)
        {
            Me = this;
            animationManager = BaseGame.animationManager;
            aAnimatorManager = BaseGame.aAnimationManager;
        }


        /// <summary>
        /// base.LoadContent must run first because it assigns spriteBatch; otherwise SetSpriteBatch
        /// below would receive an unset batch.
        /// </summary>
        protected override void LoadContent()
        {
            if (BaseGame.Me.sound.Present("ThiefEscapeMenu"))
                BaseGame.Me.sound.StopCue("ThiefEscapeMenu");
            base.LoadContent();
            
            animationManager.SetSpriteBatch(spriteBatch);
            textures.Add("guy");
            textures.Add("lines");
            
            collisionManager = new CollisionManager(GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight);
        }

        public override void Initialize()
        {

            base.Initialize();
        }

        protected void LoadGameContent()
        {
            RebuildGame();
        }
        
        /// <summary>
        /// Called at the start and again after each death, so it resets all state for a new round.
        /// The loading increments add up to 80 on each call.
        /// </summary>
        protected virtual void RebuildGame()
        {
            // Stops vibration on all four pad indices so that no rumble carries over from the
            // previous round.
            for (int i = 0; i < 4; i++)
                GamePad.SetVibration((PlayerIndex)i, 0, 0);

            textures.Add("window");
            textures.Add("knife");
            textures.Add("slowing");
            textures.Add("bar");
            textures.Add("energy");
            // Clears the shared animator manager before CopsManager registers its animations
            // again.
            aAnimatorManager.Clear();

            currentGameState = GameState.Starting;
            endGameTimer = 0;
            initializeCamera();
            animationManager.ResetFrames();
            planeManager = new PlaneManager(textures);
            loading = loading + 4;
            rocketManager = new RocketManager(textures, BaseGame.playerConnectedController);
            loading = loading + 4;
            scrollingLevel = new ScrollingLevel(textures, startSpeed, GraphicsDevice, 1920, 1080);

            player = new Player(animationManager, 1, BaseGame.playerConnectedController, BaseGame.Me.camera2D);
            loading = 15 + loading;
            BaseGame.fade.CurrentState = Fade.FadeStates.In;
            copsManager = new CopsManager(aAnimatorManager);
            loading = loading + 4;
            slowingBar = new SlowingBar(Game, spriteBatch);
            loading = loading + 4;
            constraintsManager = new ConstraintsManager(textures);
            loading = loading + 4;
            textures.Add("topbar");
			clouds = new ScrollTex(Game, spriteBatch, 1893, 339, ScrollTex.ScrollState.Horizontal, -100, Vector2.Zero);  
			clouds.Load ("clouds");
			
            speedBar = new SpeedBar(textures);
            textures.Add("orangemask");
            loading = loading + 30;
            LoadBackgroundTextures();
            player.SetPosition(new Vector2(-300, 280));
            // Forces a collection after the many allocations above, so that the old round's
            // objects are reclaimed before play begins.
            GC.Collect();
            loading = loading + 15;
        }

        protected void LoadBackgroundTextures()
        {
            textures.Add("bottom");
            textures.Add("top");
            textures.Add("moon");
            textures.Add("stars");
        }

        /// <summary>
        /// Uses the running texture's Y position as the fall test: any value above 750 kills the
        /// player, and the next Update handles the death.
        /// </summary>
        protected void HandlePlayerDying(Player player)
        {
            float positionH = player.GetRunningTexture().position.Y;
            if (positionH > 750)
            {
                player.Die();


            }
        }

        protected void initializeCamera()
        {
            BaseGame.Me.camera2D.position = new Vector2(0, 0);
            BaseGame.Me.camera2D.rotation = 0.0f;
            BaseGame.Me.camera2D.zoom = 1.2f;
           

        }

        public ScrollingLevel GetScrollingLevel()
        {
            return scrollingLevel;
        }

        /// <summary>
        /// The comparison is exact, so the state changes and the loading-screen textures are
        /// removed only when loading equals 100.
        /// </summary>
        protected void UpdateLoading()
        {
            if (loading == 100)
            {
                currentLoadState = LoadState.GameStarted;
                textures.Remove("guy");
                textures.Remove("lines");
            }
        }


        public override void Update(GameTime gameTime)
        {
            // Holds the frame's elapsed seconds; it is passed by ref to the sub-updates.
            float timeDelta = (float)gameTime.ElapsedGameTime.TotalSeconds;

            float percentage = 1;

            // Music volume follows the scroll speed: with maxSpeed 502 and speed 250 the ratio is
            // 0.5, which becomes 0.4 after the shift and clamp. With maxSpeed 0 the ratio stays at
            // 1 and the volume is 0.9.
            if (maxSpeed != 0)
            {
                percentage = Math.Abs(ScrollingLevel.Me.speed) / (maxSpeed - 2);
            }

            percentage = MathHelper.Clamp(percentage - 0.1f, 0, 0.9f);

            BaseGame.Me.aSound.SetVolume("ThiefEscape.wav", percentage);
            speedBar.Update(ref timeDelta);

            // While the player's pad is disconnected, the game pauses and any face or Start press
            // on any of the four pads claims control. The multiplayer partner's pad is excluded.
            // Either way Update returns early, so nothing below it, including base.Update, runs
            // that frame.
            if (!controller.IsConnected(BaseGame.playerConnectedController))
            {
                BaseGame.Me.PauseGame();
                for (int i = 0; i < 4; i++)
                {
                    if (controller.ButtonPressedFrame(Buttons.A, i)
                        || controller.ButtonPressedFrame(Buttons.Y, i)
                        || controller.ButtonPressedFrame(Buttons.X, i)
                        || controller.ButtonPressedFrame(Buttons.B, i)
                        || controller.ButtonPressedFrame(Buttons.Start, i))
                    {
                        //if not inverting other player's controls
                        if (!(BaseGame.Me.CurrentGameState == BaseGame.gameStates.MultiPlayer && i == BaseGame.multiplayerConnectedController))
                        {
                        BaseGame.Me.sound.Play("MenuSelect");
                        
                            BaseGame.playerConnectedController = i;
                        player.ControlGamePad = i;
                        return;
                        }
                    }
                }
                return;
            }


            // On death the fade starts out and speed is zeroed. The death sound plays only if the
            // music was still playing and the player is above Y 600, so it sounds once per death.
            if (player.die)
            {

                BaseGame.fade.CurrentState = Fade.FadeStates.Out;
                scrollingLevel.speed = 0;
                speedTimer = 0;
                maxSpeed = 0;
                if (BaseGame.Me.aSound.GetState("ThiefEscape.wav") == SoundState.Playing)
                {
                    BaseGame.Me.aSound.Stop("ThiefEscape.wav");
                    if (player.GetPosition().Y < 600)
                    {
                        BaseGame.Me.sound.Play("PlayerDeath");
                    }
                }

                // The restart timer advances only while unpaused; after 1.7 seconds of unpaused
                // time the round is rebuilt.
                if (!BaseGame.Me.GamePaused())
                    endGameTimer += timeDelta;

                if (endGameTimer > 1.7f)
                {
                    endGameTimer = 0;
                    RebuildGame();
                    
                }
            }

            if (BaseGame.Me.GamePaused() && Game.IsActive)
            {
                if (controller.ButtonPressedFrame(Buttons.DPadDown, BaseGame.playerConnectedController) == true || 
                    controller.ButtonPressedFrame(Buttons.DPadDown, BaseGame.multiplayerConnectedController) == true || 
                    controller.ButtonPressedFrame(Buttons.LeftThumbstickDown, BaseGame.playerConnectedController) == true || 
                        controller.ButtonPressedFrame(Buttons.LeftThumbstickDown, BaseGame.multiplayerConnectedController) == true ||
                    AKeyboard.KeyPressedFrame(Keys.Down))
                {
                    BaseGame.Me.sound.Play("MenuMove");
                    // The choice wraps through three entries. In multiplayer, entry 1 (controls)
                    // is skipped: moving down goes 0, then 2, then 0, and moving up from 2 lands
                    // on 0.
                    currentPauseChoice = (currentPauseChoice + 1) % (pauseMenuChoices.Length);
                    
                    //in multiplayer, sees what's up
                    if(BaseGame.Me.CurrentGameState == BaseGame.gameStates.MultiPlayer && currentPauseChoice == 1)
                        currentPauseChoice = 2;
                }
                else if (controller.ButtonPressedFrame(Buttons.DPadUp, BaseGame.playerConnectedController) == true || 
                    controller.ButtonPressedFrame(Buttons.DPadUp, BaseGame.multiplayerConnectedController) == true || 
                    controller.ButtonPressedFrame(Buttons.LeftThumbstickUp, BaseGame.playerConnectedController) == true || 
                    controller.ButtonPressedFrame(Buttons.LeftThumbstickUp, BaseGame.multiplayerConnectedController) == true ||
                    AKeyboard.KeyPressedFrame(Keys.Up))
                {
                    BaseGame.Me.sound.Play("MenuMove");
                    // Moving up from 0 wraps to the last entry (2).
                    currentPauseChoice--;
                    if (currentPauseChoice < 0)
                    {
                        currentPauseChoice = pauseMenuChoices.Length - 1;
                    }
                    
                    //in multiplayer, sees what's up
                    if(BaseGame.Me.CurrentGameState == BaseGame.gameStates.MultiPlayer && currentPauseChoice == 1)
                        currentPauseChoice = 0;
                }
                if (controller.ButtonPressedFrame(Buttons.A, BaseGame.playerConnectedController) == true ||
                    controller.ButtonPressedFrame(Buttons.X, BaseGame.playerConnectedController) == true ||
                    controller.ButtonPressedFrame(Buttons.B, BaseGame.playerConnectedController) == true ||
                    AKeyboard.KeyPressedFrame(Keys.Enter)
                    || controller.ButtonPressedFrame(Buttons.X, BaseGame.multiplayerConnectedController) == true
                    || controller.ButtonPressedFrame(Buttons.B, BaseGame.multiplayerConnectedController) == true
                    || controller.ButtonPressedFrame(Buttons.A, BaseGame.multiplayerConnectedController) == true)
                    
                {
                    // A selection acts only while fewer than three game components are registered.
                    // An added ControlsMenu raises that count, so presses here can be ignored
                    // while it is open.
                    if(Game.Components.Count < 3)
                    {
                        BaseGame.Me.sound.Play("MenuSelect");
                         if (currentPauseChoice == 0)
                         {
                             BaseGame.Me.UnPauseGame();
                             // Sets the fade alpha to zero, removing the dimming that DrawPausing
                             // applied.
                             SetFade(0);
                         }
                         else if (currentPauseChoice == 1)
                         {
                             ControlsMenu newGame = new ControlsMenu(Game, this, textures);
                             Game.Components.Add(newGame);
                         }
                         else
                         {
                             // Removes this state, resets the game, unpauses and hands control to
                             // a fresh MainMenu.
                             Game.Components.Remove(this);
                             BaseGame.Me.Reset();
                             BaseGame.Me.UnPauseGame();
                             MainMenu newGame = new MainMenu(Game, textures);
                             Game.Components.Add(newGame);
        
                         }
                    }
               }
            }


          
            // Resetting the choice while unpaused means the pause menu always opens on its first
            // entry.
            if (!BaseGame.Me.GamePaused())
            {
                currentPauseChoice = 0;
                clouds.Update(ref timeDelta);
            }

            // A building collision halts the scroll and clears the speed timer, so acceleration
            // starts again from zero.
            if (player.CollisionWithBuilding)
            {
                scrollingLevel.speed = 0;
                speedTimer = 0;
            }

            HandlePlayerDying(player);
			
			base.Update (gameTime);
        }
        protected void UpdateGame(ref float timeDelta)
        {
            // The timer fills more slowly as the scroll speed grows. At 1/60 s per frame and speed
            // 500, each frame adds about 0.00033, so a step takes about 144 frames. The check that
            // speed is above zero prevents a division by zero. Slowed movement and inverse jumping
            // pause the acceleration.
            if (player.GetSpeedState() != Player.MovingStates.slow && player.GetState() != Player.TextureStates.inverseJumping && scrollingLevel.speed < maxSpeed && scrollingLevel.speed > 0)
            {
                speedTimer += timeDelta / scrollingLevel.speed * 10;
            }


            // Each step of 0.048 adds 62.5 to the scroll speed and to the player's saved speed,
            // and lowers both texture speeds by speedIncrease. The leftover timer carries over to
            // the next step.
            if (speedTimer >= 0.048 && scrollingLevel.speed < maxSpeed)
            {
                speedTimer -= 0.048f;
                scrollingLevel.speed += 62.5f;
                player.GetRunningTexture().Speed -= speedIncrease;
                player.saveTextureSpeed -= speedIncrease;
                player.saveSpeed += 62.5f;
            }




            // The level updates before the obstacle and enemy managers in the same frame.
            scrollingLevel.Update(timeDelta);
            constraintsManager.Update(ref timeDelta);
            copsManager.Update(timeDelta);
            planeManager.Update(ref timeDelta);
            rocketManager.Update(timeDelta);

        }
        protected void DrawBackGround(RenderTarget2D gameRenderTexture, ScrollingLevel scrollingLevel, Camera2D camera)
        {
            // Immediate mode draws each sprite at once, which is what lets the render target
            // change partway through the batch.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null, camera.GetTransformations(GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height, 2));
            
            // When a reflecting building is on screen, the sky layers are drawn first into
            // backGroundRT, with the block offset, so that the reflection can use them. They are
            // then drawn again into the game target.
            if(scrollingLevel.ReflectionBuildingAppearing)
            {
                GraphicsDevice.SetRenderTarget(BaseGame.Me.backGroundRT);
                textures.Draw("stars", 0, 50, 1550, 648, Color.White, Vector2.Zero, 0, -5);
				textures.Draw("bottom", 0, 650, Color.White, -6);
				// Below 1440 pixels of back-buffer width the top layer sits at -149 instead of
				// -140.
				textures.Draw("top", 0, GraphicsDevice.PresentationParameters.BackBufferWidth < 1440 ? -149 : -140, Color.White, -5);
                clouds.Draw();
                scrollingLevel.DrawBGBlocks(bgBlockOffset);
                
            }
            GraphicsDevice.SetRenderTarget(gameRenderTexture);
            textures.Draw("stars", 0, 50, 1550, 648, Color.White, Vector2.Zero, 0, -5);
            
            textures.Draw("bottom", 0, 650, Color.White, -6);
            textures.Draw("top", 0, GraphicsDevice.PresentationParameters.BackBufferWidth < 1440 ? -149 : -140, Color.White, -5);
            textures.Draw("moon", 100, 25, Color.White, -4);
			clouds.Draw();
            
            spriteBatch.End();

            // This batch is left open with front-to-back sorting; the caller must draw the
            // remaining sprites and call End.
            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend, null, null, null, null, camera.GetTransformations(GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height));
            scrollingLevel.DrawBGBlocks();


        }
        protected void DrawPlayerAnimations(Player player)
        {
            // The player's number selects that player's set of animations by name suffix, such as
            // "Player1" or "Dying1".
            int number = player.GetAnimationNumber();

            animationManager.Draw("Dash" + number);
            animationManager.Draw("Player" + number);
            animationManager.Draw("Jumping" + number);
            animationManager.Draw("Stumbling" + number);
            animationManager.Draw("Throwing" + number);
            animationManager.Draw("Falling" + number);
            animationManager.Draw("Dying" + number);
        }

        /// <summary>
        /// The progress bar and the runner scale with loading. At 50, the bar is 500 pixels wide
        /// and the runner is drawn at x 800.
        /// </summary>
        protected void DrawLoadScreen()
        {
            GraphicsDevice.SetRenderTarget(BaseGame.Me.renderTargets[0]);
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();
            textures.Draw("guy", 300 + loading * 10, 300, 87, 101);
            textures.Draw("lines", 300, 300, loading * 10, 100);
            text.Draw("Loading....", new Vector2(300, 250));
            spriteBatch.End();
        }

        public override void Draw(GameTime gameTime)
        {
            ScrollingLevel.Me.Draw();
            // The mask's Y position depends on resolution. At width 1920 it is 160 × 0.75 = 120,
            // and at width 1280 it is 160 × 1.25 = 200.
            textures.Draw("orangemask", 0, 160 * ((float)1920 / GraphicsDevice.PresentationParameters.BackBufferWidth - 0.25f),2048, 630, Color.White, Vector2.Zero, 0, 8);
            constraintsManager.Draw();
            planeManager.Draw();
            rocketManager.Draw();
            aAnimatorManager.DrawAll();
            // The "Can" animation is drawn only when it is registered.
            if (animationManager.Present("Can"))
            {
                animationManager.Draw("Can");
            }
            DrawPlayerAnimations(player);
        }

        protected void DrawPausing()
        {
            if (BaseGame.Me.GamePaused())
            {
                textures.Draw("window", 650, 170, 305, 265);
                // Rows sit 60 pixels apart starting at Y 210, so the three entries are at 210, 270
                // and 330. The selected entry is drawn in orange.
                for (int i = 0; i < pauseMenuChoices.Length; i++)
                {
                    text.Draw(pauseMenuChoices[i], new Vector2(660, 210 + i * 60), currentPauseChoice == i ? Color.Orange : Color.White);
                }
                // Half-opaque fade alpha dims the game behind the menu; choosing to return resets
                // it to zero.
                BaseGame.fade.color.A = 127;
            }
        }
        protected void DrawMultiplayerPausing()
        {
            if (BaseGame.Me.GamePaused())
            {
                textures.Draw("window", 650, 70, 305, 265);
                    text.Draw(pauseMenuChoices[0], new Vector2(660, 110), currentPauseChoice == 0 ? Color.Orange : Color.White);
                    // Entry 1 is always gray here, to match Update skipping it in multiplayer.
                    text.Draw(pauseMenuChoices[1], new Vector2(660, 170), Color.Gray);//give impression that it won't work in multiplayer
                    text.Draw(pauseMenuChoices[2], new Vector2(660, 230), currentPauseChoice == 2 ? Color.Orange : Color.White);
                
                BaseGame.fade.color.A = 127;
            }
        }

        protected void DrawGUI()
        {
            textures.Draw("topbar", 150, 0, 200, 50);
            if(BaseGame.Me.CurrentGameState == BaseGame.gameStates.SinglePlayer)
            textures.Draw("knife", 230, 7, 15, 40, Color.White, 0.7f);
            textures.Draw("topbar", 500, 0, 500, 60);
            textures.Draw("slowing", 700, 2, 100, 40);
            textures.Draw("energy", 810, 2, 104, 40);
            speedBar.Draw();
        }
    }
}
