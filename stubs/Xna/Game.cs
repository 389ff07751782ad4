// Stand-in for the XNA 3.1 game loop (Microsoft.Xna.Framework.Game and its components), written
// for this machine where the framework is not served. Run() initialises the components, loads
// content, then runs Update, Draw and Present once a frame, 60 frames a second of real time with
// game time stepping a fixed 1/60 s, until Exit() is called. Standard input feeds the input
// devices (see InputLines); the console stands in for the screen (see GraphicsDevice.Present).
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Drives a game from Run. The first Tick creates the graphics device, then initialises the
    /// game, its components and its content. Each frame then moves the input queue on, calls Update
    /// and, unless Exit was requested, calls Draw and Present. Frames are paced against a stopwatch
    /// at 60 a second, while game time always advances a fixed sixtieth of a second.
    /// </summary>
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four,
    }

    public class GameTime
    {
        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalRealTime = totalRealTime;
            ElapsedRealTime = elapsedRealTime;
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalRealTime { get; private set; }
        public TimeSpan ElapsedRealTime { get; private set; }
        public TimeSpan TotalGameTime { get; private set; }
        public TimeSpan ElapsedGameTime { get; private set; }
    }

    public interface IGameComponent
    {
        void Initialize();
    }

    /// <summary>No service is registered: content managers are handed it and ask for none.</summary>
    public class GameServiceContainer : IServiceProvider
    {
        /// <summary>
        /// This returns null for every type, and this stub has no AddService; XNA's container
        /// returns a service registered with AddService.
        /// </summary>
        public object GetService(Type type) { return null; }
    }

    /// <summary>Components are initialised as they are added once the game itself is.</summary>
    public class GameComponentCollection : Collection<IGameComponent>
    {
        internal Game Owner;

        protected override void InsertItem(int index, IGameComponent item)
        {
            base.InsertItem(index, item);
            if (Owner != null && Owner.IsInitialized)
                item.Initialize();
        }
    }

    public class GameComponent : IGameComponent
    {
        public GameComponent(Game game) { Game = game; }

        public Game Game { get; private set; }

        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }
    }

    public class DrawableGameComponent : GameComponent
    {
        public DrawableGameComponent(Game game) : base(game) { }

        public GraphicsDevice GraphicsDevice { get { return Game.GraphicsDevice; } }

        public override void Initialize()
        {
            base.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent() { }
        public virtual void Draw(GameTime gameTime) { }
    }

    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            game.graphicsDeviceManager = this;
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
        }

        public bool PreferMultiSampling { get; set; }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public ShaderProfile MinimumPixelShaderProfile { get; set; }

        public GraphicsDevice GraphicsDevice { get; private set; }

        internal void CreateDevice()
        {
            if (GraphicsDevice == null)
                GraphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }

    public class Game : IDisposable
    {
        static readonly TimeSpan FrameTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        internal GraphicsDeviceManager graphicsDeviceManager;
        readonly Stopwatch realTime = new Stopwatch();
        TimeSpan lastRealTime;
        TimeSpan totalGameTime;
        volatile bool exitRequested;

        public Game()
        {
            Services = new GameServiceContainer();
            Components = new GameComponentCollection { Owner = this };
            Content = new ContentManager(Services);
        }

        public GameServiceContainer Services { get; private set; }
        public GameComponentCollection Components { get; private set; }
        public ContentManager Content { get; private set; }

        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDeviceManager == null ? null : graphicsDeviceManager.GraphicsDevice; }
        }

        internal bool IsInitialized { get; private set; }

        /// <summary>
        /// Runs the game until Exit is called, reading input lines from standard input as they
        /// come; the end of standard input does not end the game.
        /// </summary>
        public void Run()
        {
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                    InputLines.Feed(line);
            });
            reader.IsBackground = true;
            reader.Start();

            long frame = 0;
            realTime.Start();
            while (!exitRequested)
            {
                Tick();
                frame++;
                TimeSpan wait = TimeSpan.FromTicks(FrameTime.Ticks * frame) - realTime.Elapsed;
                if (wait > TimeSpan.Zero)
                    Thread.Sleep(wait);
            }
            UnloadContent();
        }

        /// <summary>One frame at once: input, Update, then Draw and Present unless Exit was called.</summary>
        public void Tick()
        {
            if (!IsInitialized)
                StartGame();

            InputLines.NextUpdate();
            TimeSpan now = realTime.Elapsed;
            totalGameTime += FrameTime;
            GameTime gameTime = new GameTime(now, now - lastRealTime, totalGameTime, FrameTime);
            lastRealTime = now;

            Update(gameTime);
            if (exitRequested)
                return;
            Draw(gameTime);
            GraphicsDevice.Present();
        }

        public void Exit() { exitRequested = true; }

        public void ResetElapsedTime() { lastRealTime = realTime.Elapsed; }

        void StartGame()
        {
            if (graphicsDeviceManager != null)
                graphicsDeviceManager.CreateDevice();
            Initialize();
        }

        protected virtual void Initialize()
        {
            IsInitialized = true;
            foreach (IGameComponent component in new List<IGameComponent>(Components))
                component.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent() { }

        protected virtual void UnloadContent() { }

        /// <summary>
        /// Every GameComponent is updated in collection order; XNA updates only enabled IUpdateable
        /// components, sorted by UpdateOrder.
        /// </summary>
        protected virtual void Update(GameTime gameTime)
        {
            foreach (IGameComponent component in new List<IGameComponent>(Components))
            {
                GameComponent updateable = component as GameComponent;
                if (updateable != null)
                    updateable.Update(gameTime);
            }
        }

        /// <summary>
        /// Every DrawableGameComponent is drawn in collection order, with no Visible or DrawOrder
        /// check as in XNA.
        /// </summary>
        protected virtual void Draw(GameTime gameTime)
        {
            foreach (IGameComponent component in new List<IGameComponent>(Components))
            {
                DrawableGameComponent drawable = component as DrawableGameComponent;
                if (drawable != null)
                    drawable.Draw(gameTime);
            }
        }

        public void Dispose() { }
    }
}
