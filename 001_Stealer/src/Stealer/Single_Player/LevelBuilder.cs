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
            ReadData<T>(sectionName, reader, new Vector2(0, offset), manager);
        }

        /// <param name="offset">added to every position</param>
        public static void ReadData<T>(string sectionName, StreamReader reader, Vector2 offset, T manager) where T : Manager
        {
            string line = reader.ReadLine();
            if (line == null)
                return;
            if (line.Trim() != sectionName)
                throw new InvalidDataException("Expected the section " + sectionName + " but read " + line);
            while (!string.IsNullOrWhiteSpace(line = reader.ReadLine()))
            {
                string[] values = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                manager.Add(new Vector2(int.Parse(values[0]), int.Parse(values[1])) + offset);
            }
        }

        public static void BuildTutorial(EventsManager eventsManager)
        {
        }
    }
}
