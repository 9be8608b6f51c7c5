using System;
using System.Diagnostics;
using DrateDex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Stealer.Tests
{
    /// <summary>The DrateDex classes the game itself never calls, run in the real game as a caller would.</summary>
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
                for (; clock.Elapsed < TimeSpan.FromSeconds(3); frames++)
                    runner.Frame();
                double perSecond = frames / clock.Elapsed.TotalSeconds;
                Assert.InRange(fps.FrameRate, perSecond * 0.5, perSecond * 2 + 1);
            }
        }

        static void Xdotool(string args)
        {
            using (Process xdotool = Process.Start("xdotool", args))
                xdotool.WaitForExit();
        }

        static void RunUntil(GameRunner runner, Func<bool> seen)
        {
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
                Vector2 first = AMouse.Position();

                Xdotool("mousemove_relative 50 60");
                RunUntil(runner, () => AMouse.Position() != first);
                Assert.Equal(new Vector2(50, 60), AMouse.Position() - first);
                Assert.Equal(first, AMouse.LastPosition());

                Xdotool("mousedown 1");
                RunUntil(runner, AMouse.LeftButtonPressed);
                Assert.True(AMouse.LeftButtonFrame());
                Assert.False(AMouse.RightButtonPressed());
                runner.Frame();
                AMouse.Update();
                Assert.True(AMouse.LeftButtonPressed());
                Assert.False(AMouse.LeftButtonFrame());

                Xdotool("mouseup 1");
                RunUntil(runner, AMouse.LeftButtonRealesed);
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
                Assert.True(collisions.Collision(Vector2.Zero, "Cop", new Vector2(cop.Width - 1, cop.Height - 1), "bar"));
                //a texture of the library and an ITexture
                Assert.False(collisions.Collision(box, new Vector2(100 - bar.Width, 100), "bar"));
                Assert.True(collisions.Collision(box, new Vector2(109, 119), "bar"));
                //an ITexture and a rectangle
                Assert.False(collisions.Collision(box, new Vector2(100, 120), 5, 5));
                Assert.True(collisions.Collision(box, new Vector2(95, 95), 6, 6));
            }
        }
    }
}
