/*
 * Main menu with six choices. Any of four controllers, or the arrow keys, move the selection; A,
 * X, B or Enter confirm it. Confirming removes this menu, opens the chosen screen, and records
 * which controller made the choice. Multiplayer is greyed out and skipped while fewer than two
 * pads are connected. When built for trial mode, a message blocks the menu until it is dismissed,
 * after which the marketplace is offered.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;
using DrateDex;


namespace Stealer
{
    class MainMenu : State
    {
        /// <summary>
        /// Index into menuChoices. Update maps 0 to 5 onto screens in the same order as the array.
        /// </summary>
        int choosed = 0;
        string[] menuChoices = { "Singleplayer", "Multiplayer", "Challenge Mode", "Game Controls", "Who made this ?", "Exit" };

        /// <summary>
        /// Inside this class, the name State means this enum, not the base class.
        /// </summary>
        enum State
        {
            ShowMessage,
            ShowMarketPlace,
            None,
        }

        State currentState = State.None;

        /// <summary>
        /// Selects which of the two trial message texts Draw shows.
        /// </summary>
        bool showMarketPlaceFromChallengeMode;

        /// <summary>
        /// Recounted on each Update after the message is dismissed; Draw uses the latest count.
        /// </summary>
        int numberOfConnectedControllers;

        public MainMenu(Game game, DrateDex.ATexture textures):base(game,textures)
        {
                       
        }

        public MainMenu(Game game,bool trialModeAndBuy, DrateDex.ATexture textures,bool challengeMode):base (game,textures)
        {
            if(trialModeAndBuy)
            {
                // Starts with the trial message showing, which blocks the menu until it is
                // dismissed.
                currentState = State.ShowMessage;
            }
            showMarketPlaceFromChallengeMode = challengeMode;
        }

        //LoadContent
        protected override void LoadContent()
        {
            BaseGame.Me.sound.PlayCue("ThiefEscapeMenu");
            BaseGame.Me.aSound.Stop("ThiefEscape.wav");
            base.LoadContent();
            textures.Add(@"menu");
            textures.Add(@"menusquare");
            textures.Add(@"window");
        }

        //update
        public override void Update(GameTime gameTime)
        {

            // The fade is forced in and advanced before anything else, including while the message
            // is showing.
            BaseGame.fade.CurrentState = DrateDex.Fade.FadeStates.In;
            float timeDelta = (float)gameTime.ElapsedGameTime.TotalSeconds;
            BaseGame.fade.Update(ref timeDelta);

            // The base update runs before the message check, so it still runs while the message
            // blocks the menu.
            base.Update(gameTime);

            //If we are showing the trial message don't update the menu
            if (currentState == State.ShowMessage)
            {
                // Only the recorded player controller, or Enter, dismisses the message; the
                // marketplace is then requested on the next Update.
                if (controller.ButtonPressedFrame(Buttons.A, BaseGame.playerConnectedController) ||
                    controller.ButtonPressedFrame(Buttons.B, BaseGame.playerConnectedController) || controller.ButtonPressedFrame(Buttons.X, BaseGame.playerConnectedController) || AKeyboard.KeyPressedFrame(Keys.Enter))
                {
                    currentState = State.ShowMarketPlace;
                    BaseGame.Me.sound.Play("MenuSelect");
                }
                // Skips navigation and selection while the message is up.
                return;
            }

            numberOfConnectedControllers = 0;


            // Counts connected pads among players one to four.
            for (int i = 0; i < 4; i++)
            {
                if (GamePad.GetState((PlayerIndex)i).IsConnected == true)
                {
                    numberOfConnectedControllers++;
                }
            }


            //Offer the full version in trial mode

            if (Guide.IsTrialMode == true)
            {
                // The marketplace opens only while the Guide is hidden. On success, input is reset
                // and the state returns to None. If it throws, a one-pane online sign-in is shown
                // instead and the state stays ShowMarketPlace, so the next Update tries again.
                if (currentState == State.ShowMarketPlace)
                {

                    try
                    {
                        if (Guide.IsVisible == false)
                        {
                            Guide.ShowMarketplace((PlayerIndex)BaseGame.playerConnectedController);
                            controller.Reset();
                            currentState = State.None;
                        }
                    }
                    catch
                    {
                        if (Guide.IsVisible == false)
                        {
                            Guide.ShowSignIn(1, true);
                        }
                    }
                    
                }
            }

            // All four controllers are polled. The keyboard is checked only when i is 0, so a key
            // press is counted once per frame.
            for (int i = 0; i < 4; i++)
            {
                if (controller.ButtonPressedFrame(Buttons.DPadDown, i) || controller.ButtonPressedFrame(Buttons.LeftThumbstickDown, i)
                    || (i == 0 && AKeyboard.KeyPressedFrame(Keys.Down)))
                {
                    BaseGame.Me.sound.Play("MenuMove");
                    // Wraps from 5 back to 0. With fewer than two pads, moving down from 0 lands
                    // on 1 and is pushed on to 2.
                    choosed = (choosed + 1) % menuChoices.Length;
                    if ((choosed == 1) && (numberOfConnectedControllers < 2))
                        choosed++;
                }
                if (controller.ButtonPressedFrame(Buttons.DPadUp, i) || controller.ButtonPressedFrame(Buttons.LeftThumbstickUp, i)
                    || (i == 0 && AKeyboard.KeyPressedFrame(Keys.Up)))
                {
                    BaseGame.Me.sound.Play("MenuMove");
                    // In C#, % keeps the sign, so (0 - 1) % 6 is -1, which the next check turns
                    // into 5. Moving up from 2 with fewer than two pads gives 1 and then 0.
                    choosed = (choosed - 1) % menuChoices.Length;
                    if (choosed < 0)
                        choosed = menuChoices.Length - 1;
                    if ((choosed == 1) && (numberOfConnectedControllers < 2))
                        choosed--; ;
                }
                // Enter is tested for every i, but the first match returns, so Enter acts as
                // controller 0.
                if (controller.ButtonPressedFrame(Buttons.A, i) ||
                    controller.ButtonPressedFrame(Buttons.X, i) 
                    || controller.ButtonPressedFrame (Buttons.B,i) || AKeyboard.KeyPressedFrame(Keys.Enter))
                {
                    BaseGame.Me.sound.Play("MenuSelect");
                    
                    if (choosed == 0)
                    {
                        Game.Components.Remove(this);

                        SingleplayerMenu m = new SingleplayerMenu(Game, textures);
                        Game.Components.Add(m);
                    }
                    else
                        if (choosed == 1)
                        {
                            Game.Components.Remove(this);
                            Multiplayer c = new Multiplayer(Game, textures);
                            // Multiplayer is started through ActiveGameState instead of being
                            // added directly to the components.
                            BaseGame.Me.ActiveGameState<Multiplayer>(c, BaseGame.gameStates.MultiPlayer);
                        }
                        else
                            if (choosed == 2)
                            {
                                Game.Components.Remove(this);
                                ChallengeModeMenu m = new ChallengeModeMenu(Game, textures);
                                Game.Components.Add(m);
                            }
                            else
                                if (choosed == 3)
                                {
                                    Game.Components.Remove(this);
                                    ControlsMenu m = new ControlsMenu(Game, textures);
                                    Game.Components.Add(m);
                                }
                                else if (choosed == 4)
                                {
                                    Game.Components.Remove(this);
                                    Credits m = new Credits(Game,textures);
                                    Game.Components.Add(m);
                                }
                                else
                                {
                                    // The last choice, Exit, closes the game.
                                    Game.Exit();
                                }


                    // The controller that confirmed becomes the one later screens read input from.
                    BaseGame.playerConnectedController = i;
                    return;
                }
            }
        }

        //draw
        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            textures.Draw(@"menu", 0, 0, 1550, 648);
            textures.Draw(@"menusquare", 600, 170, 356, 380);

            // Items are 50 pixels apart starting at y = 220. X shifts left 5 pixels per character
            // as rough centring: "Exit" (4 characters) starts at 735, "Challenge Mode" (14) at
            // 685.
            for (int i = 0; i < menuChoices.Length; i++)
            {
                if ((i == 1) && (numberOfConnectedControllers < 2))
                    menuText.Draw(menuChoices[i], new Vector2(755 - menuChoices[i].Length * 5, 220 + i * 50), Color.Gray);
                else
                    menuText.Draw(menuChoices[i], new Vector2(755 - menuChoices[i].Length * 5, 220 + i * 50), i == choosed ? Color.Orange : Color.White);
            }

            // If pads drop below two while Multiplayer is selected, the selection moves to
            // Challenge Mode.
            if ((choosed == 1) && (numberOfConnectedControllers < 2))
                choosed = 2;


            if (currentState == State.ShowMessage)
            {
                textures.Draw(@"window", 420, 150, 700, 300);
                // The text depends on whether the trial ended in single player or challenge mode.
                if (showMarketPlaceFromChallengeMode == false)
                {
                    text.Draw(" You've reached the end of the Professonial \n  $tealer Single Player Mode trial. Buy the\ngame now to unlock the challenge mode and \nenjoy the 10 levels of the single player mode",
                        new Vector2(445, 190), Color.White);
                }
                else
                {
                    text.Draw(" You've reached the end of the Professonial \n $tealer Challenge Mode trial. Buy the game\nnow to unlock the challenge mode and enjoy\n" +
                                             "    the 10 levels of the single player mode", new Vector2(445, 190), Color.White);
                }
                text.Draw("Ok", new Vector2(750, 370), Color.Orange);
            }


            // The fade is drawn last so it covers the menu and the message.
            BaseGame.fade.draw();
            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
