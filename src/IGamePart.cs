/*
 * Lets game components reset at game start and clean up at game end.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace telronix
{
    interface IGamePart
    {
        /// <summary>
        /// MainGame calls this on every component that implements the interface.
        /// </summary>
        void NewGame();
        void FinishGame();
    }
}
