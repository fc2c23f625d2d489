/*
 * The title menu, the first screen of the game. "Play game" moves on to the game settings and
 * "Keyboard mode" to the keyboard-driven QuadScreen, each through the loading screen. "Exit", a
 * right click or Escape asks in a message box whether to quit, and ok quits the game.
 */
#region Using Statements
using Microsoft.Xna.Framework;
#endregion

namespace Quadrilatering.Screens
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        #region Initialization

        public MainMenuScreen()
            : base("Quadrilatering")
        {
            MenuEntry playGameMenuEntry = new MenuEntry("Play game");
            MenuEntry keyboardModeMenuEntry = new MenuEntry("Keyboard mode");
            MenuEntry exitMenuEntry = new MenuEntry("Exit");

            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            keyboardModeMenuEntry.Selected += KeyboardModeMenuEntrySelected;
            exitMenuEntry.Selected += OnCancel;

            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(keyboardModeMenuEntry);
            MenuEntries.Add(exitMenuEntry);
        }

        #endregion

        #region Handle Input

        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameSettingsMenuScreen());
        }

        void KeyboardModeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new QuadScreen(640, 640));
        }

        /// <summary>
        /// Asks whether to quit instead of leaving the menu, so no empty window is left.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("Are you sure you want to exit?");

            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
        }

        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }

        #endregion
    }
}
