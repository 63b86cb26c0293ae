// Stand-in for XNA 3.1's GameComponent: an updateable part of the game.
using System;

namespace Microsoft.Xna.Framework
{
    public class GameComponent : IGameComponent, IDisposable
    {
        public GameComponent(Game game)
        {
            Game = game;
        }

        public Game Game { get; private set; }

        /// <summary>
        /// Unlike XNA, setting this raises no UpdateOrderChanged event.
        /// </summary>
        public int UpdateOrder { get; set; }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && Game != null)
                Game.Components.Remove(this);
        }
    }
}
