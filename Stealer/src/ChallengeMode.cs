/*
 * Runs the endless challenge run on top of PlayState: a rebuild lays a starting block and a chain
 * of background buildings, and each unpaused frame advances the game, scores it and appends new
 * platform blocks with random obstacles. When the player dies, the score is checked against the
 * high-score table. If it qualifies, the game pauses behind a yes/no prompt. Yes opens the Guide
 * on-screen keyboard asynchronously; the name it returns is inserted into the table and saved, and
 * this component is swapped for the Highscore screen. No, an unusable keyboard result or a failed
 * save instead fades out, zeroes the score and sets rebuildgame. Frame-to-frame state for this
 * flow lives in KeyboardInputRquested, KeyboardResult, takeName, name and position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using DrateDex;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using System.Threading;

namespace Stealer
{
    class ChallengeMode : PlayState
    {
        /// <summary>
        /// Handle of the pending keyboard dialog; null when none is open. GetKeyboardInput sets it
        /// and clears it again after EndShowKeyboardInput.
        /// </summary>
        IAsyncResult KeyboardResult;

        /// <summary>
        /// Fractional score accumulator; score is its truncated value, recomputed at the start of
        /// scoreHandling.
        /// </summary>
        float scoreRealValue;
        int score;
        bool gameFinished;
        bool madeHighScore;
        /// <summary>
        /// Table index the new high score will take: the first entry the score strictly beats.
        /// </summary>
        int position;

        /// <summary>
        /// 0 selects the "yes" (submit) choice and 1 selects "no"; Draw colours the selected one
        /// orange.
        /// </summary>
        int currentSubmitScoreChoice;

        string bonusString = "";
        /// <summary>
        /// Reset to 1 on each bonus and reduced by timeDelta, so the bonus text fades out over
        /// about one second.
        /// </summary>
        float bonusAlpha = 1f;

        /// <summary>
        /// True from choosing "yes" until the name is handled; combined with a null KeyboardResult
        /// it marks a dialog that produced no usable name.
        /// </summary>
        bool takeName;
        string name;

        /// <summary>
        /// Set once the run is abandoned; it stops the prompt reading input and stops Draw forcing
        /// the fade alpha. RebuildGame clears it.
        /// </summary>
        bool rebuildgame;

        /// <summary>
        /// While true, the whole gameplay branch of Update is skipped and only the keyboard dialog
        /// is polled.
        /// </summary>
        bool KeyboardInputRquested;
        /// <summary>
        /// Cleared when B is held while the dialog is pending, so its text is thrown away.
        /// </summary>
        bool useKeyboardResult = true;

        public ChallengeMode(Game game, ATexture textures)
            : base(game, textures)
        { }

        protected override void LoadContent()
        {
            base.LoadContent();
            // Game content loads on a worker thread; until currentLoadState leaves Loading, Update
            // only runs UpdateLoading and Draw only draws the load screen.
            Thread t = new Thread(LoadGameContent);
            t.Start();
        }

        protected override void RebuildGame()
        {
            Highscore.InitializeDefaultHighScore();
            rebuildgame = false;
            madeHighScore = false;
            gameFinished = false;

            // Speed limits are set before base.RebuildGame runs. HandleGameStart later overrides
            // maxSpeed during the start-up phase.
            startSpeed = 612.5f;
            maxSpeed = 1500f;

            base.RebuildGame();
            Random r = new Random();
            // First platform spans x -250 to 1250 at y 350, using one of the first three block
            // kinds. The background block at x 2000 is the seed that buildBackgroundBuildings
            // chains from.
            scrollingLevel.AddBlock(-250, 350, 1500, 800, (Block.BlockType)r.Next(0, 3));
            scrollingLevel.AddBackGroundBlock(2000, 200, (BlockBG.BlockType)r.Next(0, 5));

            scoreRealValue = 0;

            copsManager.soundDistnace = 1200;

            BaseGame.Me.UnPauseGame();

            // High scores are loaded only when the table is still empty, so later rebuilds reuse
            // the table already in memory.
            if (Highscore.highscoreData.count == 0)
                Highscore.GetData();

            BaseGame.Me.camera2D.position.Y += 50;

            buildBackgroundBuildings();
            player.AddPosition(0, 0);
            loading = 100;

            // Stops any rumble left over from the previous run on both player controllers.
            GamePad.SetVibration((PlayerIndex)BaseGame.playerConnectedController, 0f, 0f);
            GamePad.SetVibration((PlayerIndex)BaseGame.multiplayerConnectedController, 0f, 0f);

            BaseGame.Me.aSound.PlaySound("ThiefEscape.wav");
        }

        /// <summary>
        /// Chains background buildings from the last existing one. Each pass places a new building
        /// after block i, with a gap from that block's width + 50 up to width + 899 (the upper
        /// bound of Random.Next is exclusive), a Y of 50–249 and any of the seven kinds, then moves
        /// i on to the next entry. Example: block i at x 2000 with width 300 gives a new building
        /// at x 2350–3199.
        /// </summary>
        private void buildBackgroundBuildings()
        {
            Random r = new Random();
            List<BlockBG> blocks = scrollingLevel.GetBlocksBG();
            int i = blocks.Count - 1;

            int x = (int)blocks[i].position.X;

            // x is read from block i before the new one is appended. The test therefore lags by
            // one building, and one more building is added after the chain passes 20000.
            while (x < 20000)
            {
                x = (int)blocks[i].position.X;
                scrollingLevel.AddBackGroundBlock((int)blocks[i].position.X + r.Next(blocks[i].width + 50, blocks[i].width + 900), r.Next(50, 250), (BlockBG.BlockType)r.Next(0, 7));
                i++;
            }
        }

        public override void Update(GameTime gameTime)
        {
            float timeDelta = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Nothing runs while the window is inactive, including keyboard polling.
            if (!Game.IsActive) return;

            if (!KeyboardInputRquested)
            {
                // Only the fade updates before the load check, so a fade keeps running on the
                // loading screen.
                BaseGame.fade.Update(ref timeDelta);

                if (currentLoadState == LoadState.Loading)
                {
                    UpdateLoading();
                    return;
                }

                if (player.die) gameFinished = true;

                if (gameFinished)
                {
                    // Rescanned every frame once the run is over. The break keeps the highest slot
                    // the score beats. Example: table 500, 400, 300 with score 450 gives position
                    // 1; a score equal to an entry does not qualify because the test is strict.
                    for (int i = 0; i < Highscore.highscoreData.count; i++)
                    {
                        if (score > Highscore.highscoreData.score[i])
                        {
                            madeHighScore = true;
                            position = i;
                            break;
                        }
                    }
                }

                player.GetActiveTexture();

                // Pausing freezes the gameplay branch below while the submit prompt is up.
                if (gameFinished && madeHighScore)
                    BaseGame.Me.PauseGame();

                // Prompt navigation: right or stick-right selects "no" (1), left selects "yes"
                // (0).
                if (madeHighScore && !rebuildgame)
                {
                    if (controller.ButtonPressedFrame(Buttons.DPadRight, BaseGame.playerConnectedController) ||
                        AKeyboard.KeyPressedFrame(Keys.Right) ||
                        controller.ButtonPressedFrame(Buttons.LeftThumbstickRight, BaseGame.playerConnectedController))
                    {
                        BaseGame.Me.sound.Play("MenuMove");
                        currentSubmitScoreChoice = 1;
                    }
                    else if (controller.ButtonPressedFrame(Buttons.DPadLeft, BaseGame.playerConnectedController) ||
                             AKeyboard.KeyPressedFrame(Keys.Left) ||
                             controller.ButtonPressedFrame(Buttons.LeftThumbstickLeft, BaseGame.playerConnectedController))
                    {
                        BaseGame.Me.sound.Play("MenuMove");
                        currentSubmitScoreChoice = 0;
                    }

                    // A, X, Y or Enter confirms the highlighted choice.
                    if (controller.ButtonPressedFrame(Buttons.A, BaseGame.playerConnectedController) ||
                        controller.ButtonPressedFrame(Buttons.X, BaseGame.playerConnectedController) ||
                        controller.ButtonPressedFrame(Buttons.Y, BaseGame.playerConnectedController) ||
                        AKeyboard.KeyPressedFrame(Keys.Enter))
                    {
                        BaseGame.Me.sound.Play("MenuSelect");

                        if (currentSubmitScoreChoice == 0)
                        {
                            // The dialog is not opened here; setting both flags makes the keyboard
                            // poll below open it in this same frame.
                            takeName = true;
                            KeyboardInputRquested = true;
                        }
                        else
                        {
                            // "No": resume, fade out and zero the score. Clearing madeHighScore
                            // closes the prompt, while gameFinished stays true.
                            BaseGame.Me.UnPauseGame();
                            SetFade(0);
                            rebuildgame = true;
                            score = 0;
                            scoreRealValue = 0;
                            madeHighScore = false;
                        }
                    }
                }

                // Gameplay order per frame: world, animations, score, level generation, player,
                // collisions, then the start-phase logic.
                if (!BaseGame.Me.GamePaused())
                {
                    UpdateGame(ref timeDelta);

                    aAnimatorManager.Update(gameTime);
                    animationManager.Update(timeDelta);

                    scoreHandling(ref timeDelta);
                    buildLevel();
                    player.Update(ref timeDelta);
                    player.GetActiveTexture();

                    collisionManager.Update();

                    HandleGameStart();
                }

            }


            // Polled outside the gameplay branch, so the dialog keeps being serviced while
            // gameplay is frozen.
            if (KeyboardInputRquested)
                name = GetKeyboardInput();

            // name is non-null only on the frame a completed dialog returns a name that is kept.
            if (name != null)
            {
                // Shifts entries position..8 down one slot, so the entry at index 9 is overwritten
                // and lost; the arrays need at least ten slots. Example: with position 2, entries
                // 8→9, 7→8 … 2→3 move, then slot 2 receives the new name and score.
                for (int i = 8; i > position - 1; i--)
                {
                    Highscore.highscoreData.playerName[i + 1] = Highscore.highscoreData.playerName[i];
                    Highscore.highscoreData.score[i + 1] = Highscore.highscoreData.score[i];
                }
                Highscore.highscoreData.playerName[position] = name;
                Highscore.highscoreData.score[position] = score;

                if (Highscore.SaveHighScores(Highscore.highscoreData))
                {
                    // On a successful save, this component is replaced by the Highscore screen and
                    // the flags are reset for the next use.
                    Game.Components.Remove(this);
                    Highscore highScore = new Highscore(Game, textures);
                    Game.Components.Add(highScore);
                    name = null;
                    madeHighScore = false;
                    takeName = false;
                    BaseGame.Me.Reset();
                    BaseGame.Me.UnPauseGame();
                }
                else
                {
                    BaseGame.Me.UnPauseGame();
                    SetFade(0);
                    rebuildgame = true;
                    score = 0;
                    scoreRealValue = 0;
                    madeHighScore = false;
                    takeName = false;
                }
            }
            else
                if (takeName)
                    if (KeyboardResult == null)
                    {
                        BaseGame.Me.UnPauseGame();
                        SetFade(0);
                        rebuildgame = true;
                        score = 0;
                        scoreRealValue = 0;
                        madeHighScore = false;
                        takeName = false;
                    }

            // The base update is held back only while the high-score prompt is showing.
            if (!gameFinished || (!madeHighScore && gameFinished))
                    base.Update(gameTime);


            // In trial mode, passing 2000 ends the run and returns to the main menu.
            if (Guide.IsTrialMode)
            {
                if (score > 2000)
                {
                    Game.Components.Remove(this);
                    BaseGame.Me.Reset();
                    BaseGame.Me.UnPauseGame();
                    MainMenu mainmenu = new MainMenu(Game, true, textures, true);
                    Game.Components.Add(mainmenu);
                }
            }
        }

        /// <summary>
        /// Drives the asynchronous dialog across frames and returns the entered name only on the
        /// frame it completes and is kept; otherwise it returns null. The dialog opens only when no
        /// Guide is visible, with rumble stopped on all four pads. B uses ButtonPressed (held), so
        /// B held at any time while waiting discards the result. useKeyboardResult is reset to true
        /// when the dialog opens, so an earlier B press does not count.
        /// </summary>
        private string GetKeyboardInput()
        {
            if (DrateDex.controller.ButtonPressed(Buttons.B, BaseGame.playerConnectedController))
                useKeyboardResult = false;
            if (KeyboardResult == null)
            {
                if (!Guide.IsVisible)
                {
                    string title = "Name";
                    string description = "Write your name to submit your score";
                    string defalutText = "Your name here";
                    for (int i = 0; i < 4; i++)
                        GamePad.SetVibration((PlayerIndex)i, 0f, 0f);
                    KeyboardResult = Guide.BeginShowKeyboardInput((PlayerIndex)BaseGame.playerConnectedController, title, description, defalutText, null, null);
                    useKeyboardResult = true;
                }
            }
            else
                if (KeyboardResult.IsCompleted)
                {
                    // Request and handle are cleared before the result is checked, so a discarded
                    // result still ends the keyboard phase.
                    KeyboardInputRquested = false;
                    string name = Guide.EndShowKeyboardInput(KeyboardResult);
                    KeyboardResult = null;

                    if (useKeyboardResult)
                        return name;
                }

            return null;
        }

        /// <summary>
        /// The player can be steered only in the Playing state. In Starting, the player walks 4
        /// units right per frame while the level crawls at 62.5 and maxSpeed and speedTimer are
        /// pinned to 0. Once the player's X reaches 165, full start speed and the 1500 cap are
        /// applied.
        /// </summary>
        private void HandleGameStart()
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
                    maxSpeed = 1500f;
                }
            }
        }

        /// <summary>
        /// Distance score grows by speed × 0.016 / 10 per call, a fixed step not scaled by
        /// timeDelta; at the start speed of 612.5 that is 0.98 per frame. Bonuses are added after
        /// score is taken, so they appear in the displayed score one frame later.
        /// </summary>
        private void scoreHandling(ref float timeDelta)
        {
            scoreRealValue += scrollingLevel.speed * 0.016f / 10f;
            score = (int)scoreRealValue;

            List<Plane> planes = planeManager.GetPlanes();
            for (int i = 0; i < planes.Count; i++)
            {
                // A plane counts once the player's X passes 50 units before its left edge (+50);
                // rockets and cops count 100 units past theirs (+100, +300). The got flag makes
                // each award happen only once.
                if (player.GetPosition().X > planes[i].rectangle.X - 50 && !planes[i].got)
                {
                    scoreRealValue += 50;
                    bonusString = "+" + 50;
                    bonusAlpha = 1f;
                    planes[i].got = true;
                }
            }

            List<Rocket> rockets = rocketManager.GetRockets();
            for (int i = 0; i < rockets.Count; i++)
            {
                if (player.GetPosition().X > rockets[i].rectangle.X + 100 && !rockets[i].got)
                {
                    scoreRealValue += 100;
                    bonusString = "+" + 100;
                    bonusAlpha = 1f;
                    rockets[i].got = true;
                }
            }

            List<Cop> cops = copsManager.GetCops();
            for (int i = 0; i < cops.Count; i++)
            {
                if (player.GetPosition().X > cops[i].position.X + 100 && !cops[i].got)
                {
                    scoreRealValue += 300;
                    bonusString = "+" + 300;
                    bonusAlpha = 1f;
                    cops[i].got = true;
                }
            }

            if (bonusAlpha > 0)
                bonusAlpha -= timeDelta;
            else
                bonusAlpha = 0f;
        }

        /// <summary>
        /// Appends at most one platform per frame, and only while the last block's left edge is
        /// below x 2000.
        /// </summary>
        private void buildLevel()
        {
            List<Block> blocks = scrollingLevel.GetBlocks();
            int previousX = blocks[blocks.Count - 1].rectangle.X;
            int index = blocks.Count - 1;
            Random r = new Random();

            if (previousX < 2000)
            {
                // distance is roughly the scroll step per frame. Below 6 it jumps to 9, and
                // dashing lowers it by 5. Example: speed 612.5 gives 9.
                int distance = (int)(scrollingLevel.speed * 0.016f);
                if (distance < 6) distance = 9;

                if (player.GetState() == Player.TextureStates.dash)
                    distance -= 5;

                // With distance 9, Random.Next(5, 9) yields 5–8, so y falls between 550 and 460.
                float y = 700 - (r.Next(distance - 4, distance) * 30);
                // Clamp with y as its own maximum only raises y to at least the previous top minus
                // 130, so a new block is never more than 130 higher than the last one.
                y = MathHelper.Clamp(y, blocks[index].rectangle.Y - 130, y);

                int w = r.Next(200,2500);

                Block.BlockType type = (Block.BlockType)r.Next(0,6);
                // Falling buildings wider than 1400 are turned into ledge buildings.
                if (w > 1400 && type == Block.BlockType.fallingbuilding)
                    type = Block.BlockType.LedgeBuilding;

                // The gap is 8–10 units of 58 at distance 9 (464–580), measured from the previous
                // block's right edge.
                int distX = r.Next(distance - 1, distance + 2) * 58;
                scrollingLevel.AddBlock(previousX + blocks[index].rectangle.Width + distX, (int)y, w, 1000, type);

                // Extras only go on non-falling blocks at least 900 wide. That width keeps each
                // random range below valid; for example, w = 900 still gives 300–499 for the
                // breakables.
                if (type != Block.BlockType.fallingbuilding &&  w >= 900)
                {
                    bool breakables = Convert.ToBoolean(r.Next(0, 2));
                    if (breakables)
                    {
                        int i = r.Next(1, 4);
                        for (int h = 0; h < i; h++)
                        {
                            // Each breakable sits 300 to w − 401 into the block, 35 above its top.
                            constraintsManager.Add(new Vector2(previousX + blocks[index].rectangle.Width + distX + r.Next(300, w - 400), y - 35));
                        }
                    }

                    bool planes = Convert.ToBoolean(r.Next(0, 2));
                    planes = Convert.ToBoolean(r.Next(0, 2));

                    if (planes)
                    {
                        // Planes reach further on wide blocks and at low distance. Example: w 1000
                        // at distance 9 gives 1600, so the offset is 900–1599. Raising the bound
                        // to 901 keeps Random.Next(900, …) valid.
                        float position = w + (15 - distance) * 100;
                        position = MathHelper.Clamp(position, 500, position);
                        if (position < 900) position = 901;
                        planeManager.Add(new Vector2(previousX + blocks[index].rectangle.Width + distX + r.Next(900, (int)position), y - 80));
                    }

                    bool rockets = Convert.ToBoolean(r.Next(0, 2));

                    // Rockets are used only on blocks without breakables and are spawned at y
                    // −300.
                    if (rockets && !breakables)
                        rocketManager.Add(new Vector2(previousX + blocks[index].rectangle.Width + distX + r.Next(100, w - 600), -300));
                    else
                        if (!rockets && !breakables && !planes && type != Block.BlockType.girders)
                        {
                            rockets = Convert.ToBoolean(r.Next(0, 2));
                            if (rockets)
                                copsManager.Add(new Vector2(previousX + blocks[index].rectangle.Width + distX + r.Next(449, w -450), y -15));
                        }
                }
            }
        }

       
        public override void Draw(GameTime gameTime)
        {
            // While loading, only the load screen is drawn.
            if (currentLoadState == LoadState.Loading) 
            {
                DrawLoadScreen();
                return;
            }

            DrawBackGround(BaseGame.Me.renderTargets[0], scrollingLevel, BaseGame.Me.camera2D);

            base.Draw(gameTime);
            spriteBatch.End();

            // The GUI is drawn in its own SpriteBatch pass, after the game pass has been ended.
            spriteBatch.Begin();

            DrawGUI();
            // The distance text is centred on x 250.
            text.Draw(score + "M", new Vector2(250 - text.Font.MeasureString(score + "M").X / 2, 3));
            text.Draw(bonusString, new Vector2(350, 3), Color.White * bonusAlpha);

            if (Game.Components.Count < 3)
                BaseGame.fade.draw();

            if (gameFinished && madeHighScore)
            {
                textures.Draw("window",550,250);

                text.Draw("You made a highscore," + score + "m", new Vector2(580, 150));
                text.Draw("    Do you want to submit \n            your score ?", new Vector2(590, 280));
                text.Draw(yesNoChoices[0], new Vector2(650, 370), currentSubmitScoreChoice == 0 ? Color.Orange : Color.White);
                text.Draw(yesNoChoices[1], new Vector2(850, 370), currentSubmitScoreChoice == 1 ? Color.Orange : Color.White);

                // Dims the scene behind the prompt with a half-opaque fade, unless the run has
                // already been abandoned.
                if (!rebuildgame)
                    BaseGame.fade.color.A = 127;

            }
            else if (player.die && !madeHighScore && score > 100)
            {
                string meters = "Meters : " + score;
                text.Draw(meters, new Vector2(800 - (text.Font.MeasureString(meters).X / 2), 300));
            }



            if (!controller.IsConnected(BaseGame.playerConnectedController))
            {
                textures.Draw("window", 550, 250);

                text.Draw("Controller disconnected,Press\n  any button to continue or \n              reconnect", new Vector2(570, 270));
            }

            // The pause menu is drawn only when the prompt is not up and the player's controller
            // is connected.
            if (!gameFinished || (!madeHighScore && gameFinished))
            {
                if (DrateDex.controller.IsConnected(BaseGame.playerConnectedController))
                    DrawPausing();
            }

            spriteBatch.End();
        }
    }
}
