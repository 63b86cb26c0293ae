// Stand-in for XNA 3.1's DrawableGameComponent: Initialize loads its content once, Dispose unloads it.
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class DrawableGameComponent : GameComponent
    {
        bool initialized;
        bool contentLoaded;

        public DrawableGameComponent(Game game)
            : base(game)
        {
        }

        public GraphicsDevice GraphicsDevice
        {
            get { return Game.GraphicsDevice; }
        }

        public override void Initialize()
        {
            base.Initialize();
            // If no graphics device exists yet, this stub skips LoadContent for good, whereas XNA
            // loads the content when the device is created later.
            if (!initialized && GraphicsDevice != null)
            {
                contentLoaded = true;
                LoadContent();
            }
            initialized = true;
        }

        public virtual void Draw(GameTime gameTime)
        {
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && contentLoaded)
            {
                contentLoaded = false;
                UnloadContent();
            }
            base.Dispose(disposing);
        }
    }
}
