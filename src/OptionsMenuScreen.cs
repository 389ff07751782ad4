using System;
using Microsoft.Xna.Framework;

namespace LanroTor
{
    /// <summary>
    /// Options Menu
    /// </summary>
    class OptionsMenuScreen : MenuScreen
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public OptionsMenuScreen()
            : base("Options",false)
        {
            // Create our menu screen
            MenuEntry settingsMenuEntry = new MenuEntry("Audio Settings");
            MenuEntry aboutMenuEntry = new MenuEntry("How to Play");
            MenuEntry backMenuEntry = new MenuEntry("Back");


            backMenuEntry.Selected += OnCancel;
            settingsMenuEntry.Selected += optionsMenuEntry_Selected;
            aboutMenuEntry.Selected += aboutMenuEntry_Selected;

            // Entries are added in a different order from the one they were created in. The menu
            // shows How to Play, then Audio Settings, then Back, and selection follows this add
            // order.
            MenuEntries.Add(aboutMenuEntry);
            MenuEntries.Add(settingsMenuEntry);
            MenuEntries.Add(backMenuEntry);

            // Draw darkens whatever lies beneath rather than clearing it, so this menu appears
            // over the screen that opened it.
            IsPopup = true;

        }

        /// <summary>
        /// Menu entry for about menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void aboutMenuEntry_Selected(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Menu Entry for Audio Settings Menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void optionsMenuEntry_Selected(object sender, EventArgs e)
            {
            // Each selection stacks a new OptionsScreen; this menu is not exited and stays beneath
            // it.
            OptionsScreen options = new OptionsScreen(640, 360);
            this.ScreenManager.AddScreen(options);
            }

        void controlsMenuEntry_Selected(object sender, EventArgs e)
            {
            ControlsScreen controls = new ControlsScreen();
            this.ScreenManager.AddScreen(controls);
            }



        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
        // The fade is drawn before the base menu, so the menu entries themselves are not darkened.
        base.Draw(gameTime);
        }
    }
}
