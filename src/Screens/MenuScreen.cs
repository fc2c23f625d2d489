/*
 * Provides a base for menu screens whose subclasses fill MenuEntries. Each frame it routes
 * keyboard, mouse and option input to the selected entry, lets every entry update knowing whether
 * it is selected, and draws the entries, a title and a mouse cursor. Entry positions are
 * recomputed at the start of Draw from the transition position. HandleInput's hover test reads
 * those stored positions, so it works with the layout of the latest drawn frame. The selected
 * index is the only navigation state and is shared by keyboard and mouse handling.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

#endregion

namespace Quadrilatering.Screens
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, or cancel to back out of the screen.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        /// <summary>
        /// Created on the first LoadContent and reused afterwards; it loads the cursor texture.
        /// </summary>
        ContentManager content;
        protected IList<MenuEntry> MenuEntries { get { return menuEntries; } }
        Texture2D menuCursor;
        Texture2D pixelTexture;
        Vector2 cursorOrigin;

        List<MenuEntry> menuEntries = new List<MenuEntry>();
        /// <summary>
        /// Index into menuEntries; keyboard moves wrap around the ends and mouse hover overwrites
        /// it.
        /// </summary>
        int selectedEntry = 0;
        string menuTitle;

        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;

            // These half-second transitions drive TransitionPosition, which
            // UpdateMenuEntryLocations and Draw use to slide the entries and the title.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        public override void LoadContent()
        {
            base.LoadContent();
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            menuCursor = content.Load<Texture2D>("cursor");
            // Centring the origin puts the middle of the cursor image, not its top-left corner,
            // under the pointer.
            cursorOrigin = new Vector2(menuCursor.Width / 2f, menuCursor.Height / 2f);
            pixelTexture = new Texture2D(ScreenManager.GraphicsDevice, 1, 1, false, SurfaceFormat.Color );
            pixelTexture.SetData<Color>(new Color[] {Color.White});
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
            content.Unload();
            pixelTexture.Dispose();
        }

        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Move to the previous menu entry?
            if (input.IsMenuUp(ControllingPlayer))
            {
                // Moving up from the first entry wraps to the last one; with three entries, index
                // 0 becomes 2.
                selectedEntry--;

                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            // Move to the next menu entry?
            if (input.IsMenuDown(ControllingPlayer))
            {
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }

            // Track mouse hover.
            MouseState mState = Mouse.GetState();
            // Hover uses only the mouse Y and treats each entry's Position.Y as its vertical
            // centre, so an entry of height 40 at Y 225 claims Y 205 up to but not including 245,
            // at any X. This runs on every call, so while the pointer rests over an entry it
            // overrides keyboard moves. Where bands overlap, the later entry wins.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                Vector2 pos = menuEntries[i].Position;
                var height = menuEntries[i].GetHeight(this);
                pos.Y -= height / 2;
                if (mState.Y >= pos.Y && mState.Y < pos.Y + height)
                {
                    selectedEntry = i;
                }
            }

            PlayerIndex playerIndex;
            
            // Right and left go to the selected entry to step through its options, whether or not
            // select or cancel also fires in the same call.
            if (input.IsMenuRight(ControllingPlayer, out playerIndex))
            {
                OnNextOptionEntry(selectedEntry, playerIndex);
            }

            if (input.IsMenuLeft(ControllingPlayer, out playerIndex))
            {
                OnPreviousOptionEntry(selectedEntry, playerIndex);
            }
            
            // Accept or cancel the menu? We pass in our ControllingPlayer, which may
            // either be null (to accept input from any player) or a specific index.
            // If we pass a null controlling player, the InputState helper returns to
            // us which player actually provided the input. We pass that through to
            // OnSelectEntry and OnCancel, so they can tell which player triggered them.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            menuEntries[entryIndex].OnSelectEntry(playerIndex);
        }


        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// Has the (sender, event args) shape of an event handler, so it can be attached to an
        /// entry's event; it forwards the reporting player to the virtual OnCancel.
        /// </summary>
        protected void OnCancel(Object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }

        protected virtual void OnNextOptionEntry(int entryIndex, PlayerIndex playerIndex)
        {
            menuEntries[entryIndex].OnNextOptionEntry(playerIndex);
        }

        protected virtual void OnPreviousOptionEntry(int entryIndex, PlayerIndex playerIndex)
        {
            menuEntries[entryIndex].OnPreviousOptionEntry(playerIndex);
        }

        protected virtual void UpdateMenuEntryLocations()
        {
            // Squaring the transition position makes the slide slow down near its end. At position
            // 0.5 the offset is 0.25, which shifts entries 64 pixels left while transitioning on,
            // or 128 pixels right otherwise.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // Entries stack downward from Y 225. Each entry's X is chosen so it is centred in the
            // viewport before the transition shift is applied.
            Vector2 position = new Vector2(0f, 225f);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];
                position.X = ScreenManager.GraphicsDevice.Viewport.Width / 2 - menuEntry.GetWidth(this) / 2;

                if (ScreenState == ScreenState.TransitionOn)
                    position.X -= transitionOffset * 256;
                else
                    position.X += transitionOffset * 512;

                menuEntry.Position = position;

                // The next entry starts one entry height lower, so the Y of entry i is 225 plus
                // the heights of all entries before it.
                position.Y += menuEntry.GetHeight(this);
            }
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Update each nested MenuEntry object.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                // An entry is shown as selected only while this screen is active, so no highlight
                // remains while another screen has focus.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }


        public override void Draw(GameTime gameTime)
        {
            // Positions are set before drawing so the drawn entries and the next hover test share
            // the same layout.
            UpdateMenuEntryLocations();

            GraphicsDevice graphics = ScreenManager.GraphicsDevice;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            spriteBatch.Begin();

            // Draw each menu entry in turn.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, isSelected, gameTime);
            }

            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);


            // Draw the menu title centered on the screen
            Vector2 titlePosition = new Vector2(graphics.Viewport.Width / 2, 80);
            Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;
            // The title fades with TransitionAlpha and rises by up to 100 pixels during
            // transitions. It is drawn around its centre at 1.25 scale, starting at Y 80.
            Color titleColor = new Color(192, 192, 192) * TransitionAlpha;
            float titleScale = 1.25f;

            titlePosition.Y -= transitionOffset * 100;

            spriteBatch.DrawString(font, menuTitle, titlePosition, titleColor, 0,
                                   titleOrigin, titleScale, SpriteEffects.None, 0);
            // The cursor is drawn after the entries and the title so it appears on top of them.
            DrawCursor(spriteBatch);

            spriteBatch.End();
        }
        void DrawCursor(SpriteBatch spriteBatch)
        {
            MouseState mState = Mouse.GetState();
            spriteBatch.Draw(menuCursor, new Vector2(mState.X, mState.Y), null, Color.White, 0f, cursorOrigin, 1f, SpriteEffects.None, 0);
        }

        void DrawDebug(SpriteBatch spriteBatch)
        {

            Color rgb = Color.Red;
            for (int i = 0; i < menuEntries.Count; i++)
            {
                float height = menuEntries[i].GetHeight(this);
                spriteBatch.Draw(pixelTexture, new Vector2(
                    menuEntries[i].Position.X,
                    menuEntries[i].Position.Y - height / 2),
                    null,
                    rgb,
                    MathHelper.PiOver2,
                    Vector2.Zero,
                    new Vector2(
                        menuEntries[i].GetHeight(this), 
                        4),
                    SpriteEffects.None,
                    0);
                rgb.R -= 32;

            }

        }
    }
}
