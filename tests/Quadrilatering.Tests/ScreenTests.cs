/*
 * The screen framework as the game joins it: transitions, focus, popups, loading and input.
 */
using Quadrilatering.Screens;
using Xunit;

namespace Quadrilatering.Tests
{
    [Collection("game")]
    public class ScreenTests
    {
        readonly GameFixture game;

        public ScreenTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void ScreensComeOnAndLoadingSwapsThemOnceTheOldAreGone()
        {
            MainMenuScreen menu = new MainMenuScreen();
            game.Start(menu);
            // Just after Start the menu is still coming on. TransitionPosition falls from 1 toward
            // 0, and it is back at 1 once the screen has gone off, so 0.5 to 0.99 shows a
            // transition that has only begun.
            Assert.Equal(ScreenState.TransitionOn, menu.ScreenState);
            Assert.InRange(menu.TransitionPosition, 0.5f, 0.99f);
            game.WaitFor(() => menu.ScreenState == ScreenState.Active && menu.TransitionAlpha == 1, 2);

            GameSettingsMenuScreen settings = new GameSettingsMenuScreen();
            // Loading puts the loading screen on top while the menu is still going off.
            game.Do(() => { LoadingScreen.Load(game.Manager, true, null, settings); return 0; });
            game.Frames(3);
            Assert.Equal(ScreenState.TransitionOff, menu.ScreenState);
            Assert.IsType<LoadingScreen>(game.Top);

            // The settings screen appears only after the menu has fully gone, as the
            // TransitionPosition of 1 shows.
            game.WaitForTop<GameSettingsMenuScreen>();
            Assert.Same(settings, game.Top);
            Assert.Equal(1, menu.TransitionPosition);
        }

        [Fact]
        public void APopupLeavesTheScreenBeneathDrawnWithoutFocus()
        {
            MainMenuScreen menu = new MainMenuScreen();
            game.Point(320, 10);
            game.Start(menu);
            game.WaitFor(() => menu.ScreenState == ScreenState.Active, 2);
            // A popup takes focus from the menu, so IsActive is false, while the menu's
            // ScreenState stays Active. The Down key therefore no longer reaches it, and the
            // selection stays at 0.
            game.Do(() => { game.Manager.AddScreen(new MessageBoxScreen("?"), null); return 0; });
            game.Frames(3);

            Assert.False(game.Do(() => menu.IsActive));
            Assert.Equal(ScreenState.Active, game.Do(() => menu.ScreenState));
            game.Key("Down");
            Assert.Equal(0, game.Do(() => GameFixture.Field<int>(menu, "selectedEntry")));
        }

        [Fact]
        public void AHeldButtonOrKeyStepsAnOptionOnce()
        {
            GameSettingsMenuScreen settings = new GameSettingsMenuScreen();
            game.Start(settings);
            MenuEntry balls = GameFixture.Entries(settings)[0];
            // One step down with button 3 first, and the count is read back from the label as the
            // baseline.
            game.ClickEntry(settings, 0, 3);
            int count = int.Parse(balls.Text.Substring("Number of balls: ".Length));

            // A left press held for 20 must step the count once, not once per frame. Holding Right
            // for 20 likewise adds exactly one more.
            game.ClickEntry(settings, 0, 1, 20);
            Assert.Equal("Number of balls: " + (count + 1), balls.Text);
            game.Key("Right", 20);
            Assert.Equal("Number of balls: " + (count + 2), balls.Text);
        }
    }
}
