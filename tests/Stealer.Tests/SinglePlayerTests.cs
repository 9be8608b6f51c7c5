using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;

namespace Stealer.Tests
{
    /// <summary>
    /// Single player as SingleplayerMenu starts it. To win a level the tests save the level's last checkpoint as
    /// CheckPointsManager does when the player passes it, and let the player die: the game restarts there and he runs to the end building.
    /// </summary>
    public class SinglePlayerTests
    {
        static object Field(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
                if (f != null)
                    return f.GetValue(o);
            }
            throw new MissingFieldException(name);
        }

        static void Tap(GameRunner runner, string button, int pad = 0)
        {
            runner.Pad(pad + " " + button + " 1");
            runner.Frames(2);
            runner.Pad(pad + " " + button + " 0");
            runner.Frames(2);
        }

        /// <summary>From the main menu to the chosen level (Down in the level list), until the player runs.</summary>
        static SinglePlayer Start(GameRunner runner, int downs, int achievedLevel = 0)
        {
            if (achievedLevel > 0)
            {
                Directory.CreateDirectory(Path.Combine(runner.Saves, "AchievedLevel"));
                File.WriteAllText(Path.Combine(runner.Saves, "AchievedLevel", "achievedLevel.BAC"), achievedLevel + "\n");
            }
            runner.RunUntil<MainMenu>();
            runner.Frames(3);
            Tap(runner, "A");
            runner.RunUntil<SingleplayerMenu>();
            runner.Frames(3);
            for (int i = 0; i < downs; i++)
                Tap(runner, "DPadDown");
            Tap(runner, "A");
            SinglePlayer game = runner.RunUntil<SinglePlayer>();
            WaitPlaying(runner, game);
            return game;
        }

        static void WaitPlaying(GameRunner runner, SinglePlayer game)
        {
            runner.RunUntil(() =>
            {
                if ((bool)Field(game, "drawNotifcation") && Field(game, "currentLoadState").ToString() == "GameStarted")
                    Tap(runner, "A");
                return Field(game, "currentGameState").ToString() == "Playing" ? game : null;
            }, "play", 900);
        }

        static CheckPointsManager CheckPoints(SinglePlayer game)
        {
            return (CheckPointsManager)Field(game, "checkPointManager");
        }

        /// <summary>Saves the last checkpoint as if the player had passed it, then lets him die; returns once the level is rebuilt.</summary>
        static void RestartAtLastCheckPoint(GameRunner runner, SinglePlayer game)
        {
            CheckPointsManager manager = CheckPoints(game);
            runner.RunUntil(() => manager.checkPoints.All(c => c.X < 0 || c.X > Player.Me.GetPosition().X) ? manager : null, "no checkpoint behind");
            int last = manager.checkPoints.Count - 1;
            manager.savePoint.currentCheckPoint = manager.checkPoints[last];
            manager.savePoint.currentLevel = ScrollingLevel.Me.GetMoved() + Player.Me.GetPosition().X - manager.checkPoints[last].X;
            manager.savePoint.cameraPosition = BaseGame.Me.camera2D.position;
            manager.savePoint.index = last;
            ScrollingLevel before = ScrollingLevel.Me;
            Player.Me.Die();
            runner.RunUntil(() => ScrollingLevel.Me != before ? before : null, "restart");
        }

        static void WinLevel(GameRunner runner, SinglePlayer game, int level)
        {
            Assert.Equal(level, Field(game, "currentLevel"));
            RestartAtLastCheckPoint(runner, game);
            runner.RunUntil(() => (int)Field(game, "currentLevel") == level + 1 ? game : null, "level " + level + " won", 1500);
        }

