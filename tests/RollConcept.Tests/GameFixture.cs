/*
 * Starts one Game1 on a background thread inside a fresh temporary working folder, and waits until
 * its first Update has set the window title. It then records the starting state and finds the
 * window through xdotool. Tests drive the game by sending xdotool key and mouse commands with
 * short pauses between them, read a screen colour with ImageMagick's import, and read private
 * fields by reflection. Dispose asks the game to exit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using RollConcept;
using Xunit;

namespace RollConcept.Tests
{
    /// <summary>
    /// Runs one real Game1 on the X display, in a new working folder, and drives it with xdotool
    /// as a player would.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        /// <summary>
        /// Resolved against the test binaries' folder, so it does not move when the working folder
        /// changes.
        /// </summary>
        public readonly string ShippedLevel = Path.Combine(AppContext.BaseDirectory, "test.txt");
        public Game1 Game;
        public State FirstState;
        public string Window;

        public GameFixture()
        {
            // The working directory is process-wide, so any relative paths the game uses resolve
            // inside this new temporary folder.
            Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("rollconcept").FullName);
            // A background thread does not keep the test process alive if the game never exits.
            new Thread(() => { Game = new Game1(); Game.Run(); }) { IsBackground = true }.Start();
            // Game1 writes the title in its first Update.
            WaitFor(() => Game?.Window?.Title?.StartsWith("RollConcept - ") == true, 30);
            FirstState = StateManager.currentState;
            // With --sync, xdotool waits until a matching window exists; only the first id it
            // prints is used.
            Window = Xdo("search --sync --name RollConcept").Split('\n')[0];
            Xdo("windowfocus --sync " + Window);
            Xdo("mousemove --window " + Window + " 700 600");
            Thread.Sleep(300);
        }

        public void Dispose()
        {
            Game.Exit();
        }

        public static string Xdo(string arguments)
        {
            return Run("xdotool", arguments);
        }

        public static string Run(string command, string arguments)
        {
            using Process process = Process.Start(new ProcessStartInfo(command, arguments) { RedirectStandardOutput = true });
            // Output is read to the end before waiting, so a full pipe cannot block the child
            // process.
            string output = process.StandardOutput.ReadToEnd().Trim();
            process.WaitForExit();
            return output;
        }

        public static void WaitFor(Func<bool> condition, double seconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                // The deadline is only checked while the condition is false, so a condition that
                // turns true just at the limit still passes.
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
                Thread.Sleep(20);
            }
        }

        public void Press(string key)
        {
            Xdo("keydown " + key);
            Thread.Sleep(60);
            Xdo("keyup " + key);
            Thread.Sleep(60);
        }

        public void Click(int x, int y, int button = 1)
        {
            Xdo("mousemove --window " + Window + " " + x + " " + y);
            Thread.Sleep(60);
            Xdo("mousedown " + button);
            Thread.Sleep(60);
            Xdo("mouseup " + button);
            Thread.Sleep(60);
        }

        /// <summary>
        /// The colour the window shows at a point, as six hex digits.
        /// </summary>
        public string Pixel(int x, int y)
        {
            string text = Run("import", "-window " + Window + " -crop 1x1+" + x + "+" + y + " -depth 8 txt:-");
            return Regex.Match(text, "#([0-9A-F]{6})").Groups[1].Value;
        }

        public void BackToMenu()
        {
            // Escape is sent only when the menu is not already showing; the wait then allows five
            // seconds.
            if (StateManager.currentState != Resources.menuState)
            {
                Press("Escape");
            }
            WaitFor(() => StateManager.currentState == Resources.menuState, 5);
        }

        public static T Field<T>(object owner, string name)
        {
            // Only non-public instance fields declared on the runtime type are found.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }
    }
}
