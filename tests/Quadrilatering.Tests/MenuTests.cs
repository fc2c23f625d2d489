/*
 * The start, the main menu and the game settings, driven by pointer and keys.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Quadrilatering.Screens;
using Xunit;

namespace Quadrilatering.Tests
{
    /// <summary>
    /// Classes in the "game" collection do not run in parallel with one another under xUnit. This
    /// matters because each of them drives the one game held by the GameFixture that is injected
    /// into its constructor.
    /// </summary>
    [Collection("game")]
    public class MenuTests
    {
        readonly GameFixture game;

        public MenuTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void StartShowsTheMainMenuInA640Window()
        {
            // Exactly one screen must have been started on launch, and that screen must be the
            // main menu, with its three entries in this order.
            MainMenuScreen menu = Assert.IsType<MainMenuScreen>(Assert.Single(game.StartScreens));
            Assert.Equal(new[] { "Play game", "Keyboard mode", "Exit" }, GameFixture.Entries(menu).Select(entry => entry.Text));
            // The window is expected to be square, 640 by 640. This matches the area that the
            // round screens in RoundTests are built with.
            Assert.Equal(new Microsoft.Xna.Framework.Rectangle(0, 0, 640, 640), game.Do(() => game.Game.GraphicsDevice.Viewport.Bounds));
            // Private fields are read by name through reflection. Renaming menuTitle, menuCursor
            // or selectedEntry in MainMenuScreen therefore breaks these tests at run time rather
            // than at build time.
            Assert.Equal("Quadrilatering", GameFixture.Field<string>(menu, "menuTitle"));
            Assert.NotNull(GameFixture.Field<object>(menu, "menuCursor"));
        }

        [Fact]
        public void KeysWrapAndEnterOpensKeyboardMode()
        {
            MainMenuScreen menu = new MainMenuScreen();
            // The pointer is put at (320, 10) before the menu appears, the same point that
            // QuitTests moves to. Its position stays fixed while the keys move the selection.
            game.Point(320, 10);
            game.Start(menu);

            // The selection starts on entry 0, so Up wraps to the last of the three entries, index
            // 2.
            game.Key("Up");
            Assert.Equal(2, game.Do(() => GameFixture.Field<int>(menu, "selectedEntry")));
            // From index 2, Down wraps to 0, and a second Down gives 1, "Keyboard mode", which
            // Return then opens as a QuadScreen.
            game.Key("Down");
            game.Key("Down");
            Assert.Equal(1, game.Do(() => GameFixture.Field<int>(menu, "selectedEntry")));
            game.Key("Return");
            game.WaitForTop<QuadScreen>();
        }

        [Fact]
        public void ClickOnPlayGameOpensTheSettings()
        {
            MainMenuScreen menu = new MainMenuScreen();
            game.Start(menu);

            // Entry 0, "Play game", leads to the settings screen rather than straight into a
            // round.
            game.ClickEntry(menu, 0);
            game.WaitForTop<GameSettingsMenuScreen>();
        }

        [Fact]
        public void ExitAndRightClickAskAndCancelStays()
        {
            MainMenuScreen menu = new MainMenuScreen();
            game.Start(menu);

            // Entry 2, "Exit", puts up a confirmation box instead of quitting at once.
            game.ClickEntry(menu, 2);
            Assert.IsType<MessageBoxScreen>(game.Top);
            // Button 3 cancels the box. The menu must be left as the only screen and must have its
            // focus back.
            game.Click(320, 10, 3);
            game.WaitFor(() => game.Manager.GetScreens().Length == 1 && menu.IsActive, 2);

            // Button 3 pressed on the menu itself asks the same question. Escape then cancels it
            // just as button 3 did.
            game.Click(320, 10, 3);
            Assert.IsType<MessageBoxScreen>(game.Top);
            game.Key("Escape");
            game.WaitFor(() => game.Manager.GetScreens().Length == 1 && menu.IsActive, 2);
        }

        [Fact]
        public void SettingsStepWithinTheirLimitsAndStartTheRound()
        {
            GameSettingsMenuScreen settings = new GameSettingsMenuScreen();
            game.Start(settings);
            MenuEntry balls = GameFixture.Entries(settings)[0];
            MenuEntry speed = GameFixture.Entries(settings)[1];

            // The labels show that the count runs from 1 to 8, so any start is at most seven steps
            // from either limit. Eight presses of button 3 therefore always reach 1 and prove the
            // count holds there instead of going below.
            for (int i = 0; i < 8; i++)
                game.ClickEntry(settings, 0, 3);
            Assert.Equal("Number of balls: 1", balls.Text);
            // Eight left clicks from 1 reach 8 after seven presses, and the eighth press proves
            // the count stays at 8.
            for (int i = 0; i < 8; i++)
                game.ClickEntry(settings, 0);
            Assert.Equal("Number of balls: 8", balls.Text);
            // Three presses either way must pin the speed at its "Slow" and "Fast" labels.
            for (int i = 0; i < 3; i++)
                game.ClickEntry(settings, 1, 3);
            Assert.Equal("Game speed: Slow", speed.Text);
            for (int i = 0; i < 3; i++)
                game.ClickEntry(settings, 1);
            Assert.Equal("Game speed: Fast", speed.Text);

            // Entry 2 starts the round with the chosen settings. The round stores them in
            // ballCount and gameSpeed, with "Fast" kept as 2.
            game.ClickEntry(settings, 2);
            game.WaitForTop<QuadPhysScreen>();
            QuadPhysScreen round = (QuadPhysScreen)game.Top;
            Assert.Equal(8, GameFixture.Field<int>(round, "ballCount"));
            Assert.Equal(2, GameFixture.Field<int>(round, "gameSpeed"));
        }

        [Fact]
        public void BackToTitleReturnsToTheMainMenu()
        {
            GameSettingsMenuScreen settings = new GameSettingsMenuScreen();
            game.Start(settings);

            // Entry 3 goes back to the title screen.
            game.ClickEntry(settings, 3);
            game.WaitForTop<MainMenuScreen>();
        }
    }

    /// <summary>
    /// This class is not in the "game" collection and it starts a separate process, so the real
    /// exit ends that process only.
    /// </summary>
    public class QuitTests
    {
        /// <summary>
        /// The game as a player starts it, in a process of its own: Exit, then ok, quits it.
        /// </summary>
        [Fact]
        public void ExitOkQuitsTheGame()
        {
            // The game assembly in the test output folder is run through dotnet, as a player would
            // launch it.
            using (Process player = Process.Start("dotnet", Path.Combine(System.AppContext.BaseDirectory, "Quadrilatering.dll")))
            {
                // The strings are xdotool commands. "search --sync" waits until a visible window
                // of the new process appears and returns its id.
                string window = GameFixture.Xdo("search --sync --onlyvisible --pid " + player.Id);
                // The window is focused and the pointer is placed at (320, 10). The 1.5-second
                // sleep gives the main menu time to come on.
                GameFixture.Xdo($"windowfocus --sync {window} mousemove --window {window} 320 10 sleep 1.5");
                // Up wraps from entry 0 to "Exit", and Return opens the confirmation box.
                GameFixture.Xdo("keydown Up sleep 0.1 keyup Up sleep 0.2 keydown Return sleep 0.1 keyup Return sleep 0.5");
                // A left click accepts the box, whereas button 3 in MenuTests cancels it.
                GameFixture.Xdo("mousedown 1 sleep 0.1 mouseup 1");

                // The process must end within ten seconds, and with exit code 0.
                Assert.True(player.WaitForExit(10000));
                Assert.Equal(0, player.ExitCode);
            }
        }
    }
}
