using Microsoft.Xna.Framework;
using Xunit;

namespace Stealer.Tests
{
    /// <summary>
    /// Multiplayer from the main menu: pad 0 chooses it, pad 1 joins; player 1 never jumps and falls off the end of his first roof.
    /// </summary>
    public class MultiplayerTests
    {
        /// <summary>
        /// Entry 1 of the main menu is multiplayer; pad 1's A joins, which hides the multiplayer
        /// page, and only then does the round start.
        /// </summary>
        static Multiplayer Start(GameRunner runner)
        {
            Multiplayer multi = runner.Choose<Multiplayer>(1);
            Assert.Equal(BaseGame.gameStates.MultiPlayer, runner.Game.CurrentGameState);
            runner.Press(1, "A");
            Assert.False((bool)GameRunner.Field(multi, "showMultiplayerPage"));
            return multi;
        }

        /// <summary>
        /// Plays until the game names a winner; player 2's first roof is made endless and the roofs, dishes, planes, rockets and cops
        /// already placed after it are taken away, so that nothing stands in his way and he outlives player 1.
        /// </summary>
        static int PlayRound(GameRunner runner, Multiplayer multi)
        {
            // Only player 2's level is changed; player 1's stays as built, so that he runs into
            // its first gap.
            var blocks = ((ScrollingLevel)GameRunner.Field(multi, "scrollingLevel2")).GetBlocks();
            // A width of 1000000 keeps the roof under player 2 for the whole wait below.
            blocks[0].rectangle.Width = 1000000;
            // Keeps block 0 alone; on a one-block list this removes nothing.
            blocks.RemoveRange(1, blocks.Count - 1);
            ((ConstraintsManager)GameRunner.Field(multi, "constraintsManager2")).GetConstraints().Clear();
            ((PlaneManager)GameRunner.Field(multi, "planeManager2")).GetPlanes().Clear();
            ((RocketManager)GameRunner.Field(multi, "rocketManager2")).GetRockets().Clear();
            ((CopsManager)GameRunner.Field(multi, "copsManager2")).GetCops().Clear();
            // "winner" is 0 while nobody has won, and any other value is returned as soon as it
            // shows. The result is 0 if the wait returns anything that is not an int.
            return runner.RunUntil(() => (int)GameRunner.Field(multi, "winner") != 0 ? (object)GameRunner.Field(multi, "winner") : null, "a winner", 1500) is int winner ? winner : 0;
        }

        [Fact]
        public void PlayerTwoWinsWhenPlayerOneFallsAndNoGoesBackToTheMenu()
        {
            using (var runner = new GameRunner())
            {
                Multiplayer multi = Start(runner);
                //a cop of player 2's that a knife hits falls down, as player 1's do
                CopsManager cops = CopsManager.Me = (CopsManager)GameRunner.Field(multi, "copsManager2");
                cops.Add(new Vector2(3000, 0));
                Cop cop = cops.GetCops()[cops.GetCops().Count - 1];
                cop.Die();
                DrateDex.AAnimateTexture fall = cops.aAnimatorManager.GetTexture("CopDie" + cop.animationIndex);
                runner.Frames(10);
                // The fall animation must have left its first frame: a row past 1 or a column past
                // 0.
                Assert.True(fall.currentRow > 1 || fall.currentColumn > 0);

                Assert.Equal(2, PlayRound(runner, multi));
                Assert.True(((Player)GameRunner.Field(multi, "player")).die);
                Assert.False(multi.Player2.die);
                // Naming a winner pauses the game; the end-of-round choice is made while paused.
                Assert.True(runner.Game.GamePaused());

                // Right, then A, picks "No", which must also unpause and put the game state back
                // to SinglePlayer.
                runner.Press(0, "DPadRight");
                runner.Press(0, "A");
                runner.RunUntil<MainMenu>();
                Assert.Null(runner.Screen<Multiplayer>());
                Assert.False(runner.Game.GamePaused());
                Assert.Equal(BaseGame.gameStates.SinglePlayer, runner.Game.CurrentGameState);
            }
        }

        [Fact]
        public void PlayAgainStartsANewRoundThatAlsoEndsWithAWinner()
        {
            using (var runner = new GameRunner())
            {
                Multiplayer multi = Start(runner);
                Assert.Equal(2, PlayRound(runner, multi));
                // Kept so that the new round can be told by a new Player2 object.
                Player oldPlayer2 = multi.Player2;

                runner.Press(1, "A");
                runner.RunUntil(() => multi.Player2 != oldPlayer2 ? multi : null, "a new round", 600);
                Assert.Equal(0, (int)GameRunner.Field(multi, "winner"));
                Assert.False(runner.Game.GamePaused());
                // The new round must still give player 2 to pad 1.
                Assert.Equal(1, multi.Player2.ControlGamePad);

                Assert.Equal(2, PlayRound(runner, multi));
            }
        }
    }
}
