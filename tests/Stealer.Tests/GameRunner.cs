using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Stealer.Tests
{
    /// <summary>
    /// Runs the real game frame by frame in this process (under Xvfb), with its saves in a folder of its own,
    /// two pads of the stand-in controller (stubs/virtualpad) and the X server's keyboard.
    /// </summary>
    public sealed class GameRunner : IDisposable
    {
        /// <summary>
        /// The pipe is named by process id, so test processes running at once do not share a pipe.
        /// </summary>
        static readonly string PadPipe = Path.Combine(Path.GetTempPath(), "stealer-tests-pad-" + Environment.ProcessId);

        [DllImport("libc")]
        static extern int setenv(string name, string value, int overwrite);

        /// <summary>
        /// setenv changes the native environment. .NET's own setter on Unix changes only the
        /// managed copy. The variables are set before the library is loaded so it can find them.
        /// </summary>
        static GameRunner()
        {
            setenv("VIRTUALPAD_PIPE", PadPipe, 1);
            setenv("VIRTUALPAD_COUNT", "2", 1);
            NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, "virtualpad.so"));
        }

        public readonly BaseGame Game;
        public readonly string Saves;

        public GameRunner(bool trial = true, string saves = null)
        {
            // Trial mode and the storage root are static and must be set before the game is built.
            Guide.IsTrialMode = trial;
            Saves = saves ?? Path.Combine(Path.GetTempPath(), "stealer-tests-" + Guid.NewGuid());
            StorageDevice.Root = Saves;
            //MonoGame shuts its sound down with a Game and would not start it again for the next one
            FieldInfo soundState = typeof(SoundEffect).GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static);
            soundState.SetValue(null, Enum.Parse(soundState.FieldType, "NotInitialized"));
            Game = new BaseGame();
        }

        static readonly Assembly MonoGame = typeof(Microsoft.Xna.Framework.Game).Assembly;
        /// <summary>
        /// Runs the actions other threads queued for the game thread, as MonoGame's loop does after
        /// each frame.
        /// </summary>
        static readonly MethodInfo RunQueuedActions = MonoGame.GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Static);
        MethodInfo pumpEvents;
        object platform;

        /// <summary>One frame as MonoGame's own run loop makes it: the window's events, Update and Draw, then what other threads queued.</summary>
        public void Frame()
        {
            // The first call lets RunOneFrame do MonoGame's start-up. It then finds the SDL event
            // pump so later frames can be driven by hand.
            if (platform == null)
            {
                Game.RunOneFrame();
                platform = typeof(Microsoft.Xna.Framework.Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
                pumpEvents = platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance);
                ((Delegate)MonoGame.GetType("Sdl+Window").GetField("Show").GetValue(null)).DynamicInvoke(Game.Window.Handle);
                //the stand-in pads are plugged into each new game's SDL (the first game's get plugged in by themselves)
                Pad("0 attach", "1 attach");
                // Waits up to 600 frames for both pads to be connected.
                RunUntil(() => DrateDex.controller.IsConnected(0) && DrateDex.controller.IsConnected(1) ? "" : null, "the pads", 600);
                return;
            }
            // Same order as the game's own loop: window events, then Update and Draw, then queued
            // actions.
            pumpEvents.Invoke(platform, null);
            Game.Tick();
            RunQueuedActions.Invoke(null, null);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Frame();
        }

        /// <summary>Runs frames until a screen of that type is running; fails after the limit.</summary>
        public T RunUntil<T>(int limit = 600) where T : class
        {
            return RunUntil(() => Screen<T>(), typeof(T).Name, limit);
        }

        public T RunUntil<T>(Func<T> found, string what, int limit = 600) where T : class
        {
            // The condition is checked before each frame, so one that already holds costs no
            // frame.
            for (int i = 0; i < limit; i++)
            {
                T result = found();
                if (result != null)
                    return result;
                Frame();
            }
            throw new Xunit.Sdk.XunitException(what + " did not come within " + limit + " frames; running: " +
                string.Join(", ", Game.Components.Select(c => c.GetType().Name)));
        }

        /// <summary>A private field of the game's (or MonoGame's) objects, as the tests look into them.</summary>
        public static object Field(object o, string name)
        {
            // Walks up the base classes, because a derived type does not return its bases' private
            // fields.
            for (Type type = o.GetType(); ; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (field != null)
                    return field.GetValue(o);
            }
        }

        /// <summary>From the main menu, chooses its entry (0 Singleplayer … 5 Exit) with pad 0, until that screen runs.</summary>
        public T Choose<T>(int entry) where T : class
        {
            RunUntil<MainMenu>();
            for (int i = 0; i < entry; i++)
                Press(0, "DPadDown");
            Press(0, "A");
            return RunUntil<T>();
        }

        public T Screen<T>() where T : class
        {
            return Game.Components.OfType<T>().FirstOrDefault();
        }

        /// <summary>Sends lines to the stand-in pads (e.g. "0 A 1") while the game keeps running.</summary>
        public void Pad(params string[] lines)
        {
            Task write = Task.Run(() => File.WriteAllText(PadPipe, string.Join("\n", lines) + "\n"));
            while (!write.IsCompleted)
                Frame();
            write.Wait();
        }

        /// <summary>Presses and releases a button of a pad (its XNA name), each held until the game has seen it.</summary>
        public void Press(int pad, string button)
        {
            Buttons pressed = (Buttons)Enum.Parse(typeof(Buttons), button);
            Pad(pad + " " + button + " 1");
            // The button is held until GamePad reports it, then for one more frame so the game's
            // Update sees it.
            RunUntil(() => GamePad.GetState(pad).IsButtonDown(pressed) ? "" : null, button + " down on pad " + pad, 200);
            Frame();
            Pad(pad + " " + button + " 0");
            RunUntil(() => GamePad.GetState(pad).IsButtonUp(pressed) ? "" : null, button + " up on pad " + pad, 200);
            Frame();
        }

        /// <summary>Presses and releases a key of the X server's keyboard, then lets the game see both.</summary>
        public void Key(string key)
        {
            // Frames on either side let the game see the key down and the key up as separate
            // states.
            Frames(2);
            using (Process xdotool = Process.Start("xdotool", "keydown " + key))
                xdotool.WaitForExit();
            Frames(5);
            using (Process xdotool = Process.Start("xdotool", "keyup " + key))
                xdotool.WaitForExit();
            Frames(5);
        }

        public void Dispose()
        {
            //unplug the pads while SDL still runs: SDL_Quit would free them under the stand-in's feet
            if (platform != null)
            {
                Pad("0 detach", "1 detach");
                RunUntil(() => DrateDex.controller.IsConnected(0) || DrateDex.controller.IsConnected(1) ? null : "", "the pads unplugged", 600);
            }
            Game.Dispose();
        }
    }
}
