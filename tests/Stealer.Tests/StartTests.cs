/*
 * Checks that a non-trial game shows its intro after two frames, and that the intro is gone once
 * the main menu is reached.
 */
using Xunit;

namespace Stealer.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheGameStartsWithTheIntroAndReachesTheMainMenu()
        {
            using (var runner = new GameRunner(trial: false))
            {
                runner.Frames(2);
                Assert.NotNull(runner.Screen<GameIntro>());
                runner.RunUntil<MainMenu>();
                Assert.Null(runner.Screen<GameIntro>());
            }
        }
    }
}
