/*
 * Reads the keyboard and the mouse once a frame, keeping the last frame's states beside them, so
 * that a key or a button counts once when it goes down and not again while it is held. The menu
 * queries map the game's own texts: a left click confirms or steps an option up, a right click
 * cancels or steps it down. There is one keyboard and one mouse, so any controlling player reads
 * them, and a query with no controlling player reports player one.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
#endregion

namespace Quadrilatering
{
    /// <summary>
    /// Helper for reading input from keyboard and mouse.
    /// </summary>
    class InputState
    {
        #region Fields

        public readonly KeyboardState[] CurrentKeyboardStates = new KeyboardState[1];
        readonly KeyboardState[] LastKeyboardStates = new KeyboardState[1];

        MouseState CurrentMouseState;
        MouseState LastMouseState;

        #endregion

        #region Public Methods

        /// <summary>
        /// Keeps this frame's states as the last ones and reads the devices anew.
        /// </summary>
        public void Update()
        {
            LastKeyboardStates[0] = CurrentKeyboardStates[0];
            CurrentKeyboardStates[0] = Keyboard.GetState();

            LastMouseState = CurrentMouseState;
            CurrentMouseState = Mouse.GetState();
        }

        /// <summary>
        /// True when the key went down since the last frame; playerIndex tells who pressed it.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            playerIndex = controllingPlayer ?? PlayerIndex.One;

            return CurrentKeyboardStates[0].IsKeyDown(key) && LastKeyboardStates[0].IsKeyUp(key);
        }

        bool IsNewLeftClick()
        {
            return CurrentMouseState.LeftButton == ButtonState.Pressed && LastMouseState.LeftButton == ButtonState.Released;
        }

        bool IsNewRightClick()
        {
            return CurrentMouseState.RightButton == ButtonState.Pressed && LastMouseState.RightButton == ButtonState.Released;
        }

        /// <summary>
        /// A new left click, Enter or Space.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) |
                   IsNewKeyPress(Keys.Space, controllingPlayer, out playerIndex) |
                   IsNewLeftClick();
        }

        /// <summary>
        /// A new right click or Escape.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) | IsNewRightClick();
        }

        /// <summary>
        /// Next option: a new left click or Right.
        /// </summary>
        public bool IsMenuRight(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Right, controllingPlayer, out playerIndex) | IsNewLeftClick();
        }

        /// <summary>
        /// Previous option: a new right click or Left.
        /// </summary>
        public bool IsMenuLeft(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Left, controllingPlayer, out playerIndex) | IsNewRightClick();
        }

        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Up, controllingPlayer, out playerIndex);
        }

        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Down, controllingPlayer, out playerIndex);
        }

        #endregion
    }
}
