/*
 * Builds the game's main menu, routes each entry to a sub-screen or dialog, and shows "Unlock
 * Game" only while the game runs in trial mode. New Game and Highscores need a storage device, and
 * choosing one is asynchronous: the handler starts the Guide selector, stores the pending result
 * in GameGlobals.storageResult and sets a request flag. The result is then polled each frame, by
 * Update for a new game and by HandleInput for highscores, before the next screen opens.
 * HandleInput also tracks the controlling pad and switches each seat between a signed-in human and
 * a bot. All shared state (storage device, pending result, player seats, highscore lists) lives in
 * GameGlobals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using System.IO;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace LanroTor
{
    /// <summary>
    /// Menu screen that raises NewGame after the setup screen starts a game, and cancelScreen when
    /// the menu is backed out of; the screen removes itself in both cases.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        /// <summary>
        /// Event raised when the game setup screen starts a new game.
        /// </summary>
        public event EventHandler<EventArgs> NewGame;

        /// <summary>
        /// Event raised when the cancel menu entry is selected.
        /// </summary>
        public event EventHandler<EventArgs> cancelScreen;
        /// <summary>
        /// Kept as a field, not a local, so Update can add or remove this entry whenever the trial
        /// state changes.
        /// </summary>
        private MenuEntry unlockGameMenuEntry;

        /// <summary>
        /// Starts as PlayerIndex.One, the enum's zero value, until a pad presses A or Start or
        /// releases X in HandleInput.
        /// </summary>
        private PlayerIndex controllingPlayer;

        /// <summary>
        /// True from the moment the highscore storage selector opens until HandleInput sees its
        /// result complete; while set, further Highscores presses are ignored.
        /// </summary>
        bool GameLoadHighscoresRequested = false;
        /// <summary>
        /// True while the storage selector opened by New Game is pending; Update clears it once
        /// storageResult completes.
        /// </summary>
        bool GameNewGameRequested = false;

        Vector2 posYButton;
        Vector2 posYButtonText;


        /// <summary>
        /// Constructor.
        /// </summary>
        public MainMenuScreen()
            : base("Main Menu", true)
        {
            // Create our menu entries.
            MenuEntry playGameMenuEntry = new MenuEntry("New Game");
            MenuEntry exitMenuEntry = new MenuEntry("Quit");
            MenuEntry audioMenuEntry = new MenuEntry("Audio Settings");
            MenuEntry aboutMenuEntry = new MenuEntry("How to Play");
            MenuEntry highscoresMenuEntry = new MenuEntry("Highscores");
            MenuEntry creditsMenuEntry = new MenuEntry("Credits");
            unlockGameMenuEntry = new MenuEntry("Unlock Game");


            // Hook up menu event handlers.
            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            exitMenuEntry.Selected += exitMenuEntry_Selected;
            audioMenuEntry.Selected += optionsMenuEntry_Selected;
            aboutMenuEntry.Selected += aboutMenuEntry_Selected;
            unlockGameMenuEntry.Selected += unlockGameMenuEntry_Selected;
            highscoresMenuEntry.Selected += highscoresMenuEntry_Selected;
            creditsMenuEntry.Selected += creditsMenuEntry_Selected;


            // Add entries to the menu.
            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(highscoresMenuEntry);
            MenuEntries.Add(aboutMenuEntry);
            MenuEntries.Add(creditsMenuEntry);
            MenuEntries.Add(audioMenuEntry);
            // In trial mode the unlock entry sits just before Quit; Update adds or removes it
            // later if the trial state changes while the menu is open.
            if (Guide.IsTrialMode)
            {
                menuEntries.Add(unlockGameMenuEntry);
            }
            MenuEntries.Add(exitMenuEntry);

            IsPopup = true;

            // Pumps the audio engine once, so sounds queued before the menu appears are processed.
            MusicManager.Update();

           
        }

        #region Handle Input


        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void exitMenuEntry_Selected(object sender, EventArgs e)
        {
            // Only "Yes" is wired, to ConfirmExitMessageBoxAccepted, which exits the game; "No"
            // just closes the box.
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Are you sure you want\nto exit the game?", "Yes", "No");

            confirmQuitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox);
        }

        void creditsMenuEntry_Selected(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new CreditsScreen());
        }

        void highscoresMenuEntry_Selected(object sender, EventArgs e)
        {
            if (Guide.IsTrialMode)
            {
                // In trial mode the highscore screen shows only the lists already in memory, and
                // the prompt stacked above it offers the unlock flow through the same handler as
                // the Unlock Game entry.
                ScreenManager.AddScreen(new HighscoreScreen(-1, -1, -1, -1));
                MessageBoxScreen msgtrialmode = new MessageBoxScreen("Saving/Loading of Highscores\nis disabled in Trial Mode.\nWould you like to\nunlock the game?", "Yes", "No");
                msgtrialmode.Accepted += new EventHandler<EventArgs>(unlockGameMenuEntry_Selected);
                ScreenManager.AddScreen(msgtrialmode);
            }
            else
            {
                // With a connected device the lists are loaded synchronously, before the screen
                // that shows them is added.
                if (GameGlobals.storageDevice != null && GameGlobals.storageDevice.IsConnected)
                {
                    // get highscores from storage or make a new highscore list
                    LoadHighscores();

                    ScreenManager.AddScreen(new HighscoreScreen(-1, -1, -1, -1));
                }
                else if ((GameGlobals.storageDevice == null || !GameGlobals.storageDevice.IsConnected) && !GameLoadHighscoresRequested)
                {
                    // The selector is not opened while the Guide is already showing. The request
                    // flag is set only when it opens; later presses are then ignored until
                    // storageResult completes.
                    if (!Guide.IsVisible)
                    {
                        GameLoadHighscoresRequested = true;
                        // The pending result is stored in the same GameGlobals.storageResult that
                        // New Game uses; HandleInput ends the call and loads the scores once it
                        // completes.
                        GameGlobals.storageResult = Guide.BeginShowStorageDeviceSelector(null, null);
                    }
                }

            }
        }

        void unlockGameMenuEntry_Selected(object sender, EventArgs e)
        {
            // Built before the checks because each branch that cannot open the marketplace
            // directly shows this same prompt.
            MessageBoxScreen confirmBuyGameMessageBox = new MessageBoxScreen("You will need to sign into\nXBOX Live\nto purchase " + GameGlobals.GameName, "OK", "Cancel");

            confirmBuyGameMessageBox.Accepted += ConfirmLoginToXBOXLiveMessageBoxAccepted;

            

            // The marketplace opens only when the controlling player is signed in, is on Live and
            // may purchase content; any failed check shows the sign-in prompt instead.
            if (PlayerSignedIn(controllingPlayer))
            {
                if (Gamer.SignedInGamers[controllingPlayer].IsSignedInToLive)
                {
                    if (Gamer.SignedInGamers[controllingPlayer].Privileges.AllowPurchaseContent)
                    {
                        Guide.ShowMarketplace(controllingPlayer);
                    }
                    else
                    {
                        ScreenManager.AddScreen(confirmBuyGameMessageBox);
                    }

                }
                else
                {
                    ScreenManager.AddScreen(confirmBuyGameMessageBox);
                }
            }
            else
            {
                ScreenManager.AddScreen(confirmBuyGameMessageBox);
            }
        }

        void ConfirmLoginToXBOXLiveMessageBoxAccepted(object sender, EventArgs e)
        {
            // Opens the sign-in guide with one pane and only online profiles allowed, because a
            // purchase needs a Live profile.
            Guide.ShowSignIn(1, true);
        }

        void aboutMenuEntry_Selected(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new ControlsScreen());
        }

        /// <summary>
        /// Reads the saved highscores into the GameGlobals lists, or writes the current lists when
        /// no file exists yet. Each of the five lists is replaced only when the loaded one is
        /// non-null and has entries, so an empty saved list keeps whatever is already in memory. On
        /// any exception the container is disposed, storageDevice is cleared so the next request
        /// opens the selector again, and an error box is shown. Does nothing when there is no
        /// connected device.
        /// </summary>
        private void LoadHighscores()
        {
            StorageContainer container = null;
            try
            {
                if (GameGlobals.storageDevice != null && GameGlobals.storageDevice.IsConnected)
                {
                    // Open a container. 
                    container = GameGlobals.storageDevice.OpenContainer(GameGlobals.GameName);
                    // Get the path of the save game. 
                    string filename = Path.Combine(container.Path, GameGlobals.GameHighscoreName);

                    // The file name comes from GameGlobals.GameHighscoreName inside a container
                    // named after the game, so reads and writes share one location.
                    if (File.Exists(filename))
                    {

                        // Open the file. 
                        using (FileStream stream = File.Open(filename, FileMode.OpenOrCreate, FileAccess.Read))
                        {
                            // Read the data from the file. 
                            XmlSerializer xmlhighscores = new XmlSerializer(typeof(Highscores));
                            Highscores deserializedhighscores = (Highscores)xmlhighscores.Deserialize(stream);

                            // A null or empty list from the file is skipped, leaving the matching
                            // in-memory list unchanged.
                            if (deserializedhighscores.highscores != null && deserializedhighscores.highscores.Count > 0)
                            {
                                GameGlobals.lstHighscores = deserializedhighscores.highscores;
                            }

                            if (deserializedhighscores.easyhighscores != null && deserializedhighscores.easyhighscores.Count > 0)
                            {
                                GameGlobals.lstHighscoresEasy = deserializedhighscores.easyhighscores;
                            }

                            if (deserializedhighscores.mediumhighscores != null && deserializedhighscores.mediumhighscores.Count > 0)
                            {
                                GameGlobals.lstHighscoresMedium = deserializedhighscores.mediumhighscores;
                            }

                            if (deserializedhighscores.hardhighscores != null && deserializedhighscores.hardhighscores.Count > 0)
                            {
                                GameGlobals.lstHighscoresHard = deserializedhighscores.hardhighscores;
                            }

                            if (deserializedhighscores.experthighscores != null && deserializedhighscores.experthighscores.Count > 0)
                            {
                                GameGlobals.lstHighscoresExpert = deserializedhighscores.experthighscores;
                            }
                        }
                    }
                    else
                    {
                        #region serialize highscores
                        // First run on this device: the current in-memory lists, defaults or
                        // scores from this session, are written so the file exists next time.
                        Highscores serializedhighscores = new Highscores();
                        serializedhighscores.highscores = GameGlobals.lstHighscores;
                        serializedhighscores.easyhighscores = GameGlobals.lstHighscoresEasy;
                        serializedhighscores.mediumhighscores = GameGlobals.lstHighscoresMedium;
                        serializedhighscores.hardhighscores = GameGlobals.lstHighscoresHard;
                        serializedhighscores.experthighscores = GameGlobals.lstHighscoresExpert;

                        using (FileStream stream = File.Open(filename, FileMode.Create, FileAccess.Write))
                        {
                            XmlSerializer xml = new XmlSerializer(typeof(Highscores));
                            xml.Serialize(stream, serializedhighscores);
                            stream.Close();
                        }
                        #endregion
                    }

                    // Close the wrapper. 
                    container.Dispose();
                    // Dispose the container, to commit changes. 
                }
            }
            catch (Exception)
            {
                // The container may already be open when the failure happens, so it is released
                // here before the device is dropped.
                if (container != null)
                    container.Dispose();
                //error opening storage device
                GameGlobals.storageDevice = null;

                MessageBoxScreen genericMessage = new MessageBoxScreen("There was a problem\nLoading Highscores", "OK", "");
                ScreenManager.AddScreen(genericMessage);
            }


        }


        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        void optionsMenuEntry_Selected(object sender, EventArgs e)
        {
            OptionsScreen options = new OptionsScreen(640,360);
            this.ScreenManager.AddScreen(options);
        }


        void controlsMenuEntry_Selected(object sender, EventArgs e)
        {
            ControlsScreen controls = new ControlsScreen();
            this.ScreenManager.AddScreen(controls);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passes false for coveredByOtherScreen, so the base update handles the menu as
            // uncovered even when another screen sits above it.
            base.Update(gameTime, otherScreenHasFocus, false);




            if (Guide.IsTrialMode)
            {
                if (!menuEntries.Contains(unlockGameMenuEntry))
                {
                    // With the six non-trial entries, Count - 2 is 4, so the entry goes between
                    // Credits and Audio Settings.
                    menuEntries.Insert(menuEntries.Count - 2, unlockGameMenuEntry);
                }
            }
            else
            {
                if (menuEntries.Contains(unlockGameMenuEntry))
                {
                    menuEntries.Remove(unlockGameMenuEntry);
                }
            }

            // Setup opens as soon as the selector completes, and whatever device the selector
            // returned is stored without checking it first.
            if (GameNewGameRequested && GameGlobals.storageResult.IsCompleted)
            {
                GameNewGameRequested = false;
                GameGlobals.storageDevice = Guide.EndShowStorageDeviceSelector(GameGlobals.storageResult);

                GameSetupScreen gamesetup = new GameSetupScreen();
                gamesetup.NewGame += new EventHandler<EventArgs>(gamesetup_NewGame);

                ScreenManager.AddScreen(gamesetup);
                
            }

        }

        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        void PlayGameMenuEntrySelected(object sender, EventArgs e)
        {
            // With no signed-in gamers, or none on the controlling pad, the sign-in guide opens
            // with one pane per local seat and no game starts.
            if (Gamer.SignedInGamers.Count == 0 || !PlayerSignedIn(controllingPlayer))
            {
                Guide.ShowSignIn(GameGlobals.maxLocalGamers, false);
            }
                
            else if (GameGlobals.players[(int)controllingPlayer].IsBot)
            {
                // The controlling pad's seat is still a bot; both buttons lead to an empty
                // handler, so the box only informs.
                MessageBoxScreen err = new MessageBoxScreen("You need to press X to join\nbefore starting a new game", "OK", "");
                err.Accepted += new EventHandler<EventArgs>(JoinMessage_Accepted);
                err.Cancelled += new EventHandler<EventArgs>(JoinMessage_Accepted);

                ScreenManager.AddScreen(err);
            }
            else
            {



                // Setup opens at once only when a connected device exists and no selector call is
                // still pending; a connected device with a pending call matches neither branch, so
                // the press is ignored.
                if (GameGlobals.storageDevice != null && GameGlobals.storageDevice.IsConnected && GameGlobals.storageResult.IsCompleted)
                {
                    GameSetupScreen gamesetup = new GameSetupScreen();
                    gamesetup.NewGame += new EventHandler<EventArgs>(gamesetup_NewGame);

                    ScreenManager.AddScreen(gamesetup);
                }
                else if (GameGlobals.storageDevice == null || !GameGlobals.storageDevice.IsConnected)
                {
                    // Only the Guide visibility check stops a second selector from opening here;
                    // GameNewGameRequested is not tested first.
                    if (!Guide.IsVisible)
                    {
                        GameNewGameRequested = true;
                        GameGlobals.storageResult = Guide.BeginShowStorageDeviceSelector(null, null);
                    }


                }


            }



        }

        /// <summary>
        /// Forwards the setup screen's start signal to this menu's own subscribers, then removes
        /// the menu.
        /// </summary>
        void gamesetup_NewGame(object sender, EventArgs e)
        {
            if (NewGame != null)
                NewGame(this, EventArgs.Empty);

            ExitScreen();
        }

        void JoinMessage_Accepted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Linear search of the signed-in gamers for one on the given pad; returns false when
        /// nobody is signed in.
        /// </summary>
        private bool PlayerSignedIn(PlayerIndex player)
        {
            bool returnvalue = false;


            for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
            {
                if (Gamer.SignedInGamers[i].PlayerIndex == player)
                {
                    returnvalue = true;
                    break;
                }
            }



            return returnvalue;
        }

        private void OptionsMenuEntrySelected(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen());
        }

        public override void HandleInput(InputState input)
        {
            // Checks each local seat; pad index i maps to the seat GameGlobals.players[i].
            for (int i = 0; i < GameGlobals.maxLocalGamers; i++)
            {
                // A or Start makes this pad the controlling one
                if ((input.CurrentGamePadStates[i].IsConnected && input.CurrentGamePadStates[i].IsButtonDown(Buttons.A) && input.LastGamePadStates[i].IsButtonUp(Buttons.A))
                    || (input.CurrentGamePadStates[i].IsButtonDown(Buttons.Start) && input.LastGamePadStates[i].IsButtonUp(Buttons.Start)))
                {
                    controllingPlayer = (PlayerIndex)i;
                }

                // X joins the player or hands the seat back to a bot
                if ((input.CurrentGamePadStates[i].IsConnected && input.CurrentGamePadStates[i].IsButtonUp(Buttons.X) && input.LastGamePadStates[i].IsButtonDown(Buttons.X))
                    || (i == 0 && input.CurrentKeyboardStates[0].IsKeyUp(Keys.X) && input.LastKeyboardStates[0].IsKeyDown(Keys.X)))
                {
                    // Each seat plays its own colour's click twice as feedback.
                    switch (GameGlobals.players[i].playercolor)
                    {
                        case GameEnums.PlayerColor.Green:
                            MusicManager.Play(GameGlobals.soundGreenClick);
                            MusicManager.Play(GameGlobals.soundGreenClick);
                            break;
                        case GameEnums.PlayerColor.Blue:
                            MusicManager.Play(GameGlobals.soundBlueClick);
                            MusicManager.Play(GameGlobals.soundBlueClick);
                            break;
                        case GameEnums.PlayerColor.Red:
                            MusicManager.Play(GameGlobals.soundRedClick);
                            MusicManager.Play(GameGlobals.soundRedClick);
                            break;
                        case GameEnums.PlayerColor.Yellow:
                            MusicManager.Play(GameGlobals.soundYellowClick);
                            MusicManager.Play(GameGlobals.soundYellowClick);
                            break;
                    }

                    // Pressing X also makes that pad the controlling one, so the sign-in check
                    // below tests seat i.
                    controllingPlayer = (PlayerIndex)i;

                    // Bot seats join if their pad has a signed-in gamer; otherwise the sign-in
                    // guide opens and the seat stays a bot.
                    if (GameGlobals.players[i].IsBot)
                    {
                        if (Gamer.SignedInGamers.Count == 0 || !PlayerSignedIn(controllingPlayer))
                        {
                            Guide.ShowSignIn(GameGlobals.maxLocalGamers, false);
                        }
                        else
                        {
                            GameGlobals.players[i].IsBot = false;
                            GameGlobals.players[i].PlayerInfoText = GameGlobals.PlayerCancelJoinText;
                            GameGlobals.players[i].Name = Gamer.SignedInGamers[(PlayerIndex)i].Gamertag;
                            // A failed profile fetch is ignored, and the seat keeps its earlier
                            // picture.
                            try
                            {
                                GamerProfile profile = Gamer.SignedInGamers[(PlayerIndex)i].GetProfile();
                                GameGlobals.players[i].picture = profile.GamerPicture;
                            }
                            catch
                            {
                            }
                            // The player object is stored on the gamer's Tag, so code holding the
                            // gamer can reach its seat.
                            Gamer.SignedInGamers[(PlayerIndex)i].Tag = GameGlobals.players[i];
                            GameGlobals.networkSession.Update();
                        }
                    }
                    else
                    {
                        // A human seat reverts to a bot named after its colour; for example, a red
                        // seat becomes "Red (Easy)" with the circle-X picture.
                        GameGlobals.players[i].IsBot = true;
                        GameGlobals.players[i].PlayerInfoText = GameGlobals.PlayerJoinText;
                        switch (GameGlobals.players[i].playercolor)
                        {
                            case GameEnums.PlayerColor.Green:
                                GameGlobals.players[i].Name = "Green";
                                break;
                            case GameEnums.PlayerColor.Red:
                                GameGlobals.players[i].Name = "Red";
                                break;
                            case GameEnums.PlayerColor.Blue:
                                GameGlobals.players[i].Name = "Blue";
                                break;
                            case GameEnums.PlayerColor.Yellow:
                                GameGlobals.players[i].Name = "Yellow";
                                break;
                        }
                        GameGlobals.players[i].Name += " (Easy)";
                        GameGlobals.players[i].picture = GameGlobals.texCircX;
                    }
                    // Only the first seat whose X release is found this frame is handled; later
                    // seats wait for another release.
                    break;
                }
            }

            if (input.IsNewButtonPress(Buttons.Y) || input.IsNewKeyPress(Keys.Y))
            {
                MusicManager.Play(GameGlobals.soundGreenClick);
                MusicManager.Play(GameGlobals.soundYellowClick);
                ScreenManager.AddScreen(new ControlsScreen());
            }

            // Polls the highscore selector started in highscoresMenuEntry_Selected. If no
            // connected device came back, LoadHighscores does nothing and the screen shows the
            // in-memory lists.
            if (GameLoadHighscoresRequested && GameGlobals.storageResult.IsCompleted)
            {
                GameGlobals.storageDevice = Guide.EndShowStorageDeviceSelector(GameGlobals.storageResult);
                GameLoadHighscoresRequested = false;
                LoadHighscores();
                ScreenManager.AddScreen(new HighscoreScreen(-1, -1, -1, -1));
            }

            // Moving up from entry 0 wraps to the last entry; with six entries that is index 5.
            if (input.MenuUp)
            {
                MusicManager.Play(GameGlobals.soundNavigate);
                selectedEntry--;

                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            if (input.MenuDown)
            {
                MusicManager.Play(GameGlobals.soundNavigate);
                selectedEntry++;

                // Moving down past the last entry wraps back to index 0.
                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }

            // Selection runs through OnSelectEntry, which raises the chosen entry's Selected event
            // and so one of the handlers above.
            if (input.MenuSelect)
            {
                MusicManager.Play(GameGlobals.soundGreenClick);
                MusicManager.Play(GameGlobals.soundRedClick);
                OnSelectEntry(selectedEntry);
            }
            else if (input.MenuCancel)
            {
                OnCancel();
            }
        }
        #endregion

        #region Ending

        /// <summary>
        /// Raises cancelScreen, if anyone subscribed, before the menu removes itself.
        /// </summary>
        protected override void OnCancel()
        {
            if (cancelScreen != null)
            {
                cancelScreen(this, EventArgs.Empty);
            }
            ExitScreen();

        }

        private void ConfirmExitMessageBoxAccepted(object sender, EventArgs e)
        {
            // Reached only through "Yes" on the quit confirmation box.
            ScreenManager.Game.Exit();
        }
        #endregion

    }
}
