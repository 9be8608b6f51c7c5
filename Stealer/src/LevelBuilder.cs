/*
 * Turns the text of a level file into calls on the level and its managers. ReadBuildings takes the
 * leading block lines, and a caller then calls ReadData once per section, in the order the
 * sections stand in the file, because each call checks the next line against the name it is given.
 * BuildTutorial adds fixed tutorial events instead of reading them.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Stealer
{
    /// <summary>
    /// Reads a level file (Levels\*.BACLVL): first a building a line ("x y width height type"),
    /// then each section: its name on a line, a position a line ("x y"); a blank line ends the buildings and each section.
    /// </summary>
    public static class LevelBuilder
    {
        /// <summary>
        /// Stops at the end of the file or at the first blank or whitespace-only line, which it
        /// consumes. Fields are split on spaces or tabs, and a run of them counts once. Fewer than
        /// five fields throw IndexOutOfRangeException, a bad number throws FormatException, and a
        /// type name unknown to a case-sensitive match throws ArgumentException; fields past the
        /// fifth are ignored.
        /// </summary>
        public static void ReadBuildings(StreamReader reader, ScrollingLevel scrollingLevel)
        {
            string line;
            while (!string.IsNullOrWhiteSpace(line = reader.ReadLine()))
            {
                string[] values = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                scrollingLevel.AddBlock(int.Parse(values[0]), int.Parse(values[1]), int.Parse(values[2]), int.Parse(values[3]),
                    (Block.BlockType)Enum.Parse(typeof(Block.BlockType), values[4]));
            }
        }

        public static void ReadData<T>(string sectionName, StreamReader reader, T manager) where T : Manager
        {
            ReadData<T>(sectionName, reader, Vector2.Zero, manager);
        }

        /// <param name="offset">added to the Y of every position</param>
        public static void ReadData<T>(string sectionName, StreamReader reader, int offset, T manager) where T : Manager
        {
            // With offset 50, the line "300 120" becomes the position (300, 170).
            ReadData<T>(sectionName, reader, new Vector2(0, offset), manager);
        }

        /// <param name="offset">added to every position</param>
        public static void ReadData<T>(string sectionName, StreamReader reader, Vector2 offset, T manager) where T : Manager
        {
            // At the end of the file the call adds nothing and returns, so sections may be missing
            // from the end. A name that differs after trimming, in a case-sensitive comparison,
            // throws, and the line it read is lost.
            string line = reader.ReadLine();
            if (line == null)
                return;
            if (line.Trim() != sectionName)
                throw new InvalidDataException("Expected the section " + sectionName + " but read " + line);
            while (!string.IsNullOrWhiteSpace(line = reader.ReadLine()))
            {
                string[] values = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                // Only the first two fields are used and the rest are ignored; each section ends
                // at a blank line or at the end of the file.
                manager.Add(new Vector2(int.Parse(values[0]), int.Parse(values[1])) + offset);
            }
        }

        public static void BuildTutorial(EventsManager eventsManager)
        {
            // The events stand at increasing X with Y 0, and each pairs a pad button with a
            // keyboard key. The one at 7850 takes either the d-pad or the left stick, and the last
            // one passes no picture.
            eventsManager.Add(new Vector2(500, 0), "Use A Button to jump", " Follow me ! We jump from \n roof to roof", Buttons.A, Keys.Space, EventsManager.PictureDrawn.A);
            eventsManager.Add(new Vector2(1300, 0), "Press A two times for double jump", " Jump again while in the \n air to go further", Buttons.A, Keys.Space, EventsManager.PictureDrawn.ATwo);
            eventsManager.Add(new Vector2(2100, 0), "Hold A to jump higher", " The longer you hold A, \n the higher you jump", Buttons.A, Keys.Space, EventsManager.PictureDrawn.A);
            eventsManager.Add(new Vector2(2900, 0), "Use RT button to slide", " Slide under what flies \n at you", Buttons.RightTrigger, Keys.Down, EventsManager.PictureDrawn.RT);
            eventsManager.Add(new Vector2(3900, 0), "Use X Button to throw knives", " Take the knives and throw \n them at the cops", Buttons.X, Keys.RightControl, EventsManager.PictureDrawn.X);
            eventsManager.Add(new Vector2(4700, 0), "Use LB to slow down when slowing bar is full", " Too fast ? Slow down", Buttons.LeftShoulder, Keys.Z, EventsManager.PictureDrawn.LB);
            eventsManager.Add(new Vector2(6100, 0), "Use RB to boost when you have full energy", " Take the energy cans, \n then boost", Buttons.RightShoulder, Keys.X, EventsManager.PictureDrawn.RB);
            eventsManager.Add(new Vector2(7300, 0), "First jump toward the building", " That wall is too high, \n use the billboard", Buttons.A, Keys.Space, EventsManager.PictureDrawn.A);
            eventsManager.Add(new Vector2(7850, 0), "Then Hold left on the d-pad or left stick", " Jump back to the \n billboard", Buttons.DPadLeft, Buttons.LeftThumbstickLeft, Keys.Left, EventsManager.PictureDrawn.Left);
            eventsManager.Add(new Vector2(9200, 0), "You are ready, catch the thief !", " Well done ! \n Now go get him", Buttons.A, Keys.Space);
        }
    }
}
