/*
 * Shows a popup with five highscore tables, one per difficulty, and the player switches between
 * them with the shoulder buttons or the Alt keys. The tables come from shared lists in
 * GameGlobals. The constructor takes up to four row indices of freshly set scores and opens on the
 * tab for the current GameGlobals.gameDifficulty. Draw paints those rows white, but only on that
 * difficulty's tab. LoadContent must run before Draw, because it loads the fonts and textures and
 * fixes every layout position relative to the centered background. Highscores is the XML shape
 * that LoadHighscores reads from the storage container, or writes there when no file exists.
 */
#region File Description
#endregion

#region Using Statements
using System;
using System.Collections.Generic;

using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

#endregion

namespace LanroTor
{
    /// <summary>
    /// Holds one list per table and is serialized by XmlSerializer through its public fields. When
    /// a loaded file has a null or empty list, the matching GameGlobals list is left as it was.
    /// </summary>
    [Serializable]
    public struct Highscores
    {
        /// <summary>
        /// Survival table. LoadHighscores pairs it with GameGlobals.lstHighscores, which Draw shows
        /// on the Survival tab.
        /// </summary>
        public List<Highscore> highscores;

        /// <summary>
        /// Easy, medium, hard and expert tables, each paired in LoadHighscores with the GameGlobals
        /// list of the same difficulty.
        /// </summary>
        public List<Highscore> easyhighscores;
        public List<Highscore> mediumhighscores;
        public List<Highscore> hardhighscores;
        public List<Highscore> experthighscores;
    }

    /// <summary>
    /// This screen displays the highscore tables for each difficulty,
    /// highlighting any entries that were just set.
    /// </summary>
    internal class HighscoreScreen : GameScreen
    {
        SpriteFont fontSmall;
        SpriteFont fontTitle;

        /// <summary>
        /// Background board. Every position set in LoadContent is measured from its size and
        /// centered placement.
        /// </summary>
        Texture2D bgTexture;
        Texture2D texLB;
        Texture2D texRB;

        /// <summary>
        /// Header text, chosen once in the constructor. It announces a new highscore when any of
        /// the four indices is not -1.
        /// </summary>
        string title;

        Rectangle bgRect;

        Vector2 startNamePos;
        Vector2 startScorePos;

        /// <summary>
        /// Rows to highlight, with -1 meaning none. Draw compares them with the row index of
        /// whichever table is shown, and its difficulty check keeps the highlight on the tab just
        /// played.
        /// </summary>
        int selectedIndex;
        int selectedIndex2;
        int selectedIndex3;
        int selectedIndex4;

        /// <summary>
        /// Layout positions computed once in LoadContent from the centered background. Nothing
        /// recomputes them later, so they stay fixed even if the viewport changes after loading.
        /// </summary>
        Vector2 posBackground;
        Rectangle rectBButton;
        Vector2 posBText;
        Vector2 posHighscoreText;
        Vector2 posHighscoreTypeText;
        Vector2 posHighscoreListNameStart;
        Vector2 posHighscoreListScoreStart;
        Vector2 posLB;
        Vector2 posRB;
        /// <summary>
        /// Scratch cursors that Draw copies from the list start positions and moves down one line
        /// per row. Because Vector2 is a struct, moving them leaves the start positions unchanged.
        /// </summary>
        Vector2 posTempV2;
        Vector2 posTempV2b;
        Vector2 posTempV2c;

