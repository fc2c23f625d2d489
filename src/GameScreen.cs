/*
 * Base of every screen the ScreenManager holds. A screen slides between fully off (transition
 * position 1) and fully on (0) over its transition times: Update moves it on by the elapsed time,
 * toward on while it is uncovered, toward off while another screen covers it or it is exiting. An
 * exiting screen is removed from its manager once it is fully off, or at once when it has no
 * transition off time.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace Quadrilatering
{
    /// <summary>
    /// A layer of the game, such as a menu, a round or a message box.
    /// </summary>
    abstract class GameScreen
    {
        #region Properties

        /// <summary>
        /// A popup, such as a message box, leaves the screens beneath it drawn.
        /// </summary>
        public bool IsPopup { get; protected set; }

        public TimeSpan TransitionOnTime { get; protected set; }
        public TimeSpan TransitionOffTime { get; protected set; }

        /// <summary>
        /// 1 when the screen is fully off, 0 when it is fully on.
        /// </summary>
        public float TransitionPosition { get; protected set; } = 1;

        public float TransitionAlpha
        {
            get { return 1f - TransitionPosition; }
        }

        public ScreenState ScreenState { get; protected set; } = ScreenState.TransitionOn;

        /// <summary>
        /// True while no other screen has the focus and this one is coming on or active.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                       (ScreenState == ScreenState.TransitionOn || ScreenState == ScreenState.Active);
            }
        }

        bool otherScreenHasFocus;
        bool isExiting;

        /// <summary>
        /// The player whose input this screen reads, or null for any player.
        /// </summary>
        public PlayerIndex? ControllingPlayer { get; internal set; }

        public ScreenManager ScreenManager { get; internal set; }

        #endregion

        #region Initialization

        public virtual void LoadContent() { }

        public virtual void UnloadContent() { }

        #endregion

        #region Update and Draw

        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (isExiting)
            {
                ScreenState = ScreenState.TransitionOff;
                if (!UpdateTransition(gameTime, TransitionOffTime, 1))
                    ScreenManager.RemoveScreen(this);
            }
            else if (coveredByOtherScreen)
            {
                ScreenState = UpdateTransition(gameTime, TransitionOffTime, 1) ? ScreenState.TransitionOff : ScreenState.Hidden;
            }
            else
            {
                ScreenState = UpdateTransition(gameTime, TransitionOnTime, -1) ? ScreenState.TransitionOn : ScreenState.Active;
            }
        }

        /// <summary>
        /// Moves the transition position toward off (direction 1) or on (-1); true while it has
        /// not yet reached that end.
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float delta = time == TimeSpan.Zero ? 1 : (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            TransitionPosition = MathHelper.Clamp(TransitionPosition + delta * direction, 0, 1);

            return direction > 0 ? TransitionPosition < 1 : TransitionPosition > 0;
        }

        public virtual void HandleInput(InputState input) { }

        public virtual void Draw(GameTime gameTime) { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts the screen's exit transition, or removes it at once when it has none.
        /// </summary>
        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
                ScreenManager.RemoveScreen(this);
            else
                isExiting = true;
        }

        #endregion
    }
}