        [Fact]
        public void TheTutorialTeachesItsLessonsThenStartsLevelOne()
        {
            using (var runner = new GameRunner(trial: false))
            {
                SinglePlayer game = Start(runner, 0);
                Assert.Equal(SinglePlayer.levelState.Tutorial, game.currentLevelState);
                List<string> seen = new List<string>();
                while (game.currentLevelState == SinglePlayer.levelState.Tutorial)
                {
                    Event lesson = runner.RunUntil(() => game.currentLevelState == SinglePlayer.levelState.Level ? new Event() :
                        game.eventHandled ? ((List<Event>)typeof(EventsManager).GetField("events", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).FirstOrDefault(e => e.active) : null, "a lesson", 900);
                    if (lesson.instructions == null)
                        break;
                    seen.Add(lesson.instructions);
                    Tap(runner, lesson.DeActiveButton1.ToString());
                    Assert.False(lesson.active);
                    //the wall jump itself is not played here: the level goes on from the checkpoint on top of the wall
                    if (lesson.DeActiveButton1 == Microsoft.Xna.Framework.Input.Buttons.DPadLeft)
                        RestartAtLastCheckPoint(runner, game);
                }
                Assert.Equal(new[] { "Use A Button to jump", "Press A two times for double jump", "Hold A to jump higher", "Use RT button to slide",
                    "Use X Button to throw knives", "Use LB to slow down when slowing bar is full", "Use RB to boost when you have full energy",
                    "First jump toward the building", "Then Hold left on the d-pad or left stick", "You are ready, catch the thief !" }, seen.Distinct());
                Assert.Equal(1, Field(game, "currentLevel"));
                runner.RunUntil(() => ScrollingLevel.Me.levelLength > 0 ? game : null, "level 1", 900);
            }
        }

        [Fact]
        public void ADeathRestartsAtTheCheckPointAndTheWonLevelIsSavedForTheMenu()
        {
            string saves;
            using (var runner = new GameRunner())
            {
                saves = runner.Saves;
                SinglePlayer game = Start(runner, 0);
                //nothing pressed: he passes the first checkpoint and falls into the first gap
                CheckPointsManager manager = CheckPoints(game);
                ScrollingLevel before = ScrollingLevel.Me;
                runner.RunUntil(() => ScrollingLevel.Me != before ? before : null, "death", 900);
                Assert.Equal(0, manager.savePoint.index);
                Assert.InRange(ScrollingLevel.Me.GetMoved(), manager.savePoint.currentLevel - 300, manager.savePoint.currentLevel);
                WaitPlaying(runner, game);

                WinLevel(runner, game, 1);
                Assert.Equal("2", File.ReadAllText(Path.Combine(saves, "AchievedLevel", "achievedLevel.BAC")).Trim());
            }
            using (var runner = new GameRunner(saves: saves))
            {
                runner.RunUntil<MainMenu>();
                runner.Frames(3);
                Tap(runner, "A");
                SingleplayerMenu menu = runner.RunUntil<SingleplayerMenu>();
                Assert.Equal(2, Field(menu, "achievedLevel"));
            }
        }

        [Fact]
        public void TheTrialOffersTheMarketplaceForLevelFourAndStopsWhenLevelThreeIsWon()
        {
            using (var runner = new GameRunner(trial: true))
            {
                runner.RunUntil<MainMenu>();
                Directory.CreateDirectory(Path.Combine(runner.Saves, "AchievedLevel"));
                File.WriteAllText(Path.Combine(runner.Saves, "AchievedLevel", "achievedLevel.BAC"), "4\n");
                runner.Frames(3);
                Tap(runner, "A");
                runner.RunUntil<SingleplayerMenu>();
                runner.Frames(3);
                for (int i = 0; i < 3; i++)
                    Tap(runner, "DPadDown");
                Tap(runner, "A");
                runner.Frames(10);
                Assert.Null(runner.Screen<SinglePlayer>());
                Tap(runner, "DPadUp");
                Tap(runner, "A");
                SinglePlayer game = runner.RunUntil<SinglePlayer>();
                WaitPlaying(runner, game);
                WinLevel(runner, game, 3);
                MainMenu menu = runner.RunUntil<MainMenu>();
                Assert.Null(runner.Screen<SinglePlayer>());
                Assert.Equal("ShowMessage", Field(menu, "currentState").ToString());
            }
        }

        [Fact]
        public void WinningLevelTenShowsTheWonScreen()
        {
            using (var runner = new GameRunner(trial: false))
            {
                SinglePlayer game = Start(runner, 10, achievedLevel: 10);
                WinLevel(runner, game, 10);
                runner.RunUntil<Won>();
            }
        }

        [Fact]
        public void ThePauseMenuReturnsShowsTheControlsAndExits()
        {
            using (var runner = new GameRunner())
            {
                SinglePlayer game = Start(runner, 0);
                runner.Pad("0 detach");
                runner.Frames(3);
                Assert.True(BaseGame.Me.GamePaused());
                Tap(runner, "A", 1);
                Tap(runner, "A", 1);
                Assert.False(BaseGame.Me.GamePaused());

                runner.Pad("0 attach", "1 detach");
                runner.Frames(3);
                Tap(runner, "A", 0);
                Tap(runner, "DPadDown", 0);
                Tap(runner, "A", 0);
                runner.RunUntil<ControlsMenu>();
                Tap(runner, "B", 0);
                runner.Pad("1 attach");
                Assert.Null(runner.Screen<ControlsMenu>());
                Assert.Same(game, runner.Screen<SinglePlayer>());
                Assert.True(BaseGame.Me.GamePaused());

                Tap(runner, "DPadDown", 0);
                Tap(runner, "A", 0);
                runner.RunUntil<MainMenu>();
                Assert.Null(runner.Screen<SinglePlayer>());
            }
        }
    }
}