        #region Initialization
        /// <summary>
        /// The constructor takes the table indices of any new scores,
        /// or -1 where there is none, so they can be highlighted.
        /// </summary>
        public HighscoreScreen(int NewScoreIndex1, int NewScoreIndex2, int NewScoreIndex3, int NewScoreIndex4)
        {
            // Marked as a popup. Draw dims whatever lies beneath with FadeBackBufferToBlack rather
            // than covering it fully.
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
            selectedIndex = NewScoreIndex1;
            selectedIndex2 = NewScoreIndex2;
            selectedIndex3 = NewScoreIndex3;
            selectedIndex4 = NewScoreIndex4;

            // Any one index being set switches the header. For example, (2, -1, -1, -1) gives "NEW
            // HIGHSCORE", and four -1 values give the plain title.
            if (selectedIndex != -1 || selectedIndex2 != -1 || selectedIndex3 != -1 || selectedIndex4 != -1)
            {
                title = "NEW HIGHSCORE";
            }
            else
            {
                title = "TOP HaXors";
            }
            // Field initializers run before this body, so this assignment, not the 0 initializer,
            // decides the opening tab. SetHighscoreType must follow so the subtitle matches the
            // tab.
            selectedTabIndex = (int)GameGlobals.gameDifficulty;
            SetHighscoreType();
        }
        #endregion

        /// <summary>
        /// Raised when the player closes the screen with select or cancel, just before ExitScreen.
        /// </summary>
        public event EventHandler<EventArgs> Accepted;

        bool GameLoadRequested = false;
        bool GameLoadHighscoresRequested = false;

        /// <summary>
        /// Current tab. HandleInput keeps it in 0..4, and SetHighscoreType and Draw cast it to
        /// GameEnums.GameDifficulty, so which table an index shows follows that enum's numeric
        /// values.
        /// </summary>
        int selectedTabIndex = 0;

        /// <summary>
        /// Subtitle drawn above the list. SetHighscoreType keeps it in step with selectedTabIndex.
        /// </summary>
        string HighscoreTitle = "Survival";

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            // Loads through the game's shared ContentManager, so these assets are not unloaded
            // when this screen closes, and a later visit gets the already loaded ones.
            ContentManager content = ScreenManager.Game.Content;
            fontSmall = content.Load<SpriteFont>("Content/menuFont");
            fontTitle = content.Load<SpriteFont>("Content/fontHighscore");
            this.bgTexture = content.Load<Texture2D>("Content/Textures/boardmenu");
            texLB = content.Load<Texture2D>("Content/Textures/Buttons/buttonLB");
            texRB = content.Load<Texture2D>("Content/Textures/Buttons/buttonRB");

            // Stored on GameGlobals for any screen to draw. OptionsScreen loads the same two paths
            // into the same fields.
            GameGlobals.texButtonA = content.Load<Texture2D>("Content/Textures/Buttons/ButtonA");
            GameGlobals.texButtonB = content.Load<Texture2D>("Content/Textures/Buttons/ButtonB");

            bgRect = new Rectangle(0, 0, 700, 440);

            // Centers the board on the viewport. For example, with a 1280-wide viewport and a
            // 700-wide texture, X is 640 - 350 = 290.
            posBackground = new Vector2(this.ScreenManager.GraphicsDevice.Viewport.Width / 2 - bgTexture.Width / 2, this.ScreenManager.GraphicsDevice.Viewport.Height / 2 - bgTexture.Height / 2);
            int extraW = (int)fontSmall.MeasureString("Close").X;
            // Places the B icon 72 pixels plus the width of "Close" left of the board's right
            // edge, and 58 pixels above its bottom. This leaves room for the label drawn 4 pixels
            // to its right at posBText.
            rectBButton = new Rectangle((int)posBackground.X + bgTexture.Width - 72 - extraW, (int)posBackground.Y + bgTexture.Height - 58, 30, 30);
            posBText = new Vector2(rectBButton.X + rectBButton.Width + 4, rectBButton.Y);

