/*
 * Plays challenge mode in the real game through GameRunner, with pad 0, from the main menu through
 * to the high score table. A run to a score would take minutes, so StartAndScore writes the
 * distance into the screen's private field once the course has started, and the tests then wait on
 * other private fields for the game's reaction. The table and the storage device are static, so
 * each test starts from Restart, and one test gives two games the same save folder to read a
 * stored score back.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Stealer.Tests
{
    public class ChallengeModeTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test begins with fresh statics.
        /// </summary>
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

        /// <summary>Main menu → "Challenge Mode", then the entry of that menu at index choice.</summary>
        static void Choose(GameRunner runner, int choice)
        {
            // Entry 2 of the main menu opens ChallengeModeMenu; in that menu, entry 0 starts a run
            // and entry 1 shows the high score table.
            runner.Choose<ChallengeModeMenu>(2);
            for (int i = 0; i < choice; i++)
                runner.Press(0, "DPadDown");
            runner.Press(0, "A");
        }

        static ChallengeMode StartAndScore(GameRunner runner, float metres)
        {
            Choose(runner, 0);
            ChallengeMode challenge = runner.RunUntil<ChallengeMode>();
            // The lambda returns an empty string, not null, to stop the wait; loading may take up
            // to 600 frames.
            runner.RunUntil(() => GameRunner.Field(challenge, "currentLoadState").ToString() == "GameStarted" ? "" : null, "the course", 600);
            //a run that long takes minutes: the player is given the metres
            challenge.GetType().GetField("scoreRealValue", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(challenge, metres);
            return challenge;
        }

        [Fact]
        public void ASubmittedScoreIsShownAndReadBackAfterARestart()
        {
            string saves = Path.Combine(Path.GetTempPath(), "stealer-tests-" + Guid.NewGuid());
            // Both games share this folder, so the second one reads the file the first one saved.
            using (var runner = new GameRunner(trial: false, saves: saves))
            {
                //1600 metres: between "Player" (1500) and "Bram" (2000) of the default table
                ChallengeMode challenge = StartAndScore(runner, 1600f);
                //he does not jump, and falls at the end of the first roof
                runner.RunUntil(() => (bool)GameRunner.Field(challenge, "madeHighScore") ? "" : null, "the offer to submit", 3000);
                // The range allows for distance still run before the fall, but the score must stay
                // under Bram's 2000 to land in slot 8.
                int score = (int)GameRunner.Field(challenge, "score");
                Assert.InRange(score, 1600, 1999);
                // Submits with the name the Guide stub's keyboard input hands back, which is its
                // default text.
                runner.Press(0, "A");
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
                // These are the last three of ten names: 1600 goes before Player's 1500, which
                // moves from slot 8 to slot 9.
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
                runner.RunUntil(() => (bool)GameRunner.Field(challenge, "madeHighScore") ? "" : null, "the offer to submit", 3000);
                // DPadRight moves to the second choice of the offer, the one that declines it.
                runner.Press(0, "DPadRight");
                runner.Press(0, "A");
                // Waits until gameFinished turns false again, which marks the new run.
                runner.RunUntil(() => (bool)GameRunner.Field(challenge, "gameFinished") ? null : "", "a new run", 600);
                Assert.Same(challenge, runner.Screen<ChallengeMode>());
                // Slot 8 still holds Player's default 1500, and the saved file contains no
                // submitted name.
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
                // Ivo with 7000 heads the default table, and showing the table the first time
                // writes the file.
                Assert.Equal("Ivo", Highscore.highscoreData.playerName[0]);
                Assert.Equal(7000, Highscore.highscoreData.score[0]);
                Assert.True(File.Exists(Path.Combine(runner.Saves, "HighScores", "HighScores.BAC")));
                runner.Press(0, "A");
                runner.RunUntil<ChallengeModeMenu>();
            }
        }

        [Fact]
        public void TheTrialEndsTheRunAbove2000Metres()
        {
            using (var runner = new GameRunner(trial: true))
            {
                StartAndScore(runner, 2001f);
                // A trial run past 2000 metres ends by itself: ChallengeMode is removed and the
                // main menu returns with a message.
                MainMenu menu = runner.RunUntil<MainMenu>();
                Assert.Null(runner.Screen<ChallengeMode>());
                Assert.Equal("ShowMessage", GameRunner.Field(menu, "currentState").ToString());
                Assert.True((bool)GameRunner.Field(menu, "showMarketPlaceFromChallengeMode"));
                // A dismisses the message, after which the menu goes back to its None state.
                runner.Press(0, "A");
                Assert.Equal("None", GameRunner.Field(menu, "currentState").ToString());
            }
        }
    }
}
