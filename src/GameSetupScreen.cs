/*
 * Popup menu that picks the game mode and difficulty before a game begins. Each difficulty entry
 * has its own handler that writes the chosen mode and difficulty to GameGlobals, resets and
 * renames every bot player to match, raises NewGame and then closes the screen. Back goes through
 * the base cancel path. HandleInput records which gamepad pressed A or Start and picks a
 * description for the highlighted entry, which Draw then shows. The handlers change only bot
 * players; human entries in GameGlobals.players keep their state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace LanroTor
{
    /// <summary>
    /// Game Setup Screen, choosing the game mode and difficulty
    /// </summary>
    class GameSetupScreen : MenuScreen
    {
        #region Private Members

       /// <summary>
       /// Raised by every difficulty handler after GameGlobals has been updated, so a listener
       /// already sees the new mode, difficulty and bot setup.
       /// </summary>
       public event EventHandler<EventArgs> NewGame;
       public event EventHandler<EventArgs> cancelScreen;

        /// <summary>
        /// Kept as fields, unlike the Back entry, because HandleInput compares the selected entry
        /// against them to choose a description.
        /// </summary>
        MenuEntry survivalMenuEntry;
        MenuEntry easyMenuEntry;
        MenuEntry mediumMenuEntry;
        MenuEntry hardMenuEntry;
        MenuEntry expertMenuEntry;

        /// <summary>
        /// Starts empty and is emptied again while Back is highlighted. Draw renders whatever is
        /// held here.
        /// </summary>
        string description = "";
        /// <summary>
        /// Set to the index of the first connected pad, in index order, that pressed A or Start
        /// this frame.
        /// </summary>
        PlayerIndex controllingPlayer;

        Vector2 posDescription;

        SpriteFont fontSmall;


        #endregion

        #region Initialization
        /// <summary>
        /// Constructor
        /// </summary>
        public GameSetupScreen() : base("Game Setup",false)
        {
            // Create our menu entries.
            survivalMenuEntry = new MenuEntry("Survival");
            easyMenuEntry = new MenuEntry("Easy");
            mediumMenuEntry = new MenuEntry("Medium");
            hardMenuEntry = new MenuEntry("Hard");
            expertMenuEntry = new MenuEntry("Expert");

            // Back stays a local because only OnCancel needs it, and HandleInput gives any entry
            // that is not a difficulty entry an empty description.
            MenuEntry backMenuEntry = new MenuEntry("Back");



            // Hook up menu event handlers.
            

            backMenuEntry.Selected += OnCancel;

            // Each difficulty entry gets its own handler. The handlers differ only in the mode,
            // difficulty, picture, name suffix and cursor speed they write.
            easyMenuEntry.Selected += easyMenuEntry_Selected;
            mediumMenuEntry.Selected += mediumMenuEntry_Selected;
            hardMenuEntry.Selected += hardMenuEntry_Selected;
            survivalMenuEntry.Selected += survivalMenuEntry_Selected;
            expertMenuEntry.Selected += expertMenuEntry_Selected;

            // Add entries to the menu.
            MenuEntries.Add(survivalMenuEntry);
            MenuEntries.Add(easyMenuEntry);
            MenuEntries.Add(mediumMenuEntry);
            MenuEntries.Add(hardMenuEntry);
            MenuEntries.Add(expertMenuEntry);

            MenuEntries.Add(backMenuEntry);

            // Marks the screen as a popup, which Draw pairs with darkening the screens drawn
            // beneath it.
            IsPopup = true;
        }

        #endregion

        /// <summary>
        /// Reaches content through ScreenManager.Game, so it can only run once the screen has a
        /// ScreenManager.
        /// </summary>
        public override void LoadContent()
            {
            // Base menu content loads first, then the description font is loaded from the game's
            // own content manager rather than a screen-owned one.
            base.LoadContent();
            // Load Content
            ContentManager content = ScreenManager.Game.Content;
            // load small font
            fontSmall = content.Load<SpriteFont>(@"Content/fontdescription");


            // Point passed to DrawCenteredText for the description line.
            posDescription = new Vector2(640, 510);
            }


        #region Handle User Input

        /// <summary>
        /// Event handler for when the Expert menu entry is selected.
        /// </summary>
        void expertMenuEntry_Selected(object sender, EventArgs e)
            {
            // Every choice except Survival sets GameType.Elimination. Expert pairs it with the
            // Expert game and bot difficulty.
            GameGlobals.gameMode = GameEnums.GameType.Elimination;
            GameGlobals.gameDifficulty = GameEnums.GameDifficulty.Expert;
            // Only bots are changed. Each one starts the new game with Eliminated false and zero
            // strikes, whatever it held before.
            for (int x = 0; x < GameGlobals.players.Count; x++)
                {
                if(GameGlobals.players[x].IsBot)
                    {
                    GameGlobals.players[x].Eliminated = false;
                    GameGlobals.players[x].Strikes = 0;
                    GameGlobals.players[x].aiDifficulty = GameEnums.AIDifficulty.Expert;
                    // The name is reset to the plain colour first, so the suffix below is added
                    // once and not stacked on each new selection. A colour outside the four cases
                    // keeps its old name and gets the suffix appended to it.
                    switch (GameGlobals.players[x].playercolor)
                        {
                        case GameEnums.PlayerColor.Green:
                            GameGlobals.players[x].Name = "Green";
                            break;
                        case GameEnums.PlayerColor.Red:
                            GameGlobals.players[x].Name = "Red";
                            break;
                        case GameEnums.PlayerColor.Blue:
                            GameGlobals.players[x].Name = "Blue";
                            break;
                        case GameEnums.PlayerColor.Yellow:
                            GameGlobals.players[x].Name = "Yellow";
                            break;
                        default:
                            break;
                        }
                    // Expert bots use texCrayX and cursorSpeedExpert; no other handler uses
                    // either.
                    GameGlobals.players[x].picture = GameGlobals.texCrayX;
                    // The suffix is appended after the switch, so a green bot ends up named "Green
                    // (Expert)".
                    GameGlobals.players[x].Name += " (Expert)";
                    GameGlobals.players[x].CursorSpeed = GameGlobals.cursorSpeedExpert;
                    }

                }

            // Raised only when a listener is attached; the screen still closes either way.
            if (NewGame != null)
                NewGame(this, EventArgs.Empty);

            // Closes the setup popup after the choice has been applied.
            ExitScreen();
            }

        /// <summary>
        /// Event handler for when the Survival menu entry is selected.
        /// </summary>
        void survivalMenuEntry_Selected(object sender, EventArgs e)
            {
            // The only handler that selects GameType.Survival. It pairs GameDifficulty.Survival
            // with AIDifficulty.Easy for bots.
            GameGlobals.gameMode = GameEnums.GameType.Survival;
            GameGlobals.gameDifficulty = GameEnums.GameDifficulty.Survival;
            for (int x = 0; x < GameGlobals.players.Count; x++)
                {
                if (GameGlobals.players[x].IsBot)
                    {
                    GameGlobals.players[x].Eliminated = false;
                    GameGlobals.players[x].Strikes = 0;
                    // Survival bots get the same settings as in the Easy handler: Easy AI,
                    // texCircX, the "(Easy)" suffix and cursorSpeedEasy.
                    GameGlobals.players[x].aiDifficulty = GameEnums.AIDifficulty.Easy;
                    switch (GameGlobals.players[x].playercolor)
                        {
                        case GameEnums.PlayerColor.Green:
                            GameGlobals.players[x].Name = "Green";
                            break;
                        case GameEnums.PlayerColor.Red:
                            GameGlobals.players[x].Name = "Red";
                            break;
                        case GameEnums.PlayerColor.Blue:
                            GameGlobals.players[x].Name = "Blue";
                            break;
                        case GameEnums.PlayerColor.Yellow:
                            GameGlobals.players[x].Name = "Yellow";
                            break;
                        default:
                            break;
                        }
                    GameGlobals.players[x].picture = GameGlobals.texCircX;
                    GameGlobals.players[x].Name += " (Easy)";
                    GameGlobals.players[x].CursorSpeed = GameGlobals.cursorSpeedEasy;
                    }

                }

            // Same order as the other handlers: globals first, then NewGame, then ExitScreen.
            if (NewGame != null)
                NewGame(this, EventArgs.Empty);

            ExitScreen();
            }

        /// <summary>
        /// Event handler for when the Hard menu entry is selected.
        /// </summary>
        void hardMenuEntry_Selected(object sender, EventArgs e)
            {
            // Hard uses Elimination with the Hard game and bot difficulty.
            GameGlobals.gameMode = GameEnums.GameType.Elimination;
            GameGlobals.gameDifficulty = GameEnums.GameDifficulty.Hard;
            for (int x = 0; x < GameGlobals.players.Count; x++)
                {
                if (GameGlobals.players[x].IsBot)
                    {
                    GameGlobals.players[x].Eliminated = false;
                    GameGlobals.players[x].Strikes = 0;
                    GameGlobals.players[x].aiDifficulty = GameEnums.AIDifficulty.Hard;
                    switch (GameGlobals.players[x].playercolor)
                        {
                        case GameEnums.PlayerColor.Green:
                            GameGlobals.players[x].Name = "Green";
                            break;
                        case GameEnums.PlayerColor.Red:
                            GameGlobals.players[x].Name = "Red";
                            break;
                        case GameEnums.PlayerColor.Blue:
                            GameGlobals.players[x].Name = "Blue";
                            break;
                        case GameEnums.PlayerColor.Yellow:
                            GameGlobals.players[x].Name = "Yellow";
                            break;
                        default:
                            break;
                        }
                    // Hard bots get texDimeX, the "(Hard)" suffix and cursorSpeedHard.
                    GameGlobals.players[x].picture = GameGlobals.texDimeX;
                    GameGlobals.players[x].Name += " (Hard)";
                    GameGlobals.players[x].CursorSpeed = GameGlobals.cursorSpeedHard;
                    }

                }

            if (NewGame != null)
                NewGame(this, EventArgs.Empty);

            ExitScreen();
            }

        /// <summary>
        /// Event handler for when the Medium menu entry is selected.
        /// </summary>
        void mediumMenuEntry_Selected(object sender, EventArgs e)
            {
            // Medium uses Elimination with the Medium game and bot difficulty.
            GameGlobals.gameMode = GameEnums.GameType.Elimination;
            GameGlobals.gameDifficulty = GameEnums.GameDifficulty.Medium;
            for (int x = 0; x < GameGlobals.players.Count; x++)
                {
                if (GameGlobals.players[x].IsBot)
                    {
                    GameGlobals.players[x].Eliminated = false;
                    GameGlobals.players[x].Strikes = 0;
                    GameGlobals.players[x].aiDifficulty = GameEnums.AIDifficulty.Medium;
                    switch (GameGlobals.players[x].playercolor)
                        {
                        case GameEnums.PlayerColor.Green:
                            GameGlobals.players[x].Name = "Green";
                            break;
                        case GameEnums.PlayerColor.Red:
                            GameGlobals.players[x].Name = "Red";
                            break;
                        case GameEnums.PlayerColor.Blue:
                            GameGlobals.players[x].Name = "Blue";
                            break;
                        case GameEnums.PlayerColor.Yellow:
                            GameGlobals.players[x].Name = "Yellow";
                            break;
                        default:
                            break;
                        }
                    // Medium bots get texRubeX, the "(Medium)" suffix and cursorSpeedMedium.
                    GameGlobals.players[x].picture = GameGlobals.texRubeX;
                    GameGlobals.players[x].Name += " (Medium)";
                    GameGlobals.players[x].CursorSpeed = GameGlobals.cursorSpeedMedium;
                    }

                }

            if (NewGame != null)
                NewGame(this, EventArgs.Empty);
            ExitScreen();
            }

        /// <summary>
        /// Event handler for when the Easy menu entry is selected.
        /// </summary>
        void easyMenuEntry_Selected(object sender, EventArgs e)
            {
            // Easy differs from Survival only in writing GameType.Elimination and
            // GameDifficulty.Easy; the bot setup is identical.
            GameGlobals.gameMode = GameEnums.GameType.Elimination;
            GameGlobals.gameDifficulty = GameEnums.GameDifficulty.Easy;
            for (int x = 0; x < GameGlobals.players.Count; x++)
                {
                if (GameGlobals.players[x].IsBot)
                    {
                    GameGlobals.players[x].Eliminated = false;
                    GameGlobals.players[x].Strikes = 0;
                    GameGlobals.players[x].aiDifficulty = GameEnums.AIDifficulty.Easy;
                    switch (GameGlobals.players[x].playercolor)
                        {
                        case GameEnums.PlayerColor.Green:
                            GameGlobals.players[x].Name = "Green";
                            break;
                        case GameEnums.PlayerColor.Red:
                            GameGlobals.players[x].Name = "Red";
                            break;
                        case GameEnums.PlayerColor.Blue:
                            GameGlobals.players[x].Name = "Blue";
                            break;
                        case GameEnums.PlayerColor.Yellow:
                            GameGlobals.players[x].Name = "Yellow";
                            break;
                        default:
                            break;
                        }
                    GameGlobals.players[x].picture = GameGlobals.texCircX;
                    GameGlobals.players[x].Name += " (Easy)";
                    GameGlobals.players[x].CursorSpeed = GameGlobals.cursorSpeedEasy;
                    }

                }

            if (NewGame != null)
                NewGame(this, EventArgs.Empty);

            ExitScreen();
            }


        #region Overrides
        /// <summary>
        /// Handle Input
        /// </summary>
        /// <param name="input"></param>
        public override void HandleInput(InputState input)
            {
            // Scans pads in index order and stops at the first connected one with a fresh press.
            // If pads 1 and 3 both press A in the same frame, controllingPlayer becomes pad 1.
            for (int x = 0; x < GameGlobals.maxLocalGamers; x++)
                {
                if (input.CurrentGamePadStates[x].IsConnected)
                    {
                    // A press counts only on the frame the button goes down (down now, up last
                    // frame), so holding A does not keep re-selecting. && binds tighter than ||,
                    // so each button is checked as its own pair.
                    if (input.CurrentGamePadStates[x].IsButtonDown(Buttons.A) && input.LastGamePadStates[x].IsButtonUp(Buttons.A)
                        || input.CurrentGamePadStates[x].IsButtonDown(Buttons.Start) && input.LastGamePadStates[x].IsButtonUp(Buttons.Start))
                        {
                        controllingPlayer = (PlayerIndex)x;
                        break;
                        }
                    }
                }


            // Base menu input runs before the description is chosen, so the text matches
            // selectedEntry as it stands after this frame's input.
            base.HandleInput(input);

            // Entries are matched by reference. The Back entry falls to the else branch and clears
            // the description.
            if(menuEntries[selectedEntry] == survivalMenuEntry)
                {
                // Each description string comes from GameGlobals, so changing a mode's text means
                // editing it there.
                description = GameGlobals.descSurvival;
                }
            else if (menuEntries[selectedEntry] == easyMenuEntry)
                {
                description = GameGlobals.descEasy;
                }
            else if (menuEntries[selectedEntry] == mediumMenuEntry)
                {
                description = GameGlobals.descMedium;
                }
            else if (menuEntries[selectedEntry] == hardMenuEntry)
                {
                description = GameGlobals.descHard;
                }
            else if (menuEntries[selectedEntry] == expertMenuEntry)
                {
                description = GameGlobals.descExpert;
                }
            else
                description = "";
            }
        #endregion
        #endregion

        #region Public

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
            {
            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Draw base menu first
            base.Draw(gameTime);

            // The description uses its own Begin/End pair after base.Draw. It is drawn in the
            // selected-text colour, with its alpha taken from TransitionAlpha so it fades with the
            // screen.
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Set up "selected" fade effect
            Color titleColor = new Color(GameGlobals.colorDefaultSelectedText.R, GameGlobals.colorDefaultSelectedText.G, GameGlobals.colorDefaultSelectedText.B, TransitionAlpha);
           
            // Start drawing
            spriteBatch.Begin();

           // Description
            GameGlobals.DrawCenteredText(spriteBatch, fontSmall, description, posDescription, titleColor);

            // This End must pair with the Begin above before any other batch begins.
            spriteBatch.End();
            }

        #endregion

    }
}
