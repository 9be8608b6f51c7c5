/*
 * Level select menu that lists Tutorial, the level titles and Back. Only entries up to
 * achievedLevel can be picked. The constructor builds the list and starts an asynchronous read of
 * achievedLevel from storage; its callbacks may finish later, so more levels can unlock while the
 * menu is already showing. Update polls all four controllers, and the keyboard for the first one,
 * to move the selection over a two-column layout. On confirm it either goes back to MainMenu or
 * starts SinglePlayer with the chosen index. Draw greys out locked entries and shows the current
 * choice in orange.
 */
using DrateDex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System;
using System.Collections.Generic;
using System.IO;

namespace Stealer
{
    public class SingleplayerMenu : State
    {
        /// <summary>
        /// Static, so a storage device chosen once is kept by later menu instances, and the
        /// selector is shown only when none is connected.
        /// </summary>
        public static StorageDevice device;
        /// <summary>
        /// Defaults to 1, so the tutorial and first level are open when no save can be read.
        /// </summary>
        int achievedLevel = 1;
        List<string> levelsTitles = new List<string>();
        public SingleplayerMenu(Game game, ATexture textures)
            : base(game, textures)
        {
            // Index 0 is Tutorial and the last entry is Back. Draw reads indices 0 to 11 and
            // Update treats 11 as Back, so this layout relies on ten level titles.
            levelsTitles.Add("Tutorial");
            for (int i = 0; i < LevelNames.LevelsTitles.Length; i++)
            {
                levelsTitles.Add(LevelNames.LevelsTitles[i]);
            }
            levelsTitles.Add("Back");
            // Any failure while starting the read is swallowed and the default of 1 is kept.
            try
            {
                ReadAchievedLevel();
            }
            catch { }
            // In trial mode the selection starts on the first level instead of the tutorial.
            if (Guide.IsTrialMode)
                choosed = 1;
        }
        protected override void LoadContent()
        {
            base.LoadContent();
            textures.Add("menu");
            textures.Add("menusquare");
            BaseGame.fade.CurrentState = Fade.FadeStates.In;
        }
        /// <summary>
        /// Reads an integer from achievedLevel.BAC in the AchievedLevel container. With no
        /// connected device it shows the device selector and opens the container from the
        /// selector's callback; otherwise it opens the container straight away. Both paths end in
        /// callbacks, so achievedLevel is set later, and any error along the way leaves its current
        /// value.
        /// </summary>
        public void ReadAchievedLevel()
        {
            try
            {
                AsyncCallback callback = null;
                // The selector callback writes this local, but the check below runs as soon as
                // BeginShowSelector returns, so a retry only happens if the callback has already
                // run by then.
                bool readSuccess = true;
                if (device == null || !device.IsConnected)
                {
                    try
                    {
                        if (callback == null)
                        {
                            callback = delegate(IAsyncResult asyncResult)
                            {
                                try
                                {
                                    device = StorageDevice.EndShowSelector(asyncResult);
                                }
                                catch
                                {
                                }
                                // If the player closes the selector without picking a connected
                                // device, nothing is read and readSuccess is set to false.
                                if (device != null && device.IsConnected)
                                {
                                    try
                                    {
                                        device.BeginOpenContainer("AchievedLevel", delegate(IAsyncResult async2)
                                        {
                                            try
                                            {
                                                using (StorageContainer container = device.EndOpenContainer(async2))
                                                {
                                                    try
                                                    {
                                                        // A missing file leaves achievedLevel unchanged.
                                                        if (container.FileExists("achievedLevel.BAC"))
                                                        {
                                                            try
                                                            {
                                                                using (StreamReader reader = new StreamReader(container.OpenFile("achievedLevel.BAC", FileMode.Open)))
                                                                {
                                                                    // Only the first line is parsed; a line that is not
                                                                    // a number throws, and the exception is swallowed.
                                                                    achievedLevel = Convert.ToInt32(reader.ReadLine());
                                                                }
                                                            }
                                                            catch { }
                                                        }
                                                    }
                                                    catch { }
                                                }
                                            }
                                            catch { }
                                        }, null);
                                    }
                                    catch { }
                                }
                                else
                                {
                                    readSuccess = false;
                                }
                            };
                        }
                        StorageDevice.BeginShowSelector(callback, null);
                    }
                    catch
                    {
                        device = null;
                    }
                }
                else
                {
                    try
                    {
                        // Reuses the device picked earlier without showing the selector again.
                        device.BeginOpenContainer("AchievedLevel", delegate(IAsyncResult async2)
                        {
                            using (StorageContainer container = device.EndOpenContainer(async2))
                            {
                                try
                                {
                                    if (container.FileExists("achievedLevel.BAC"))
                                    {
                                        try
                                        {
                                            Stream stream = container.OpenFile("achievedLevel.BAC", FileMode.Open);
                                            StreamReader reader = new StreamReader(stream);
                                            // The parse has its own catch, so the reader and
                                            // stream below are closed whether or not parsing
                                            // succeeded.
                                            try
                                            {
                                                achievedLevel = Convert.ToInt32(reader.ReadLine());
                                            }
                                            catch { }
                                            reader.Close();
                                            stream.Close();
                                        }
                                        catch { }
                                    }
                                }
                                catch { }
                            }
                        }, null);
                    }
                    catch
                    {
                        // If opening the container fails, the device is dropped and the method
                        // calls itself again, which now takes the selector path.
                        device = null;
                        ReadAchievedLevel();
                    }
                }
                if (!readSuccess)
                {
                    ReadAchievedLevel();
                }
            }
            catch { }
        }
        /// <summary>
        /// Index into levelsTitles: 0 is Tutorial, 1 to 10 are levels, 11 is Back.
        /// </summary>
        int choosed;
        public override void Update(GameTime gameTime)
        {
            // The keyboard is read only on the pass for controller 0, so one key press acts only
            // once per frame.
            for (int i = 0; i < 4; i++)
            {
                if (controller.ButtonPressedFrame(Buttons.DPadDown, i) || controller.ButtonPressedFrame(Buttons.LeftThumbstickDown,i) || (i == 0 && AKeyboard.KeyPressedFrame(Keys.Down)))
                {
                    BaseGame.Me.sound.Play("MenuMove");
                    // Down with achievedLevel 3: from 3 it jumps to Back (11), from 11 it wraps to
                    // 0, and from 1 it goes to 2 through the modulus.
                    if (choosed + 1 > achievedLevel)
                    {
                        if (choosed == 11)
                            choosed = 0;
                        else
                            choosed = 11;
                    }
                    else
                        choosed = ++choosed % (achievedLevel + 1);
                }
                if (controller.ButtonPressedFrame(Buttons.DPadUp, i) || controller.ButtonPressedFrame(Buttons.LeftThumbstickUp,i) || (i == 0 && AKeyboard.KeyPressedFrame(Keys.Up)))
                {
                    BaseGame.Me.sound.Play("MenuMove");
                    // Up with achievedLevel 3: from Back, 10 is above 3, so it lands on 3; from 0
                    // it goes to -1 and then wraps to 11.
                    if (choosed - 1 > achievedLevel)
                        choosed = achievedLevel;
                    else
                        choosed--;
                    if (choosed < 0)
                        choosed = 11;
                }
                if (controller.ButtonPressedFrame(Buttons.DPadRight, i) || (i == 0 && AKeyboard.KeyPressedFrame(Keys.Right)) || controller.ButtonPressedFrame(Buttons.DPadLeft,i) || controller.ButtonPressedFrame(Buttons.LeftThumbstickRight,i) || controller.ButtonPressedFrame(Buttons.LeftThumbstickLeft,i) || (i == 0 && AKeyboard.KeyPressedFrame(Keys.Left)))
                {
                    BaseGame.Me.sound.Play("MenuMove");
                    // Left and right both jump 5 between the columns. With achievedLevel 3, from 1
                    // nothing happens, because 6 is locked and -4 is out of range. With
                    // achievedLevel 8, from 2 it moves to 7, and from 7 it moves back to 2 because
                    // 12 is at least 11.
                    if (choosed + 5 > achievedLevel && (choosed - 5 < 0 || choosed - 5 > achievedLevel))
                        { }
                    else
                        if (choosed + 5 >= levelsTitles.Count-1 || choosed + 5 > achievedLevel)
                            choosed -= 5;
                        else
                            choosed += 5;
                }
                // A, Start, B and Enter all confirm.
                if (controller.ButtonPressedFrame(Buttons.A, i) || controller.ButtonPressedFrame(Buttons.Start,i) || controller.ButtonPressedFrame(Buttons.B,i) || AKeyboard.KeyPressedFrame(Keys.Enter))
                {
                    // In trial mode, index 4 opens the marketplace for that controller instead of
                    // starting a level, and then the controller state is reset. If that throws, an
                    // online sign-in prompt with one pane is shown.
                    if (choosed == 4 && Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
                    {
                        try
                        {
                            if (!Guide.IsVisible)
                            {
                                Guide.ShowMarketplace((PlayerIndex)i);
                                controller.Reset();
                            }
                        }
                        catch
                        {
                            Guide.ShowSignIn(1, true);
                        }
                    }
                    else
                    {
                        BaseGame.Me.sound.Play("MenuSelect");
                        if (choosed == 11)
                        {
                            Game.Components.Remove(this);
                            MainMenu mainMenu = new MainMenu(Game, textures);
                            Game.Components.Add(mainMenu);
                        }
                        else
                        {
                            // Index 0 starts the tutorial and any other index starts a level;
                            // achievedLevel is passed on to the game state.
                            SinglePlayer.levelState levelState = choosed > 0 ? SinglePlayer.levelState.Level : SinglePlayer.levelState.Tutorial;
                            Game.Components.Remove(this);
                            SinglePlayer singlePlayer = new SinglePlayer(Game, choosed, levelState, achievedLevel, textures);
                            BaseGame.Me.ActiveGameState<SinglePlayer>(singlePlayer, BaseGame.gameStates.SinglePlayer);
                        }
                        // The controller that confirmed becomes the player's controller, and break
                        // stops polling the rest this frame.
                        BaseGame.playerConnectedController = i;
                        break;
                    }
                }
                // Back on any controller returns to the main menu without a select sound.
                if (controller.ButtonPressedFrame(Buttons.Back, i))
                {
                    Game.Components.Remove(this);
                    MainMenu mainMenu = new MainMenu(Game, textures);
                    Game.Components.Add(mainMenu);
                }
            }
            float timeDelta = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // The fade advances every frame, including the fade-in that LoadContent starts.
            BaseGame.fade.Update(ref timeDelta);
            base.Update(gameTime);
        }
        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            textures.Draw("menu", 0, 0, 1550, 648);
            textures.Draw("menusquare", 250, 100, 1100, 550);
            menuText.Draw("Choose your level : ", new Vector2(670, 160));
            // The first column holds indices 0 to 4 at x 400 and the second holds 5 to 9 at x 900,
            // 75 units apart. Index 10 sits centred below them. Entries above achievedLevel are
            // grey and never highlighted.
            for (int i = 0; i < 5; i++)
            {
                if (i > achievedLevel)
                    menuText.Draw(levelsTitles[i], new Vector2(400, 205 + (i * 75)), Color.Gray);
                else
                    menuText.Draw(levelsTitles[i], new Vector2(400, 205 + (i * 75)), i == choosed ? Color.Orange : Color.White);
            }
            for (int i = 5; i < 10; i++)
            {
                if (i > achievedLevel)
                    menuText.Draw(levelsTitles[i], new Vector2(900, 205 + ((i - 5) * 75)), Color.Gray);
                else
                    menuText.Draw(levelsTitles[i], new Vector2(900, 205 + ((i - 5) * 75)), i == choosed ? Color.Orange : Color.White);
            }
            if (10 > achievedLevel)
                menuText.Draw(levelsTitles[10], new Vector2(700, 550), Color.Gray);
            else
                menuText.Draw(levelsTitles[10], new Vector2(700, 550), 10 == choosed ? Color.Orange : Color.White);
            // Back is never greyed, because it can always be picked.
            menuText.Draw(levelsTitles[11], new Vector2(1100, 600), 11 == choosed ? Color.Orange : Color.White);
            BaseGame.fade.draw();
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
