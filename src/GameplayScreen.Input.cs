/*
 * Turns each frame's gamepad and keyboard input into game actions, and branches on
 * GameGlobals.currentGameState. HandleInput walks every local slot in turn. For each slot it
 * assigns a controller slot, moves that player's board cursor while playing, steps the main or
 * pause menu index, places a chip, and switches screens. The keyboard is only ever read for slot
 * 0, so it stands in for the first controller. Entering or leaving the setup screen sets
 * Animating, which makes HandleInput ignore all input. The event handlers at the end are wired to
 * the menu and message-box screens created here; they reset players to bots, swap the music cue,
 * or exit.
 */
#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace LanroTor
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    internal partial class GameplayScreen : GameScreen
    {
        #region HandleInput

        /// <summary>
        /// Handles input for quitting the game.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // The guard comes before any use, because every branch below indexes into input's
            // state arrays.
            if (input == null)
                throw new ArgumentNullException("input");

            // All input is dropped while a model transition is running or while another screen
            // covers this one. Because of this, a Start or A press during the setup transition
            // cannot fire a second transition.
            if (!Animating && IsActive)
            {
                // CurrentGamePadStates, LastGamePadStates, selectedIndex and GameGlobals.players
                // are all indexed by i, so each must hold at least maxLocalGamers entries.
                for (int i = 0; i < GameGlobals.maxLocalGamers; i++)
                {
                    if (!input.CurrentGamePadStates[i].IsConnected) // Controller is currently disconnected
                    {
                        // Slot 0 keeps its assignment while the keyboard is in use, even with no
                        // pad connected. The keyboard player therefore stays visible.
                        if (i == 0 && UsingKeyboard)
                        {
                            // Do nothing, our default player that we always display
                        }
                        else
                        {
                            // -1 marks the slot as free, so the lowest-free-slot search below can
                            // hand the slot out again when a pad reconnects.
                            selectedIndex[i] = -1; // Player isn't using their controller at the moment
                        }
                    }
                    else // Controller is connected
                    {
                        // A newly connected pad gets the lowest slot number from 0 to 3 that no
                        // other entry holds. For example, with selectedIndex {0, -1, 1, -1} and
                        // pad 1 connecting, 0 and 1 are taken, so it gets 2. If all four are
                        // taken, the entry stays -1 and the search runs again next frame.
                        if (selectedIndex[i] == -1) // New controller was just plugged in
                        {
                            // Is controller 0 already selected?
                            if (!selectedIndex.Contains(0))
                            {
                                // No, so set it
                                selectedIndex[i] = 0;
                            }
                            else // Player 0 controller is already selected
                            {
                                // Is controller 1 already selected?
                                if (!selectedIndex.Contains(1))
                                {
                                    // No, so set it
                                    selectedIndex[i] = 1;
                                }
                                else // Controller 1 is already selected
                                {
                                    // Is controller 2 already selected?
                                    if (!selectedIndex.Contains(2))
                                    {
                                        // No, so set it
                                        selectedIndex[i] = 2;
                                    }
                                    else if (!selectedIndex.Contains(3)) // Controller 2 is already selected
                                    {
                                        // Controller 3 is the last one left
                                        selectedIndex[i] = 3;
                                    }
                                }                                
                            }
                        }
                    }

                    // Cursor movement only runs during play, and only for a human player who is
                    // not done.
                    if (GameGlobals.currentGameState == GameEnums.GameState.Playing)
                    {
                        if (!GameGlobals.players[i].IsBot && !GameGlobals.players[i].done)
                        {
                            // dx and dy are recomputed from the left stick for each slot on every
                            // frame, scaled by speedScrolling. The keyboard block below may then
                            // overwrite them for slot 0.
                            dx = input.CurrentGamePadStates[i].ThumbSticks.Left.X * GameGlobals.speedScrolling;
                            dy = input.CurrentGamePadStates[i].ThumbSticks.Left.Y * GameGlobals.speedScrolling;

                            #region Key/Stick
                            // KEYBOARD STUFF //////////////////////////////////////////
                            // Arrow keys and numpad act as the left thumb stick for player 0
                            if (i == 0)
                            {
                                // LEFT THUMB STICK -> Keyboard
                                if (input.CurrentKeyboardStates[0].IsKeyDown(Keys.Left) || input.CurrentKeyboardStates[0].IsKeyDown(Keys.NumPad4))
                                {
                                    // A held key replaces the stick value with a fixed 0.2 per
                                    // frame. If opposite keys are both held, the later check wins,
                                    // so Right beats Left and Down beats Up.
                                    dx = -0.2f;
                                }
                                if (input.CurrentKeyboardStates[0].IsKeyDown(Keys.Right) || input.CurrentKeyboardStates[0].IsKeyDown(Keys.NumPad6))
                                {
                                    dx = 0.2f;
                                }
                                if (input.CurrentKeyboardStates[0].IsKeyDown(Keys.Up) || input.CurrentKeyboardStates[0].IsKeyDown(Keys.NumPad8))
                                {
                                    dy = 0.2f;
                                }
                                if (input.CurrentKeyboardStates[0].IsKeyDown(Keys.Down) || input.CurrentKeyboardStates[0].IsKeyDown(Keys.NumPad2))
                                {
                                    dy = -0.2f;
                                }
                                // END KEYBOARD /////////////////////////////////////////////
                            }
                            #endregion

                            // This detects the stick leaving the ±0.1 dead zone on this frame. The
                            // cursor is then snapped to ±1.2, past the 1.0 threshold below, so a
                            // flick moves exactly one cell at once. dx is zeroed so the snapped
                            // value is not pushed further. For example, last X 0.0 and current X
                            // 0.5 give a positive dx, so cursorX becomes 1.2 and locX steps right.
                            if ((input.CurrentGamePadStates[i].ThumbSticks.Left.X > 0.1f || input.CurrentGamePadStates[i].ThumbSticks.Left.X < -0.1f) && (input.LastGamePadStates[i].ThumbSticks.Left.X < 0.1f && input.LastGamePadStates[i].ThumbSticks.Left.X > -0.1f))
                            {
                                // The direction comes from the sign of dx, not the raw stick. With
                                // speedScrolling at 0, dx is 0 and neither branch snaps.
                                if (dx < 0)
                                {
                                    dx = 0;
                                    GameGlobals.players[i].cursorX = -1.2f;
                                }
                                else if (dx > 0)
                                {
                                    dx = 0;
                                    GameGlobals.players[i].cursorX = 1.2f;
                                }
                            }

                            // This is the same one-cell flick rule for the vertical axis. A
                            // positive Y snaps to 1.2, which later raises locY.
                            if ((input.CurrentGamePadStates[i].ThumbSticks.Left.Y > 0.1f || input.CurrentGamePadStates[i].ThumbSticks.Left.Y < -0.1f) && (input.LastGamePadStates[i].ThumbSticks.Left.Y < 0.1f && input.LastGamePadStates[i].ThumbSticks.Left.Y > -0.1f))
                            {
                                if (dy < 0)
                                {
                                    dy = 0;
                                    GameGlobals.players[i].cursorY = -1.2f;
                                }
                                else if (dy > 0)
                                {
                                    dy = 0;
                                    GameGlobals.players[i].cursorY = 1.2f;
                                }
                            }

                            // A stick held past the first frame, or a held key, builds up
                            // fractional movement here. Several frames must pass before the total
                            // crosses ±1.0 and moves a cell.
                            GameGlobals.players[i].cursorX += dx;
                            GameGlobals.players[i].cursorY += dy;

                            // Crossing the threshold always resets the fraction to 0, even at the
                            // board edge. At the edge the move is refused, so pushing against it
                            // never lets the value grow unbounded.
                            if (GameGlobals.players[i].cursorX > 1.0f)
                            {
                                GameGlobals.players[i].cursorX = 0;
                                // This bounds check keeps locX within 0 to GameBoardSizeX - 1, so
                                // the gameboard index at the projection below stays valid.
                                if (GameGlobals.players[i].locX + 1 < GameGlobals.GameBoardSizeX)
                                {
                                    GameGlobals.players[i].locX++;
                                }
                            }
                            else if (GameGlobals.players[i].cursorX < -1.0f)
                            {
                                GameGlobals.players[i].cursorX = 0;
                                // This mirrors the upper bound: locX never goes below 0.
                                if (GameGlobals.players[i].locX - 1 >= 0)
                                {
                                    GameGlobals.players[i].locX--;
                                }
                            }

                            // The vertical axis follows the same rules. Positive cursorY moves
                            // toward larger locY, clamped to GameBoardSizeY - 1.
                            if (GameGlobals.players[i].cursorY > 1.0f)
                            {
                                GameGlobals.players[i].cursorY = 0;
                                if (GameGlobals.players[i].locY + 1 < GameGlobals.GameBoardSizeY)
                                {
                                    GameGlobals.players[i].locY++;
                                }
                            }
                            else if (GameGlobals.players[i].cursorY < -1.0f)
                            {
                                GameGlobals.players[i].cursorY = 0;
                                // locY never goes below 0.
                                if (GameGlobals.players[i].locY - 1 >= 0)
                                {
                                    GameGlobals.players[i].locY--;
                                }
                            }

                            // The selected cell's 3D position is projected to screen space with
                            // the shared view and projection matrices, so the cursor sprite
                            // follows the board as the camera changes.
                            GameGlobals.players[i].posCursor = GameGlobals.Get2DPositionFrom3DPosition(ref gameboard[GameGlobals.players[i].locX, GameGlobals.players[i].locY].position, ref GameGlobals.SASData.View, ref GameGlobals.SASData.Projection);
                            // Subtracting half the texture size centers the sprite on the
                            // projected point, since sprites are drawn from their top-left corner.
                            // For example, a 32 by 32 cursor is shifted 16 pixels left and 16 up.
                            // The halves use integer division.
                            GameGlobals.players[i].posCursor.X -= (texCursor.Width / 2);
                            GameGlobals.players[i].posCursor.Y -= (texCursor.Height / 2);
                        }
                    }

                    #region Dpad
                    // Menu "up" fires when the D-pad is released, when the stick goes above 0.1
                    // from exactly 0, or when the Up key is pressed. Any connected slot can move
                    // the menu, so two pads can both step it in the same frame.
                    if ((input.CurrentGamePadStates[i].IsButtonUp(Buttons.DPadUp) && input.LastGamePadStates[i].IsButtonDown(Buttons.DPadUp)) ||
(input.CurrentGamePadStates[i].ThumbSticks.Left.Y > 0.1f && input.LastGamePadStates[i].ThumbSticks.Left.Y == 0) || 
				(i == 0 && input.CurrentKeyboardStates[0].IsKeyDown(Keys.Up) && input.LastKeyboardStates[0].IsKeyUp(Keys.Up)))
                    {
                        // Controller is highlighted over main menu
                        if (GameGlobals.currentGameState == GameEnums.GameState.SetupScreen)
                        {
                            // Moving up from the first item wraps to the last. For example, with 4
                            // items, index 0 becomes -1 and then 3.
                            mainMenuIndex--;
                            if (mainMenuIndex < 0)
                            {
                                // The wrap uses the array length, so adding or removing menu items
                                // needs no change here.
                                mainMenuIndex = GameGlobals.arrMainMenuItems.Length - 1;
                            }
                        }
                        // Controller is highlighting over pause menu
                        else if (GameGlobals.currentGameState == GameEnums.GameState.PauseScreen)
                        {
                            // This applies the same wrap-around rule to the pause menu's own
                            // index.
                            pauseMenuIndex--;
                            if (pauseMenuIndex < 0)
                            {
                                pauseMenuIndex = GameGlobals.arrPauseMenuItems.Length - 1;
                            }
                        }
                    }

                    // Menu "down" mirrors the rule above. Stick Y below -0.1 from exactly 0
                    // increments the index.
                    if ((input.CurrentGamePadStates[i].IsButtonUp(Buttons.DPadDown) && input.LastGamePadStates[i].IsButtonDown(Buttons.DPadDown)) ||
(input.CurrentGamePadStates[i].ThumbSticks.Left.Y < -0.1f && input.LastGamePadStates[i].ThumbSticks.Left.Y == 0) || 
				(i == 0 && input.CurrentKeyboardStates[0].IsKeyDown(Keys.Down) && input.LastKeyboardStates[0].IsKeyUp(Keys.Down)))
                    {
                        // Controller is highlighting over main menu
                        if (GameGlobals.currentGameState == GameEnums.GameState.SetupScreen)
                        {
                            // Moving down from the last item wraps back to 0. For example, with 4
                            // items, index 3 becomes 4 and then 0.
                            mainMenuIndex++;
                            if (mainMenuIndex > GameGlobals.arrMainMenuItems.Length - 1)
                            {
                                mainMenuIndex = 0;
                            }
                        }
                        // Controller is highlighting over pause menu
                        else if (GameGlobals.currentGameState == GameEnums.GameState.PauseScreen)
                        {
                            // The pause menu wraps the same way, using its own item count.
                            pauseMenuIndex++;
                            if (pauseMenuIndex > GameGlobals.arrPauseMenuItems.Length - 1)
                            {
                                pauseMenuIndex = 0;
                            }
                        }
                    }

                    // A button, Enter or A key pressed
                    if ((input.CurrentGamePadStates[i].IsButtonDown(Buttons.A) && input.LastGamePadStates[i].IsButtonUp(Buttons.A)) ||
(i == 0 && input.CurrentKeyboardStates[0].IsKeyDown(Keys.Enter) && input.LastKeyboardStates[0].IsKeyUp(Keys.Enter)) ||
				(i == 0 && input.CurrentKeyboardStates[0].IsKeyDown(Keys.A) && input.LastKeyboardStates[0].IsKeyUp(Keys.A))
)
                    {
                        // Any A press records which slot pressed it, whatever the state. This
                        // happens before the state branches.
                        controllingPlayer = (PlayerIndex)i;

                        // Show "press start screen"
                        if (GameGlobals.currentGameState == GameEnums.GameState.StartScreen)
                        {
                            // selectedIndex for this slot is copied before the sign-in check, so
                            // the keyboard fallback below can tell a slot with no pad from one
                            // with a pad.
                            tmpInt = selectedIndex[i];

                            // Leaving the start screen needs a signed-in profile on this slot.
                            // Otherwise the sign-in guide opens for up to maxLocalGamers panes,
                            // and the state does not change.
                            if (Gamer.SignedInGamers.Count == 0 || !PlayerSignedIn(((PlayerIndex)i)))
                            {
                                // Device is not signed in
                                Guide.ShowSignIn(GameGlobals.maxLocalGamers, false);
                            }
                            else
                            {
                                // Only slot 0 can claim the keyboard. A press from a slot with no
                                // pad sets UsingKeyboard, which keeps slot 0 from being cleared in
                                // the connection check above.
                                if (tmpInt == -1 && i == 0) // Player is not using a valid controller, check if it's Player 0 Keyboard for START
                                {
                                    UsingKeyboard = true;
                                    selectedIndex[i] = 0; // Since it's not, set it to the keyboard
                                    tmpInt = 0; // Also set our tempoary integer
                                }

                                // The state changes before the screen is added, so the A branch
                                // and the Start branch below see SetupScreen on later frames.
                                // Setting Animating also blocks input until the transition ends.
                                GameGlobals.currentGameState = GameEnums.GameState.SetupScreen;
                                mdlGameBoard.TransitionOn = true;
                                mdlController1.TransitionOn = true;
                                mdlController2.TransitionOn = true;
                                mdlController3.TransitionOn = true;
                                mdlController4.TransitionOn = true;
                                Animating = true;

                                // Setup Screen
                                MainMenuScreen mainMenu = new MainMenuScreen();
                                // The handlers are attached before AddScreen, so the new screen
                                // can raise NewGame or cancelScreen as soon as it runs.
                                mainMenu.NewGame += new EventHandler<EventArgs>(mainMenu_NewGame);
                                mainMenu.cancelScreen += new EventHandler<EventArgs>(mainMenu_cancelScreen);
                                ScreenManager.AddScreen(mainMenu);
                            }
                        }
                        else if (GameGlobals.currentGameState == GameEnums.GameState.SetupScreen)
                        {
                        }
                        else if (GameGlobals.currentGameState == GameEnums.GameState.PauseScreen)
                        {
                        }
                        else if (GameGlobals.currentGameState == GameEnums.GameState.Playing)
                        {
                            // A placement needs a human player with at least one move left.
                            // chipsLeft is decremented below, so it never drops below 0 through
                            // this path.
                            if (!GameGlobals.players[i].IsBot && GameGlobals.players[i].chipsLeft > 0)
                            {
                                // I am a player, it's my turn, and I have moves left
                                if (!GameGlobals.players[i].done)
                                {
                                    // Each color checks its own click flag on the selected cell.
                                    // When the flag is false, nothing happens and no chip is
                                    // spent. In each case the order is the same: play the sound,
                                    // spend one chip, clear connections, then change the light at
                                    // the cursor cell.
                                    switch (GameGlobals.players[i].playercolor)
                                    {
                                        case GameEnums.PlayerColor.Blue:
                                            // This is the cell under this player's cursor, using
                                            // the locX and locY that the clamping above kept in
                                            // range.
                                            if (gameboard[GameGlobals.players[i].locX, GameGlobals.players[i].locY].blueClick)
                                            {
                                                MusicManager.Play(GameGlobals.soundBlueClick);

                                                // The decrement happens only after the click flag
                                                // allows the placement, so a refused press leaves
                                                // chipsLeft unchanged.
                                                GameGlobals.players[i].chipsLeft -= 1;

                                                ClearConnections();

                                                ChangeLight(GameGlobals.players[i].locX, GameGlobals.players[i].locY, GameEnums.PlayerColor.Blue);
                                            }
                                            break;

                                        case GameEnums.PlayerColor.Green:
                                            // The green case follows the blue one step for step,
                                            // using the green flag and sound.
                                            if (gameboard[GameGlobals.players[i].locX, GameGlobals.players[i].locY].greenClick)
                                            {
                                                MusicManager.Play(GameGlobals.soundGreenClick);

                                                GameGlobals.players[i].chipsLeft -= 1;

                                                ClearConnections();

                                                ChangeLight(GameGlobals.players[i].locX, GameGlobals.players[i].locY, GameEnums.PlayerColor.Green);
                                            }
                                            break;

                                        case GameEnums.PlayerColor.Red:
                                            // The red case follows the same steps with the red
                                            // flag and sound.
                                            if (gameboard[GameGlobals.players[i].locX, GameGlobals.players[i].locY].redClick)
                                            {
                                                MusicManager.Play(GameGlobals.soundRedClick);

                                                GameGlobals.players[i].chipsLeft -= 1;

                                                ClearConnections();

                                                ChangeLight(GameGlobals.players[i].locX, GameGlobals.players[i].locY, GameEnums.PlayerColor.Red);
                                            }
                                            break;

                                        case GameEnums.PlayerColor.Yellow:
                                            // The yellow case follows the same steps with the
                                            // yellow flag and sound. A color outside these four
                                            // cases falls through the switch and does nothing.
                                            if (gameboard[GameGlobals.players[i].locX, GameGlobals.players[i].locY].yellowClick)
                                            {
                                                MusicManager.Play(GameGlobals.soundYellowClick);

                                                GameGlobals.players[i].chipsLeft -= 1;

                                                ClearConnections();

                                                ChangeLight(GameGlobals.players[i].locX, GameGlobals.players[i].locY, GameEnums.PlayerColor.Yellow);
                                            }
                                            break;
                                    }                                    
                                }
                            }
                        }
                    }

                    // B button, Back or Escape key pressed
                    else if ((input.CurrentGamePadStates[i].IsButtonDown(Buttons.B) && input.LastGamePadStates[i].IsButtonUp(Buttons.B)) || (i == 0 && ((input.CurrentKeyboardStates[0].IsKeyDown(Keys.Back) && input.LastKeyboardStates[0].IsKeyUp(Keys.Back)) || (input.CurrentKeyboardStates[0].IsKeyDown(Keys.Escape) && input.LastKeyboardStates[0].IsKeyUp(Keys.Escape)))))
                    {
                        // B is in an else-if with A, so A wins when both are pressed in the same
                        // frame. On the start screen Escape is B only; the Start check below skips
                        // it there.
                        if (GameGlobals.currentGameState == GameEnums.GameState.StartScreen)
                        {
                            // Exit is only confirmed: the game closes when the message box raises
                            // Accepted. Declining just removes the box.
                            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("Are you sure you want\nto exit the game?", "Yes", "No");
                            confirmExitMessageBox.Accepted += new EventHandler<EventArgs>(ConfirmExitMessageBoxAccepted);

                            ScreenManager.AddScreen(confirmExitMessageBox);
                        }
                        else if (GameGlobals.currentGameState == GameEnums.GameState.SetupScreen)
                        {
                            // Backing out of setup returns to the start screen with the
                            // transition-off animation, and it hands every player back to the AI.
                            // Names and pictures are left as they are here, unlike the cancel
                            // handler further down.
                            GameGlobals.currentGameState = GameEnums.GameState.StartScreen;
                            mdlGameBoard.TransitionOff = true;
                            mdlController1.TransitionOff = true;
                            mdlController2.TransitionOff = true;
                            mdlController3.TransitionOff = true;
                            mdlController4.TransitionOff = true;
                            Animating = true;

                            // The loop runs over all players, not just maxLocalGamers, so every
                            // player becomes a bot.
                            for (int j = 0; j < GameGlobals.players.Count; j++)
                            {
                                GameGlobals.players[j].IsBot = true;
                            }
                        }
                    }
                    #endregion

                    // Start Screen, INTRO, setup players, etc.
                    if ((input.CurrentGamePadStates[i].IsButtonDown(Buttons.Start) && input.LastGamePadStates[i].IsButtonUp(Buttons.Start)) || ((i == 0 && input.CurrentKeyboardStates[0].IsKeyDown(Keys.Escape) && input.LastKeyboardStates[0].IsKeyUp(Keys.Escape) && GameGlobals.currentGameState != GameEnums.GameState.StartScreen)))
                    {
                        // From the start screen, Start behaves like A: the same sign-in check,
                        // keyboard fallback and move to setup. A press during play opens the pause
                        // menu instead. During setup it toggles this slot between human and AI.
                        if (GameGlobals.currentGameState == GameEnums.GameState.StartScreen)
                        {
                            // The copy is taken before any change to selectedIndex, as in the A
                            // path, so the -1 test below sees the slot's current assignment.
                            tmpInt = selectedIndex[i];

                            if (Gamer.SignedInGamers.Count == 0 || !PlayerSignedIn(((PlayerIndex)i)))
                            {
                                // Device is not signed in
                                Guide.ShowSignIn(GameGlobals.maxLocalGamers, false);
                            }
                            else
                            {
                                // As with A, slot 0 with no pad claims the keyboard, so a
                                // keyboard-only player can start the game.
                                if (tmpInt == -1 && i == 0) // Player is not using a valid controller, check if it's Player 0 Keyboard for START
                                {
                                    UsingKeyboard = true;
                                    selectedIndex[i] = 0; // Since it's not, set it to the keyboard
                                    tmpInt = 0; // Also set our tempoary integer
                                }

                                // Animating is set here as well, so HandleInput stops reading
                                // input until the setup transition finishes.
                                GameGlobals.currentGameState = GameEnums.GameState.SetupScreen;
                                mdlGameBoard.TransitionOn = true;
                                mdlController1.TransitionOn = true;
                                mdlController2.TransitionOn = true;
                                mdlController3.TransitionOn = true;
                                mdlController4.TransitionOn = true;
                                Animating = true;

                                // Setup Screen
                                MainMenuScreen mainMenu = new MainMenuScreen();
                                // The setup screen gets the same two handlers as in the A path, so
                                // both ways in lead to the same NewGame and cancel behavior.
                                mainMenu.NewGame += new EventHandler<EventArgs>(mainMenu_NewGame);
                                mainMenu.cancelScreen += new EventHandler<EventArgs>(mainMenu_cancelScreen);
                                ScreenManager.AddScreen(mainMenu);
                            }
                        }
                        else if (GameGlobals.currentGameState == GameEnums.GameState.Playing)
                        {
                            // Pause Screen
                            PauseMenuScreen pauseMenu = new PauseMenuScreen();
                            // The pause menu reuses the main menu's NewGame handler, so starting
                            // over from pause follows the same path as from setup.
                            pauseMenu.NewGame += new EventHandler<EventArgs>(mainMenu_NewGame);
                            pauseMenu.ResumeGame += new EventHandler<EventArgs>(pauseMenu_ResumeGame);
                            pauseMenu.ExitGame += new EventHandler<EventArgs>(pauseMenu_ExitGame);
                            // The state stays Playing while the pause menu is open. The menu's own
                            // events decide whether play resumes, restarts or returns to the start
                            // screen.
                            ScreenManager.AddScreen(pauseMenu);
                        }
                        else if (GameGlobals.currentGameState == GameEnums.GameState.SetupScreen)
                        {
                            // Start toggles this slot between AI and human. Joining as a human
                            // needs a signed-in profile on the same slot, just as for leaving the
                            // start screen.
                            if (GameGlobals.players[i].IsBot)
                            {
                                // Toggle IsBot flag to 0 to join human player
                                if (Gamer.SignedInGamers.Count == 0 || !PlayerSignedIn(((PlayerIndex)i)))
                                {
                                    // Device is not signed in
                                    Guide.ShowSignIn(GameGlobals.maxLocalGamers, false);
                                }
                                else
                                {
                                    // The info text now shows the cancel-join prompt, because
                                    // pressing Start again on this slot sends the player back to
                                    // the AI.
                                    GameGlobals.players[i].IsBot = false;
                                    GameGlobals.players[i].PlayerInfoText = GameGlobals.PlayerCancelJoinText;
                                    // The indexer is only used after the sign-in check has passed
                                    // for this slot.
                                    GameGlobals.players[i].Name = Gamer.SignedInGamers[(PlayerIndex)i].Gamertag;
                                    
                                    // Any exception while fetching the profile is swallowed, and
                                    // the player keeps the picture it already had.
                                    try
                                    {
                                        // GetProfile reads the gamer profile for this slot; its
                                        // picture becomes the player portrait.
                                        GamerProfile gp = Gamer.SignedInGamers[(PlayerIndex)i].GetProfile();
                                        GameGlobals.players[i].picture = gp.GamerPicture;
                                    }
                                    catch
                                    {
                                    }
                                    // For respawning in network games
                                    Gamer.SignedInGamers[(PlayerIndex)i].Tag = GameGlobals.players[i];

                                    // The session is pumped right after the roster change, so the
                                    // human player's data reaches the session.
                                    GameGlobals.networkSession.Update();
                                }
                            }
                            else
                            {
                                // Toggle IsBot flag to 1 to send player back to AI
                                GameGlobals.players[i].IsBot = true;
                                // Leaving reverts to the join prompt, a fixed bot name and the
                                // default bot picture. This is the inverse of the join branch.
                                GameGlobals.players[i].PlayerInfoText = GameGlobals.PlayerJoinText;
                                GameGlobals.players[i].Name = "CircX (Easy)";
                                GameGlobals.players[i].picture = GameGlobals.texCircX;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// This handler runs when the setup screen raises cancelScreen. Like backing out with B, it
        /// returns to the start screen, plays the transition-off animation and blocks input. It
        /// also rebuilds each player's name and picture as the default bot.
        /// </summary>
        void mainMenu_cancelScreen(object sender, EventArgs e)
        {
            GameGlobals.currentGameState = GameEnums.GameState.StartScreen;
            mdlGameBoard.TransitionOff = true;
            mdlController1.TransitionOff = true;
            mdlController2.TransitionOff = true;
            mdlController3.TransitionOff = true;
            mdlController4.TransitionOff = true;
            Animating = true;

            // Every player is reset, not just those who joined. Each name is rebuilt from its
            // color plus the suffix, so Red becomes "Red (Easy)".
            for (int i = 0; i < GameGlobals.players.Count; i++)
            {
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

                // The suffix is appended after the switch, so the four named colors all end in the
                // same form.
                GameGlobals.players[i].Name += " (Easy)";

                GameGlobals.players[i].picture = GameGlobals.texCircX;
            }

            // Main music is stopped only if its cue exists and is playing, so a null cue is never
            // touched.
            if (GameGlobals.cueMusicMain != null && GameGlobals.cueMusicMain.IsPlaying)
            {
                MusicManager.Stop(GameGlobals.cueMusicMain);
            }
            // Menu music starts only when no menu cue is playing, so calling this handler again
            // does not start a second copy.
            if (GameGlobals.cueMusicMenu == null || !GameGlobals.cueMusicMenu.IsPlaying)
            {
                GameGlobals.cueMusicMenu = MusicManager.Play(GameGlobals.musicMenu);
            }            
        }

        /// <summary>
        /// This handler runs when the pause menu raises ExitGame. Its state, animation and player
        /// reset match the cancel handler above.
        /// </summary>
        void pauseMenu_ExitGame(object sender, EventArgs e)
        {
            GameGlobals.currentGameState = GameEnums.GameState.StartScreen;
            mdlGameBoard.TransitionOff = true;
            mdlController1.TransitionOff = true;
            mdlController2.TransitionOff = true;
            mdlController3.TransitionOff = true;
            mdlController4.TransitionOff = true;
            Animating = true;

            for (int i = 0; i < GameGlobals.players.Count; i++)
            {
                GameGlobals.players[i].IsBot = true;
                GameGlobals.players[i].PlayerInfoText = GameGlobals.PlayerJoinText;

                // Bot names are rebuilt from each player's color, as in the cancel handler.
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

            // The main music cue is checked for null before it is stopped, as in the cancel
            // handler.
            if (GameGlobals.cueMusicMain != null && GameGlobals.cueMusicMain.IsPlaying)
            {
                MusicManager.Stop(GameGlobals.cueMusicMain);
            }
            // Unlike the cancel handler, this starts menu music without checking for a cue already
            // playing.
            GameGlobals.cueMusicMenu = MusicManager.Play(GameGlobals.musicMenu);
        }

        /// <summary>
        /// Resuming only restores the Playing state. Player data, cursors and the board are left as
        /// they were when the game paused.
        /// </summary>
        void pauseMenu_ResumeGame(object sender, EventArgs e)
        {
            GameGlobals.currentGameState = GameEnums.GameState.Playing;
        }

        /// <summary>
        /// This runs only when the exit message box is accepted, and it ends the game.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, EventArgs e)
        {
            ScreenManager.Game.Exit();
        }
    }
}
