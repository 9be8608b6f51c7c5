using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Stealer.Tests
{
    /// <summary>
    /// Runs the real game frame by frame in this process (under Xvfb), with its saves in a folder of its own.
    /// </summary>
    public sealed class GameRunner : IDisposable
    {
        public readonly BaseGame Game;

        public GameRunner(bool trial = true, string saves = null)
        {
            Guide.IsTrialMode = trial;
            StorageDevice.Root = saves ?? Path.Combine(Path.GetTempPath(), "stealer-tests-" + Guid.NewGuid());
            Game = new BaseGame();
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Game.RunOneFrame();
        }

        /// <summary>Runs frames until a screen of that type is running; fails after the limit.</summary>
        public T RunUntil<T>(int limit = 600) where T : class
        {
            for (int i = 0; i < limit; i++)
            {
                T screen = Screen<T>();
                if (screen != null)
                    return screen;
                Game.RunOneFrame();
            }
            throw new Xunit.Sdk.XunitException(typeof(T).Name + " did not come within " + limit + " frames; running: " +
                string.Join(", ", Game.Components.Select(c => c.GetType().Name)));
        }

        public T Screen<T>() where T : class
        {
            return Game.Components.OfType<T>().FirstOrDefault();
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }
}
