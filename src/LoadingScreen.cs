#region Using Statements
using System;
using System.Threading;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace LanroTor
{
    /// <summary>
    /// The loading screen coordinates transitions between the menu system and the
    /// game itself. Normally one screen will transition off at the same time as
    /// the next screen is transitioning on, but for larger transitions that can
    /// take a longer amount of time we instead transition off the old screen, show
    /// a loading screen while the new one is loading, and then transition on the
    /// new screen.
    /// </summary>
    class LoadingScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Decides two things: whether a background thread keeps drawing during the load, and
        /// whether Draw shows anything at all.
        /// </summary>
        bool loadingIsSlow;
        /// <summary>
        /// This is set only in Draw and read in Update, so the load starts on the Update that
        /// follows a frame drawn with this screen alone.
        /// </summary>
        bool otherScreensAreGone;

        ContentManager content;
        GameScreen[] screensToLoad;

        Thread backgroundThread;
        EventWaitHandle backgroundThreadExit;

        GraphicsDevice graphicsDevice;
        GameTime loadStartTime;

        Texture2D texLoadingAnimation = null;
        /// <summary>
        /// The strip holds 80x80 frames side by side along X, so frame N starts at X = N * 80
        /// (frame 3 at 240). The wrap happens when the index exceeds 15, so indices 0 through 15
        /// are used.
        /// </summary>
        private int numberOfFrames = 15;
        private int frameWidthHeight = 80;
        private int currentFrame;
        /// <summary>
        /// Counts calls, not time. The frame advances only once TimeCount exceeds 3, which is every
        /// fourth call.
        /// </summary>
        private int TimeBetweenFrames = 3;
        private int TimeCount;

        private Rectangle frameRectangle;

        #endregion

        #region Initialization

        /// <summary>
        /// The constructor is private: loading screens should
        /// be activated via the static Load method instead.
        /// </summary>
        private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow,
                              GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            // Only TransitionOnTime is set, because this screen removes itself instead of
            // transitioning off.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            


            // Fast loads create no thread. Update relies on backgroundThread being null to skip
            // Start, Set and Join.
            if (loadingIsSlow)
            {
                backgroundThread = new Thread(BackgroundWorkerThread);
                // Starts unsignaled. Once Set it stays signaled, so the worker's next WaitOne
                // returns true and its loop ends.
                backgroundThreadExit = new ManualResetEvent(false);

                // The worker thread draws with this device directly, so it is captured here.
                graphicsDevice = screenManager.GraphicsDevice;
            }
        }
        public override void  LoadContent()
        {
            // Created once and reused if LoadContent runs again.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            
            texLoadingAnimation = content.Load<Texture2D>("Textures/loadinganimation");
            // Only X changes after this, to select the current frame.
            frameRectangle = new Rectangle(currentFrame * frameWidthHeight, 0, frameWidthHeight, frameWidthHeight);
            
        }
        /// <summary>
        /// Activates the loading screen.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                                params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            // Create and activate the loading screen.
            LoadingScreen loadingScreen = new LoadingScreen(screenManager,
                                                            loadingIsSlow,
                                                            screensToLoad);

            // The old screens are still transitioning off at this point. Draw waits until this is
            // the only screen.
            screenManager.AddScreen(loadingScreen);
            
        }
        #endregion

        #region Update and Draw
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                   bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            TimeCount++;
            if (TimeCount > TimeBetweenFrames)
            {
                TimeCount = 0;
                currentFrame++;
                if (currentFrame > numberOfFrames)
                {
                    currentFrame = 0;
                }
            }
            
            // If all the previous screens have finished transitioning
            // off, it is time to actually perform the load.
            if (otherScreensAreGone)
            {
                if (backgroundThread != null)
                {
                    // The worker builds its GameTime from this snapshot plus stopwatch time.
                    loadStartTime = gameTime;

                    // Started before the new screens are added, so the animation keeps being
                    // presented while the calls below run.
                    backgroundThread.Start();
                }

                // The worker calls this instance's Draw directly, so the animation keeps drawing
                // even after removal.
                ScreenManager.RemoveScreen(this);
                

                foreach (GameScreen screen in screensToLoad)
                {
                    // Null entries are skipped, so callers may pass nulls in screensToLoad.
                    if (screen != null)
                    {
                        ScreenManager.AddScreen(screen);
                    }
                }
                if (backgroundThread != null)
                {
                    // ensure that the backgroundthread has completed
                    // in case it is still sending signals to the
                    // videocard - once the videocard receives the final
                    // present signal, we may Dispose
                    backgroundThreadExit.Set();
                    // Set must come before Join, or the loop never ends and Join blocks forever.
                    // The main thread continues only after the worker has stopped presenting.
                    backgroundThread.Join();
                }
                // Once the load has finished, we use ResetElapsedTime to tell
                // the  game timing mechanism that we have just finished a very
                // long frame, and that it should not try to catch up.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // If we are the only active screen, that means all the previous screens
            // must have finished transitioning off. We check for this in the Draw
            // method, rather than in Update, because it isn't enough just for the
            // screens to be gone: in order for the transition to look good we must
            // have actually drawn a frame without them before we perform the load.
            
            if ((ScreenState == ScreenState.Active) &&
                (ScreenManager.GetScreens().Length == 1))
            {
                otherScreensAreGone = true;
            }

			// The gameplay screen takes a while to load, so we display a loading
			// message while that is going on, but the menus load quickly, and it
			// looks odd if they just flicker briefly after the loading screen.
            if (loadingIsSlow)
            {
                // This also runs on the worker thread through DrawLoadAnimation, using the same
                // SpriteBatch and font.
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.Font;
                string message = "Loading";

                // Center the text in the viewport.
                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
                Vector2 textSize = font.MeasureString(message);
                Vector2 textPosition = (viewportSize - textSize) / 2;

                // Make sure the text will not overlap the safe area.
                textPosition.Y = viewport.Height - GameGlobals.safezoneY - font.LineSpacing ;

                // The indicator sits half a frame (80 / 2 = 40 px) right of the text and 40 px
                // above it.
                Vector2 pLoadPosition = new Vector2(textPosition.X + textSize.X + frameWidthHeight / 2,
                        textPosition.Y - frameWidthHeight / 2);
                // Text alpha follows the transition, fading in over 0.5 s. The indicator is drawn
                // with Color.White, so it does not fade.
                Color progressColor = new Color(255, 255, 255, TransitionAlpha);

                // During the load the main thread is blocked inside Update, so advancing the frame
                // here keeps the worker's animation moving.
                TimeCount++;
                if (TimeCount > TimeBetweenFrames)
                {
                    TimeCount = 0;
                    currentFrame++;
                    if (currentFrame > numberOfFrames)
                    {
                        currentFrame = 0;
                    }
                }


                // Frame 5 gives X = 5 * 80 = 400.
                frameRectangle.X = currentFrame * frameWidthHeight;
                spriteBatch.Begin();
                spriteBatch.DrawString(font, message, textPosition, progressColor);
                spriteBatch.Draw(texLoadingAnimation, pLoadPosition, frameRectangle, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0);
                spriteBatch.End();

            }
        }

        #endregion

        #region Background Thread

        /// <summary>
        /// Worker thread function.
        /// </summary>
        void BackgroundWorkerThread()
        {
            // Using the ManualResetEvent class to signal thread exit eliminates two problems 
            // that would occur if using a boolean to indicate when the loop should exit:
            // 
            // Incorrect caching of the boolean value previously resulted in an infinite loop in some cases
            // because the main thread would see the changed value but the spawned thread would still see its
            // cached value.
            //
            // If the value was cached correctly, there would instead be some delay, since the value must
            // propagate through caches.
            //
            // Another benefit of using ManualResetEvent's WaitOne() method is that it performs the
            // WaitForSingleObject alertable wait internally, thus allowing the thread to exit quickly
            // even when the loading animation is drawing.
            long lastTime = Stopwatch.GetTimestamp();
            // WaitOne returns false after 33 ms without a signal, so the loop draws about 30 times
            // a second until the event is Set.
            while (!backgroundThreadExit.WaitOne(33, false))
            {
                GameTime time = GetGameTime(ref lastTime);
                DrawLoadAnimation(time);
            }
        }

        GameTime GetGameTime(ref long lastTime)
        {
            long timestamp = Stopwatch.GetTimestamp();
            long difference = timestamp - lastTime;
            lastTime = timestamp;
		
			// Converts stopwatch ticks to TimeSpan ticks, multiplying before dividing to keep
			// precision. With Frequency 3,000,000, a difference of 99,000 gives 330,000 ticks, or
			// 33 ms.
			TimeSpan elapsedRealTime = TimeSpan.FromTicks(difference * TimeSpan.TicksPerSecond / Stopwatch.Frequency); 

            return new GameTime(loadStartTime.TotalRealTime + elapsedRealTime,
                                elapsedRealTime, 
                                loadStartTime.TotalGameTime + elapsedRealTime, 
                                elapsedRealTime);
        }

        /// <summary>
        /// Helper for drawing the load animation
        /// </summary>
        void DrawLoadAnimation(GameTime gameTime)
        {
            // Once a device error has nulled graphicsDevice, every later call returns here while
            // the loop keeps waiting for the exit signal.
            if (graphicsDevice == null || graphicsDevice.IsDisposed)
                return;

            try
            {
                // start from completely black.
                graphicsDevice.Clear(Color.Black);

                // user's OnDraw
                Draw(gameTime);
                // Presenting from this thread is why Update joins the thread before going on.
                graphicsDevice.Present();
            }
            catch
            {
                // if a device error is encountered, exit the thread
                graphicsDevice = null;
            }
        }
        #endregion
    }
}
