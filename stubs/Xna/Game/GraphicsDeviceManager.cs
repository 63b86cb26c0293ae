// Stand-in for XNA 3.1's GraphicsDeviceManager: creates the stand-in device when constructed and
// holds the back-buffer preferences that ApplyChanges hands to it.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GraphicsDeviceManager : IGraphicsDeviceService, IDisposable
    {
        const int DefaultBackBufferWidth = 800;
        const int DefaultBackBufferHeight = 600;

        GraphicsDevice device;

        public GraphicsDeviceManager(Game game)
        {
            PreferredBackBufferWidth = DefaultBackBufferWidth;
            PreferredBackBufferHeight = DefaultBackBufferHeight;
            SynchronizeWithVerticalRetrace = true;
            device = new GraphicsDevice(GraphicsAdapter.DefaultAdapter, CreatePresentationParameters());
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
        }

        public GraphicsDevice GraphicsDevice
        {
            get { return device; }
        }

        public int PreferredBackBufferWidth { get; set; }

        public int PreferredBackBufferHeight { get; set; }

        public bool IsFullScreen { get; set; }

        public bool PreferMultiSampling { get; set; }

        public bool SynchronizeWithVerticalRetrace { get; set; }

        /// <summary>
        /// Resets the device with fresh presentation parameters built from the preferences, so
        /// options set directly on the old parameters do not survive.
        /// </summary>
        public void ApplyChanges()
        {
            device.Reset(CreatePresentationParameters());
        }

        public void Dispose()
        {
            if (device != null)
            {
                device.Dispose();
                device = null;
            }
        }

        PresentationParameters CreatePresentationParameters()
        {
            PresentationParameters parameters = new PresentationParameters();
            parameters.BackBufferWidth = PreferredBackBufferWidth;
            parameters.BackBufferHeight = PreferredBackBufferHeight;
            parameters.IsFullScreen = IsFullScreen;
            return parameters;
        }
    }
}
