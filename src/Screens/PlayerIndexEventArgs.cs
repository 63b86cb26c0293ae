/*
 * Event arguments carrying one XNA PlayerIndex, set in the constructor and exposed read-only.
 */
using System;
using Microsoft.Xna.Framework;

namespace telronix.Screens
{
    class PlayerIndexEventArgs : EventArgs
    {
        PlayerIndex playerIndex;

        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex { get { return playerIndex; } }
    }
}
