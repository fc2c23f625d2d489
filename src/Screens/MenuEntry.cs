/*
 * One line of a MenuScreen: its text, its position, and the events its screen raises when the
 * entry is chosen or stepped to its next or previous option. Position.X is the text's left edge
 * and Position.Y its vertical centre, as MenuScreen's layout and hover test take them. The
 * highlight of the selected entry fades in and out over a quarter of a second.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Quadrilatering.Screens
{
    /// <summary>
    /// An entry of a menu screen.
    /// </summary>
    class MenuEntry
    {
        #region Fields

        /// <summary>
        /// 0 when the entry is not highlighted, 1 when it is fully highlighted.
        /// </summary>
        float selectionFade;

        #endregion

        #region Properties

        public string Text { get; set; }

        public Vector2 Position { get; set; }

        #endregion

        #region Events

        public event EventHandler<PlayerIndexEventArgs> Selected;
        public event EventHandler<PlayerIndexEventArgs> NextOption;
        public event EventHandler<PlayerIndexEventArgs> PreviousOption;

        public void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        public void OnNextOptionEntry(PlayerIndex playerIndex)
        {
            if (NextOption != null)
                NextOption(this, new PlayerIndexEventArgs(playerIndex));
        }

        public void OnPreviousOptionEntry(PlayerIndex playerIndex)
        {
            if (PreviousOption != null)
                PreviousOption(this, new PlayerIndexEventArgs(playerIndex));
        }

        #endregion

        #region Initialization

        public MenuEntry(string text)
        {
            Text = text;
        }

        #endregion

        #region Update and Draw

        public void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            selectionFade = MathHelper.Clamp(selectionFade + (isSelected ? fadeSpeed : -fadeSpeed), 0, 1);
        }

        /// <summary>
        /// Draws the text centred on Position.Y, the selected entry in yellow, faded with the
        /// screen's transition.
        /// </summary>
        public void Draw(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            Color color = Color.Lerp(Color.White, Color.Yellow, selectionFade) * screen.TransitionAlpha;

            SpriteFont font = screen.ScreenManager.Font;
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);

            screen.ScreenManager.SpriteBatch.DrawString(font, Text, Position, color, 0,
                                                        origin, 1, SpriteEffects.None, 0);
        }

        public int GetHeight(MenuScreen screen)
        {
            return screen.ScreenManager.Font.LineSpacing;
        }

        public int GetWidth(MenuScreen screen)
        {
            return (int)screen.ScreenManager.Font.MeasureString(Text).X;
        }

        #endregion
    }
}
