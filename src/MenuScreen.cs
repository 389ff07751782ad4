#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace LanroTor
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, or cancel to back out of the screen.
    /// </summary>
    internal abstract class MenuScreen : GameScreen
    {
        #region Fields

        string menuTitle;

        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        protected List<MenuEntry> menuEntries = new List<MenuEntry>();
        protected int selectedEntry = 0;

        Vector2 position = new Vector2(640, 368);
        bool showY = false;
        protected int xRightEdge;
        protected int yBottom;

        Texture2D texBackground;
        Texture2D texButton;
        Vector2 posYButton;
        Vector2 posYButtonText;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen(string menuTitle, bool showYButton)
        {
            showY = showYButton;
            this.menuTitle = menuTitle;

            // Both transitions take half a second, which sets how long the slide in Draw lasts.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            ContentManager content = this.ScreenManager.Game.Content;
            texBackground = content.Load<Texture2D>("Content/Textures/boardmenu");
            texButton = content.Load<Texture2D>("Content/Textures/Buttons/menubutton");
            GameGlobals.texButtonY = content.Load<Texture2D>("Content/Textures/Buttons/buttonY");
            // This initial hint position uses the unshifted centre. Draw replaces it whenever the
            // hint is shown.
            posYButton = new Vector2(position.X - texBackground.Width / 2 + 30, position.Y + texBackground.Height / 2 - 30);
            posYButtonText = new Vector2(posYButton.X + GameGlobals.texButtonY.Width + 4, posYButton.Y);
        }

        #endregion

        #region Handle Input
        public override void HandleInput(InputState input)
        {
            // Move to the previous menu entry?
            if (input.MenuUp)
            {
                MusicManager.Play(GameGlobals.soundNavigate);
                // Up wraps from the first entry to the last. With no entries this leaves the
                // selection at -1.
                selectedEntry--;

                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            // Move to the next menu entry?
            if (input.MenuDown)
            {
                MusicManager.Play(GameGlobals.soundNavigate);
                selectedEntry++;

                // Down wraps from the last entry back to the first.
                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }

            // Accept or cancel the menu?
            if (input.MenuSelect)
            {
                MusicManager.Play(GameGlobals.soundGreenClick);
                MusicManager.Play(GameGlobals.soundRedClick);
                // OnSelectEntry indexes menuEntries directly, so an empty menu must not reach this
                // on select.
                OnSelectEntry(selectedEntry);
            }
            else if (input.MenuCancel)
            {
                OnCancel();
            }
        }

        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex)
        {
            menuEntries[selectedEntry].OnSelectEntry();
        }

        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected virtual void OnCancel()
        {
            ExitScreen();
        }


        /// <summary>
        /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
        /// </summary>
        protected void OnCancel(object sender, EventArgs e)
        {
            OnCancel();
        }



        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Update each nested MenuEntry object.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                // Entries are shown as selected only while this screen has focus, so covered menus
                // show no highlight.
                bool isSelected = (IsActive && (i == selectedEntry));

                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }


        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            SpriteBatch batch = this.ScreenManager.SpriteBatch;
            SpriteFont font = this.ScreenManager.Font;
            // Position is rebuilt from the fixed centre every frame because the entry loop below
            // overwrites position.Y; without the reset, the Y from the last entry would carry into
            // the next frame's background.
            position = new Vector2(640, 368);
            // TransitionPosition runs from 0 to 1, so squaring it makes the slide ease out.
            // Example: at 0.5 the offset is 0.25, which is 64 pixels on the way in and 128 on the
            // way out.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // The menu enters from the left over at most 256 pixels and leaves to the right over
            // up to 512 pixels, so entering and leaving look different.
            if (ScreenState == ScreenState.TransitionOn)
                position.X -= transitionOffset * 256;
            else
                position.X += transitionOffset * 512;

            // Draw each menu entry in turn.
            batch.Begin();

            int entryHeight = 0;
            int maxEntryWidth = 0;

            foreach (MenuEntry entry in menuEntries)
            {
                // Only the last entry's height is kept, so the total below assumes all entries are
                // the same height.
                entryHeight = entry.GetHeight(this);

                if (font.MeasureString(entry.Text).X > maxEntryWidth)
                {
                    maxEntryWidth = (int)font.MeasureString(entry.Text).X;
                }
            }

            entryHeight *= menuEntries.Count;
            entryHeight += 20;
            maxEntryWidth += 30;

            // Draw Background
            Rectangle rct = new Rectangle((int)position.X - texBackground.Width / 2,
                (int)position.Y - texBackground.Height / 2,
                texBackground.Width, texBackground.Height);

            batch.Draw(texBackground, rct, Color.White);
            // These edges are published for derived screens and only hold the latest drawn frame's
            // values, so they are stale before the first Draw.
            xRightEdge = rct.X + rct.Width;
            yBottom = rct.Y + rct.Height;

            Vector2 pos = new Vector2(position.X - texButton.Width / 2, rct.Y + 20);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry entry = menuEntries[i];
                bool isSelected = IsActive && (i == selectedEntry);
                batch.Draw(texButton, pos, Color.White);
                // Each entry is drawn centred on the vertical middle of its button. This reuses
                // position, which is why it is reset at the top of Draw.
                position.Y = pos.Y + texButton.Height / 2;
                entry.Draw(this, position, isSelected, gameTime);
                // Buttons are stacked with a 10 pixel gap. Example: a 50 pixel button puts the
                // rows 60 pixels apart, starting 20 pixels below the board's top.
                pos.Y = pos.Y + (texButton.Height + GameGlobals.ButtonGap);
            }

            if (showY)
            {
                // The hint position is recomputed here from the sliding background, which
                // overrides the value set in LoadContent.
                posYButton = new Vector2(rct.X + 40, rct.Y + rct.Height - 60);
                posYButtonText = new Vector2(posYButton.X + GameGlobals.texButtonY.Width + 4, posYButton.Y);
                batch.Draw(GameGlobals.texButtonY, posYButton, Color.White);
                batch.DrawString(font, "How To Play", posYButtonText, GameGlobals.colorDefaultSelectedText);
            }

            batch.End();

        }

        #endregion
    }
}
