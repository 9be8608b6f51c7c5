using System;
using System.Diagnostics;
using System.Reflection;
using Xunit;

namespace Stealer.Tests
{
    /// <summary>
    /// Multiplayer from the main menu: pad 0 chooses it, pad 1 joins; player 1 never jumps, player 2 jumps every gap.
    /// </summary>
    public class MultiplayerTests
    {
        static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        static int Winner(Multiplayer multi)
        {
            return (int)Field(multi, "winner");
        }

        /// <summary>Holds a button for a few frames, so that the game sees it however slow the frames are.</summary>
        static void Press(GameRunner runner, int pad, string button)
        {
            runner.Pad(pad + " " + button + " 1");
            runner.Frames(3);
            runner.Pad(pad + " " + button + " 0");
            runner.Frames(3);
        }

        static Multiplayer Start(GameRunner runner)
        {
            //at most 0.1 s of play a frame, so that a slow machine sees the edge of a roof coming
            runner.Game.MaxElapsedTime = TimeSpan.FromMilliseconds(100);
            runner.RunUntil<MainMenu>();
            Press(runner, 0, "DPadDown");
            Press(runner, 0, "A");
            Multiplayer multi = runner.RunUntil<Multiplayer>();
            Assert.Equal(BaseGame.gameStates.MultiPlayer, runner.Game.CurrentGameState);
            Press(runner, 1, "A");
            Assert.False((bool)Field(multi, "showMultiplayerPage"));
            return multi;
        }

        /// <summary>Plays until the game names a winner: player 2 jumps (and jumps again in the air) near the end of each roof.</summary>
        static int PlayRound(GameRunner runner, Multiplayer multi)
        {
            for (int frame = 0; frame < 1500 && Winner(multi) == 0; frame++)
            {
                Player player1 = (Player)Field(multi, "player");
                Player player2 = multi.Player2;
                float x = player2.GetPosition().X;
                int edge = int.MaxValue;
                foreach (Block block in ((ScrollingLevel)Field(multi, "scrollingLevel2")).GetBlocks())
                    if (block.rectangle.X <= x + 100 && block.rectangle.Right > x)
                        edge = block.rectangle.Right;
                if (edge - x < 200 && player2.GetState() == Player.TextureStates.move && player2.controlable && !player1.DieAnimationFinished)
                {
                    runner.Pad("1 A 1");
                    Stopwatch held = Stopwatch.StartNew();
                    do runner.Frame(); while (held.ElapsedMilliseconds < 150 || (player2.GetState() == Player.TextureStates.move && held.ElapsedMilliseconds < 3000));
                    runner.Pad("1 A 0");
                    for (int i = 0; i < 30 && player2.GetVelocty().Y < -100; i++)
                        runner.Frame();
                    if (Winner(multi) == 0 && !player1.DieAnimationFinished)
                        Press(runner, 1, "A");
                }
                else
                    runner.Frame();
            }
            return Winner(multi);
        }

        [Fact]
        public void PlayerTwoWinsWhenPlayerOneFallsAndNoGoesBackToTheMenu()
        {
            using (var runner = new GameRunner())
            {
                Multiplayer multi = Start(runner);
                Assert.Equal(2, PlayRound(runner, multi));
                Assert.True(((Player)Field(multi, "player")).die);
                Assert.False(multi.Player2.die);
                Assert.True(runner.Game.GamePaused());

                Press(runner, 0, "DPadRight");
                Press(runner, 0, "A");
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
                Player oldPlayer2 = multi.Player2;

                Press(runner, 1, "A");
                runner.RunUntil(() => multi.Player2 != oldPlayer2 ? multi : null, "a new round", 600);
                Assert.Equal(0, Winner(multi));
                Assert.False(runner.Game.GamePaused());
                Assert.Same(multi, runner.Screen<Multiplayer>());
                Assert.Equal(1, multi.Player2.ControlGamePad);

                Assert.Equal(2, PlayRound(runner, multi));
            }
        }
    }
}
