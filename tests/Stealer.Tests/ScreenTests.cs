/*
 * Opens main-menu entries through GameRunner.Choose, by entry index, with pad 0 as a player would.
 * For most entries it checks that the screen's exit input brings back MainMenu and removes the
 * screen; for the Exit entry it checks that the game has begun exiting.
 */
using System.Reflection;
using Xunit;

namespace Stealer.Tests
{
    /// <summary>The screens the main menu opens, chosen with the pad as a player does.</summary>
    public class ScreenTests
    {
        [Fact]
        public void TheLevelListOpensAndBackLeadsToTheMainMenu()
        {
            using (var runner = new GameRunner())
            {
                runner.Choose<SingleplayerMenu>(0);
                runner.Press(0, "Back");
                runner.RunUntil<MainMenu>();
                Assert.Null(runner.Screen<SingleplayerMenu>());
            }
        }

        [Fact]
        public void GameControlsAreLeftWithAPadButton()
        {
            using (var runner = new GameRunner())
            {
                runner.Choose<ControlsMenu>(3);
                runner.Press(0, "A");
                runner.RunUntil<MainMenu>();
                Assert.Null(runner.Screen<ControlsMenu>());
            }
        }

        [Fact]
        public void CreditsShowAndAreLeftWithB()
        {
            using (var runner = new GameRunner())
            {
                runner.Choose<Credits>(4);
                // B is pressed only after the fade overlay's alpha reaches 0, once the credits
                // have faded in, with a limit of 300.
                runner.RunUntil(() => BaseGame.fade.color.A == 0 ? "" : null, "the credits faded in", 300);
                runner.Press(0, "B");
                runner.RunUntil<MainMenu>();
                Assert.Null(runner.Screen<Credits>());
            }
        }

        [Fact]
        public void ExitClosesTheGame()
        {
            using (var runner = new GameRunner())
            {
                runner.Choose<MainMenu>(5);
                runner.Frames(2);
                // The exit request is read from the game's private Platform object, since no
                // public member is used for it here. A nonzero _isExiting shows that the exit was
                // requested.
                object platform = typeof(Microsoft.Xna.Framework.Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(runner.Game);
                Assert.NotEqual(0, GameRunner.Field(platform, "_isExiting"));
            }
        }
    }
}
