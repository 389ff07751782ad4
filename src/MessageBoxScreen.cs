using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using static LanroTor.GameEnums;

namespace LanroTor
{
        /// <summary>
        /// A popup message box screen, used to display "are you sure?"
        /// confirmation messages.
        /// </summary>
        class MessageBoxScreen : GameScreen
        {
            string message;
            Texture2D texBackground;
            String acceptText;
            String refuseText;

            SpriteFont fontSmall;
            
            // Button positions and stuff
            Vector2 posWindow;
            Vector2 posNpcName;
            Vector2 posNpcPicture;
            Vector2 posText;

            // Button A and B positions
            Rectangle rectAButton;
            Rectangle rectBButton;

            // Button A and B text positions
            Vector2 posAText;
            Vector2 posBText;

            /// <summary>
            /// Event raised when the user accepts the message box.
            /// </summary>
            public event EventHandler<EventArgs> Accepted;

            /// <summary>
            /// Event raised when the user cancels the message box.
            /// </summary>
            public event EventHandler<EventArgs> Cancelled;

            /// <summary>
            /// Constructor just saves the text passed in by the caller.
            /// </summary>
            public MessageBoxScreen(string message) : this(message, "OK", "")
            {
            }

            bool IncludeCancel = false;
            /// <summary>
            /// acceptText and refuseText must not be null, because their Length is read when
            /// loading and drawing.
            /// </summary>
            public MessageBoxScreen(string message, String acceptText, String refuseText)
            {
                this.message = message;
                this.acceptText = acceptText;
                this.refuseText = refuseText;

                // Marking the screen as a popup keeps the screen underneath drawn behind it.
                IsPopup = true;

                TransitionOnTime = TimeSpan.FromSeconds(0.2);
                TransitionOffTime = TimeSpan.FromSeconds(0.2);
            }


            /// <summary>
            /// Loads graphics content for this screen. This uses the shared ContentManager
            /// provided by the Game class, so the content will remain loaded forever.
            /// Whenever a subsequent MessageBoxScreen tries to load this same content,
            /// it will just get back another reference to the already loaded data.
            /// </summary>
            public override void LoadContent()
            {
                ContentManager content = ScreenManager.Game.Content;
                fontSmall = content.Load<SpriteFont>("Content/menuFont");

                texBackground = content.Load<Texture2D>(@"Content/Textures/messagescreen");

                // These textures are written into shared globals, so other screens see whichever
                // copy was loaded last.
                GameGlobals.texButtonA = content.Load<Texture2D>(@"Content/Textures/Buttons/buttonA");
                GameGlobals.texButtonB = content.Load<Texture2D>(@"Content/Textures/Buttons/buttonB");

                // Centres the background texture on a 1280x720 screen.
                posWindow = new Vector2(640 - texBackground.Width / 2, 360 - texBackground.Height / 2);

                rectAButton = new Rectangle((int)posWindow.X + 30, (int)posWindow.Y + texBackground.Height - 66, 30, 30);
                posAText = new Vector2(rectAButton.X + rectAButton.Width + 4, rectAButton.Y);

                int rWidth = 0;

                if (refuseText.Length > 0)
                {
                    rWidth = (int)fontSmall.MeasureString(refuseText).X;
                }

                // The B button is pushed left by the measured width of its label, so the button
                // and its text end near the window's right edge. Example: a 40-pixel label on a
                // 400-pixel window puts the button 100 pixels in from the window's left side.
                rectBButton = new Rectangle((int)posWindow.X + texBackground.Width - (60 + rWidth), rectAButton.Y, 30, 30);
                posBText = new Vector2(rectBButton.X + rectBButton.Width + 4, rectBButton.Y);
                
                posNpcName = new Vector2(640, posWindow.Y + 20);
                posText = new Vector2(640, posNpcName.Y + 40);

            }



            /// <summary>
            /// Responds to user input, accepting or cancelling the message box.
            /// </summary>
            public override void HandleInput(InputState input)
            {
                if (input.MenuSelect)
                {

                    MusicManager.Play(GameGlobals.soundGreenClick);
                    MusicManager.Play(GameGlobals.soundRedClick);
                    // Raise the accepted event, then exit the message box.
                    if (Accepted != null)
                        Accepted(this, EventArgs.Empty);

                    ExitScreen();
                }
                else if (input.MenuCancel)
                {
                    MusicManager.Play(GameGlobals.soundGreenClick);
                    // Raise the cancelled event, then exit the message box.
                    if (Cancelled != null)
                        Cancelled(this, EventArgs.Empty);

                    ExitScreen();
                }
            }


            /// <summary>
            /// Draws the message box.
            /// </summary>
            public override void Draw(GameTime gameTime)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.Font;

                // Set up some colors and positioning stuff.

                Color selectedTextColor = new Color(GameGlobals.colorDefaultSelectedText.R, GameGlobals.colorDefaultSelectedText.G, GameGlobals.colorDefaultSelectedText.B, TransitionAlpha);
                Color selectedButtonColor = new Color(Color.White.R, Color.White.G, Color.White.B, TransitionAlpha);

                Color unselectedTextColor = new Color(GameGlobals.colorDefaultText.R, GameGlobals.colorDefaultText.G, GameGlobals.colorDefaultText.B, TransitionAlpha);


                spriteBatch.Begin();
                spriteBatch.Draw(texBackground, posWindow, selectedButtonColor);                
                GameGlobals.DrawCenteredText(spriteBatch, fontSmall, message, posText, selectedTextColor);

                // True when an accept option is given
                if (acceptText.Length > 0)
                {
                    spriteBatch.Draw(GameGlobals.texButtonA, rectAButton, selectedButtonColor);
                    spriteBatch.DrawString(fontSmall, acceptText, posAText, selectedTextColor);
                }
                
                // True for yes/no options
                if (refuseText.Length > 0)
                {
                    spriteBatch.Draw(GameGlobals.texButtonB, rectBButton, selectedButtonColor);
                    spriteBatch.DrawString(fontSmall, refuseText, posBText, selectedTextColor);
                }
                spriteBatch.End();
            }

        }


}
