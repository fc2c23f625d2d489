/*
 * Menu where the player picks a ball count and a game speed before starting a round, or returns to
 * the title. Left and right clicks on the two option entries step static settings up or down
 * within fixed limits, then rewrite the labels through SetMenuEntryText. Because the settings are
 * static, they last across visits to this screen for the life of the process. Starting a game
 * closes this screen and hands the ball count and speed index to a new QuadPhysScreen through the
 * loading screen.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Quadrilatering.Screens
{
    /// <summary>
    /// The options screen is brought up over the top of the main menu
    /// screen, and gives the user a chance to configure the game
    /// in various hopefully useful ways.
    /// </summary>
    class GameSettingsMenuScreen : MenuScreen
    {
        #region Entries

        /// <summary>
        /// Menu of ball count
        /// </summary>
        MenuEntry numberOfBallsEntry;

        /// <summary>
        /// Menu of gamespeed option.
        /// </summary>
        MenuEntry gameSpeedEntry;

        /// <summary>
        /// Menu of game start option.
        /// </summary>
        MenuEntry startGameEntry;

        /// <summary>
        /// Menu of back to title option.
        /// </summary>
        MenuEntry backToTitleEntry;
        #endregion

        #region Initialization

        public GameSettingsMenuScreen()
            : base("Game Settings")
        {
            // Create our menu entries.
            numberOfBallsEntry = new MenuEntry(string.Empty);
            // Both option entries start with empty text; SetMenuEntryText fills them below.
            gameSpeedEntry = new MenuEntry(string.Empty);
            startGameEntry = new MenuEntry("Start game");
            backToTitleEntry = new MenuEntry("Back to title");
            
            //Event handlers (left & right clicks)
            numberOfBallsEntry.NextOption += new EventHandler<PlayerIndexEventArgs>(NumberOfBallsNextOptionEntry);
            numberOfBallsEntry.PreviousOption += new EventHandler<PlayerIndexEventArgs>(NumberOfBallsPreviousOptionEntry);
            gameSpeedEntry.NextOption += new EventHandler<PlayerIndexEventArgs>(GameSpeedNextOptionEntry);
            gameSpeedEntry.PreviousOption += new EventHandler<PlayerIndexEventArgs>(GameSpeedPreviousOptionEntry);

            //What happens if option is selected (left click)
            startGameEntry.Selected += new EventHandler<PlayerIndexEventArgs>(StartGameMenuEntrySelected);
            backToTitleEntry.Selected += new EventHandler<PlayerIndexEventArgs>(BackToTitleMenuEntrySelected);

            // Must run after the entries exist, so they have labels before the first draw.
            SetMenuEntryText();

            // The order of adding sets the order the entries appear in.
            MenuEntries.Add(numberOfBallsEntry);
            MenuEntries.Add(gameSpeedEntry);
            MenuEntries.Add(startGameEntry);
            MenuEntries.Add(backToTitleEntry);
        }

        #endregion

        #region Draw
        public override void Draw(GameTime gameTime)
        {
            // The menu is drawn first; the guide gets its own Begin/End afterward so it appears on
            // top.
            base.Draw(gameTime);
            
            ScreenManager.SpriteBatch.Begin();
            DrawGuide(ScreenManager.SpriteBatch);
            ScreenManager.SpriteBatch.End();
        }
        private void DrawGuide(SpriteBatch spriteBatch)
        {
            Vector2 middle = new Vector2();
            Vector2 offset = new Vector2();

            // Integer division of the viewport size, so an odd width drops the half pixel.
            middle.X = ScreenManager.GraphicsDevice.Viewport.Width / 2;
            middle.Y = ScreenManager.GraphicsDevice.Viewport.Height / 2;

            SpriteFont font = ScreenManager.Font;
            string s;

            s = "Left Click: increment / confirm";
            offset.X = font.MeasureString(s).X / 2;
            // The negative Y offsets put the two help lines four and five line heights below the
            // centre, each centred horizontally. Example: a 20-pixel line height places them 80
            // and 100 pixels below the middle.
            offset.Y = font.MeasureString(s).Y * -4;
            spriteBatch.DrawString(font, s, middle - offset, Color.Black);

            s = "Right Click: decrement";
            offset.X = font.MeasureString(s).X / 2;
            offset.Y = font.MeasureString(s).Y * -5;
            spriteBatch.DrawString(font, s, middle - offset, Color.Black);
        }
        #endregion

        #region Handle Input

        /// <summary>
        /// Static, so the limits and the chosen count are shared by all instances and survive
        /// leaving the screen.
        /// </summary>
        private static int minBalls = 1;
        private static int maxBalls = 8;
        private static int ballCount = 2;
        /// <summary>
        /// Fired when the ball count is changed(next option).
        /// </summary>
        void NumberOfBallsNextOptionEntry(object sender, PlayerIndexEventArgs e)
        {
            // Clamps rather than wraps: at 8, another increment leaves 8.
            ballCount = Math.Min(ballCount + 1, maxBalls);
            SetMenuEntryText();
        }

        /// <summary>
        /// Fired when the ball count is changed(previous option).
        /// </summary>
        void NumberOfBallsPreviousOptionEntry(object sender, PlayerIndexEventArgs e)
        {
            // At 1, a decrement leaves 1.
            ballCount = Math.Max(ballCount - 1, minBalls);
            SetMenuEntryText();
        }

        private static string[] gameSpeeds = { "Slow", "Normal", "Fast" };
        /// <summary>
        /// Index into gameSpeeds; the default 1 shows "Normal".
        /// </summary>
        private static int currentSpeed = 1;
        /// <summary>
        /// Fired when the game speed is changed(next option).
        /// </summary>
        void GameSpeedNextOptionEntry(object sender, PlayerIndexEventArgs e)
        {
            // Stops at the last label, index 2.
            currentSpeed = Math.Min(currentSpeed + 1, gameSpeeds.Length - 1);
            SetMenuEntryText();
        }

        /// <summary>
        /// Fired when the game speed is changed(previous option).
        /// </summary>
        void GameSpeedPreviousOptionEntry(object sender, PlayerIndexEventArgs e)
        {
            // Stops at index 0, "Slow".
            currentSpeed = Math.Max(currentSpeed - 1, 0);
            SetMenuEntryText();
        }

        /// <summary>
        /// Event handler for when the Start game menu entry is selected.
        /// </summary>
        void StartGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // This screen exits before the loading screen brings in the game screen.
            ExitScreen();
            // The speed is passed as its index 0 to 2, not as the label, together with the two
            // fixed 640 values and the ball count.
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new QuadPhysScreen(640, 640, ballCount, currentSpeed));
        }

        /// <summary>
        /// Event handler for when the Back to title menu entry is selected.
        /// </summary>
        void BackToTitleMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new MainMenuScreen());
        }
        #endregion
        public void SetMenuEntryText()
        {
            numberOfBallsEntry.Text = "Number of balls: " + ballCount;
            // Both labels are rebuilt from the static values on every change.
            gameSpeedEntry.Text = "Game speed: " + gameSpeeds[currentSpeed % gameSpeeds.Length];
        }
        /// <summary>
        /// Empty override, so a cancel input does nothing here; the player leaves through Start
        /// game or Back to title.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            
        }
    }
}
