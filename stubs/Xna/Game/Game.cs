// Stand-in for XNA 3.1's Game: the life cycle (Initialize, LoadContent, fixed-step Update and Draw
// through the components) with no window. Tick runs one step at once; Run ticks in real time until
// Exit and prints each new screen's drawn strings as one line on standard output, in the colours
// they were drawn with (faint under half opacity) when the output is a terminal.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public class Game : IDisposable
    {
        readonly List<IGameComponent> notYetInitialized = new List<IGameComponent>();
        readonly Stopwatch realClock = new Stopwatch();
        readonly GameTime gameTime = new GameTime();
        bool initialized;
        bool exitRequested;
        bool inRun;
        bool contentLoaded;
        TimeSpan lastTickRealTime;
        DateTime nextTickDue;
        string lastPrinted;

        public Game()
        {
            Services = new GameServiceContainer();
            Components = new GameComponentCollection(this);
            Content = new ContentManager(Services, string.Empty);
            TargetElapsedTime = TimeSpan.FromTicks(166667);
        }

        public event EventHandler Exiting;

        public GameComponentCollection Components { get; private set; }

        public ContentManager Content { get; private set; }

        public GameServiceContainer Services { get; private set; }

        public TimeSpan TargetElapsedTime { get; set; }

        /// <summary>
        /// There is no window to lose focus, so the game is always active.
        /// </summary>
        public bool IsActive
        {
            get { return true; }
        }

        public GraphicsDevice GraphicsDevice
        {
            get
            {
                IGraphicsDeviceService service = (IGraphicsDeviceService)Services.GetService(typeof(IGraphicsDeviceService));
                return service == null ? null : service.GraphicsDevice;
            }
        }

        /// <summary>
        /// Runs one fixed step, Update then Draw, without waiting; the first call initializes the game.
        /// </summary>
        public void Tick()
        {
            Keyboard.NextFrame();
            if (!initialized)
            {
                realClock.Start();
                Initialize();
                contentLoaded = true;
                initialized = true;
                // Components added after base.Initialize's pass (e.g. in LoadContent).
                while (notYetInitialized.Count > 0)
                    InitializeNext();
            }

            TimeSpan now = realClock.Elapsed;
            gameTime.ElapsedRealTime = now - lastTickRealTime;
            lastTickRealTime = now;
            gameTime.ElapsedGameTime = TargetElapsedTime;
            gameTime.TotalGameTime += TargetElapsedTime;
            if (GraphicsDevice != null)
                GraphicsDevice.TotalGameTime = gameTime.TotalGameTime;

            Update(gameTime);

            GraphicsDevice device = GraphicsDevice;
            if (device != null)
                device.BeginFrame();
            Draw(gameTime);
            if (device != null)
            {
                device.EndFrame();
                if (inRun)
                    PrintDrawnStrings(device);
            }
        }

        /// <summary>
        /// Ticks in real time, one step every TargetElapsedTime, until Exit is called. Each frame
        /// whose drawn strings or their printed colours differ from the last printed ones is
        /// printed as one line.
        /// </summary>
        public void Run()
        {
            inRun = true;
            Keyboard.StartTerminal();
            nextTickDue = DateTime.UtcNow;
            try
            {
                while (!exitRequested)
                {
                    Tick();
                    nextTickDue += TargetElapsedTime;
                    TimeSpan wait = nextTickDue - DateTime.UtcNow;
                    if (wait > TimeSpan.Zero)
                        Thread.Sleep(wait);
                    else if (wait < TimeSpan.FromSeconds(-0.5))
                        nextTickDue = DateTime.UtcNow;
                }
            }
            finally
            {
                inRun = false;
            }
        }

        public void Exit()
        {
            if (exitRequested)
                return;
            exitRequested = true;
            if (Exiting != null)
                Exiting(this, EventArgs.Empty);
        }

        /// <summary>
        /// Tells Run not to catch up on the time a long frame took.
        /// </summary>
        public void ResetElapsedTime()
        {
            nextTickDue = DateTime.UtcNow;
            lastTickRealTime = realClock.Elapsed;
        }

        protected virtual void Initialize()
        {
            while (notYetInitialized.Count > 0)
                InitializeNext();
            if (GraphicsDevice != null)
                LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        /// <summary>
        /// Updates the components by UpdateOrder, ties in the order they were added.
        /// </summary>
        protected virtual void Update(GameTime gameTime)
        {
            foreach (GameComponent component in Components.OfType<GameComponent>().OrderBy(c => c.UpdateOrder).ToList())
                component.Update(gameTime);
        }

        /// <summary>
        /// Draws the drawable components in the order they were added.
        /// </summary>
        protected virtual void Draw(GameTime gameTime)
        {
            foreach (DrawableGameComponent component in Components.OfType<DrawableGameComponent>().ToList())
                component.Draw(gameTime);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            foreach (IGameComponent component in Components.ToList())
            {
                IDisposable disposable = component as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
            if (contentLoaded)
            {
                contentLoaded = false;
                UnloadContent();
            }
            Content.Unload();
            IDisposable graphics = Services.GetService(typeof(IGraphicsDeviceService)) as IDisposable;
            if (graphics != null)
                graphics.Dispose();
        }

        /// <summary>
        /// Components added before the game is initialized wait for Initialize; later ones are
        /// initialized at once.
        /// </summary>
        internal void ComponentAdded(IGameComponent component)
        {
            if (initialized)
                component.Initialize();
            else
                notYetInitialized.Add(component);
        }

        void InitializeNext()
        {
            IGameComponent component = notYetInitialized[0];
            notYetInitialized.RemoveAt(0);
            component.Initialize();
        }

        void PrintDrawnStrings(GraphicsDevice device)
        {
            string[] parts = new string[device.DrawnStrings.Count];
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = device.DrawnStrings[i].Replace("\r", "").Replace('\n', ' ');
                Color color = device.DrawnColors[i];
                if (!Console.IsOutputRedirected)
                    parts[i] = string.Format("\x1b[38;2;{0};{1};{2}{3}m{4}\x1b[0m", color.R, color.G, color.B, color.A < 128 ? ";2" : "", parts[i]);
            }
            string line = string.Join(" | ", parts);
            if (line == lastPrinted)
                return;
            lastPrinted = line;
            Console.WriteLine(line);
        }
    }
}
