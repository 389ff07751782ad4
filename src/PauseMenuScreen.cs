using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using static LanroTor.GameEnums;


namespace LanroTor
{
    /// <summary>
    /// The pause menu comes up over the top of the game, giving the player
    /// options to resume or quit.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        /// <summary>
        /// Event raised when the player starts a new game.
        /// </summary>
        public event EventHandler<EventArgs> NewGame;

        /// <summary>
        /// Event raised when the player resumes the game.
        /// </summary>
        public event EventHandler<EventArgs> ResumeGame;

        /// <summary>
        /// Event raised when the player exits the current game.
        /// </summary>
        public event EventHandler<EventArgs> ExitGame;

        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen() : base("pause", true)
        {
            MenuEntry audio = new MenuEntry("Audio Settings");
            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume");
            MenuEntry newGameMenuEntry = new MenuEntry("New Game");
            MenuEntry exitGameMenuEntry = new MenuEntry("Exit Game");
            MenuEntry controlsMenuEntry = new MenuEntry("How to Play");
            
            IsPopup = true;
            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += resumeMenuEntry_Selected;

            audio.Selected += new EventHandler<EventArgs>(optionsMenuEntry_Selected);
            exitGameMenuEntry.Selected += quitMenuEntry_Selected;

            newGameMenuEntry.Selected += newGameMenuEntry_Selected;
            controlsMenuEntry.Selected += new EventHandler<EventArgs>(aboutMenuEntry_Selected);

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(newGameMenuEntry);
            MenuEntries.Add(audio);
            MenuEntries.Add(controlsMenuEntry);
            MenuEntries.Add(exitGameMenuEntry);

        }

        /// <summary>
        /// The game state is set to Playing before ResumeGame is raised, so handlers already see
        /// it.
        /// </summary>
        void resumeMenuEntry_Selected(object sender, EventArgs e)
        {
            GameGlobals.currentGameState = GameState.Playing;
            
            // Raise the resume event, then exit the pause menu.
            if (ResumeGame != null)
                ResumeGame(this, EventArgs.Empty);

            ExitScreen();
        }

        void aboutMenuEntry_Selected(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new ControlsScreen());
        }

        void newGameMenuEntry_Selected(object sender, EventArgs e)
        {
            // Raise the new game event, then exit the pause menu.
            if (NewGame != null)
                NewGame(this, EventArgs.Empty);

            ExitScreen();
        }

        // when you're ready to quit for good.
        void quitMenuEntry_Selected(object sender, EventArgs e)
        {
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("Are you sure you want to\nExit your current game?", "Yes", "No");

            confirmExitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox);
        }


        /// <summary>
        /// Raises ExitGame and then closes the pause menu. The message box closes itself.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, EventArgs e)
        {
            //For better or worse, use the Game ExitGame event
            if (ExitGame != null)
                    ExitGame(this, EventArgs.Empty);

            ExitScreen();
        }

        /// <summary>
        /// Y opens the controls screen as a shortcut. It is checked after the base menu input, so
        /// both can act in the same frame.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            if (input.IsNewButtonPress(Buttons.Y) || input.IsNewKeyPress(Keys.Y))
            {
                MusicManager.Play(GameGlobals.soundGreenClick);
                MusicManager.Play(GameGlobals.soundYellowClick);
                ScreenManager.AddScreen(new ControlsScreen());
            }
        }
        

        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        void optionsMenuEntry_Selected(object sender, EventArgs e)
        {
            // 640 and 360 are the centre of a 1280x720 screen.
            OptionsScreen optionsScreen = new OptionsScreen(640, 360);
            ScreenManager.AddScreen(optionsScreen);
        }


        /// <summary>
        /// Draws the pause menu screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

    }
}
