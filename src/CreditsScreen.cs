using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace LanroTor
{
    /// <summary>
    /// This is a pop-up screen showing the game credits that the user can
    /// dismiss with the select or cancel input.
    /// </summary>
    class CreditsScreen : GameScreen
    {
        SpriteFont fontSmall;
        Texture2D bgTexture;

        string title;
        Vector2 posBackground;

        Vector2 startNamePos;

        // b button for close
        Vector2 posBText;
        Rectangle rectBButton;

        #region Events
        /// <summary>
        /// Event raised when the credits screen is dismissed.
        /// </summary>
        public event EventHandler<EventArgs> Accepted;
        #endregion
        /// <summary>
        /// Constructor sets up the pop-up and its transition times.
        /// </summary>
        public CreditsScreen()
        {
            // As a pop-up, the screens beneath keep drawing, and Draw then darkens them.
            IsPopup = true;
            this.TransitionOnTime = TimeSpan.FromSeconds(0.2);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.2);

        }
        public override void LoadContent()
        {
            ContentManager content = this.ScreenManager.Game.Content;
            // Loaded through the game's shared ContentManager, which this screen never unloads.
            fontSmall = content.Load<SpriteFont>(@"Content/MenuFont");
            bgTexture = content.Load<Texture2D>(@"Content/Textures/MessageScreen");

            // The button texture is stored in GameGlobals, so other code can draw the same
            // texture.
            GameGlobals.texButtonB = content.Load<Texture2D>(@"Content/Textures/Buttons/ButtonB");
            // Centers the background using integer division. A 1280x720 viewport and a 600x400
            // texture give (340, 160).
            posBackground = new Vector2(this.ScreenManager.GraphicsDevice.Viewport.Width / 2 - bgTexture.Width / 2,
                this.ScreenManager.GraphicsDevice.Viewport.Height / 2 - bgTexture.Height / 2);


            int measureForString = (int)fontSmall.MeasureString("Close").X;
            // A 30x30 button placed 60 px plus the width of "Close" in from the right edge and 64
            // px up from the bottom. With the example above and a 50 px wide "Close": x = 340 +
            // 600 - 60 - 50 = 830, y = 160 + 400 - 64 = 496.
            rectBButton = new Rectangle((int)posBackground.X + bgTexture.Width - 60 - measureForString, (int)posBackground.Y + bgTexture.Height - 64,
                30, 30);

            // The label starts 4 px right of the button, at 830 + 30 + 4 = 864.
            posBText = new Vector2(rectBButton.X + rectBButton.Width + 4, rectBButton.Y);

        }
        /// <summary>
        /// Responds to user input, calling the Accepted event in acceptance.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Either select or cancel closes the pop-up.
            if (input.MenuSelect || input.MenuCancel)
            {
                MusicManager.Play(GameGlobals.soundGreenClick);
                MusicManager.Play(GameGlobals.soundYellowClick);
                // Accepted is raised before ExitScreen, and only if it has subscribers.
                if (Accepted != null)
                    Accepted(this, EventArgs.Empty);

                ExitScreen();
            }
        }

        /// <summary>
        /// Draws the credits.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);


            // Start measurements and positions...



            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            // X is the viewport centre; Y starts 40 px below the background's top edge plus half a
            // line.
            Vector2 textPosition = new Vector2(viewport.Width / 2, posBackground.Y + 40 + font.LineSpacing / 2);

            // Fade the popup alpha during transitions.
            Color textColor = new Color(255, 255, 255, TransitionAlpha);
            Color textColorName = new Color(200, 200, 250, TransitionAlpha);

            spriteBatch.Begin();
       
            // Drawn with textColor so the background fades together with the text.
            spriteBatch.Draw(bgTexture, posBackground, textColor);
            // do the "credits title thing.
            GameGlobals.DrawCenteredText(spriteBatch, font, "Credits", textPosition, new Color(GameGlobals.colorDefaultSelectedText.R,
            GameGlobals.colorDefaultSelectedText.G, GameGlobals.colorDefaultSelectedText.B,
            TransitionAlpha));


            // A double line step leaves a blank line between groups.
            textPosition.Y = textPosition.Y + (font.LineSpacing * 2);

            GameGlobals.DrawCenteredText(spriteBatch, font, "Game, Music, Graphics,", textPosition, textColorName);

            textPosition.Y = textPosition.Y + (font.LineSpacing);

            GameGlobals.DrawCenteredText(spriteBatch, font, "and Modelling Created By", textPosition, textColorName);

            textPosition.Y = textPosition.Y + (font.LineSpacing);

            GameGlobals.DrawCenteredText(spriteBatch, font, "Sam Example", textPosition, textColor);

            textPosition.Y = textPosition.Y + (font.LineSpacing * 2);

            GameGlobals.DrawCenteredText(spriteBatch, font, "contact us at", textPosition, textColor);

            textPosition.Y = textPosition.Y + (font.LineSpacing);

            GameGlobals.DrawCenteredText(spriteBatch, font, "contact@studio.example", textPosition, textColor);

            textPosition.Y = textPosition.Y + (font.LineSpacing);

            GameGlobals.DrawCenteredText(spriteBatch, font, "twitter.com/examplestudio", textPosition, textColor);
            // draw the b button.
            spriteBatch.Draw(GameGlobals.texButtonB, rectBButton, Color.White);
            spriteBatch.DrawString(fontSmall, "Close", posBText,
                                textColor);

            spriteBatch.End();

            
        }
    }
}
