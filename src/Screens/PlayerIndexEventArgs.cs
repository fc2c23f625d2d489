/*
 * Event arguments that carry one PlayerIndex, set once in the constructor and read through a
 * get-only property.
 */
using System;
using Microsoft.Xna.Framework;

namespace Quadrilatering.Screens
{
    class PlayerIndexEventArgs : EventArgs
    {
        private PlayerIndex playerIndex;

        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }
}