            // The subtitle anchor is at the board's horizontal middle, 30 pixels below its top.
            // The main title anchor sits one fontTitle line below it.
            posHighscoreTypeText = new Vector2(posBackground.X + bgTexture.Width / 2, posBackground.Y + 30);
            posHighscoreText = new Vector2(posHighscoreTypeText.X, posHighscoreTypeText.Y + fontTitle.LineSpacing);
            // Names start 40 pixels in and 110 down. Scores share the same Y at 300 pixels in, so
            // each row's two columns line up as both cursors advance together.
            posHighscoreListNameStart = new Vector2(posBackground.X + 40, posBackground.Y + 110);
            posHighscoreListScoreStart = new Vector2(posBackground.X + 300, posHighscoreListNameStart.Y);
            // Shoulder icons sit 16 pixels above the subtitle anchor, 40 pixels in from each side
            // of the board.
            posRB = new Vector2(posBackground.X + bgTexture.Width - 40 - texLB.Width, posHighscoreTypeText.Y - 16);
            posLB = new Vector2(posBackground.X + 40, posHighscoreTypeText.Y - 16);
        }
        #region Handle Input
        /// <summary>
        /// Responds to user input, closing the screen or switching between tables.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Select and cancel both close the screen. The shoulder checks below are not chained
            // with else, so a tab switch pressed in the same frame is still applied.
            if (input.MenuSelect || input.MenuCancel)
            {
                MusicManager.Play(GameGlobals.soundGreenClick);
                MusicManager.Play(GameGlobals.soundYellowClick);
                // The handler is copied to a local before the null test, so a subscriber removed
                // between the test and the call cannot leave a null delegate.
                EventHandler<EventArgs> handler = Accepted;
                // Raise the accepted event, then exit the screen.

                if (handler != null)
                    handler(this, EventArgs.Empty);

                ExitScreen();
            }
            if (input.IsNewButtonPress(Buttons.LeftShoulder) || input.IsNewKeyPress(Keys.LeftAlt))
            {
                MusicManager.Play(GameGlobals.soundGreenClick);
                MusicManager.Play(GameGlobals.soundRedClick);
                // Wraps left past the first tab, so 0 becomes 4.
                selectedTabIndex--;
                if (selectedTabIndex < 0)
                {
                    selectedTabIndex = 4;
                }
                SetHighscoreType();
            }
            if (input.IsNewButtonPress(Buttons.RightShoulder) || input.IsNewKeyPress(Keys.RightAlt))
            {
                MusicManager.Play(GameGlobals.soundGreenClick);
                MusicManager.Play(GameGlobals.soundRedClick);
                // Wraps right past the last tab, so 4 becomes 0.
                selectedTabIndex++;
                if (selectedTabIndex > 4)
                {
                    selectedTabIndex = 0;
                }
                SetHighscoreType();
            }
        }

        /// <summary>
        /// Maps the tab index to its subtitle. An index with no matching enum case leaves the
        /// previous subtitle in place.
        /// </summary>
        private void SetHighscoreType()
        {
            switch ((GameEnums.GameDifficulty)selectedTabIndex)
            {
                case GameEnums.GameDifficulty.Survival:
                    HighscoreTitle = "Survival";
                    break;
                case GameEnums.GameDifficulty.Easy:
                    HighscoreTitle = "Easy";
                    break;
                case GameEnums.GameDifficulty.Medium:
                    HighscoreTitle = "Medium";
                    break;
                case GameEnums.GameDifficulty.Hard:
                    HighscoreTitle = "Hard";
                    break;
                case GameEnums.GameDifficulty.Expert:
                    HighscoreTitle = "Expert";
                    break;
            }
        }

        /// <summary>
        /// Copies saved tables from the storage device into GameGlobals. When no file exists yet,
        /// it writes the current GameGlobals tables to create one. Nothing happens when no device
        /// is set or the device is disconnected. Any exception clears GameGlobals.storageDevice and
        /// pushes a message box over this screen.
        /// </summary>
        private void LoadHighscores()
        {
            try
            {
                if (GameGlobals.storageDevice != null && GameGlobals.storageDevice.IsConnected)
                {
                    StorageContainer container = GameGlobals.storageDevice.OpenContainer(GameGlobals.GameName);

                    // The highscore file lives inside the game's storage container under
                    // GameGlobals.GameHighscoreName.
                    string filename = Path.Combine(container.Path, GameGlobals.GameHighscoreName);

                    if (System.IO.File.Exists(filename))
                    {
                        using (FileStream stream = System.IO.File.Open(filename, FileMode.OpenOrCreate, FileAccess.Read))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(Highscores));
                            Highscores data = (Highscores)serializer.Deserialize(stream);

                            // Each table is replaced only when the saved list has entries, so a
                            // missing or empty element keeps the in-memory list.
                            if (data.highscores != null && data.highscores.Count > 0)
                            {
                                GameGlobals.lstHighscores = data.highscores;
                            }

                            if (data.easyhighscores != null && data.easyhighscores.Count > 0)
                            {
                                GameGlobals.lstHighscoresEasy = data.easyhighscores;
                            }
                            if (data.mediumhighscores != null && data.mediumhighscores.Count > 0)
                            {
                                GameGlobals.lstHighscoresMedium = data.mediumhighscores;
                            }
                            if (data.hardhighscores != null && data.hardhighscores.Count > 0)
                            {
                                GameGlobals.lstHighscoresHard = data.hardhighscores;
                            }
                            if (data.experthighscores != null && data.experthighscores.Count > 0)
                            {
                                GameGlobals.lstHighscoresExpert = data.experthighscores;
                            }
                        }
                    }
                    else
                    {
                        // Every field of this uninitialized struct local is assigned before it is
                        // serialized, which C# requires before the value can be used.
                        Highscores data;

                        data.highscores = GameGlobals.lstHighscores;

                        data.easyhighscores = GameGlobals.lstHighscoresEasy;
                        data.mediumhighscores = GameGlobals.lstHighscoresMedium;
                        data.hardhighscores = GameGlobals.lstHighscoresHard;
                        data.experthighscores = GameGlobals.lstHighscoresExpert;

                        using (Stream stream = System.IO.File.Open(filename, FileMode.Create, FileAccess.Write))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(Highscores));

                            serializer.Serialize(stream, data);
                            stream.Close();
                        }
                    }

                    container.Dispose();
                }
            }
            catch (Exception)
            {
                // With the device cleared, the null test at the top makes later calls skip storage
                // until a device is set again.
                GameGlobals.storageDevice = null;
                MessageBoxScreen messageBox = new MessageBoxScreen("There was a problem\nLoading Highscores",
                    "OK", "");
                this.ScreenManager.AddScreen(messageBox);
            }
        }
        #endregion

        #region Draw
        /// <summary>
        /// Draws the high score table.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // We could just let the base GameScreen class handle
            // drawing the background screens, but that would put
            // them at the wrong resolution, so we do it manually.
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            // Dims the screens beneath in step with the transition. A fully opaque alpha of 255
            // gives 255 * 2 / 3 = 170.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the display on the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            // bgRect is recentered on the current viewport each frame.
            bgRect.X = (viewport.Width - bgRect.Width) / 2;
            bgRect.Y = (viewport.Height - bgRect.Height) / 2;


            Vector2 titleSize = font.MeasureString(title);
            Vector2 titlePosition = new Vector2((viewport.Width - titleSize.X) / 2, bgRect.Y + 16);
            startNamePos = new Vector2(bgRect.X + 32, titlePosition.Y + font.LineSpacing);
            startScorePos = new Vector2(bgRect.X + bgRect.Width - font.MeasureString("2000").X - 32, startNamePos.Y);

            // Each color carries TransitionAlpha, so text and images fade with the screen's
            // transition.
            Color whiteColor = new Color(255, 255, 255, TransitionAlpha);
            Color greenColor = new Color(0, 255, 0, TransitionAlpha);
            Color greenColor2 = new Color(0, 255, 0, TransitionAlpha);
            // Default selected-text RGB with the transition alpha. It draws every ordinary row and
            // both headers.
            Color selectedTextColor = new Color(GameGlobals.colorDefaultSelectedText.R, GameGlobals.colorDefaultSelectedText.G, GameGlobals.colorDefaultSelectedText.B, TransitionAlpha);

            spriteBatch.Begin();
            spriteBatch.Draw(bgTexture, posBackground, whiteColor);
            spriteBatch.Draw(texLB, posLB, greenColor2);
            spriteBatch.Draw(texRB, posRB, greenColor2);

            // Both cursors restart at the list origin every frame.
            posTempV2 = posHighscoreListNameStart;
            posTempV2c = posHighscoreListScoreStart;

            int i;
            // Each case draws one table. A row is white only when its index matches one of the
            // four new-score indices and the tab matches the difficulty just played. For example,
            // with indices (2, -1, -1, -1) after an Easy game, row 2 is white on the Easy tab but
            // plain on every other tab.
            switch ((GameEnums.GameDifficulty)selectedTabIndex)
            {
                case GameEnums.GameDifficulty.Survival:
                    for (i = 0; i < GameGlobals.lstHighscores.Count; i++)
                    {
                        if ((i == selectedIndex || i == selectedIndex2 || i == selectedIndex3 || i == selectedIndex4) && GameGlobals.gameDifficulty == GameEnums.GameDifficulty.Survival)
                        {
                            spriteBatch.DrawString(fontSmall, GameGlobals.lstHighscores[i].PlayerName, posTempV2, whiteColor);
                            spriteBatch.DrawString(fontSmall, GameGlobals.lstHighscores[i].Score.ToString(), posTempV2c, whiteColor);
                        }
                        else
                        {
                            spriteBatch.DrawString(fontSmall, GameGlobals.lstHighscores[i].PlayerName, posTempV2, selectedTextColor);
                            spriteBatch.DrawString(fontSmall, GameGlobals.lstHighscores[i].Score.ToString(), posTempV2c, selectedTextColor);
                        }

                        // Both cursors drop by one fontSmall line per row, so row i sits i line
                        // spacings below the start.
                        posTempV2.Y += fontSmall.LineSpacing;
                        posTempV2c.Y += fontSmall.LineSpacing;
                    }
                    break;
                // Same row layout and highlight rule as the Survival case, applied to the Easy
                // list.
                case GameEnums.GameDifficulty.Easy:
                    for (i = 0; i < GameGlobals.lstHighscoresEasy.Count; i++)
                    {
                        if ((i == selectedIndex || i == selectedIndex2 || i == selectedIndex3 || i == selectedIndex4) && GameGlobals.gameDifficulty == GameEnums.GameDifficulty.Easy)
                        {
                            spriteBatch.DrawString(fontSmall, GameGlobals.lstHighscoresEasy[i].PlayerName, posTempV2, whiteColor);
                            spriteBatch.DrawString(fontSmall, GameGlobals.lstHighscoresEasy[i].Score.ToString(), posTempV2c, whiteColor);
                        }
                        else
                        {
                            spriteBatch.DrawString(fontSmall, GameGlobals.lstHighscoresEasy[i].PlayerName, posTempV2, selectedTextColor);
                            spriteBatch.DrawString(fontSmall, GameGlobals.lstHighscoresEasy[i].Score.ToString(), posTempV2c, selectedTextColor);
                        }

                        posTempV2.Y += fontSmall.LineSpacing;
                        posTempV2c.Y += fontSmall.LineSpacing;
                    }
                    break;
                // Same pattern for the Medium list.
                case GameEnums.GameDifficulty.Medium:
                    for (i = 0; i < GameGlobals.lstHighscoresMedium.Count; i++)
                    {
                        if ((i == selectedIndex || i == selectedIndex2 || i == selectedIndex3 || i == selectedIndex4) && GameGlobals.gameDifficulty == GameEnums.GameDifficulty.Medium)
                        {
                            spriteBatch.DrawString(fontSmall, GameGlobals.lstHighscoresMedium[i].PlayerName, posTempV2, whiteColor);
                            spriteBatch.DrawString(fontSmall, GameGlobals.lstHighscoresMedium[i].Score.ToString(), posTempV2c, whiteColor);
                        }
                        else
                        {
                            spriteBatch.DrawString(fontSmall, GameGlobals.lstHighscoresMedium[i].PlayerName, posTempV2, selectedTextColor);
                            spriteBatch.DrawString(fontSmall, GameGlobals.lstHighscoresMedium[i].Score.ToString(), posTempV2c, selectedTextColor);
                        }

                        posTempV2.Y += fontSmall.LineSpacing;
                        posTempV2c.Y += fontSmall.LineSpacing;
                    }
                    break;
                // Same pattern for the Hard list.
                case GameEnums.GameDifficulty.Hard:
                    for (i = 0; i < GameGlobals.lstHighscoresHard.Count; i++)
                    {
                        if ((i == selectedIndex || i == selectedIndex2 || i == selectedIndex3 || i == selectedIndex4) && GameGlobals.gameDifficulty == GameEnums.GameDifficulty.Hard)
                        {
                            spriteBatch.DrawString(fontSmall, GameGlobals.lstHighscoresHard[i].PlayerName, posTempV2, whiteColor);
                            spriteBatch.DrawString(fontSmall, GameGlobals.lstHighscoresHard[i].Score.ToString(), posTempV2c, whiteColor);
                        }
                        else
                        {
                            spriteBatch.DrawString(fontSmall, GameGlobals.lstHighscoresHard[i].PlayerName, posTempV2, selectedTextColor);
                            spriteBatch.DrawString(fontSmall, GameGlobals.lstHighscoresHard[i].Score.ToString(), posTempV2c, selectedTextColor);
                        }

                        posTempV2.Y += fontSmall.LineSpacing;
                        posTempV2c.Y += fontSmall.LineSpacing;
                    }
                    break;
                // Same pattern for the Expert list.
                case GameEnums.GameDifficulty.Expert:
                    for (i = 0; i < GameGlobals.lstHighscoresExpert.Count; i++)
                    {
                        if ((i == selectedIndex || i == selectedIndex2 || i == selectedIndex3 || i == selectedIndex4) && GameGlobals.gameDifficulty == GameEnums.GameDifficulty.Expert)
                        {
                            spriteBatch.DrawString(fontSmall, GameGlobals.lstHighscoresExpert[i].PlayerName, posTempV2, whiteColor);
                            spriteBatch.DrawString(fontSmall, GameGlobals.lstHighscoresExpert[i].Score.ToString(), posTempV2c, whiteColor);
                        }
                        else
                        {
                            spriteBatch.DrawString(fontSmall, GameGlobals.lstHighscoresExpert[i].PlayerName, posTempV2, selectedTextColor);
                            spriteBatch.DrawString(fontSmall, GameGlobals.lstHighscoresExpert[i].Score.ToString(), posTempV2c, selectedTextColor);
                        }

                        posTempV2.Y += fontSmall.LineSpacing;
                        posTempV2c.Y += fontSmall.LineSpacing;
                    }
                    break;
            }

            // Headers and the Close prompt are drawn after the list in the same batch, so they
            // land on top wherever they overlap it.
            GameGlobals.DrawCenteredText(spriteBatch, fontTitle, title, posHighscoreText, selectedTextColor);
            GameGlobals.DrawCenteredText(spriteBatch, fontTitle, HighscoreTitle, posHighscoreTypeText, selectedTextColor);

            spriteBatch.Draw(GameGlobals.texButtonB, rectBButton, whiteColor);
            spriteBatch.DrawString(fontSmall, "Close", posBText, whiteColor);
            spriteBatch.End();
        }
        #endregion
    }
}
