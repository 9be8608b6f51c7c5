/*
 * Plays single-player levels end to end through GameRunner. Each test picks a level in
 * SingleplayerMenu and waits until the game's state is Playing. It then drives pad 0, or edits the
 * level's blocks and managers, and checks the player's flags, the saved progress file or the
 * screen that follows. The helpers work through the game's static instances (Player.Me,
 * ScrollingLevel.Me and the managers' Me). Those instances are read again after a death, because a
 * restart replaces ScrollingLevel.Me. Progress is seeded by writing
 * AchievedLevel/achievedLevel.BAC under runner.Saves before the level list opens.
 */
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
        /// <summary>From the main menu to the chosen level (Down in the level list), until the player runs.</summary>
        static SinglePlayer Start(GameRunner runner, int downs, int achievedLevel = 0)
        {
            // The progress file is written before Choose, so the level list opened next already
            // has those levels unlocked for the Down presses.
            if (achievedLevel > 0)
            {
                Directory.CreateDirectory(Path.Combine(runner.Saves, "AchievedLevel"));
                File.WriteAllText(Path.Combine(runner.Saves, "AchievedLevel", "achievedLevel.BAC"), achievedLevel + "\n");
            }
            runner.Choose<SingleplayerMenu>(0);
            // downs counts presses from the top of the level list. The tests below start level n
            // with n presses, as WinLevel's currentLevel check confirms.
            for (int i = 0; i < downs; i++)
                runner.Press(0, "DPadDown");
            runner.Press(0, "A");
            SinglePlayer game = runner.RunUntil<SinglePlayer>();
            WaitPlaying(runner, game);
            return game;
        }

        static void WaitPlaying(GameRunner runner, SinglePlayer game)
        {
            // Polls until currentGameState reads Playing, giving up after the limit of 900.
            runner.RunUntil(() =>
            {
                // The condition is checked on every poll, so A can be pressed more than once while
                // the notification stays up after loading reaches GameStarted.
                if ((bool)GameRunner.Field(game, "drawNotifcation") && GameRunner.Field(game, "currentLoadState").ToString() == "GameStarted")
                    runner.Press(0, "A");
                return GameRunner.Field(game, "currentGameState").ToString() == "Playing" ? game : null;
            }, "play", 900);
        }

        static CheckPointsManager CheckPoints(SinglePlayer game)
        {
            return (CheckPointsManager)GameRunner.Field(game, "checkPointManager");
        }

        /// <summary>Saves the last checkpoint (or the one at index) as if the player had passed it, then lets him die; returns once the level is rebuilt.</summary>
        static void RestartAtLastCheckPoint(GameRunner runner, SinglePlayer game, int index = -1)
        {
            // The wait below also holds back until no checkpoint lies between X 0 and the player's
            // X (checkpoints below 0 are accepted), so the checkpoint saved next is ahead of him,
            // not under him.
            CheckPointsManager manager = CheckPoints(game);
            //the game keeps a save only once the camera has moved (CheckPointsManager.ApplySave)
            runner.RunUntil(() => manager.checkPoints.All(c => c.X < 0 || c.X > Player.Me.GetPosition().X) && BaseGame.Me.camera2D.position != Vector2.Zero ? manager : null, "no checkpoint behind");
            // An index of -1 picks the last checkpoint, which WinLevel relies on to reach the end
            // building.
            int saved = index < 0 ? manager.checkPoints.Count - 1 : index;
            manager.savePoint.currentCheckPoint = manager.checkPoints[saved];
            // levelMoved is the current scroll plus the player's X minus the checkpoint's X. For
            // example, a scroll of 1200, a player at 200 and a checkpoint at 900 give 1200 + 200 -
            // 900 = 500.
            manager.savePoint.levelMoved = ScrollingLevel.Me.GetMoved() + Player.Me.GetPosition().X - manager.checkPoints[saved].X;
            manager.savePoint.cameraPosition = BaseGame.Me.camera2D.position;
            manager.savePoint.index = saved;
            // The current ScrollingLevel is kept so that the rebuild after Die can be detected:
            // the wait ends once ScrollingLevel.Me is a different object.
            ScrollingLevel before = ScrollingLevel.Me;
            Player.Me.Die();
            runner.RunUntil(() => ScrollingLevel.Me != before ? before : null, "restart");
        }

        static void WinLevel(GameRunner runner, SinglePlayer game, int level)
        {
            // Fails early if the game is not on the level the caller means to win.
            Assert.Equal(level, GameRunner.Field(game, "currentLevel"));
            RestartAtLastCheckPoint(runner, game);
            // The level counts as won once currentLevel becomes level + 1. The limit of 1500
            // covers the run from the last checkpoint to the end building.
            runner.RunUntil(() => (int)GameRunner.Field(game, "currentLevel") == level + 1 ? game : null, "level " + level + " won", 1500);
        }

        [Fact]
        public void TheTutorialTeachesItsLessonsThenStartsLevelOne()
        {
            using (var runner = new GameRunner(trial: false))
            {
                // With trial off, no progress file and no Down presses, the game starts in the
                // tutorial, as asserted next.
                SinglePlayer game = Start(runner, 0);
                Assert.Equal(SinglePlayer.levelState.Tutorial, game.currentLevelState);
                List<string> seen = new List<string>();
                while (game.currentLevelState == SinglePlayer.levelState.Tutorial)
                {
                    // Each poll returns an empty Event once the state becomes Level. While
                    // eventHandled is set, it returns the first active event from EventsManager's
                    // private static events list. Otherwise it returns null, which keeps waiting.
                    Event lesson = runner.RunUntil(() => game.currentLevelState == SinglePlayer.levelState.Level ? new Event() :
                        game.eventHandled ? ((List<Event>)typeof(EventsManager).GetField("events", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).FirstOrDefault(e => e.active) : null, "a lesson", 900);
                    // A null instructions marks the empty Event from the poll above, so the loop
                    // ends when the tutorial hands over to the level.
                    if (lesson.instructions == null)
                        break;
                    // A lesson can be returned again on a later pass, so seen may hold repeats;
                    // the assertion below compares its distinct entries.
                    seen.Add(lesson.instructions);
                    // The lesson's own DeActiveButton1 is pressed, and the lesson must then be
                    // inactive.
                    runner.Press(0, lesson.DeActiveButton1.ToString());
                    Assert.False(lesson.active);
                    //the wall jump itself is not played here: the level goes on from the checkpoint on top of the wall
                    if (lesson.DeActiveButton1 == Microsoft.Xna.Framework.Input.Buttons.DPadLeft)
                        RestartAtLastCheckPoint(runner, game);
                }
                // Assert.Equal compares the two sequences element by element, so the lessons must
                // have appeared in this order.
                Assert.Equal(new[] { "Use A Button to jump", "Press A two times for double jump", "Hold A to jump higher", "Use RT button to slide",
                    "Use X Button to throw knives", "Use LB to slow down when slowing bar is full", "Use RB to boost when you have full energy",
                    "First jump toward the building", "Then Hold left on the d-pad or left stick", "You are ready, catch the thief !" }, seen.Distinct());
                Assert.Equal(1, GameRunner.Field(game, "currentLevel"));
                runner.RunUntil(() => ScrollingLevel.Me.levelLength > 0 ? game : null, "level 1", 900);
            }
        }

        [Fact]
        public void ADeathRestartsAtTheCheckPointAndTheWonLevelIsSavedForTheMenu()
        {
            // saves is kept outside the first using block, so the second GameRunner can reopen the
            // same save folder after the first is disposed.
            string saves;
            using (var runner = new GameRunner())
            {
                saves = runner.Saves;
                SinglePlayer game = Start(runner, 0);
                //nothing pressed: he passes the first checkpoint and falls into the first gap
                CheckPointsManager manager = CheckPoints(game);
                // This is the level built at start; a different ScrollingLevel.Me later marks the
                // restart after the fall.
                ScrollingLevel before = ScrollingLevel.Me;
                //he hits the next roof's wall: the level stands still while he falls
                runner.RunUntil(() => Player.Me.CollisionWithBuilding ? "" : null, "the wall", 900);
                // GetMoved is sampled on the wall hit and again 10 frames later. Equal values show
                // that the level stopped scrolling.
                float moved = ScrollingLevel.Me.GetMoved();
                runner.Frames(10);
                Assert.Equal(moved, ScrollingLevel.Me.GetMoved());
                runner.RunUntil(() => ScrollingLevel.Me != before ? before : null, "death", 900);
                // Index 0 is the first checkpoint, saved by the game itself when he ran past it.
                Assert.Equal(0, manager.savePoint.index);
                // The restart may place the scroll up to 300 short of the saved levelMoved, but
                // not past it.
                Assert.InRange(ScrollingLevel.Me.GetMoved(), manager.savePoint.levelMoved - 300, manager.savePoint.levelMoved);
                // The restarted level has to reach Playing again before WinLevel saves another
                // checkpoint.
                WaitPlaying(runner, game);

                WinLevel(runner, game, 1);
                // Winning level 1 writes 2, the next level, as the achieved progress.
                Assert.Equal("2", File.ReadAllText(Path.Combine(saves, "AchievedLevel", "achievedLevel.BAC")).Trim());
            }
            // A second game on the same folder shows that the progress is read back when the level
            // list opens.
            using (var runner = new GameRunner(saves: saves))
            {
                SingleplayerMenu menu = runner.Choose<SingleplayerMenu>(0);
                Assert.Equal(2, GameRunner.Field(menu, "achievedLevel"));
            }
        }

        [Fact]
        public void TheTrialOffersTheMarketplaceForLevelFourAndStopsWhenLevelThreeIsWon()
        {
            using (var runner = new GameRunner(trial: true))
            {
                Directory.CreateDirectory(Path.Combine(runner.Saves, "AchievedLevel"));
                // Progress 4 makes level 4 selectable. Three Downs select it, but ten frames after
                // A no SinglePlayer has started in the trial.
                File.WriteAllText(Path.Combine(runner.Saves, "AchievedLevel", "achievedLevel.BAC"), "4\n");
                runner.Choose<SingleplayerMenu>(0);
                for (int i = 0; i < 3; i++)
                    runner.Press(0, "DPadDown");
                runner.Press(0, "A");
                runner.Frames(10);
                Assert.Null(runner.Screen<SinglePlayer>());
                // Up moves back to level 3, which the trial does start.
                runner.Press(0, "DPadUp");
                runner.Press(0, "A");
                SinglePlayer game = runner.RunUntil<SinglePlayer>();
                WaitPlaying(runner, game);
                WinLevel(runner, game, 3);
                MainMenu menu = runner.RunUntil<MainMenu>();
                Assert.Null(runner.Screen<SinglePlayer>());
                // After level 3 is won in the trial, the main menu comes back in its ShowMessage
                // state rather than level 4 starting.
                Assert.Equal("ShowMessage", GameRunner.Field(menu, "currentState").ToString());
            }
        }

        [Fact]
        public void WinningLevelTenShowsTheWonScreen()
        {
            using (var runner = new GameRunner(trial: false))
            {
                // Ten Downs with progress 10 start level 10; winning it must lead to the Won
                // screen.
                SinglePlayer game = Start(runner, 10, achievedLevel: 10);
                WinLevel(runner, game, 10);
                runner.RunUntil<Won>();
            }
        }

        /// <summary>Waits until the thief can jump and the moment has come, then jumps as high as the pad allows (a second press right after the first makes it a double jump).</summary>
        static void JumpWhen(GameRunner runner, Func<float, bool> moment, bool doubleJump)
        {
            // The jump waits until he is on the ground and not rising (a Y velocity of 0 or more),
            // and until moment accepts the running texture's X.
            runner.RunUntil(() => CollisionManager.onGroundDistance() && Player.Me.GetVelocty().Y >= 0 && moment(Player.Me.GetRunningTexture().position.X) ? "" : null, "the moment to jump");
            // A is held for 8 frames to reach the higher jump, then released.
            runner.Pad("0 A 1");
            runner.Frames(8);
            runner.Pad("0 A 0");
            if (doubleJump)
            {
                // Two frames after the release, a fresh press of A gives the second jump.
                runner.Frames(2);
                runner.Press(0, "A");
            }
        }

        [Fact]
        public void AfterARestartAtItsSecondCheckPointLevelTensRocketIsJumpedAndSoIsTheGapAfterIt()
        {
            using (var runner = new GameRunner(trial: false))
            {
                SinglePlayer game = Start(runner, 10, achievedLevel: 10);
                RestartAtLastCheckPoint(runner, game, 1);
                WaitPlaying(runner, game);
                //one update a frame, so that each jump starts where it is asked for
                runner.Game.MaxElapsedTime = runner.Game.TargetElapsedTime;
                // roof is the first block whose right edge is still ahead of the player, and next
                // is the block after it, beyond the gap.
                List<Block> roofs = ScrollingLevel.Me.GetBlocks();
                Block roof = roofs.First(b => b.rectangle.Right > Player.Me.GetPosition().X), next = roofs[roofs.IndexOf(roof) + 1];
                Cop cop = CopsManager.Me.GetCops().First(c => c.rectangle.X > Player.Me.GetPosition().X);
                // Single also asserts that level 10 has exactly one rocket.
                Rocket rocket = RocketManager.Me.GetRockets().Single();

                //he comes back without knives: a full jump over the cop, then a double jump while the rocket is still some 300 ahead
                JumpWhen(runner, x => cop.rectangle.X - x < 200, false);
                JumpWhen(runner, x => rocket.rectangle.X - x < 330, true);
                // The last jump starts within 150 of roof's right edge and clears the gap to next.
                JumpWhen(runner, x => roof.rectangle.Right - x < 150, true);
                // Landing counts once next's left edge is behind the player and he is on the
                // ground, with a limit of 300.
                runner.RunUntil(() => next.rectangle.X < Player.Me.GetPosition().X && CollisionManager.onGround() ? "" : null, "on the roof after the gap", 300);
                Assert.True(rocket.crashed);
                Assert.False(Player.Me.die || Player.Me.CollisionWithBuilding);
            }
        }

        [Fact]
        public void OnLevelSevenTheThiefSlidesUnderThePlane()
        {
            using (var runner = new GameRunner(trial: false))
            {
                Start(runner, 7, achievedLevel: 7);
                runner.Game.MaxElapsedTime = runner.Game.TargetElapsedTime;
                // The first block whose right edge lies more than 1000 past the player is the roof
                // whose gap the double jump clears.
                Block roof = ScrollingLevel.Me.GetBlocks().First(b => b.rectangle.Right > Player.Me.GetPosition().X + 1000);
                Cop cop = CopsManager.Me.GetCops().First();
                Plane plane = PlaneManager.Me.GetPlanes().Single();

                //a jump over the cop, a double jump over the gap, then the slide once the plane flies some 340 ahead: sliding, his box passes under it
                JumpWhen(runner, x => cop.rectangle.X - x < 200, false);
                JumpWhen(runner, x => roof.rectangle.Right - x < 150, true);
                // The distance is measured from the running texture's X, like the moments in
                // JumpWhen, not from GetPosition.
                runner.RunUntil(() => plane.rectangle.X - Player.Me.GetRunningTexture().position.X < 340 ? "" : null, "the plane near", 600);
                Act(runner, "RightTrigger", () => Player.Me.GetCurrentState() == Player.TextureStates.dash);
                // The wait also ends on death, so a failed slide fails the assertion below instead
                // of running into the limit.
                runner.RunUntil(() => Player.Me.die || plane.rectangle.Right < Player.Me.GetPosition().X ? "" : null, "the plane behind", 300);
                Assert.False(Player.Me.die || Player.Me.CollisionWithBuilding);
            }
        }

        [Fact]
        public void AnEvenLevelStartsWithTheJumpOutOfTheWindowOntoTheFirstRoof()
        {
            using (var runner = new GameRunner(trial: false))
            {
                //he runs inside the start building, breaks its glass and jumps out
                SinglePlayer game = Start(runner, 2, achievedLevel: 2);
                // Block 0 is the start building he runs through; index 1 is the first roof.
                Block firstRoof = ScrollingLevel.Me.GetBlocks()[1];
                runner.RunUntil(() => firstRoof.rectangle.X < Player.Me.GetPosition().X && CollisionManager.onGround() && Player.Me.GetVelocty().Y == 0 ? game : null,
                    "on the first roof", 300);
                DrateDex.AnimateTexture running = Player.Me.GetRunningTexture();
                // Feet Y is the texture's top plus SourceHeight minus heightDecrease. For example,
                // 400 + 120 - 20 = 500, which must lie within 2 of the roof's top.
                float feet = running.position.Y + running.SourceHeight - running.heightDecrease;
                Assert.InRange(feet, firstRoof.rectangle.Y - 2, firstRoof.rectangle.Y + 2);
                Assert.False(Player.Me.die || Player.Me.CollisionWithBuilding);
            }
        }

        [Fact]
        public void ThePauseMenuReturnsShowsTheControlsAndExits()
        {
            using (var runner = new GameRunner())
            {
                SinglePlayer game = Start(runner, 0);
                // Detaching pad 0 pauses the game within 3 frames; two A presses on pad 1 leave it
                // unpaused.
                runner.Pad("0 detach");
                runner.Frames(3);
                Assert.True(BaseGame.Me.GamePaused());
                runner.Press(1, "A");
                runner.Press(1, "A");
                Assert.False(BaseGame.Me.GamePaused());

                // Attaching pad 0 and detaching pad 1 pauses the game again. Pad 0 then presses A,
                // Down and A, which opens ControlsMenu.
                runner.Pad("0 attach", "1 detach");
                runner.Frames(3);
                runner.Press(0, "A");
                runner.Press(0, "DPadDown");
                runner.Press(0, "A");
                runner.RunUntil<ControlsMenu>();
                // B leaves the controls for the same SinglePlayer, which is still paused, not for
                // the main menu.
                runner.Press(0, "B");
                runner.Pad("1 attach");
                Assert.Null(runner.Screen<ControlsMenu>());
                Assert.Same(game, runner.Screen<SinglePlayer>());
                Assert.True(BaseGame.Me.GamePaused());

                // Down and A in the pause menu then end the game and return to MainMenu.
                runner.Press(0, "DPadDown");
                runner.Press(0, "A");
                runner.RunUntil<MainMenu>();
                Assert.Null(runner.Screen<SinglePlayer>());
            }
        }
        /// <summary>Holds a button of pad 0 until the player shows he acted on it.</summary>
        static void Act(GameRunner runner, string button, Func<bool> acted)
        {
            // The button stays held while the condition is polled, up to 300, so an action that
            // begins a few updates later is still seen. The button is released only afterwards.
            runner.Pad("0 " + button + " 1");
            runner.RunUntil(() => acted() ? "" : null, button + " acted on", 300);
            runner.Pad("0 " + button + " 0");
        }

        static void RunningAgain(GameRunner runner)
        {
            // Running again means the move state at usual speed. Each action below waits for it,
            // so that the previous action has ended first.
            runner.RunUntil(() => Player.Me.GetCurrentState() == Player.TextureStates.move && Player.Me.GetSpeedState() == Player.MovingStates.usual ? "" : null, "running", 600);
        }

        [Fact]
        public void ThePadMakesThePlayerJumpSlideThrowBoostAndSlowDown()
        {
            using (var runner = new GameRunner(trial: false))
            {
                SinglePlayer game = Start(runner, 1);
                //a long first roof with nothing on or after it, so that he stays on it meanwhile
                List<Block> roofs = ScrollingLevel.Me.GetBlocks();
                roofs[1].rectangle.Width = 100000;
                roofs.RemoveRange(2, roofs.Count - 2);
                ConstraintsManager.Me.GetConstraints().Clear();
                CopsManager.Me.GetCops().Clear();
                PlaneManager.Me.GetPlanes().Clear();
                RocketManager.Me.GetRockets().Clear();
                RunningAgain(runner);
                // A negative Y velocity means he is rising, so the jump began.
                Act(runner, "A", () => Player.Me.GetVelocty().Y < 0);
                RunningAgain(runner);
                Act(runner, "RightTrigger", () => Player.Me.GetCurrentState() == Player.TextureStates.dash);
                RunningAgain(runner);
                // Three knives are given so that the throw can happen.
                Player.Me.SetKnives(3);
                Act(runner, "X", () => Player.Me.GetCurrentState() == Player.TextureStates.throwing);
                RunningAgain(runner);

                //at full speed the level speeds up no more: the boost gives back the speed and the running pace it changed
                ScrollingLevel.Me.speed = game.MaxSpeed;
                // pace is the running animation's speed before the boost. It must come back to
                // this value to 4 decimal places.
                float pace = Player.Me.GetRunningTexture().Speed;
                // Energy is set to 100, the full bar the boost needs, and is dropped to 1 once he
                // is fast.
                EnergyBarsManager.Me.value = 100;
                Act(runner, "RightShoulder", () => Player.Me.GetSpeedState() == Player.MovingStates.fast);
                EnergyBarsManager.Me.value = 1;
                RunningAgain(runner);
                Assert.Equal(pace, Player.Me.GetRunningTexture().Speed, 4);
                Assert.Equal(game.MaxSpeed, ScrollingLevel.Me.speed);

                //slowing down while sliding: the slide ends first, and takes its own speed with it
                Act(runner, "RightTrigger", () => Player.Me.GetCurrentState() == Player.TextureStates.dash);
                // Fill gives the full slowing bar that LB needs.
                SlowingBar.Me.Fill();
                Act(runner, "LeftShoulder", () => Player.Me.GetSpeedState() == Player.MovingStates.slow);
                // Right after the slow-down starts he is still in dash, so LB does not cut the
                // slide short.
                Assert.Equal(Player.TextureStates.dash, Player.Me.GetCurrentState());
                RunningAgain(runner);
                // Back at MaxSpeed after both have ended, so no speed change from the slide or the
                // slow-down is left over.
                Assert.Equal(game.MaxSpeed, ScrollingLevel.Me.speed);
                Assert.Same(game, runner.Screen<SinglePlayer>());
                Assert.False(Player.Me.die);
            }
        }
    }
}
