/*
 * Runs a two-player split-screen race on top of the single-player play state, giving player 2 a
 * separate level, camera and set of hazard managers, while player 1 uses the inherited ones. Each
 * frame the shared static Me singletons are pointed at player 1's objects, those objects are
 * updated, and then the singletons are repointed at player 2's objects before those are updated.
 * This way, any code that reads the singletons acts on whichever world is being processed.
 * buildLevel keeps adding buildings and hazards ahead of each player, and CheckEnemiesAppear arms
 * a blinking red-dot warning. When a player's death animation ends, a result is set, the game
 * pauses, and the players choose either to rebuild the round after a fade-out or to return to the
 * main menu.
 */
using System;
using System.Collections.Generic;
using DrateDex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Stealer
{
    public class Multiplayer : PlayState
    {
        /// <summary>
        /// Seconds the red-dot warning stays armed after an enemy reports Appeared; redDotTimer
        /// counts down from this value.
        /// </summary>
        private const float redDotDuration = 2;

        static public Multiplayer MultiMe;

        /// <summary>
        /// One entry per player, index 0 for player 1 and index 1 for player 2. CheckEnemiesAppear
        /// writes these entries and Draw reads them.
        /// </summary>
        bool[] makeRedDot = new bool[2];

        float[] redDotTimer = new float[2];

        /// <summary>
        /// Player 2's counterparts of the inherited player-1 objects. RebuildGame replaces all of
        /// them each round, so they are null until LoadContent has run it.
        /// </summary>
        Player player2;
        ScrollingLevel scrollingLevel2;
        ConstraintsManager constraintsManager2;
        RocketManager rocketManager2;
        PlaneManager planeManager2;
        CopsManager copsManager2;
        AAnimatorManager aAnimatorManager2;

        Camera2D camera2;

        /// <summary>
        /// True while waiting for a second controller to join. Update sets it again if player 2's
        /// pad is disconnected or is the same pad as player 1's.
        /// </summary>
        bool showMultiplayerPage;

        /// <summary>
        /// Flipped by Draw every 0.1 s, so the red dot blinks, visible for 0.1 s and hidden for 0.1
        /// s.
        /// </summary>
        bool canDrawDot;

        float redDotColorTimer;

        /// <summary>
        /// 0 means no result yet, 1 means player 1 won, 2 means player 2 won, and 3 means both
        /// players had their die flag set.
        /// </summary>
        int winner;
        /// <summary>
        /// 0 highlights the first entry of yesNoChoices and restarts the round; 1 highlights the
        /// second entry and goes to the main menu.
        /// </summary>
        int currentPlayAgainChoice;

        /// <summary>
        /// Set when a restart is chosen, so Update keeps the fade going out and then calls
        /// RebuildGame. This field stops the race from picking a new winner during that fade.
        /// </summary>
        bool gameFinished;

        public Player Player1 { get => player; }
        public Player Player2 { get => player2; }

        /// <summary>
        /// Speed-ramp accumulator for player 2's level, working like the inherited speedTimer does
        /// for player 1.
        /// </summary>
        float speedTimer2;

        public Multiplayer(Game game, ATexture textures) : base(game,  textures)
        {
            MultiMe = this;
            showMultiplayerPage = true;
        }

       

        /// <summary>
        /// Called from LoadContent and again after each restart fade, so every player-2 object
        /// below is a fresh instance each round. The speed values are assigned before
        /// base.RebuildGame runs.
        /// </summary>
        protected override void RebuildGame()
        {
            gameFinished = false;
            winner = 0;
            startSpeed = 625;
            maxSpeed = 1500;

            base.RebuildGame();

            
            scrollingLevel2 = new ScrollingLevel(textures, startSpeed, GraphicsDevice,1920,1080);
            BaseGame.Me.camera2D.position.Y += 75;
            Random random = new Random();

            // Both starting platforms span x -250 to 1250. Player 1's platform always uses
            // brownfancy, while player 2's takes enum value 0 or 1 at random.
            scrollingLevel.AddBlock(-250, 350, 1500, 600, Block.BlockType.brownfancy);
            scrollingLevel.AddBackGroundBlock(2000, 200, (BlockBG.BlockType)random.Next(0, 5));

            scrollingLevel2.AddBlock(-250, 350, 1500,600, (Block.BlockType)random.Next(0,2));
            scrollingLevel2.AddBackGroundBlock(2000, 200, (BlockBG.BlockType)random.Next(0,5));

            copsManager.soundDistnace = 1200;

            camera2 = new Camera2D();
            textures.Add("reddot");
            // The pad index passed here may be stale; when a pad joins, Update overwrites
            // ControlGamePad with the joining pad.
            player2 = new Player(animationManager, 2, BaseGame.multiplayerConnectedController,camera2);
            player2.SetPosition(new Vector2(-300, 160));
            aAnimatorManager2 = new AAnimatorManager(textures);
            constraintsManager2 = new ConstraintsManager(textures);
            rocketManager2 = new RocketManager(textures, BaseGame.multiplayerConnectedController);
            planeManager2 = new PlaneManager(textures);
            copsManager2 = new CopsManager(aAnimatorManager2);
            loading += 20;
            camera2.position.Y += 50;
            camera2.zoom = 1.2f;
            BaseGame.Me.camera2D.position.Y += 50;
            camera2.position.Y += 150;
            // Clears any rumble left on both pads from the previous round.
            GamePad.SetVibration((PlayerIndex)BaseGame.playerConnectedController, 0, 0);
            GamePad.SetVibration((PlayerIndex)BaseGame.multiplayerConnectedController, 0, 0);

            // Pre-fills both skylines with background buildings out to about x 20000.
            buildBackgroundBuildings(scrollingLevel);
            buildBackgroundBuildings(scrollingLevel2);

            BaseGame.Me.UnPauseGame();
            BaseGame.Me.aSound.PlaySound("ThiefEscape.wav");

        }


        /// <summary>
        /// Extends the background from the last existing block. Each pass places a new block after
        /// the block at index, with a gap from width+50 to width+899, a height from 50 to 249 and a
        /// random type from 0 to 6. index then advances, so each new block is placed relative to
        /// the previous one. The loop stops once the block it extends from lies at or beyond x
        /// 20000.
        /// </summary>
        private void buildBackgroundBuildings(ScrollingLevel scrollingLevel)
        {
            Random random = new Random();
            List<BlockBG> blockBGs = scrollingLevel.GetBlocksBG();
            int index = blockBGs.Count - 1;
            int lastblockX = (int)blockBGs[index].position.X;
            while (lastblockX < 20000)
            {
                lastblockX = (int)blockBGs[index].position.X;
                scrollingLevel.AddBackGroundBlock((int)blockBGs[index].position.X + random.Next(blockBGs[index].width + 50, blockBGs[index].width + 900), random.Next(50, 250), (BlockBG.BlockType)random.Next(0, 7));
                index++;
            }
        }
        /// <summary>
        /// Loads the window texture used by the join, disconnect and result dialogs, then builds
        /// the first round.
        /// </summary>
        protected override void LoadContent()
        {
            base.LoadContent();
            textures.Add("window");
            RebuildGame();
        }

        public override void Update(GameTime gameTime)
        {
            // Nothing advances while the game window is not focused.
            if (!Game.IsActive)
                return;

            if (currentLoadState == PlayState.LoadState.Loading)
            {
                UpdateLoading();
                return;
            }

            float timeDelta = (float)gameTime.ElapsedGameTime.TotalSeconds;
            BaseGame.fade.Update(ref timeDelta);

           

            // Join page: scans all four pads, and the first face-button or Start press from a pad
            // other than player 1's becomes player 2. base.Update still runs so the shared state
            // keeps updating, but the race does not advance.
            if (showMultiplayerPage)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (DrateDex.controller.ButtonPressedFrame(Buttons.X, i) || DrateDex.controller.ButtonPressedFrame(Buttons.B, i) ||
                        DrateDex.controller.ButtonPressedFrame(Buttons.Y, i) || DrateDex.controller.ButtonPressedFrame(Buttons.A, i) ||
                        DrateDex.controller.ButtonPressedFrame(Buttons.Start, i))
                    {
                        // Player 1's own pad is skipped so that one pad cannot drive both players.
                        if (i != BaseGame.playerConnectedController)
                        {
                            BaseGame.Me.sound.Play("MenuSelect");
                            BaseGame.multiplayerConnectedController = i;
                            player2.ControlGamePad = i;
                            showMultiplayerPage = false;
                            break;
                        }
                    }
                }

                
                base.Update(gameTime);
                return;
            }
            else
            {
                //check if player 2 diconnected
                if (BaseGame.multiplayerConnectedController == BaseGame.playerConnectedController || !GamePad.GetState((PlayerIndex)BaseGame.multiplayerConnectedController).IsConnected)
                {
                    showMultiplayerPage = true;
                }
            }

            // The race only runs while the game is unpaused and no result is set. Once winner is
            // nonzero, this whole block is skipped until a restart resets it.
            if (!BaseGame.Me.GamePaused() && winner == 0)
            {
                if (!gameFinished)
                {
                    // A win is decided when the loser's death animation has finished, not at the
                    // moment of death. Player 1 is checked first. If both die flags are set, the
                    // result is overridden to 3 even if neither animation has ended.
                    if (player.DieAnimationFinished)
                    {
                        winner = 2;
                    }
                    else if (player2.DieAnimationFinished)
                    {
                        winner = 1;
                    }

                    if (player.die && player2.die)
                    {
                        winner = 3;
                    }
                }

                //player 1
                HandleGameStart(player, scrollingLevel);
                // Both calls share currentGameState. When player 1's call switches it to Playing,
                // player 2's call in the same frame already sees Playing.
                HandleGameStart(player2, scrollingLevel2);

                // Points the singletons at player 1's world before the inherited UpdateGame,
                // buildLevel and collision pass, which run against these instances.
                Player.Me = player;
                ScrollingLevel.Me = scrollingLevel;
                ConstraintsManager.Me = constraintsManager;
                CopsManager.Me = copsManager;
                PlaneManager.Me = planeManager;
                RocketManager.Me = rocketManager;

                UpdateGame(ref timeDelta);
                buildLevel(player, scrollingLevel, constraintsManager,planeManager, rocketManager, copsManager);

                player.Update(ref timeDelta);
                scrollingLevel2.Update(timeDelta);
                collisionManager.Update();

                // Must run while the manager singletons still point at player 1's managers,
                // because CheckEnemiesAppear reads them through Me.
                CheckEnemiesAppear(ref timeDelta,0);


                // player 2
                Player.Me = player2;
                // From here on the singletons refer to player 2's world, so the collision pass
                // below works on player 2's objects.
                ScrollingLevel.Me = scrollingLevel2;
                ConstraintsManager.Me = constraintsManager2;
                CopsManager.Me = copsManager2;
                PlaneManager.Me = planeManager2;
                RocketManager.Me = rocketManager2;
                
                player2.Update(ref timeDelta);
                buildLevel(player2, scrollingLevel2, constraintsManager2, planeManager2, rocketManager2, copsManager2);


                // Player 2's managers are updated after buildLevel has appended any new hazards
                // for this frame.
                constraintsManager2.Update(ref timeDelta);
                planeManager2.Update(ref timeDelta);
                rocketManager2.Update(timeDelta);
                copsManager2.Update(timeDelta);

                CheckEnemiesAppear(ref timeDelta, 1);

                collisionManager.Update();

                HandlePlayerDying(player2);

                //update the speed for player 2
                if (scrollingLevel2.speed < maxSpeed && scrollingLevel2.speed > 0)
                    speedTimer2 += timeDelta / scrollingLevel2.speed * 10;

                // The accumulator gains timeDelta / speed * 10 per frame, and the speed rises by
                // one unit per 0.048. At speed 625 that is 0.016 per second, so about one unit
                // every 3 s; at 1250 it is about one unit every 6 s. The speed > 0 check avoids
                // dividing by zero once the level has stopped.
                if (speedTimer2 >= 0.048 && scrollingLevel2.speed < maxSpeed)
                {
                    speedTimer2 -= 0.048f;
                    scrollingLevel2.speed++;
                    player2.GetRunningTexture().Speed -= speedIncrease;
                    player2.saveTextureSpeed -= speedIncrease;
                    player2.saveSpeed++;
                }

                //if player 2 dies
                if (player2.die)
                {
                    // maxSpeed is shared with player 1, so zeroing it here also halts player 1's
                    // speed ramp.
                    scrollingLevel2.speed = 0;
                    speedTimer2 = 0;
                    maxSpeed = 0;
                    // The music check makes the death sound play only once, because the music is
                    // stopped on the first frame. The sound is skipped if player 2's Y is already
                    // 800 or more.
                    if (BaseGame.Me.aSound.GetState("ThiefEscape.wav") == Microsoft.Xna.Framework.Audio.SoundState.Playing)
                    {
                        BaseGame.Me.aSound.Stop("ThiefEscape.wav");
                        if (player2.GetPosition().Y < 800)
                        {
                            BaseGame.Me.sound.Play("PlayerDeath");
                        }
                    }
                }

                aAnimatorManager.Update(gameTime);
                aAnimatorManager2.Update(gameTime);
                animationManager.Update(timeDelta);
                
            }

            //handle gameover choice
            if (winner != 0)
            {
                // Left or right on either pad's D-pad, player 1's left stick, or the keyboard
                // arrows toggles between the two choices.
                if (controller.ButtonPressedFrame(Buttons.DPadLeft, BaseGame.playerConnectedController) || controller.ButtonPressedFrame(Buttons.DPadRight, BaseGame.playerConnectedController) ||
                    controller.ButtonPressedFrame(Buttons.DPadLeft, BaseGame.multiplayerConnectedController) || controller.ButtonPressedFrame(Buttons.DPadRight, BaseGame.multiplayerConnectedController) ||
                    controller.ButtonPressedFrame(Buttons.LeftThumbstickRight, BaseGame.playerConnectedController) || controller.ButtonPressedFrame(Buttons.LeftThumbstickLeft, BaseGame.playerConnectedController) ||
                    AKeyboard.KeyPressedFrame(Keys.Right) || AKeyboard.KeyPressedFrame(Keys.Left))
                {

                    if (currentPlayAgainChoice == 0)
                    {
                        currentPlayAgainChoice = 1;
                    }
                    else
                    {
                        currentPlayAgainChoice = 0;
                    }
                }

                // A, X or Y on either pad, or Enter, confirms the highlighted choice.
                if (controller.ButtonPressedFrame(Buttons.A, BaseGame.playerConnectedController) || controller.ButtonPressedFrame(Buttons.X, BaseGame.playerConnectedController) ||
                    controller.ButtonPressedFrame(Buttons.Y, BaseGame.playerConnectedController) || AKeyboard.KeyPressedFrame(Keys.Enter) ||
                    controller.ButtonPressedFrame(Buttons.X, BaseGame.multiplayerConnectedController) || controller.ButtonPressedFrame(Buttons.Y, BaseGame.multiplayerConnectedController) ||
                    controller.ButtonPressedFrame(Buttons.A, BaseGame.multiplayerConnectedController))
                {
                    // Restart: unpauses the game and lets the gameFinished block below fade out
                    // and rebuild the round.
                    if (currentPlayAgainChoice == 0)
                    {
                        BaseGame.Me.UnPauseGame();
                        gameFinished = true;
                        winner = 0;
                    }
                    else
                    {
                        // Main menu: this component removes itself and a new MainMenu component
                        // takes its place after BaseGame is reset.
                        Game.Components.Remove(this);
                        BaseGame.Me.Reset();
                        BaseGame.Me.UnPauseGame();
                        MainMenu mainMenu = new MainMenu(Game, textures);
                        Game.Components.Add(mainMenu);


                    }


                }
            }


            // The fade is forced to Out every frame until it ends, and then the round is rebuilt,
            // which clears gameFinished.
            if (gameFinished)
            {
                BaseGame.fade.CurrentState = Fade.FadeStates.Out;
                if (BaseGame.fade.Ended())
                {
                    RebuildGame();
                }
            }

            // During the restart fade base.Update is skipped, unless the game is paused.
            if ( !gameFinished || BaseGame.Me.GamePaused())
            {
                base.Update(gameTime);
            }
        }

        /// <summary>
        /// First counts down this player's timer, clearing the flag only after the timer has
        /// reached zero. It then checks planes, cops and rockets from whichever managers Me points
        /// to. The first enemy with Appeared set re-arms the dot for 2 s and returns true. For
        /// example, after an arming at 60 fps with no new appearance, the timer reaches zero after
        /// about 120 frames and the next call clears the flag.
        /// </summary>
        private bool CheckEnemiesAppear(ref float timeDelta , int index)
        {
            if (redDotTimer[index] > 0)
            {
                redDotTimer[index] -= timeDelta;
            }
            else
            {
                makeRedDot[index] = false;
            }

            List<Plane> planes = PlaneManager.Me.GetPlanes();

            foreach(Plane plane in planes)
            {
                if (plane.Appeared)
                {
                    makeRedDot[index] = true;
                    redDotTimer[index] = redDotDuration;
                    return true;
                }
            }

            List<Cop> cops = CopsManager.Me.GetCops();
            foreach(Cop cop in cops)
            {
                if (cop.Appeared)
                {
                    makeRedDot[index] = true;
                    redDotTimer[index] = redDotDuration;
                    return true;
                }
            }


            List<Rocket> rockets = RocketManager.Me.GetRockets();
            foreach( Rocket rocket in rockets)
            {
                if (rocket.Appeared)
                {
                    makeRedDot[index] = true;
                    redDotTimer[index] = redDotDuration;
                    return true;
                }
            }

            return false;


        }

        /// <summary>
        /// The player is controllable only while the state is Playing. During Starting, the player
        /// walks right 4 px per frame over a slow 62.5 scroll, with maxSpeed at 0 so the speed ramp
        /// is frozen. At x 165 or more the race begins: both levels jump to startSpeed and maxSpeed
        /// returns to 1500.
        /// </summary>
        private void HandleGameStart( Player player , ScrollingLevel scrollingLevel)
        {
           


            player.controlable = currentGameState == GameState.Playing;


            if (currentGameState == GameState.Starting)
            {
                player.AddPosition(4, 0);
                scrollingLevel.speed = 62.5f;
                maxSpeed = 0;
                speedTimer = 0;

              

                if (player.GetPosition().X >= 165)
                {
                    currentGameState = GameState.Playing;
                    scrollingLevel.speed = startSpeed;
                    scrollingLevel2.speed = startSpeed;
                    maxSpeed = 1500;
                }
            }
        }

        /// <summary>
        /// Adds at most one building per call, and only while the last block's left edge is below x
        /// 2000. speedPerFrame is speed * 0.016 clamped from 10 up to maxSpeed; for example, speed
        /// 625 gives 10 and speed 1000 gives 16. A dash lowers it by 5, giving lower buildings and
        /// shorter gaps.
        /// </summary>
        private void buildLevel(Player player, ScrollingLevel scrollingLevel, ConstraintsManager constraintsManager, PlaneManager planeManager, RocketManager rocketManager, CopsManager copsManager)
        {
            List<Block> blocks = scrollingLevel.GetBlocks();

            int lastBlockX = blocks[blocks.Count - 1].rectangle.X;
            int lastBlockNumber = blocks.Count - 1;
            Random random = new Random();



            if (lastBlockX < 2000)
            {
                int speedPerFrame = (int)MathHelper.Clamp(scrollingLevel.speed * 0.016f, 10, maxSpeed);

                if (player.GetState() == Player.TextureStates.dash)
                {
                    speedPerFrame = speedPerFrame - 5;
                }

                // Faster speeds give smaller Y values, which place the building higher. With
                // speedPerFrame 10, Next(6, 10) yields 6 to 9, so Y falls between 520 and 430. The
                // clamp stops a building from sitting more than 130 above the previous one.
                float blockY = (700 - random.Next(speedPerFrame - 4, speedPerFrame) * 30);

                blockY = MathHelper.Clamp(blockY, (blocks[lastBlockNumber].rectangle.Y - 130), blockY);


                // Lengths run from 200 to 2499.
                int length = random.Next(200, 2500);

                // Types are drawn from 0 to 5. windowedBuilding is replaced by simpleBuilding, and
                // a falling building longer than 1400 becomes a LedgeBuilding.
                Block.BlockType blockType = (Block.BlockType)random.Next(0, 6);

                if (blockType == Block.BlockType.windowedBuilding)
                {
                    blockType = Block.BlockType.simpleBuilding;
                }
                if (length > 1400 && blockType == Block.BlockType.fallingbuilding)
                {
                    blockType = Block.BlockType.LedgeBuilding;
                }

                // With speedPerFrame 10, Next(9, 12) gives a gap of 9 to 11 times 55, that is 495
                // to 605 px after the previous block's right edge.
                int distanceBetween = random.Next(speedPerFrame - 1, speedPerFrame + 2) * 55;
                scrollingLevel.AddBlock(lastBlockX + blocks[lastBlockNumber].rectangle.Width + distanceBetween, (int)blockY, length, 1000, blockType);

                //add constraints
                if (blockType != Block.BlockType.fallingbuilding && length >= 900)
                {
                    // Hazards are only added to non-falling blocks at least 900 long, which keeps
                    // every offset range below valid. Constraints appear with 50% chance, in a
                    // group of 1 to 3, placed 300 to length-401 into the roof, 35 above it.
                    bool addConstraint = Convert.ToBoolean(random.Next(0, 2));

                    if (addConstraint)
                    {
                        int howManyConstraint = random.Next(1, 4);

                        for (int i = 0; i < howManyConstraint; i++)
                        {
                            constraintsManager.Add(new Vector2(lastBlockX + blocks[lastBlockNumber].rectangle.Width + distanceBetween + random.Next(300, length - 400), blockY - 35));
                        }
                    }

                    //add Planes
                    bool addPlane = Convert.ToBoolean(random.Next(0, 2));

                    addPlane = Convert.ToBoolean(random.Next(0,2));
                    if (addPlane)
                    {
                        // The distance is clamped to at least 1151 so that Next(1150, distance)
                        // always has a valid range. For example, length 900 with speedPerFrame 10
                        // gives 1700, so the plane starts 1150 to 1699 px past the block's left
                        // edge.
                        float distance = (length + (18 - speedPerFrame) * 100);
                        distance = MathHelper.Clamp(distance, 1151, distance);
                        planeManager.Add(new Vector2(lastBlockX + blocks[lastBlockNumber].rectangle.Width + distanceBetween + random.Next(1150, (int)distance), blockY - 60));
                    }

                    //add rockets
                    bool addRocket = Convert.ToBoolean(random.Next(0, 2));

                    // Rockets only appear on blocks without constraints. They spawn above the
                    // screen at y -300, 100 to length-601 into the block.
                    if (addRocket && !addConstraint)
                    {
                        rocketManager.Add(new Vector2(lastBlockX + blocks[lastBlockNumber].rectangle.Width + distanceBetween + random.Next(100, length - 600), -300));
                    }
                    else if(!addRocket && !addConstraint && !addPlane && blockType != Block.BlockType.girders)
                    {
                        // Cops are only considered when the block got no other hazard and is not
                        // girders, and then only with another 50% chance. They stand 15 above the
                        // roof.
                        addRocket = Convert.ToBoolean(random.Next(0, 2));
                        //add cops
                        if (addRocket)
                        {
                            copsManager.Add(new Vector2(lastBlockX + blocks[lastBlockNumber].rectangle.Width + distanceBetween + random.Next(449, length - 450), blockY - 15));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The blink timer advances even during loading. Outside loading, each multiplayer render
        /// target receives the previous target's contents, from the last index down to 1. Target 0
        /// then gets player 1's background before the inherited Draw renders player 1's world.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {

            //control the red dot
            redDotColorTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (redDotColorTimer > 0.1)
            {
                redDotColorTimer = 0;
                canDrawDot = !canDrawDot;
            }

            if (currentLoadState == PlayState.LoadState.Loading)
            {
                DrawLoadScreen();
                return;
            }


            spriteBatch.Begin(sortMode: SpriteSortMode.Immediate, blendState: BlendState.AlphaBlend);
            for (int i = BaseGame.Me.multplayerRenderTargets.Length - 1; i > 0; i--)
            {
                GraphicsDevice.SetRenderTarget(BaseGame.Me.multplayerRenderTargets[i]);
                GraphicsDevice.Clear(Color.Transparent);
                spriteBatch.Draw(BaseGame.Me.multplayerRenderTargets[i - 1], Vector2.Zero, Color.White);
            }
            spriteBatch.End();

            ScrollingLevel.Me = scrollingLevel;
            DrawBackGround(BaseGame.Me.multplayerRenderTargets[0], scrollingLevel, BaseGame.Me.camera2D);

            base.Draw(gameTime);

            spriteBatch.End();


            spriteBatch.Begin();
            if (makeRedDot[0] && canDrawDot)
            {
                textures.Draw("reddot", 100, 150);
            }
            BaseGame.fade.draw();
            // While player 1's pad is disconnected, a dialog is drawn over the view.
            if (!controller.IsConnected(BaseGame.playerConnectedController))
            {
                textures.Draw("window",550,150);
              
                text.Draw("       Player 1 controller \n    disconnected,Press any\n     button to continue or \n              reconnect", new Vector2(570,170));
                

            }
            spriteBatch.End();



            DrawBackGround(BaseGame.Me.renderTargets[0], scrollingLevel2,camera2);

            spriteBatch.End();
            // Player 2's world is drawn through camera2's transform. With FrontToBack sorting, the
            // layer values control overlap.
            spriteBatch.Begin(sortMode: SpriteSortMode.FrontToBack, blendState: BlendState.AlphaBlend, transformMatrix: camera2.GetTransformations(GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height, 2.0f));

            // The level singleton stays pointed at player 2's level until Update or the next Draw
            // reassigns it.
            ScrollingLevel.Me = scrollingLevel2;

            ScrollingLevel.Me.Draw();
            aAnimatorManager2.DrawAll();
            constraintsManager2.Draw();
            planeManager2.Draw();
            rocketManager2.Draw();
            DrawPlayerAnimations(player2);

            // Layer 8 puts this mask in front of lower-layer sprites under FrontToBack sorting.
            textures.Draw("orangemask", 0, 180, color: Color.White, layer: 8);

            spriteBatch.End();

            spriteBatch.Begin();
            if (showMultiplayerPage)
            {
                //draw the page that says press any button to join player 2
                textures.Draw("window",550,50);
                text.Draw("Player 2 ,Press any button\n               to start", new Vector2(590, 110));
            }
            BaseGame.fade.draw();
            //darw game paused if multiplayer controller is not connected
            if (winner == 0 && controller.IsConnected(BaseGame.playerConnectedController))
            {
                // The pause overlay is drawn only before a result exists and while player 1's pad
                // is connected.
                DrawMultiplayerPausing();
            }
            

            if (makeRedDot[1] && canDrawDot)
            {
                textures.Draw("reddot", 100, 150);
            }

            //handle who won + play again

            if (winner != 0)
            {
                //remove controller rumble
                for (int i = 0; i < 4; i++)
                {
                    // All four pads are silenced on every frame while the result is shown.
                    GamePad.SetVibration((PlayerIndex)i, 0f, 0f);
                }

                textures.Draw("window",550,50);

                // Any result other than 1 or 2, which here means 3, is shown as nobody winning.
                if (winner == 1)
                {
                    text.Draw("Player 1 Won", new Vector2(680, 15));
                }else if (winner == 2)
                {
                    text.Draw("Player 2 Won", new Vector2(680, 15));
                }
                else
                {
                    text.Draw("No one won", new Vector2(700, 15));
                }

                text.Draw("Do you want to play again ?", new Vector2(590, 90));
                text.Draw(yesNoChoices[0], new Vector2(650, 170), currentPlayAgainChoice == 0 ? Color.Orange : Color.White);
                text.Draw(yesNoChoices[1], new Vector2(850, 170), currentPlayAgainChoice == 1 ? Color.Orange : Color.White);
                // Dims the view to half opacity while the choice is shown. It is not applied
                // during the restart fade, so it does not overwrite that fade's alpha.
                if (!gameFinished)
                {
                    BaseGame.fade.color.A = 127;
                }
                // Pauses on every frame while a result is set. This pause is why choosing restart
                // unpauses before the fade.
                BaseGame.Me.PauseGame();
            }


            spriteBatch.End();
        }


    }
}
