/*
 * Shows a paged how-to-play overlay: seven page images kept in a list, one drawn at a time over a
 * half-dimmed view of whatever lies beneath, with a page counter near its lower-right corner.
 * LoadContent fills the list and computes one drawing rectangle from the first page. HandleInput
 * moves a wrapping page index left or right or closes the screen, and Draw reads that index to
 * pick the page.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LanroTor
{
    internal class ControlsScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Private to this screen, so UnloadContent frees only this font and these pages.
        /// </summary>
        Microsoft.Xna.Framework.Content.ContentManager content;

        Texture2D backgroundTexture;
        

        SpriteFont fontSmall;

        Vector2 posPageNumber;
        Rectangle fullscreen;

        List<Texture2D> lstPages = new List<Texture2D>();
        /// <summary>
        /// Stays between 0 and the page count minus one because HandleInput wraps it at both ends.
        /// </summary>
        int pageIndex = 0;

        #endregion

        #region Initialization


        public ControlsScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            IsPopup = true;
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Loads the font and the how-to-play pages and centers them on the screen.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
                content = new Microsoft.Xna.Framework.Content.ContentManager((this.ScreenManager.Game).Services, "Content");


            // load fonts
            fontSmall = content.Load<SpriteFont>("menuFont");


         
            lstPages.Add(content.Load<Texture2D>("Textures/howtoplay/page1"));
            lstPages.Add(content.Load<Texture2D>("Textures/howtoplay/page2"));
            lstPages.Add(content.Load<Texture2D>("Textures/howtoplay/page3"));
            lstPages.Add(content.Load<Texture2D>("Textures/howtoplay/page4"));
            lstPages.Add(content.Load<Texture2D>("Textures/howtoplay/page5"));
            lstPages.Add(content.Load<Texture2D>("Textures/howtoplay/page6"));
            lstPages.Add(content.Load<Texture2D>("Textures/howtoplay/page7"));

            // put rectangle in center of screen
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            // Every page is drawn into this one rectangle, sized and centered from the first page,
            // so a page of another size is stretched to fit. With a 1280×720 viewport and a
            // 1000×600 page it becomes (140, 60, 1000, 600).
            fullscreen = new Rectangle(viewport.Width / 2 - lstPages[0].Width / 2,
                                               viewport.Height / 2 - lstPages[0].Height / 2,
                                               lstPages[0].Width,
                                               lstPages[0].Height);

            // Places the counter 105 pixels in from the rectangle's right edge and 70 up from its
            // bottom; in the example above, at (1035, 590).
            posPageNumber = new Vector2(fullscreen.X + fullscreen.Width - 105, fullscreen.Y + fullscreen.Height - 70);
 
        }


        /// <summary>
        /// Unloads the content of this screen.
        /// </summary>
        public override void UnloadContent()
        {
           content.Unload();          
        }

        /// <summary>
        /// Closes the screen or turns the pages.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Select and cancel both close the screen. The checks below still run in the same
            // call, so a left or right press in the same frame still turns the page while the
            // screen exits.
            if (input.MenuSelect || input.MenuCancel)
            {
                MusicManager.Play(GameGlobals.soundBlueClick);
                MusicManager.Play(GameGlobals.soundGreenClick);

                ExitScreen();

            }

            if (input.MenuRight)
            {
                MusicManager.Play(GameGlobals.soundNavigate);

                pageIndex++;
                // Moving right past the last page returns to the first: from index 6 of seven
                // pages, 7 exceeds 6 and wraps to 0.
                if (pageIndex > lstPages.Count - 1)
                {
                    pageIndex = 0;
                }

            }

            if (input.MenuLeft)
            {
                MusicManager.Play(GameGlobals.soundNavigate);

                pageIndex--;
                // Moving left from the first page wraps to the last, index 6 with seven pages.
                if (pageIndex < 0)
                {
                    pageIndex = lstPages.Count - 1;
                }
            }

        }


        #endregion



        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passing false for coveredByOtherScreen keeps this screen from transitioning off when
            // another screen covers it.
            base.Update(gameTime, otherScreenHasFocus, false);


        }


        public override void Draw(GameTime gameTime)
        {
            // Integer math halves the transition alpha, 255 × 2 / 4 = 127, so the screens behind
            // stay visible but dimmed by about half.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 4);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Color colorFont = new Color(255, 255, 255, TransitionAlpha);
   
            spriteBatch.Begin();

            spriteBatch.Draw(lstPages[pageIndex], fullscreen, colorFont);
            // One-based page number over the total, for example "3 / 7" at index 2.
            spriteBatch.DrawString(fontSmall, (pageIndex + 1).ToString() + " / " + lstPages.Count, posPageNumber, colorFont);
            
            spriteBatch.End();

        }


        #endregion
    }
}
