using System;
using System.IO;
using System.Reflection;
using DrateDex;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Stealer.Tests
{
    public class ChallengeModeTests
    {
        static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        public ChallengeModeTests()
        {
            Restart();
        }

        /// <summary>What a new process would start with: the table and the storage device are static.</summary>
        static void Restart()
        {
            Highscore.highscoreData = new HighScoreData();
            SingleplayerMenu.device = null;
        }

        /// <summary>Holds a button of pad 0 until the game has seen it down, then until it has seen it up
        /// (frames are slow on a busy machine, and a short timed press can fall between two of them).</summary>
        static void Push(GameRunner runner, string button)
        {
            Buttons b = (Buttons)Enum.Parse(typeof(Buttons), button);
            runner.Pad("0 " + button + " 1");
            runner.RunUntil(() => controller.ButtonPressed(b, 0) ? "" : null, button + " down", 100);
            runner.Pad("0 " + button + " 0");
            runner.RunUntil(() => controller.ButtonPressed(b, 0) ? null : "", button + " up", 100);
        }

        /// <summary>Main menu → "Challenge Mode", then the entry of that menu at index choice.</summary>
        static void Choose(GameRunner runner, int choice)
        {
            runner.RunUntil<MainMenu>();
            Push(runner, "DPadDown");
            Push(runner, "DPadDown");
            Push(runner, "A");
            runner.RunUntil<ChallengeModeMenu>();
            for (int i = 0; i < choice; i++)
                Push(runner, "DPadDown");
            Push(runner, "A");
        }

        static ChallengeMode StartAndScore(GameRunner runner, float metres)
        {
            Choose(runner, 0);
            ChallengeMode challenge = runner.RunUntil<ChallengeMode>();
            runner.RunUntil(() => Field(challenge, "currentLoadState").ToString() == "GameStarted" ? "" : null, "the course", 600);
            //a run that long takes minutes: the player is given the metres
            challenge.GetType().GetField("scoreRealValue", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(challenge, metres);
            return challenge;
        }

        [Fact]
        public void ASubmittedScoreIsShownAndReadBackAfterARestart()
        {
            string saves = Path.Combine(Path.GetTempPath(), "stealer-tests-" + Guid.NewGuid());
            using (var runner = new GameRunner(trial: false, saves: saves))
            {
                //1600 metres: between "Player" (1500) and "Bram" (2000) of the default table
                ChallengeMode challenge = StartAndScore(runner, 1600f);
                //he does not jump, and falls at the end of the first roof
                runner.RunUntil(() => (bool)Field(challenge, "madeHighScore") ? "" : null, "the offer to submit", 3000);
                int score = (int)Field(challenge, "score");
                Assert.InRange(score, 1600, 1999);
                Push(runner, "A");
                runner.RunUntil<Highscore>();
                runner.Frames(3);
                Assert.Equal("Your name here", Highscore.highscoreData.playerName[8]);
                Assert.Equal(score, Highscore.highscoreData.score[8]);
            }
            Restart();
            using (var runner = new GameRunner(trial: false, saves: saves))
            {
                Choose(runner, 1);
                runner.RunUntil<Highscore>();
                runner.Frames(3);
                Assert.Equal(new[] { "Bram", "Your name here", "Player" }, Highscore.highscoreData.playerName[7..]);
                Assert.InRange(Highscore.highscoreData.score[8], 1600, 1999);
            }
        }

        [Fact]
        public void DecliningLeavesTheTableAndStartsANewRun()
        {
            using (var runner = new GameRunner(trial: false))
            {
                ChallengeMode challenge = StartAndScore(runner, 1600f);
                runner.RunUntil(() => (bool)Field(challenge, "madeHighScore") ? "" : null, "the offer to submit", 3000);
                Push(runner, "DPadRight");
                Push(runner, "A");
                runner.RunUntil(() => (bool)Field(challenge, "gameFinished") ? null : "", "a new run", 600);
                Assert.Same(challenge, runner.Screen<ChallengeMode>());
                Assert.Equal(1500, Highscore.highscoreData.score[8]);
                Assert.DoesNotContain("Your name here", File.ReadAllText(Path.Combine(runner.Saves, "HighScores", "HighScores.BAC")));
            }
        }

        [Fact]
        public void TheFirstTimeTheMenuShowsTheDefaultTable()
        {
            using (var runner = new GameRunner(trial: false))
            {
                Choose(runner, 1);
                runner.RunUntil<Highscore>();
                runner.Frames(3);
                Assert.Equal("Ivo", Highscore.highscoreData.playerName[0]);
                Assert.Equal(7000, Highscore.highscoreData.score[0]);
                Assert.True(File.Exists(Path.Combine(runner.Saves, "HighScores", "HighScores.BAC")));
                Push(runner, "A");
                runner.RunUntil<ChallengeModeMenu>();
            }
        }

        [Fact]
        public void TheTrialEndsTheRunAbove2000Metres()
        {
            using (var runner = new GameRunner(trial: true))
            {
                StartAndScore(runner, 2001f);
                MainMenu menu = runner.RunUntil<MainMenu>();
                Assert.Null(runner.Screen<ChallengeMode>());
                Assert.Equal("ShowMessage", Field(menu, "currentState").ToString());
                Assert.True((bool)Field(menu, "showMarketPlaceFromChallengeMode"));
                Push(runner, "A");
                Assert.Equal("None", Field(menu, "currentState").ToString());
            }
        }
    }
}
