/*
 * Splash screen that shows a centred logo as it fades in, then hands over to gameplay through the
 * loading screen. The hand-over happens after a fixed number of updates, or as soon as the player
 * presses select or cancel. ExitingScreen makes sure only one of the two paths starts the load.
 * The logo comes from a screen-owned content manager that UnloadContent empties.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace LanroTor
{
    /// <summary>
    /// Temporary Splash Screen
    /// </summary>
    class IntroScreen : GameScreen
    {
        #region Fields

        ContentManager content;
        /// <summary>
        /// Created per screen, so unloading it releases only what it loaded, not content held by
        /// GameGlobals.
        /// </summary>
        ContentManager contentDisposable;

        Texture2D logoTexture;

        /// <summary>
        /// Counted in Update calls, not in time. The screen leaves on the update where TimeCount
        /// reaches 121.
        /// </summary>
        int TimeToShow = 120; // 2 seconds
        int TimeCount = 0;

        /// <summary>
        /// Set by whichever path, input or timer, starts the load first, so a GameplayScreen is
        /// created only once.
        /// </summary>
        Boolean ExitingScreen = false;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public IntroScreen()
            {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);
            }

        /// <summary>
        /// Load graphics content for the intro screen.
        /// </summary>
        public override void LoadContent()
            {
            if (content == null)
                content = GameGlobals.content;
            if (contentDisposable == null)
                contentDisposable = new ContentManager(ScreenManager.Game.Services, "Content");

            logoTexture = contentDisposable.Load<Texture2D>("Textures/soldebexlogo");


            }

        /// <summary>
        /// Unload graphics content used by the splash screen.
        /// </summary>
        public override void UnloadContent()
            {
            contentDisposable.Unload();
            }

        #endregion

        public override void HandleInput(InputState input)
            {
            if ((input.MenuSelect || input.MenuCancel) && !ExitingScreen)
                {
                LoadingScreen.Load(ScreenManager, true, new GameplayScreen());
                ExitingScreen = true;
                ExitScreen();
                }
            }

        #region Update and Draw

        /// <summary>
        /// Updates the intro screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
            {
            // Always passes false for coveredByOtherScreen, whatever the caller sent.
            base.Update(gameTime, otherScreenHasFocus, false);

            TimeCount++;
            if (TimeCount > TimeToShow && !ExitingScreen)
                {
                LoadingScreen.Load(ScreenManager, true, new GameplayScreen());
                ExitingScreen = true;
                ExitScreen();
                }
            }


        /// <summary>
        /// Draws the intro screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
            {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            // Centres the logo. With a 1280-wide viewport and a 400-wide logo, X is 640 - 200 =
            // 440; integer division drops any half pixel.
            Rectangle logoRectangle = new Rectangle(viewport.Width / 2 - logoTexture.Width / 2,
                viewport.Height / 2 - logoTexture.Height / 2,
                logoTexture.Width, logoTexture.Height);

            // Using TransitionAlpha for all three channels ties the logo's brightness to the
            // screen's transition.
            byte fade = TransitionAlpha;

            spriteBatch.Begin();
            spriteBatch.Draw(logoTexture, logoRectangle,
                    new Color(fade, fade, fade));

            spriteBatch.End();
            }

        #endregion
    }
}
