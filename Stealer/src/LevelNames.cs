using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using DrateDex;


namespace Stealer {
	/// <summary>
	/// Keeps the table of ten level titles and a static current-level index, and draws the current
	/// title.
	/// </summary>
	public class LevelNames {
		static string[] levelsTitles = new string[] {
				"Your first steal !",
				"Play with the cops",
				"A usual steal...",
				"The destroyed area, be cautious",
				"A steal near the airport",
				"No checkpoints,no technology",
				"The ambush",
				"You are now a national risk!!",
				"They will get you alive or dead ",
				"The bank robbery",

			};

		public static string[] LevelsTitles { get { return levelsTitles; } }

		static int currentLevel = 0;

		public static int CurrentLevel {
			// The index can only be written, so it is read only through Draw.
			set { currentLevel = value; }
		}

		public static void IncreaseLevel()
		{
			currentLevel++;
			
		}

		public static void Draw(AText aText, Fade fade)
		{
			// A negative index draws nothing.
			if (currentLevel >= 0)
				aText.Draw(levelsTitles[currentLevel], new Vector2(800 - aText.Font.MeasureString(levelsTitles[currentLevel]).X / 2, 300), Color.Red * (fade.color.A / 255f), 0, Vector2.Zero);
		}
	}
}
