/*
 * Ends a round: it checks whether the board still has empty cells, counts each color's pieces to
 * find the round winners (ties included), adjusts scores and strikes, and eliminates players past
 * three strikes. CheckForOpenBoard only marks players as done, while CheckForWinner sets
 * CheckingForWinner, may set GameOver, may start a highscore check or a trial unlock prompt, and
 * then shows a results box. Accepting or cancelling that box both lead to mbAlert_Accepted. That
 * handler either returns everything to the start screen or sets up the next round with more nodes
 * and chips. CheckingForWinner stays set from the tally until the results are dismissed.
 */
#region Using Statements
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
#endregion

namespace LanroTor
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    partial class GameplayScreen : GameScreen
    {
        #region Private Methods
        /// <summary>
        /// Returns true if any cell is still Empty. If the board is full, every player is marked
        /// done; otherwise only players with no chips left are. It never clears done, so a flag set
        /// earlier stays set.
        /// </summary>
        private bool CheckForOpenBoard()
        {
            //Check for open spots on the board
            bool boolOpens = false;
            // The board is indexed [x, y], so the outer loop walks rows and the inner loop walks
            // columns.
            for (int i = 0; i < GameGlobals.GameBoardSizeY; i++)
            {
                for (int j = 0; j < GameGlobals.GameBoardSizeX; j++)
                {
                    if (gameboard[j, i].light == GameEnums.PlayerColor.Empty)
                    {
                        boolOpens = true;
                        // This break only leaves the inner loop; the check after the inner loop
                        // stops the outer one as well.
                        break;
                    }
                }
                if (boolOpens) break;
            }

            //Check for players with chips left and setup the end if none found
            if (!boolOpens)
            {
                // A full board leaves no legal move, so every player's turn ends.
                for (int i = 0; i < GameGlobals.players.Count; i++)
                {
                    GameGlobals.players[i].done = true;
                }
            }
            else
            {
                for (int i = 0; i < GameGlobals.players.Count; i++)
                {
                    // A player with chipsLeft 0 has no pieces left and can't move, even though
                    // spots remain.
                    if (GameGlobals.players[i].chipsLeft == 0)
                    {
                        GameGlobals.players[i].done = true;
                    }
                }
            }

            return boolOpens;
        }

        /// <summary>
        /// Tallies the round, updates Score, Strikes and Eliminated for every player, and queues
        /// the results box; the highscore or trial prompt comes before it.
        /// </summary>
        private void CheckForWinner()
        {
            CheckingForWinner = true;

            // These header strings start the winners and losers lists, and player names are added
            // below them, one per line.
            string strWinners = "HaXors";
            string strLosers = "LooZ3rs";

            // There is one slot per seat, and -1 means that seat needs no highscore check. A slot
            // is set when a human is eliminated, or when a human is the last one left in
            // Elimination mode.
            int ihsPlayerIndex1 = -1;
            int ihsPlayerIndex2 = -1;
            int ihsPlayerIndex3 = -1;
            int ihsPlayerIndex4 = -1;

            //Count each player's pieces on the board
            for (int i = 0; i < GameGlobals.players.Count; i++)
            {
                // Counts are zeroed first so they don't carry over from the previous round.
                GameGlobals.players[i].pieceCount = 0;
            }

            for (int i = 0; i < GameGlobals.GameBoardSizeY; i++)
            {
                for (int j = 0; j < GameGlobals.GameBoardSizeX; j++)
                {
                    // Colors map to fixed seats: Green 0, Red 1, Blue 2 and Yellow 3. Empty cells
                    // count for no one.
                    if (gameboard[j, i].light == GameEnums.PlayerColor.Green)
                        GameGlobals.players[0].pieceCount++;
                    else if (gameboard[j, i].light == GameEnums.PlayerColor.Red)
                        GameGlobals.players[1].pieceCount++;
                    else if (gameboard[j, i].light == GameEnums.PlayerColor.Blue)
                        GameGlobals.players[2].pieceCount++;
                    else if (gameboard[j, i].light == GameEnums.PlayerColor.Yellow)
                        GameGlobals.players[3].pieceCount++;
                }
            }

            // tmpInt ends up holding the index of the first player with the highest count, because
            // the strict > keeps the earlier seat on a tie.
            tmpInt = 0;
            for (int i = 1; i < GameGlobals.players.Count; i++)
            {
                if (GameGlobals.players[i].pieceCount > GameGlobals.players[tmpInt].pieceCount)
                {
                    tmpInt = i;
                }
            }
            
            // Every player whose count equals the top count wins. With counts 5, 7, 7, 2, tmpInt
            // is 1, so seats 1 and 2 each gain a point and seats 0 and 3 take a strike.
            for (int i = 0; i < GameGlobals.players.Count; i++)
            {
                if (GameGlobals.players[i].pieceCount == GameGlobals.players[tmpInt].pieceCount)
                {
                    GameGlobals.players[i].Score++;
                    // A win takes away one strike but never goes below zero.
                    if (GameGlobals.players[i].Strikes > 0)
                    {
                        GameGlobals.players[i].Strikes--;
                    }
                    if (!GameGlobals.players[i].IsBot)
                    {
                        MusicManager.Play(GameGlobals.soundWin);
                    }

                    strWinners += "\n" + GameGlobals.players[i].Name;
                }
                else
                {
                    // Players already eliminated who miss the top count get no strike and are not
                    // listed.
                    if (!GameGlobals.players[i].Eliminated)
                    {
                        GameGlobals.players[i].Strikes++;

                        // The fourth strike eliminates the player, and Strikes is then held at 3.
                        // For example, 3 becomes 4, which triggers elimination, and 3 is stored.
                        if (GameGlobals.players[i].Strikes > 3)
                        {
                            strLosers += "\n" + GameGlobals.players[i].Name + " Eliminated";
                            GameGlobals.players[i].Strikes = 3;
                            GameGlobals.players[i].Eliminated = true;
                            if (!GameGlobals.players[i].IsBot)
                            {
                                if (i == 0) ihsPlayerIndex1 = 0;
                                else if (i == 1) ihsPlayerIndex2 = 1;
                                else if (i == 2) ihsPlayerIndex3 = 2;
                                else if (i == 3) ihsPlayerIndex4 = 3;
                            }
                            // In Elimination mode the game ends when exactly one player is still
                            // in play. tmpInt is then set to that survivor, whose seat is flagged
                            // for the highscore check if it is a human.
                            if (GameGlobals.gameMode == GameEnums.GameType.Elimination)
                            {
                                if (GameGlobals.players.FindAll(player=>!player.Eliminated).Count==1)
                                {
                                    GameOver = true;
                                    tmpInt = GameGlobals.players.FindIndex(player=>!player.Eliminated);
                                    if (!GameGlobals.players[tmpInt].IsBot)
                                    {
                                        if (tmpInt == 0) ihsPlayerIndex1 = 0;
                                        else if (tmpInt == 1) ihsPlayerIndex2 = 1;
                                        else if (tmpInt == 2) ihsPlayerIndex3 = 2;
                                        else if (tmpInt == 3) ihsPlayerIndex4 = 3;
                                    }
                                }
                            }
                            // An eliminated human hears the loss sound, and the game also ends
                            // once no human is still in play, whatever the mode.
                            if (!GameGlobals.players[i].IsBot)
                            {
                                MusicManager.Play(GameGlobals.soundLost);
                                // The game ends once no human is left in play.
                                if (GameGlobals.players.FindIndex(player=>!player.IsBot && !player.Eliminated)==-1)
                                {
                                    GameOver = true;   
                                }
                            }
                        }
                        else
                        {
                            // This is an ordinary loss: the strike has been added, but the player
                            // stays in play.
                            if (!GameGlobals.players[i].IsBot)
                            {
                                MusicManager.Play(GameGlobals.soundLost);
                            }
                            strLosers += "\n" + GameGlobals.players[i].Name;
                            
                        }

                    }

                }

            }            
            
            // Any flagged seat starts the highscore flow, or the unlock prompt in trial mode.
            if (ihsPlayerIndex1!=-1 || ihsPlayerIndex2!=-1 || ihsPlayerIndex3!=-1 || ihsPlayerIndex4!=-1)
            { 
                // In trial mode highscores are not saved, so the player is offered the Marketplace
                // instead.
                if (Guide.IsTrialMode) // Trial mode - display a different message
                {
                    MessageBoxScreen unlockGameMessageBox =new MessageBoxScreen(
                         "Saving/Loading of Highscores\nis disabled in Trial Mode.\nWould you like to\nunlock the game?", "Yes", "No");
                    unlockGameMessageBox.Accepted += new EventHandler<EventArgs>(unlockGameMessageBox_Accepted);
                    ScreenManager.AddScreen(unlockGameMessageBox);
                }
                else
                {
                    //Check for a new highscore
                    if (GameGlobals.storageDevice!=null && GameGlobals.storageDevice.IsConnected)
                    {
                      LoadHighscores();
                      CheckForHighscore(0);
                    }
                    else
                        if ((GameGlobals.storageDevice==null || !GameGlobals.storageDevice.IsConnected) && !GameLoadHighscoresRequested)
                    {
                        GameGlobals.currentGameState = GameEnums.GameState.CheckForHighscores;                    
                        HighscorePlayerIndex = 0;
                        GameLoadHighscoresRequested = true;
                        // The selector is only opened when the Guide isn't already on screen.
                        if (!Guide.IsVisible)
                        {
                            GameGlobals.storageResult = Guide.BeginShowStorageDeviceSelector(null, null);
                        }
                    }

                }
            }        
            // The results box is shown on every path. Its second button label is empty, so only OK
            // is offered.
            MessageBoxScreen mbAlert = new MessageBoxScreen(strWinners+"\n\n"+strLosers, "OK", "");

            mbAlert.Accepted += new EventHandler<EventArgs>(mbAlert_Accepted);
            // Cancel goes to the same handler, so closing the box in any way moves the game on.
            mbAlert.Cancelled += new EventHandler<EventArgs>(mbAlert_Accepted);
            ScreenManager.AddScreen(mbAlert);
        }

        /// <summary>
        /// Opens the Marketplace if the controlling player is signed in to Live and allowed to buy
        /// content. Otherwise it explains that a Live sign-in is needed.
        /// </summary>
        private void unlockGameMessageBox_Accepted(object sender, EventArgs e)
        {
            MessageBoxScreen receivedMoreInformationMessageBox = new MessageBoxScreen(
                "You will need to sign into\nXBOX Live\nto purchase " + GameGlobals.GameName, "OK", "Cancel");

            receivedMoreInformationMessageBox.Accepted += new EventHandler<EventArgs>(ConfirmLoginToXBOXLiveMessageBoxAccepted);
            if (PlayerSignedIn(controllingPlayer))
            {
                //Check to see if the signed in user can purchase
                if (SignedInGamer.SignedInGamers[controllingPlayer].IsSignedInToLive &&
                    SignedInGamer.SignedInGamers[controllingPlayer].Privileges.AllowPurchaseContent)
                {
                    Guide.ShowMarketplace(controllingPlayer);
                }
                else
                {
                    ScreenManager.AddScreen(receivedMoreInformationMessageBox);
                }
            }
            else
            {
                ScreenManager.AddScreen(receivedMoreInformationMessageBox);
            }
        }

        /// <summary>
        /// Opens the sign-in Guide with one pane and only online profiles allowed.
        /// </summary>
        private void ConfirmLoginToXBOXLiveMessageBoxAccepted(object sender, EventArgs e)
        {
            Guide.ShowSignIn(1, true);
        }
        /// <summary>
        /// Runs once the results are dismissed. It either ends the game or prepares the next round,
        /// and it clears CheckingForWinner on both paths.
        /// </summary>
        private void mbAlert_Accepted(object sender, EventArgs e)
        {
            if (GameOver)
            {
                //Reset everything back to the start screen...
                GameGlobals.currentGameState = GameEnums.GameState.StartScreen;
                // The board and all four controller models slide off, and Animating lets that
                // transition play.
                mdlGameBoard.TransitionOff = true;
                mdlController1.TransitionOff = true;
                mdlController2.TransitionOff = true;
                mdlController3.TransitionOff = true;
                mdlController4.TransitionOff = true;
                Animating = true;
                // Every seat returns to an Easy bot with join text and no strikes; Score and
                // Eliminated are not reset here.
                for (int i = 0; i < GameGlobals.players.Count; i++)
                {
                    GameGlobals.players[i].IsBot = true;
                    GameGlobals.players[i].PlayerInfoText = GameGlobals.PlayerJoinText;
                    GameGlobals.players[i].picture = GameGlobals.texCircX;
                    GameGlobals.players[i].aiDifficulty = GameEnums.AIDifficulty.Easy;
                    GameGlobals.players[i].Strikes = 0;
                }

                // The main music cue is stopped only if it exists and is playing, and the menu cue
                // is kept so it can be stopped later.
                if (GameGlobals.cueMusicMain!=null && GameGlobals.cueMusicMain.IsPlaying)
                {
                    MusicManager.Stop(GameGlobals.cueMusicMain);
                }
                GameGlobals.cueMusicMenu = MusicManager.Play(GameGlobals.musicMenu);
            }
            else
            {
                for (int i = 0; i < GameGlobals.players.Count; i++)
                {
                    if (GameGlobals.gameMode == GameEnums.GameType.Elimination)
                    {
                        if (GameGlobals.players[i].Eliminated)
                        {
                            // In Elimination mode an eliminated seat stays out, and only its
                            // controller model slides off the screen.
                            switch (GameGlobals.players[i].playercolor)
                            {
                                case GameEnums.PlayerColor.Green:
                                    mdlController1.TransitionOff = true;
                                    Animating = true;
                                    break;
                                case GameEnums.PlayerColor.Red:
                                    mdlController2.TransitionOff = true;
                                    Animating = true;
                                    break;
                                case GameEnums.PlayerColor.Blue:
                                    mdlController3.TransitionOff = true;
                                    Animating = true;
                                    break;
                                case GameEnums.PlayerColor.Yellow:
                                    mdlController4.TransitionOff = true;
                                    Animating = true;
                                    break;
                            }
                        }

                    }
                    else
                    {
                        // In other modes an eliminated seat comes back as a fresh bot with Score
                        // and Strikes zeroed.
                        if (GameGlobals.players[i].Eliminated)
                        {
                            GameGlobals.players[i].Eliminated = false;
                            GameGlobals.players[i].Strikes = 0;
                            GameGlobals.players[i].Score = 0;
                            GameGlobals.players[i].IsBot = true;
                            // An Expert seat is only reinstated; its name, picture and difficulty
                            // stay as they were.
                            if (GameGlobals.players[i].aiDifficulty != GameEnums.AIDifficulty.Expert)
                            {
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
                                // The name is rebuilt from the color before the suffix is added,
                                // so suffixes don't pile up. For example, a Red Medium bot becomes
                                // "Red (Hard)" and uses texDimeX and cursorSpeedHard.
                                GameGlobals.players[i].aiDifficulty++;
                                switch (GameGlobals.players[i].aiDifficulty)
                                {
                                    case GameEnums.AIDifficulty.Easy:
                                        GameGlobals.players[i].picture = GameGlobals.texCircX;
                                        GameGlobals.players[i].Name += " (Easy)";
                                        GameGlobals.players[i].CursorSpeed = GameGlobals.cursorSpeedEasy;
                                        break;
                                    case GameEnums.AIDifficulty.Medium:
                                        GameGlobals.players[i].picture = GameGlobals.texRubeX;
                                        GameGlobals.players[i].Name += " (Medium)";
                                        GameGlobals.players[i].CursorSpeed = GameGlobals.cursorSpeedMedium;
                                        break;
                                    case GameEnums.AIDifficulty.Hard:
                                        GameGlobals.players[i].picture = GameGlobals.texDimeX;
                                        GameGlobals.players[i].Name += " (Hard)";
                                        GameGlobals.players[i].CursorSpeed = GameGlobals.cursorSpeedHard;
                                        break;
                                    case GameEnums.AIDifficulty.Expert:
                                        GameGlobals.players[i].picture = GameGlobals.texCrayX;
                                        GameGlobals.players[i].Name += " (Expert)";
                                        GameGlobals.players[i].CursorSpeed = GameGlobals.cursorSpeedExpert;
                                        break;
                                }
                            }
                        }
                    }
                }

                // Each new round adds one node and one chip, capped at 23 and 6. For example, 6
                // chips become 7 and are then set back to 6.
                nNodes++;
                nChips++;
                if (nChips > 6) { nChips = 6; }
                if (nNodes > 23) nNodes = 23;


                Animating = true;
                // The level countdown restarts from 3, and the score timer and milliseconds are
                // zeroed.
                LevelCountdownStart = true;
                tsScoreTime = new System.TimeSpan();
                ScoreTimeNumberMilliseconds = 0;
                LevelCountdown = 3;

                // The board is cleared and then reset only on the next-round path; the game-over
                // path leaves it as it is.
                ClearBoard();
                ResetBoard();

            }
            CheckingForWinner = false;
        }

        #endregion

    }
}
