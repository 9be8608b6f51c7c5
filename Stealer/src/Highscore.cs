/*
 * Shows the high-score table and loads and saves it through the storage device kept in
 * SingleplayerMenu.device. Scores live in the static highscoreData. GetData fills it from the file
 * "HighScores.BAC" in the container "HighScores", where each entry is one name line followed by
 * one score line; if the file is absent, it is created from ten default entries. SaveHighScores
 * overwrites that same file. Both methods do their work inside storage callbacks, so results may
 * not be ready when they return, and most failures are caught and ignored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using DrateDex;



namespace Stealer
{
    class Highscore:State
    {

        /// <summary>
        /// Shared by every instance. A default struct has count 0 and null arrays, which
        /// LoadContent takes to mean no table has been loaded yet; with count 0, Draw shows no
        /// rows.
        /// </summary>
        public static HighScoreData highscoreData = new HighScoreData();

        /// <summary>
        /// Filled by InitializeDefaultHighScore and used by GetData when the file is missing. If it
        /// is not set before GetData, count is 0, so an empty file is written and highscoreData
        /// becomes an empty table.
        /// </summary>
        static HighScoreData defaultHighScoreData;

        public Highscore(Game game,ATexture textures):base(game,textures)
        {

        }

        //LoadContent
        protected override void LoadContent()
        {

            // Switches the music: plays the menu cue and stops the in-game sound.
            BaseGame.Me.sound.PlayCue("ThiefEscapeMenu");
            BaseGame.Me.aSound.Stop("ThiefEscape.wav");
            // Must run before GetData, because GetData may write and adopt these defaults.
            InitializeDefaultHighScore();
            base.LoadContent();
            try
            {
                // Loads only while nothing is loaded. Once a load sets count to 10, later visits
                // reuse the table in memory without reading the file again.
                if (highscoreData.count == 0)
                {
                    GetData();
                }
            }
            catch
            {
               
            }
            


            // Background image for the table, drawn first in Draw.
            textures.Add(@"scoretable");
        }

        public static void InitializeDefaultHighScore()
        {
            // Ten entries with descending scores, from 7000 down to 750, so the table starts out
            // sorted. Each call creates new arrays.
            defaultHighScoreData = new HighScoreData(10);
            defaultHighScoreData.playerName[0] = "Ivo";
            defaultHighScoreData.score[0] = 7000;
            defaultHighScoreData.playerName[1] = "Lena";
            defaultHighScoreData.score[1] = 6000;
            defaultHighScoreData.playerName[2] = "Ruth";
            defaultHighScoreData.score[2] = 5000;
            defaultHighScoreData.playerName[3] = "Pavel";
            defaultHighScoreData.score[3] = 4000;
            defaultHighScoreData.playerName[4] = "Nora";
            defaultHighScoreData.score[4] = 3500;
            defaultHighScoreData.playerName[5] = "Otto";
            defaultHighScoreData.score[5] = 3000;
            defaultHighScoreData.playerName[6] = "Vera";
            defaultHighScoreData.score[6] = 2500;
            defaultHighScoreData.playerName[7] = "Bram";
            defaultHighScoreData.score[7] = 2000;
            defaultHighScoreData.playerName[8] = "Player";
            defaultHighScoreData.score[8] = 1500;
            defaultHighScoreData.playerName[9] = "Noob";
            defaultHighScoreData.score[9] = 750;
        }


        //update
        public override void Update(GameTime gameTime)
        {
            // Elapsed seconds since the last frame, used to advance the fade.
            float timeDelta = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // The fade is forced to fade in on every frame while the table is shown.
            BaseGame.fade.CurrentState = DrateDex.Fade.FadeStates.In;

            //Goback to menu
            if (controller.ButtonPressedFrame(Buttons.A, BaseGame.playerConnectedController) ||
                    controller.ButtonPressedFrame(Buttons.B, BaseGame.playerConnectedController) ||
                    controller.ButtonPressedFrame(Buttons.X, BaseGame.playerConnectedController) ||
                    controller.ButtonPressedFrame(Buttons.Y, BaseGame.playerConnectedController) || AKeyboard.KeyPressedFrame(Keys.Enter))
            {
                // Leaving always opens the challenge-mode menu, whichever screen led here. This
                // screen is removed before the menu is added.
                BaseGame.Me.sound.Play("MenuSelect");
                Game.Components.Remove(this);

                ChallengeModeMenu menu = new ChallengeModeMenu(Game,textures);
                Game.Components.Add(menu);
            }
            BaseGame.fade.Update(ref timeDelta);
            base.Update(gameTime);
        }

        //Save The Scores
        public static bool SaveHighScores(HighScoreData data)
        {
            
            // Returns true when a storage request has been started or a device exists, not when
            // data is written. The file is truncated and rewritten inside the callbacks, and their
            // errors are swallowed, so a true result does not confirm the save.
            try
            {
                
                // Without a connected device the player is first asked to pick one. A device that
                // is present but disconnected also takes this path.
                if (SingleplayerMenu.device == null || !SingleplayerMenu.device.IsConnected)
                {

                    try
                    {
                         

                        // The selector runs asynchronously, and the save continues inside this
                        // callback once a device is chosen.
                        StorageDevice.BeginShowSelector(delegate(IAsyncResult asyncResult)
                        {
                            try
                            {

                                // If ending the selector throws, the assignment is skipped and the
                                // device keeps its previous value. The check below then decides
                                // whether to write.
                                SingleplayerMenu.device = StorageDevice.EndShowSelector(asyncResult);
                                
                            }
                            catch 
                            {
                               
                            }
                          
                            // Writing goes ahead only with a device that is present and connected.
                            if (SingleplayerMenu.device != null && SingleplayerMenu.device.IsConnected)
                            {
                                
                                
                                try
                                {
                                    
                                    // The same container name that GetData reads, so both methods
                                    // work on the same file.
                                    SingleplayerMenu.device.BeginOpenContainer("HighScores", delegate(IAsyncResult async2)
                                    {
                                        
                                        using (StorageContainer container = SingleplayerMenu.device.EndOpenContainer(async2))
                                        {
                                            
                                            try 
                                            {
                                                
                                                // Only an existing file is overwritten; when it is
                                                // absent, nothing is written. Saving therefore
                                                // relies on GetData having created the file earlier.
                                                if (container.FileExists("HighScores.BAC"))
                                                {
                                                    try
                                                    {
                                                        using (Stream stream = container.OpenFile("HighScores.BAC", FileMode.Open))
                                                        {
                                                            try
                                                            {
                                                                // Truncates the file first. Opening with
                                                                // FileMode.Open and writing alone would overwrite
                                                                // from the start but leave the tail of longer old
                                                                // content behind.
                                                                stream.SetLength(0);///delete previous contents
                                                            }
                                                            catch
                                                            {
                                                                
                                                            }                                                          
                                                        }
                                                        // Reopens the now empty file for writing after the
                                                        // first stream has been disposed by its using block.
                                                        using (StreamWriter writer = new StreamWriter(container.OpenFile("HighScores.BAC", FileMode.Open)))
                                                        {
                                                            try
                                                            {
                                                                // Writes two lines per entry, so count 10 gives 20
                                                                // lines. The arrays must hold at least count
                                                                // entries.
                                                                for (int i = 0; i < data.count; i++)
                                                                {
                                                                    writer.WriteLine(data.playerName[i]);
                                                                    writer.WriteLine(data.score[i]);
                                                                }
                                                            }
                                                            catch 
                                                            {
                                                                
                                                            }
                                                        }
                                                    }
                                                    catch 
                                                    {
                                                       
                                                    }
                                               }
                                            }
                                            catch 
                                            {
                                                
                                            }
                     
                                        }
                                        

                                    }, null);
                                }
                                catch 
                                {
                                    
                                }
                               
                            }
                            
                        }, null);
                        // Returns true if a device is set at this moment. If the callback has not
                        // run yet and the device was null before, this returns false even though
                        // the save may still happen.
                        if (SingleplayerMenu.device != null)
                            return true;
                    }
                    catch { }
                    
                    
                }

                else
                {
                    try
                    {
                        // The device is already connected, so the same truncate-and-rewrite steps
                        // run directly in the open-container callback.
                        SingleplayerMenu.device.BeginOpenContainer("HighScores", delegate(IAsyncResult async2)
                        {
                            using (StorageContainer container = SingleplayerMenu.device.EndOpenContainer(async2))
                            {
                                try
                                {
                                    if (container.FileExists("HighScores.BAC"))
                                    {
                                        try
                                        {
                                            using (Stream stream = container.OpenFile("HighScores.BAC", FileMode.Open))
                                            {
                                                try
                                                {
                                                    stream.SetLength(0);///delete previous contents
                                                }
                                                catch
                                                {
                                                }
                                            }
                                            using (StreamWriter writer = new StreamWriter(container.OpenFile("HighScores.BAC", FileMode.Open)))
                                            {
                                                try
                                                {

                                                    for (int i = 0; i < data.count; i++)
                                                    {
                                                        writer.WriteLine(data.playerName[i]);
                                                        writer.WriteLine(data.score[i]);
                                                    }
                                                }
                                                catch
                                                {
                                                   
                                                }
                                            }
                                        }
                                        catch
                                        {

                                        }
                                    }


                                }
                                catch
                                {

                                }

                            }


                        }, null);
                        // True as soon as the open request has been issued; the write itself may
                        // still fail silently.
                        return true;
                    }
                    catch { }
                }

            }
            catch
            {
              
            }

            // Reached when an exception escaped before a return, or when the device was still null
            // after starting the selector.
            return false;
        }

        //Load the highscores
        public static void GetData()
        {
            // Fills highscoreData from the file, or from the defaults when the file is missing.
            // Reading always expects exactly ten entries, however many SaveHighScores wrote.
            try
            {
                // Device selection here matches SaveHighScores: prompt when there is no connected
                // device, otherwise use the existing one.
                if (SingleplayerMenu.device == null || !SingleplayerMenu.device.IsConnected)
                {

                    try
                    {
                        StorageDevice.BeginShowSelector(delegate(IAsyncResult asyncResult)
                        {
                            try
                            {
                                // A failure here leaves the device unchanged, and the connection
                                // check below then decides whether to continue.
                                SingleplayerMenu.device = StorageDevice.EndShowSelector(asyncResult);
                            }
                            catch 
                            {
                            }
                            if (SingleplayerMenu.device != null && SingleplayerMenu.device.IsConnected)
                            {
                                try
                                {
                                    SingleplayerMenu.device.BeginOpenContainer("HighScores", delegate(IAsyncResult async2)
                                    {
                                        try
                                        {
                                            using (StorageContainer container = SingleplayerMenu.device.EndOpenContainer(async2))
                                            {
                                                // An existing file is read; a missing file is
                                                // created from the defaults.
                                                if (container.FileExists("HighScores.BAC"))
                                                {
                                                    try
                                                    {
                                                        using (Stream stream = container.OpenFile("HighScores.BAC", FileMode.Open))
                                                        {
                                                            try
                                                            {
                                                                // A fresh ten-entry table is made before reading, so
                                                                // a failure partway still leaves count at 10 with
                                                                // the remaining names null and scores 0.
                                                                highscoreData = new HighScoreData(10);
                                                                StreamReader reader = new StreamReader(stream);
                                                                // Example with a file holding only 3 entries: from
                                                                // entry 3 on, ReadLine returns null,
                                                                // Convert.ToInt32(null) gives 0, and no exception is
                                                                // raised. Entries 3 to 9 get null names, which Draw
                                                                // skips. A non-numeric score line instead throws, is
                                                                // caught, and ends the read.
                                                                for (int i = 0; i < 10; i++)
                                                                {
                                                                    highscoreData.playerName[i] = reader.ReadLine();
                                                                    highscoreData.score[i] = Convert.ToInt32(reader.ReadLine());
                                                                }
                                                            }
                                                            catch
                                                            {

                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {

                                                    }
                                                }
                                                else
                                                {
                                                    try
                                                    {
                                                        // FileMode.Create makes the file and writes the ten
                                                        // defaults as 20 lines.
                                                        using (StreamWriter writer = new StreamWriter(container.OpenFile("HighScores.BAC", FileMode.Create)))
                                                        {
                                                            try
                                                            {
                                                                for (int i = 0; i < defaultHighScoreData.count; i++)
                                                                {
                                                                    writer.WriteLine(defaultHighScoreData.playerName[i]);
                                                                    writer.WriteLine(defaultHighScoreData.score[i]);
                                                                }
                                                            }
                                                            catch
                                                            {
                                                                
                                                            }
                                                        }
                                                        // HighScoreData is a struct, but its arrays are
                                                        // references, so highscoreData now shares arrays
                                                        // with defaultHighScoreData. Changing an entry in
                                                        // one changes the other until
                                                        // InitializeDefaultHighScore makes new arrays.
                                                        highscoreData = defaultHighScoreData;
                                                    }
                                                    catch
                                                    {

                                                    }
                                                }
                                            }
                                        }
                                        catch
                                        {

                                        }

                                    }, null);
                                }
                                catch 
                                {
                                }
                            }

                        }, null);
                    }
                    catch {
                        // If starting the selector throws, the device is cleared so the next call
                        // prompts again.
                        SingleplayerMenu.device=null;
                    }


                }

                else
                {
                    try
                    {
                        // With a connected device, the same read-or-create steps run directly in
                        // the open-container callback.
                        SingleplayerMenu.device.BeginOpenContainer("HighScores", delegate(IAsyncResult async2)
                        {
                            // Unlike the selector path, opening the container is not inside its
                            // own try, so an error here escapes this callback.
                            using (StorageContainer container = SingleplayerMenu.device.EndOpenContainer(async2))
                            {
                                try
                                {
                                    if (container.FileExists("HighScores.BAC"))
                                    {
                                        // An error opening the stream is caught by the enclosing
                                        // try, which leaves highscoreData unchanged.
                                        using (Stream stream = container.OpenFile("HighScores.BAC", FileMode.Open))
                                        {
                                            try
                                            {
                                                highscoreData = new HighScoreData(10);
                                                StreamReader reader = new StreamReader(stream);
                                                for (int i = 0; i < 10; i++)
                                                {
                                                    highscoreData.playerName[i] = reader.ReadLine();
                                                    highscoreData.score[i] = Convert.ToInt32(reader.ReadLine());
                                                }
                                            }
                                            catch
                                            {

                                            }
                                        }

                                    }
                                    else
                                    {
                                        try
                                        {
                                            // The file is created with the defaults, and
                                            // highscoreData then adopts and shares the default
                                            // arrays.
                                            using (StreamWriter writer = new StreamWriter(container.OpenFile("HighScores.BAC", FileMode.Create)))
                                            {


                                                for (int i = 0; i < defaultHighScoreData.count; i++)
                                                {
                                                    writer.WriteLine(defaultHighScoreData.playerName[i]);
                                                    writer.WriteLine(defaultHighScoreData.score[i]);
                                                }
                                            }
                                            highscoreData = defaultHighScoreData;
                                        }
                                        catch
                                        {

                                        }
                                    }
                                }
                                catch
                                {

                                }

                            }


                        }, null);
                    }
                    catch
                    {
                        // Clears the device so the next attempt asks the player to pick one again.
                        SingleplayerMenu.device=null;
                    }

                }
            }
            catch 
            {
               
            }
        }

        //Draw Highscore table
        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            // The background is drawn first so the names and scores appear on top of it.
            textures.Draw(@"scoretable", 0, 0, 1550, 640);
            text.Draw("Back", new Vector2(750, 615), Color.Orange);
            // One row per entry. Rows whose name is null, such as those past the end of a short
            // file, are skipped, but the row still keeps its position.
            for (int i = 0; i < highscoreData.count; i++)
            {
                if (highscoreData.playerName[i] != null)
                {
                    // Names are centred on x = 650: a name measuring 80 pixels wide starts at 610.
                    // Rows are 40.5 pixels apart from y = 180, so row 9 sits at 544.5.
                    text.Draw(highscoreData.playerName[i],
                              new Vector2(650 - (text.Font.MeasureString(highscoreData.playerName[i]) / 2).X, 180 + i * 40.5f), Color.White);
                    // Scores are centred on x = 1030 in the same way, using the score converted to
                    // text.
                    text.Draw(highscoreData.score[i] + "",
                              new Vector2(1030 - (text.Font.MeasureString(highscoreData.score[i] + "") / 2).X, 180+i*40.5f), Color.White);
                }
            }
            // The fade is drawn after the table so it covers the whole screen.
            BaseGame.fade.draw();
            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
