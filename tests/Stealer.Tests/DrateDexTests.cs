/*
 * Exercises DrateDex types inside a running BaseGame, creating them as any caller would: frame
 * counting, mouse input sent to the X server through xdotool, collision tests, animations that
 * stop, fades, scrolling tiles, drawing part of a sheet and cue state. Each test makes one
 * GameRunner and runs a first frame before building anything, because that frame runs Initialize,
 * which creates the shared SpriteBatch and sound. Results are read from public members where there
 * are any, and otherwise from private fields through GameRunner.Field.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using DrateDex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Stealer.Tests
{
    /// <summary>The DrateDex classes, run in the real game as a caller would: those the game itself never calls, and the rules of those it does.</summary>
    public class DrateDexTests
    {
        [Fact]
        public void FpsCountsTheFramesDrawnInASecond()
        {
            using (var runner = new GameRunner())
            {
                runner.Frame();
                var fps = new FPS(runner.Game);
                runner.Game.Components.Add(fps);
                Stopwatch clock = Stopwatch.StartNew();
                int frames = 0;
                // Frames run as fast as they come for three seconds of wall time.
                for (; clock.Elapsed < TimeSpan.FromSeconds(3); frames++)
                    runner.Frame();
                double perSecond = frames / clock.Elapsed.TotalSeconds;
                // FPS is checked only to within a factor of two: at 60 measured frames a second it
                // may report anything from 30 to 121.
                Assert.InRange(fps.FrameRate, perSecond * 0.5, perSecond * 2 + 1);
            }
        }

        static void Xdotool(string args)
        {
            // Waiting for xdotool to exit means its X event has been sent before the next frame
            // runs.
            using (Process xdotool = Process.Start("xdotool", args))
                xdotool.WaitForExit();
        }

        static void RunUntil(GameRunner runner, Func<bool> seen)
        {
            // AMouse is updated before each check, so a change is seen on the frame it arrives;
            // the wait fails after 60 frames.
            runner.RunUntil(() => { AMouse.Update(); return seen() ? "" : null; }, "the mouse", 60);
        }

        [Fact]
        public void AMouseTellsAPressThisFrameFromAHeldButtonAndFollowsThePointer()
        {
            using (var runner = new GameRunner())
            {
                //SDL's global mouse state (which MonoGame reads) sees XTest's relative moves at once, absolute ones only at the next click
                runner.Frames(3);
                Xdotool("mousemove_relative 1 1");
                runner.Frames(3);
                AMouse.Update();
                // The starting point after the small move; later positions are compared with it
                // rather than with a fixed place.
                Vector2 first = AMouse.Position();

                Xdotool("mousemove_relative 50 60");
                RunUntil(runner, () => AMouse.Position() != first);
                // Only the difference is checked, so wherever the pointer started, a move of (50,
                // 60) must show as exactly that.
                Assert.Equal(new Vector2(50, 60), AMouse.Position() - first);
                // The updates run before the move saw no change, so the position from the update
                // before is still first.
                Assert.Equal(first, AMouse.LastPosition());

                Xdotool("mousedown 1");
                RunUntil(runner, AMouse.LeftButtonPressed);
                // LeftButtonFrame is true only on the update that first sees the press.
                Assert.True(AMouse.LeftButtonFrame());
                Assert.False(AMouse.RightButtonPressed());
                runner.Frame();
                AMouse.Update();
                // One frame and one update later, the button is still held but no longer new.
                Assert.True(AMouse.LeftButtonPressed());
                Assert.False(AMouse.LeftButtonFrame());

                Xdotool("mouseup 1");
                RunUntil(runner, AMouse.LeftButtonRealesed);
                // Once released, the button no longer counts as pressed this frame.
                Assert.False(AMouse.LeftButtonFrame());
            }
        }

        [Fact]
        public void CollisionManagerTellsOverlappingTexturesFromTouchingOnes()
        {
            using (var runner = new GameRunner())
            {
                runner.Frame();
                var textures = new ATexture(runner.Game, BaseGame.spriteBatch, 1920, 1080, runner.Game.Content);
                Texture2D cop = textures.Add("Cop"), bar = textures.Add("bar");
                var collisions = new DrateDex.CollisionManager(textures);
                var box = new ITexture(runner.Game, BaseGame.spriteBatch) { position = new Vector2(100, 100) };
                box.Load(new Texture2D(runner.Game.GraphicsDevice, 10, 20));

                //two textures of the library, side by side, then one pixel into each other
                Assert.False(collisions.Collision(Vector2.Zero, "Cop", new Vector2(cop.Width, 0), "bar"));
                Assert.False(collisions.Collision(Vector2.Zero, "Cop", new Vector2(0, cop.Height), "bar"));
                // Cop spans x 0 to Width - 1, so a bar at exactly Width or Height only touches it,
                // while one at (Width - 1, Height - 1) shares Cop's lower right pixel and
                // collides.
                Assert.True(collisions.Collision(Vector2.Zero, "Cop", new Vector2(cop.Width - 1, cop.Height - 1), "bar"));
                //a texture of the library and an ITexture
                Assert.False(collisions.Collision(box, new Vector2(100 - bar.Width, 100), "bar"));
                // The box covers x 100 to 109 and y 100 to 119, so a bar at (109, 119) overlaps
                // its last pixel, while the bar ending at x 99 does not.
                Assert.True(collisions.Collision(box, new Vector2(109, 119), "bar"));
                //an ITexture and a rectangle
                Assert.False(collisions.Collision(box, new Vector2(100, 120), 5, 5));
                // A 5×5 rectangle at y 120 starts just below the box; a 6×6 one at (95, 95)
                // reaches 100 and takes in the box's first pixel.
                Assert.True(collisions.Collision(box, new Vector2(95, 95), 6, 6));
            }
        }

        [Fact]
        public void AnAnimationThatDoesNotLoopStopsOnItsLastFrameAndSetFrameShowsTheFrameAsked()
        {
            using (var runner = new GameRunner())
            {
                runner.Frame();
                //a sheet of two by two frames of 10 by 10, three of them used, then all four, in both kinds of animation
                foreach (int frames in new[] { 3, 4 })
                {
                    var animation = new AnimateTexture(runner.Game, BaseGame.spriteBatch, 2, 2, 10, 10, 0, false, true, false, 0, 0, frames, null);
                    var sheetAnimation = new AAnimateTexture(2, 2, 10, 10, 0, false, true, false, 0, 0, frames);
                    // Ten updates are more than any of these sheets has frames, so each animation
                    // reaches its end.
                    for (int i = 0; i < 10; i++)
                    {
                        animation.Update(1);
                        sheetAnimation.Update(new GameTime());
                    }
                    Assert.False(animation.playAnimation);
                    Assert.False(sheetAnimation.Active);
                    // The last frame index is frames - 1, laid out two per row: 3 frames end on
                    // index 2 at (0, 10), and 4 frames end on index 3 at (10, 10).
                    Point last = new Point((frames - 1) % 2 * 10, (frames - 1) / 2 * 10);
                    Assert.Equal(last, new Point(animation.SourceX, animation.SourceY));
                    Assert.Equal(last, new Point(sheetAnimation.SourceX, sheetAnimation.SourceY));
                }
                var sheet = new AAnimateTexture(5, 3, 10, 10, 1, true, true, false, 0, 0, 15);
                sheet.SetFrame(2, 1);
                // Frame (2, 1) on 10-pixel frames puts the source at 2 × 10 across and 1 × 10
                // down.
                Assert.Equal(new Point(20, 10), new Point(sheet.SourceX, sheet.SourceY));
            }
        }

        [Fact]
        public void AFadeInEndsWhateverItsStepAndScrollingTilesStaySideBySide()
        {
            using (var runner = new GameRunner())
            {
                runner.Frame();
                //10 does not divide 255
                var fade = new Fade(runner.Game, BaseGame.spriteBatch, runner.Game.GraphicsDevice, 10);
                float now = 0;
                for (int i = 0; i < 30; i++)
                    fade.Update(ref now);
                // Steps of 10 reach 250 after 25 updates and pass 255 on the 26th, so 30 updates
                // leave room for the fade to end.
                Assert.True(fade.Ended());

                //scrolling forwards, each way: a tile that leaves the screen comes back just behind the other
                foreach (ScrollTex.ScrollState state in new[] { ScrollTex.ScrollState.Horizontal, ScrollTex.ScrollState.Vertical })
                {
                    var tiles = new ScrollTex(runner.Game, BaseGame.spriteBatch, 100, 100, state, 60, Vector2.Zero) { Width = 100, Height = 100 };
                    // The array reference is read once, so the assertions see the positions as the
                    // updates change that same array.
                    float[] positions = (float[])GameRunner.Field(tiles, "levelPosition");
                    float halfSecond = 0.5f;
                    for (int i = 0; i < 20; i++)
                    {
                        tiles.Update(ref halfSecond);
                        // After every half-second step the two tiles must be exactly one tile,
                        // 100, apart, including on the update where one wraps behind the other.
                        Assert.Equal(100, Math.Abs(positions[0] - positions[1]));
                    }
                }
            }
        }

        /// <summary>Draws the lower right quarter of the 8×8 white "bar" at 8×8 around (32, 32) of a black 64×64 target, turned a little, with an ATexture of its own on the game's content.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Color[] DrawRotatedQuarter(Game game)
        {
            GraphicsDevice device = game.GraphicsDevice;
            var target = new RenderTarget2D(device, 64, 64);
            // This method is never inlined, so the ATexture made here is unreachable once it
            // returns, and the caller's collection can finalize it.
            var textures = new ATexture(game, BaseGame.spriteBatch, device.PresentationParameters.BackBufferWidth, device.PresentationParameters.BackBufferHeight, game.Content);
            textures.Add("bar");
            device.SetRenderTarget(target);
            device.Clear(Color.Black);
            BaseGame.spriteBatch.Begin();
            textures.Draw("bar", 32, 32, 8, 8, 4, 4, 4, 4, Color.White, 0.001f, 0);
            BaseGame.spriteBatch.End();
            // The target is unbound before its pixels are read back.
            device.SetRenderTarget(null);
            Color[] pixels = new Color[64 * 64];
            target.GetData(pixels);
            return pixels;
        }

        [Fact]
        public void ATextureTurnsAPartOfASheetAroundItsCentreAndLeavesTheGamesContentLoaded()
        {
            using (var runner = new GameRunner())
            {
                runner.RunUntil<MainMenu>();
                // Taken once the main menu is up, so the game's own ATexture has loaded menu.
                Texture2D menu = ((ATexture)GameRunner.Field(runner.Game, "textures")).GetTexture("menu");
                Color[] pixels = DrawRotatedQuarter(runner.Game);
                // A pixel's index is row × 64 + column: the centre (32, 32) is white from the bar,
                // and (20, 20) stays black.
                Assert.Equal(Color.White, pixels[32 * 64 + 32]);
                Assert.Equal(Color.Black, pixels[20 * 64 + 20]);

                //that ATexture is gone: the game's own textures stay
                GC.Collect();
                GC.WaitForPendingFinalizers();
                // Even after the test's ATexture has been collected and finalized, the game's
                // texture from the shared content must not be disposed.
                Assert.False(menu.IsDisposed);
                // A few more frames show that the game still draws with its content.
                runner.Frames(3);
            }
        }

        [Fact]
        public void ACueThatNeverPlayedIsNotPlaying()
        {
            using (var runner = new GameRunner())
            {
                runner.Frame();
                // Asked right after the first frame, before any cue was started.
                Assert.False(BaseGame.Me.sound.CuePlaying("Sliding"));
            }
        }
    }
}
