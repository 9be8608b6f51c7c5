/*
 * Drives the menus through GameRunner with key and pad input. Each test then checks either the
 * selected index, read from the menu's choosed field, or which screens are left among the game's
 * components. Each test builds its own GameRunner in a using block, so the game is disposed after
 * it.
 */
using System.IO;
using Xunit;

namespace Stealer.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Reads the selection by field name through GameRunner.Field, so renaming choosed breaks
        /// these tests.
        /// </summary>
        static int Choice(object menu)
        {
            return (int)GameRunner.Field(menu, "choosed");
        }

        [Fact]
        public void OneKeyPressMovesTheMainMenuOnce()
        {
            using (var runner = new GameRunner())
            {
                MainMenu menu = runner.RunUntil<MainMenu>();
                runner.Key("Down");
                Assert.Equal(1, Choice(menu));
            }
        }

        [Fact]
        public void OneEnterOnBackInChallengeModeMenuLeavesOneMainMenu()
        {
            using (var runner = new GameRunner())
            {
                runner.RunUntil<MainMenu>();
                runner.Key("Down");
                runner.Key("Down");
                // Entry index 2 of the main menu opens ChallengeModeMenu, as the wait below
                // expects.
                runner.Key("Return");
                runner.RunUntil<ChallengeModeMenu>();
                runner.Key("Down");
                runner.Key("Down");
                runner.Key("Return");
                // Single fails on zero or on two MainMenu components, so one Enter must not stack
                // a second main menu.
                Assert.Single(runner.Game.Components, c => c is MainMenu);
                Assert.Null(runner.Screen<ChallengeModeMenu>());
            }
        }

        [Fact]
        public void WithOnePadDownSkipsMultiplayer()
        {
            using (var runner = new GameRunner())
            {
                MainMenu menu = runner.RunUntil<MainMenu>();
                // With pad 1 detached, the Multiplayer entry at index 1 is skipped and one
                // DPadDown goes from 0 to 2. Pad 1 is attached again before the runner is
                // disposed.
                runner.Pad("1 detach");
                runner.Press(0, "DPadDown");
                Assert.Equal(2, Choice(menu));
                runner.Pad("1 attach");
            }
        }

        [Fact]
        public void LeftAndRightInTheLevelListKeepToUnlockedLevels()
        {
            using (var runner = new GameRunner(trial: false))
            {
                Directory.CreateDirectory(Path.Combine(runner.Saves, "AchievedLevel"));
                File.WriteAllText(Path.Combine(runner.Saves, "AchievedLevel", "achievedLevel.BAC"), "5\n");
                SingleplayerMenu menu = runner.Choose<SingleplayerMenu>(0);
                for (int i = 0; i < 5; i++)
                    runner.Press(0, "DPadDown");
                //level 5 heads the second column; level 10 beside it is locked, so the move goes back to the first column
                runner.Press(0, "DPadRight");
                Assert.Equal(0, Choice(menu));
                //from Back, level 6 is locked too
                runner.Press(0, "DPadUp");
                runner.Press(0, "DPadRight");
                // Index 11 is Back. A Right from it leaves the choice at 11 because level 6 is
                // locked.
                Assert.Equal(11, Choice(menu));
            }
        }
    }
}
