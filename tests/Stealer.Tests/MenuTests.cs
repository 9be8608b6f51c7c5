using Xunit;

namespace Stealer.Tests
{
    public class MenuTests
    {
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
                runner.Key("Return");
                runner.RunUntil<ChallengeModeMenu>();
                runner.Key("Down");
                runner.Key("Down");
                runner.Key("Return");
                Assert.Single(runner.Game.Components, c => c is MainMenu);
                Assert.Null(runner.Screen<ChallengeModeMenu>());
            }
        }
    }
}
