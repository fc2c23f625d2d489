/*
 * Starts the real Game on a thread of its own, as Program.Main does, under the X display that the
 * test command provides, and drives it as a player would: real pointer and key presses through
 * xdotool. Tests look at the screens between frames, on the game's own thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Quadrilatering.Screens;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Quadrilatering.Tests
{
    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }

    public sealed class GameFixture : IDisposable
    {
        readonly ConcurrentQueue<Action> work = new ConcurrentQueue<Action>();
        readonly Thread thread;
        readonly string window;
        internal Game Game;
        internal ScreenManager Manager;
        internal GameScreen[] StartScreens;

        public GameFixture()
        {
            var started = new TaskCompletionSource<bool>();
            thread = new Thread(() =>
            {
                try
                {
                    using (Game = new Game())
                    {
                        Manager = Game.Components.OfType<ScreenManager>().Single();
                        Game.Components.Add(new WorkRunner(Game, work));
                        started.SetResult(true);
                        Game.Run();
                    }
                }
                catch (Exception e)
                {
                    started.TrySetException(e);
                }
            });
            thread.Start();
            started.Task.Wait();
            window = Xdo("search --sync --onlyvisible --pid " + Environment.ProcessId);
            Xdo("windowfocus --sync " + window);
            StartScreens = Do(() => Manager.GetScreens());
        }

        public void Dispose()
        {
            work.Enqueue(() => Game.Exit());
            thread.Join(10000);
        }

        class WorkRunner : GameComponent
        {
            readonly ConcurrentQueue<Action> work;

            public WorkRunner(Microsoft.Xna.Framework.Game game, ConcurrentQueue<Action> work) : base(game)
            {
                this.work = work;
            }

            public override void Update(GameTime gameTime)
            {
                while (work.TryDequeue(out Action action))
                    action();
            }
        }

        /// <summary>
        /// Runs f on the game's thread after the screens' next update.
        /// </summary>
        internal T Do<T>(Func<T> f)
        {
            var result = new TaskCompletionSource<T>();
            work.Enqueue(() =>
            {
                try { result.SetResult(f()); }
                catch (Exception e) { result.SetException(e); }
            });
            Assert.True(result.Task.Wait(10000), "the game stopped running");
            return result.Task.Result;
        }

        internal void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Do(() => 0);
        }

        internal void WaitFor(Func<bool> condition, double seconds)
        {
            var clock = Stopwatch.StartNew();
            while (!Do(condition))
                Assert.True(clock.Elapsed.TotalSeconds < seconds, "waited in vain");
        }

        internal GameScreen Top
        {
            get { return Do(() => Manager.GetScreens().Last()); }
        }

        /// <summary>
        /// Leaves only the given screen, as if the game had just moved on to it.
        /// </summary>
        internal void Start(GameScreen screen)
        {
            Do(() =>
            {
                foreach (GameScreen old in Manager.GetScreens())
                    Manager.RemoveScreen(old);
                Manager.AddScreen(screen, null);
                return 0;
            });
            Settle();
        }

        internal void WaitForTop<T>(double seconds = 3) where T : GameScreen
        {
            WaitFor(() => Manager.GetScreens().Length == 1 && Manager.GetScreens()[0] is T, seconds);
        }

        internal void Point(float x, float y)
        {
            Xdo($"mousemove --window {window} {(int)x} {(int)y}");
            Settle();
        }

        internal void Click(float x, float y, int button = 1, int held = 3)
        {
            Point(x, y);
            Press("mousedown " + button, "mouseup " + button, held);
        }

        internal void Key(string key, int held = 3)
        {
            Press($"windowfocus --sync {window} keydown {key}", "keyup " + key, held);
        }

        /// <summary>
        /// Holds a button or key down for about the given number of frames. The game reads keys
        /// from its window's events once a tick, so each step also waits in real time.
        /// </summary>
        void Press(string down, string up, int held)
        {
            Xdo(down);
            Thread.Sleep(held * 17);
            Settle();
            Xdo(up);
            Settle();
        }

        void Settle()
        {
            Thread.Sleep(100);
            Frames(2);
        }

        /// <summary>
        /// Clicks the middle of a menu entry, where MenuScreen laid it out in the last frame.
        /// </summary>
        internal void ClickEntry(MenuScreen menu, int index, int button = 1, int held = 3)
        {
            Vector2 position = Do(() => Entries(menu)[index].Position);
            Click(320, position.Y, button, held);
        }

        internal static IList<MenuEntry> Entries(MenuScreen menu)
        {
            return (IList<MenuEntry>)typeof(MenuScreen).GetProperty("MenuEntries", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu);
        }

        internal static T Field<T>(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
                if (field != null)
                    return (T)field.GetValue(target);
            }
            throw new MissingFieldException(name);
        }

        internal static string Xdo(string arguments)
        {
            using (Process xdotool = Process.Start(new ProcessStartInfo("xdotool", arguments) { RedirectStandardOutput = true }))
            {
                string output = xdotool.StandardOutput.ReadToEnd();
                xdotool.WaitForExit();
                return output.Trim();
            }
        }
    }
}
