using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LanroTor
{
    // Helper class represents a single entry in a MenuScreen. By default this
    // just draws the entry text string, but it can be customized to display menu
    // entries in different ways. This also provides an event that will be raised
    // when the menu entry is selected.
    internal class MenuEntry
    {
        // Private
        string text;        
        /// <summary>
        /// Runs from 0 to 1 and tracks how far the selection highlight has faded in.
        /// </summary>
        float selectionFade;

        // Public
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        #region Events

        // An event that is raised when the entry is selected.
        public event EventHandler<EventArgs> Selected;


        // Method for raising the Selected event.
        protected internal virtual void OnSelectEntry()
        {
            // Selected stays null until a handler is attached, so it is checked before the event
            // is raised.
            if (Selected != null)
                Selected(this, EventArgs.Empty);
        }

        #endregion


        #region Initialization



        // Constructs a new menu entry with the specified text.
        public MenuEntry(string text)
        {
            this.text = text;
        }


        // Updates the menu entry.
        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // there value fades out the selection effect when the entry is no longer selected.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            if (isSelected)
                this.selectionFade = Math.Min(this.selectionFade + fadeSpeed, 1);
            else
                this.selectionFade = Math.Max(this.selectionFade - fadeSpeed, 0);
        }


        // Draws the menu entry. This can be overriden to customize the appearance.
        public virtual void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
        {

            Color color = isSelected ? GameGlobals.colorDefaultSelectedText : GameGlobals.colorDefaultText;

            // Pulsate the size of the selected menu entry.
            double time = gameTime.TotalGameTime.TotalSeconds;


            // Sin plus 1 keeps pulsate between 0 and 2, about one pulse per second at 6 rad/s.
            float pulsate = (float)Math.Sin(time * 6) + 1;

     
            // The scale peaks at 1.1 when fully selected and stays at 1 when unselected; the text
            // is drawn by DrawCenteredText, which takes no scale.
            float scale = 1 + pulsate * 0.05f * this.selectionFade;

            // Modify the alpha to fade text out during transitions.
            color = new Color(color.R, color.G, color.B, screen.TransitionAlpha);
            
            // Draw text, centered on the middle of each line.
            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = screenManager.Font;
        

            GameGlobals.DrawCenteredText(spriteBatch, font, text, position, color);


        }


        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            // Each entry takes one line of the screen font.
            return screen.ScreenManager.Font.LineSpacing;
        }
        #endregion
    }
}
