/*
 * Loads or seeds the stored highscore lists, and drives the AI players' moves on the game board.
 * LoadHighscores reads an XML highscore file from the storage device into the GameGlobals lists,
 * or writes those lists out when no file exists yet. AIMove does one of three things per call: it
 * lights the node under the AI cursor, moves the cursor a fraction of a cell toward its target, or
 * picks a new target by scoring nodes with CountConnections. CountConnections and ChangeLight both
 * spread recursively to grid neighbours that have an entry in nodeConnections, mark each entry
 * Checked, and share the tmpInt field. GetCoordinates turns a linear node number back into grid x
 * and y, and AIMove calls ClearConnections before each traversal.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;

namespace LanroTor
{
    /// <summary>
    /// Gameplay Screen that contains the game board and moving elements.
    /// This is the main screen of the game
    /// </summary>
    partial class GameplayScreen : GameScreen
    {
        /// <summary>
        /// Loads the platyer highscores from the hard drive/memory card
        /// </summary>
        private void LoadHighscores()
        {
            // Try and catch used to determine if storage device can be used.
            // If not, device reverts to default
            StorageContainer container = null;
            // Everything touching storage sits in one try, so a failure in opening the container,
            // reading, parsing or writing goes to the same catch. When the file exists, its
            // non-empty lists replace the in-memory ones. When it does not, the current in-memory
            // lists are written out as a new file.
            try
            {
                // With no device, or one that is not connected, the method does nothing and shows
                // no message; the GameGlobals lists keep whatever they held before.
                if (GameGlobals.storageDevice != null && GameGlobals.storageDevice.IsConnected )
                {
                    // The container is named after the game, and the highscore file is looked up
                    // inside that container's folder.
                    container = GameGlobals.storageDevice.OpenContainer(GameGlobals.GameName);

                    // Get the path of the save game.
                    string filename = System.IO.Path.Combine(container.Path, GameGlobals.GameHighscoreName);
                    
                    // Both variables are declared here because the read branch and the write
                    // branch each assign them.
                    Highscores objHighscores;
                    FileStream f;
                    // Check to see if the save exists.
                    if (System.IO.File.Exists(filename))
                    {
                        // The file is known to exist at this point, so OpenOrCreate just opens it;
                        // read-only access is enough for deserializing.
                        f = System.IO.File.Open(filename, FileMode.OpenOrCreate, FileAccess.Read);
                        try
                        {
                            // A file whose XML does not match the Highscores type makes
                            // Deserialize throw, which ends in the outer catch after the finally
                            // below has closed the stream.
                            XmlSerializer s = new XmlSerializer(typeof(Highscores));
                            objHighscores = (Highscores)s.Deserialize(f);

                            // Each list is copied over only when it is present and has at least
                            // one entry, so a saved file with an empty or missing difficulty list
                            // keeps the current in-memory list for that difficulty. The assignment
                            // shares the deserialized list object rather than copying its items.
                            if (objHighscores.highscores != null && objHighscores.highscores.Count > 0)
                            {
                                GameGlobals.lstHighscores = objHighscores.highscores;
                            }
                            if (objHighscores.easyhighscores != null && objHighscores.easyhighscores.Count > 0)
                            {
                                GameGlobals.lstHighscoresEasy = objHighscores.easyhighscores;
                            }
                            if (objHighscores.mediumhighscores != null && objHighscores.mediumhighscores.Count > 0)
                            {
                                GameGlobals.lstHighscoresMedium = objHighscores.mediumhighscores;
                            }
                            if (objHighscores.hardhighscores != null && objHighscores.hardhighscores.Count > 0)
                            {
                                GameGlobals.lstHighscoresHard = objHighscores.hardhighscores;
                            }
                            if (objHighscores.experthighscores != null && objHighscores.experthighscores.Count > 0)
                            {
                                GameGlobals.lstHighscoresExpert = objHighscores.experthighscores;
                            }


                        }
                        finally
                        {
                            // The finally closes the stream even when deserialization throws,
                            // before control reaches the outer catch.
                            f.Close();
                        }
                    }
                    else
                    {
                        // No save exists yet, so a Highscores object is filled from the current
                        // global lists. Writing it now means the next load finds a file with these
                        // same lists.
                        objHighscores = new Highscores();
                        objHighscores.highscores = GameGlobals.lstHighscores;
                        objHighscores.easyhighscores = GameGlobals.lstHighscoresEasy;
                        objHighscores.mediumhighscores = GameGlobals.lstHighscoresMedium;
                        objHighscores.hardhighscores = GameGlobals.lstHighscoresHard;
                        objHighscores.experthighscores = GameGlobals.lstHighscoresExpert;
                        
                        
                        // FileMode.Create creates the file, or truncates one that appeared in the
                        // meantime, before the XML is written.
                        f = System.IO.File.Open(filename, FileMode.Create, FileAccess.Write);
                        try
                        {
                            XmlSerializer s = new XmlSerializer(typeof(Highscores));
                            s.Serialize(f, objHighscores);
                            f.Close();
                        }
                        finally
                        {
                            f.Close();
                        }

                        
                    }
                    // This line is only reached when neither branch threw; the catch disposes
                    // the container otherwise.
                    container.Dispose();
                }
            }
            catch (Exception )
            {
                // The container is null here when the failure came from OpenContainer itself, so
                // it is only disposed when it was actually opened.
                if (container != null)
                    container.Dispose();

                //Set the storage device for the game to null
                GameGlobals.storageDevice = null;
                // Clearing storageDevice just before this makes later calls skip storage entirely
                // through the null check at the top, until some other code assigns a device again.
                // The message box is added on top of the current screen so the player sees that
                // loading failed.
                MessageBoxScreen message = new MessageBoxScreen("There was a problem\nLoading Highscores","OK","");
                ScreenManager.AddScreen(message);                
            }
        }

        /// <summary>
        /// Method used to change the light on the 3d model to the appropriate color        
        /// It works by checking the nodes near the clicked node, and colours them the same color.
        /// Recursively calls itself for all neighbouring nodes.
        /// </summary>
        /// <param name="x">location X of clicked node</param>
        /// <param name="y">location Y of clicked node</param>
        /// <param name="color"> color of selected node</param>
        private void ChangeLight(int x, int y, GameEnums.PlayerColor color)
        {
            // Floods a color outward from the given node. It lights the node, clears all four
            // click flags on it, swaps in the lit model, then checks the right, left, y+1 and y-1
            // neighbours in that order. For each neighbour inside the board that has any entry in
            // nodeConnections, it marks that entry Checked and recurses. A branch of the recursion
            // stops where FindIndex finds no entry for the neighbour's node. Color values outside
            // the four cases do nothing.
            int checkx = x;
            int checky = y;
            // The four cases run the same steps and differ only in the color stored and the lit
            // model used.
            switch (color)
            {
                case GameEnums.PlayerColor.Green:
                    // Clearing every click flag means no player color can select this node again.
                    // AIMove relies on this, because a lit node no longer satisfies its "clickable
                    // for my color" test.
                    gameboard[x, y].light = GameEnums.PlayerColor.Green;
                    gameboard[x, y].greenClick = false;
                    gameboard[x, y].redClick = false;
                    gameboard[x, y].blueClick = false;
                    gameboard[x, y].yellowClick = false;
                    // The node's piece takes the lit green model asset, so the board shows the new
                    // owner.
                    gameboard[x, y].piece.modelAsset = mdlLightGreen.modelAsset;
                    // The neighbour coordinates are checked against the board bounds before
                    // gameboard is indexed, so edge nodes only look at the neighbours that exist.
                    checkx = x + 1; checky = y;

                    //check to see if the puzzle piece isn't piece 6
                    if (checkx < GameGlobals.GameBoardSizeX)
                    {                        
                        // Unlike CountConnections, this lookup does not compare the entry's Color,
                        // so any connection entry at the neighbour's node continues the flood. The
                        // lambda reads checkx and checky at the moment FindIndex runs, so the
                        // later reassignments do not affect this search.
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node); 
                        if (!(tmpInt == -1))
                        {
                            // Checked is set before the recursive call because tmpInt is a shared
                            // field that the call overwrites. Reading nodeConnections[tmpInt]
                            // afterwards would hit another entry.
                            nodeConnections[tmpInt].Checked = true;
                            this.ChangeLight(checkx, checky, GameEnums.PlayerColor.Green);
                        }
                    }

                    // Only x changes here; checky is still y from the right-neighbour step, so
                    // this is the left neighbour on the same row.
                    checkx = x - 1;
                    if (checkx > -1)
                    {                        
                       tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node); 
                        if (!(tmpInt == -1))
                        {
                            nodeConnections[tmpInt].Checked = true;
                            this.ChangeLight(checkx, checky, GameEnums.PlayerColor.Green);
                        }
                    }

                    // checkx goes back to x so the next two checks look at the same column, one
                    // step along y each way.
                    checkx = x; checky = y + 1;
                    if (checky < GameGlobals.GameBoardSizeY)
                    {
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node); 
                        if (!(tmpInt == -1))
                        {
                            nodeConnections[tmpInt].Checked = true;
                            this.ChangeLight(checkx, checky, GameEnums.PlayerColor.Green);
                        }
                    }

                    // checkx is still x from the previous step, so this is the y-1 neighbour.
                    checky = y - 1;
                    if (checky > -1)
                    {                        
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node); 
                        if (!(tmpInt == -1))
                        {
                            nodeConnections[tmpInt].Checked = true;
                            this.ChangeLight(checkx, checky, GameEnums.PlayerColor.Green);
                        }
                    }
                    
                    break;
                // Blue repeats the green steps with the blue light model and passes Blue down the
                // recursion.
                case GameEnums.PlayerColor.Blue:
                    gameboard[x, y].light = GameEnums.PlayerColor.Blue;
                    gameboard[x, y].greenClick = false;
                    gameboard[x, y].redClick = false;
                    gameboard[x, y].blueClick = false;
                    gameboard[x, y].yellowClick = false;
                    gameboard[x, y].piece.modelAsset = mdlLightBlue.modelAsset;
                    checkx = x + 1; checky = y;
                    if (checkx < GameGlobals.GameBoardSizeX)
                    {                       
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node); 
                        if (!(tmpInt == -1))
                        {
                            nodeConnections[tmpInt].Checked = true;
                            this.ChangeLight(checkx, checky, GameEnums.PlayerColor.Blue);
                        }
                    }

                    checkx = x - 1;
                    if (checkx > -1)
                    {                        
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node); 
                        if (!(tmpInt == -1))
                        {
                            nodeConnections[tmpInt].Checked = true;
                            this.ChangeLight(checkx, checky, GameEnums.PlayerColor.Blue);
                        }
                    }

                    checkx = x; checky = y + 1;
                    if (checky < GameGlobals.GameBoardSizeY)
                    {
                       tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node); 
                        if (!(tmpInt == -1))
                        {
                            nodeConnections[tmpInt].Checked = true;
                            this.ChangeLight(checkx, checky, GameEnums.PlayerColor.Blue);
                        }
                    }

                    checky = y - 1;
                    if (checky > -1)
                    {
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node); 
                        if (!(tmpInt == -1))
                        {
                            nodeConnections[tmpInt].Checked = true;
                            this.ChangeLight(checkx, checky, GameEnums.PlayerColor.Blue);
                        }
                    }
                    break;
                // Red repeats the same steps with the red light model.
                case GameEnums.PlayerColor.Red:
                    gameboard[x, y].light = GameEnums.PlayerColor.Red;
                    gameboard[x, y].greenClick = false;
                    gameboard[x, y].redClick = false;
                    gameboard[x, y].blueClick = false;
                    gameboard[x, y].yellowClick = false;
                    gameboard[x, y].piece.modelAsset = mdlLightRed.modelAsset;
                    checkx = x + 1; checky = y;
                    if (checkx < GameGlobals.GameBoardSizeX)
                    {                        
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node); 
                        if (!(tmpInt == -1))
                        {
                            nodeConnections[tmpInt].Checked = true;
                            this.ChangeLight(checkx, checky, GameEnums.PlayerColor.Red);
                        }
                    }

                    checkx = x - 1;
                    if (checkx > -1)
                    {                        
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node); 
                        if (!(tmpInt == -1))
                        {
                            nodeConnections[tmpInt].Checked = true;
                            this.ChangeLight(checkx, checky, GameEnums.PlayerColor.Red);
                        }
                    }

                    checkx = x; checky = y + 1;
                    if (checky < GameGlobals.GameBoardSizeY)
                    {                        
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node); 
                        if (!(tmpInt == -1))
                        {
                            nodeConnections[tmpInt].Checked = true;
                            this.ChangeLight(checkx, checky, GameEnums.PlayerColor.Red);
                        }
                    }

                    checky = y - 1;
                    if (checky > -1)
                    {                         
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node); 
                        if (!(tmpInt == -1))
                        {
                            nodeConnections[tmpInt].Checked = true;
                            this.ChangeLight(checkx, checky, GameEnums.PlayerColor.Red);
                        }
                        
                    }

                    break;
                // Yellow repeats the same steps with the yellow light model.
                case GameEnums.PlayerColor.Yellow:
                    gameboard[x, y].light = GameEnums.PlayerColor.Yellow;
                    gameboard[x, y].greenClick = false;
                    gameboard[x, y].redClick = false;
                    gameboard[x, y].blueClick = false;
                    gameboard[x, y].yellowClick = false;
                    gameboard[x, y].piece.modelAsset = mdlLightYellow.modelAsset;
                    checkx = x + 1; checky = y;
                    if (checkx < GameGlobals.GameBoardSizeX)
                    {                       
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node); 
                        if (!(tmpInt == -1))
                        {
                            nodeConnections[tmpInt].Checked = true;
                            this.ChangeLight(checkx, checky, GameEnums.PlayerColor.Yellow);
                        }
                    }

                    checkx = x - 1;
                    if (checkx > -1)
                    {                        
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node); 
                        if (!(tmpInt == -1))
                        {
                            nodeConnections[tmpInt].Checked = true;
                            this.ChangeLight(checkx, checky, GameEnums.PlayerColor.Yellow);
                        }
                    }

                    checkx = x; checky = y + 1;
                    if (checky < GameGlobals.GameBoardSizeY)
                    {                        
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node); 
                        if (!(tmpInt == -1))
                        {
                            nodeConnections[tmpInt].Checked = true;
                            this.ChangeLight(checkx, checky, GameEnums.PlayerColor.Yellow);
                        }
                    }

                    checky = y - 1;
                    if (checky > -1)
                    {
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node); 
                        if (!(tmpInt == -1))
                        {
                            nodeConnections[tmpInt].Checked = true;
                            this.ChangeLight(checkx, checky, GameEnums.PlayerColor.Yellow);
                        }
                    }
                    break;

            }

        }

        /// <summary>
        /// Method used to move the artificial intelligence cursor, select its node and generate the next target
        /// </summary>
        /// <param name="playerIndex">Index of the AI player; its difficulty affects how the next move is determined</param>        
        private void AIMove(int playerIndex)
        {
            // Each call does one of three things. (1) If the cursor has reached its target and
            // that node is still clickable for the AI's color, it plays the click sound, spends a
            // chip and lights the node. (2) If the cursor is not yet on its target, it moves the
            // cursor toward it. (3) On the first move, or when the target has stopped being
            // clickable, it chooses a new target. A full AI turn therefore spreads across several
            // calls: choose, walk, click.
            if (!GameGlobals.players[playerIndex].FirstMove && GameGlobals.players[playerIndex].locTargetX == GameGlobals.players[playerIndex].locX &&
                    GameGlobals.players[playerIndex].locTargetY == GameGlobals.players[playerIndex].locY && 
                  ((GameGlobals.players[playerIndex].playercolor == GameEnums.PlayerColor.Blue && gameboard[GameGlobals.players[playerIndex].locX, GameGlobals.players[playerIndex].locY].blueClick) ||
                  (GameGlobals.players[playerIndex].playercolor == GameEnums.PlayerColor.Green && gameboard[GameGlobals.players[playerIndex].locX, GameGlobals.players[playerIndex].locY].greenClick) ||
                  (GameGlobals.players[playerIndex].playercolor == GameEnums.PlayerColor.Red && gameboard[GameGlobals.players[playerIndex].locX, GameGlobals.players[playerIndex].locY].redClick) ||
                  (GameGlobals.players[playerIndex].playercolor == GameEnums.PlayerColor.Yellow && gameboard[GameGlobals.players[playerIndex].locX, GameGlobals.players[playerIndex].locY].yellowClick)))     
            {
                // The click sound matches the AI's color; any other color value plays nothing but
                // still spends the chip below.
                switch (GameGlobals.players[playerIndex].playercolor)
                    {                        
                        case GameEnums.PlayerColor.Blue:
                            MusicManager.Play(GameGlobals.soundBlueClick);
                            break;
                        case GameEnums.PlayerColor.Green:
                            MusicManager.Play(GameGlobals.soundGreenClick);
                            break;
                        case GameEnums.PlayerColor.Red:
                            MusicManager.Play(GameGlobals.soundRedClick);
                            break;
                        case GameEnums.PlayerColor.Yellow:
                            MusicManager.Play(GameGlobals.soundYellowClick);
                            break;
                        default:
                            break;
                    }
                    // chipsLeft is reduced by one for each move made.
                    GameGlobals.players[playerIndex].chipsLeft = GameGlobals.players[playerIndex].chipsLeft - 1;
                    // ClearConnections runs here as it does before each CountConnections call in
                    // target selection, so the lighting traversal begins after the same reset as
                    // the scoring traversals.
                    this.ClearConnections();                    
                    // Lighting clears the node's click flags, so on the next call this branch no
                    // longer matches. The cursor is still on its target, so that call falls to the
                    // final else and picks a new target.
                    this.ChangeLight(GameGlobals.players[playerIndex].locX, GameGlobals.players[playerIndex].locY, GameGlobals.players[playerIndex].playercolor);
            }
            else if (!GameGlobals.players[playerIndex].FirstMove && (GameGlobals.players[playerIndex].locTargetX != GameGlobals.players[playerIndex].locX || 
                    GameGlobals.players[playerIndex].locTargetY != GameGlobals.players[playerIndex].locY))
            {                
                //calulate the amount to move the AI cursor by
                dx = 0; dy = 0;
                // Each axis moves independently, so the cursor moves diagonally while both x and y
                // differ from the target. An axis that already matches gets 0.
                if (GameGlobals.players[playerIndex].locTargetX > GameGlobals.players[playerIndex].locX)
                {
                    // CursorSpeed sets what fraction of a cell the cursor covers per call; the
                    // sign points toward the target.
                    dx = 1f* GameGlobals.players[playerIndex].CursorSpeed;
                   
                }
                else if (GameGlobals.players[playerIndex].locTargetX < GameGlobals.players[playerIndex].locX)
                {
                    dx = -1f * GameGlobals.players[playerIndex].CursorSpeed;
                    
                }

                if (GameGlobals.players[playerIndex].locTargetY > GameGlobals.players[playerIndex].locY)
                {
                    dy = 1f * GameGlobals.players[playerIndex].CursorSpeed;
                    
                }
                else if (GameGlobals.players[playerIndex].locTargetY < GameGlobals.players[playerIndex].locY)
                {
                    dy = -1f * GameGlobals.players[playerIndex].CursorSpeed;
                   
                }

                // cursorX and cursorY build up partial progress between calls; locX and locY
                // change only when that progress passes a full unit.
                GameGlobals.players[playerIndex].cursorX = GameGlobals.players[playerIndex].cursorX + dx;
                GameGlobals.players[playerIndex].cursorY = GameGlobals.players[playerIndex].cursorY + dy;

                // The test is strictly greater than 1. With CursorSpeed 0.25 the sum goes 0.25,
                // 0.5, 0.75, 1.0, 1.25, so the fifth call steps one cell and resets the sum to 0.
                if (GameGlobals.players[playerIndex].cursorX > 1f)
                {
                    GameGlobals.players[playerIndex].cursorX = 0;
                    // At the board edge the sum is still reset but locX stays put, so the cursor
                    // cannot leave the grid.
                    if (GameGlobals.players[playerIndex].locX + 1 < GameGlobals.GameBoardSizeX)
                    {
                        GameGlobals.players[playerIndex].locX++;
                    }
                }
                else if (GameGlobals.players[playerIndex].cursorX < -1f)
                {
                    // The negative direction works the same way. The sum must go below -1, and
                    // locX drops only while it stays at 0 or above.
                    GameGlobals.players[playerIndex].cursorX = 0;
                    if (!(GameGlobals.players[playerIndex].locX - 1 < 0))
                    {
                        GameGlobals.players[playerIndex].locX--;
                    }
                }

                // The y axis uses the same accumulate-and-step rule against GameBoardSizeY.
                if (GameGlobals.players[playerIndex].cursorY > 1f)
                {
                    GameGlobals.players[playerIndex].cursorY = 0;
                    if (GameGlobals.players[playerIndex].locY + 1 < GameGlobals.GameBoardSizeY)
                    {
                        GameGlobals.players[playerIndex].locY++;
                    }
                }
                else if (GameGlobals.players[playerIndex].cursorY < -1f)
                {
                    GameGlobals.players[playerIndex].cursorY = 0;
                    if (!(GameGlobals.players[playerIndex].locY - 1 < 0))
                    {
                        GameGlobals.players[playerIndex].locY--;
                    }
                }

                // The screen position comes from the 3D position of the current board cell, not
                // from the partial sums. As a result the drawn cursor jumps from cell to cell
                // instead of gliding.
                GameGlobals.players[playerIndex].posCursor = GameGlobals.Get2DPositionFrom3DPosition(ref gameboard[GameGlobals.players[playerIndex].locX, GameGlobals.players[playerIndex].locY].position, 
                    ref GameGlobals.SASData.View, ref GameGlobals.SASData.Projection);
                // Subtracting half the texture size centres the cursor image on the projected
                // point. Width / 2 is integer division, so a 33-pixel-wide texture is shifted by
                // 16.
                GameGlobals.players[playerIndex].posCursor.X = GameGlobals.players[playerIndex].posCursor.X - texCursor.Width / 2;
                GameGlobals.players[playerIndex].posCursor.Y = GameGlobals.players[playerIndex].posCursor.Y - texCursor.Height / 2;

            }
            else
            {

                // This branch also runs when the cursor sits on its target but the node is no
                // longer clickable for this color, for example after another player lit it. In
                // that case a fresh target is chosen.
                GameGlobals.players[playerIndex].FirstMove = false;
                //count the number of connected nodes per selected color in the gameboard based on AI
                int[] nodeCount = new int[nPieces];
                // jNode and nTotal hold the best node found so far and its score. Both start at 0,
                // so a node needs a score of at least 1 to be chosen.
                int jNode = 0; int nTotal = 0;

                // This first random value is overwritten on every loop pass before it is used.
                int randomNode = GameGlobals.randomGen.Next(nPieces);
                Point tmpLocation = new Point(0, 0);
                // The loop makes nPieces attempts and scores one node in each.
                for (int i = 0; i < nPieces; i++)
                {
                    // Connections are cleared before each count because CountConnections marks
                    // entries Checked as it goes. Without the reset, marks from scoring one node
                    // would carry into the next node's count.
                    this.ClearConnections();
                    randomNode = GameGlobals.randomGen.Next(nPieces);
                    // Easy scores randomly drawn nodes. Draws can repeat, so some nodes may never
                    // be scored. Medium, Hard and Expert all scan every node in order, so in this
                    // method they behave the same.
                    switch (GameGlobals.players[playerIndex].aiDifficulty)
                    {
                        case GameEnums.AIDifficulty.Easy:
                            tmpLocation = GetCoordinates(randomNode);
                            break;
                        case GameEnums.AIDifficulty.Medium:
                        case GameEnums.AIDifficulty.Hard:
                        case GameEnums.AIDifficulty.Expert:
                            tmpLocation = GetCoordinates(i);
                            break;
                    }
                    switch (GameGlobals.players[playerIndex].playercolor)
                    {
                        case GameEnums.PlayerColor.Blue:
                            // Only nodes still clickable for the AI's color get a score; every
                            // other slot in nodeCount stays 0.
                            if (gameboard[tmpLocation.X, tmpLocation.Y].blueClick)
                            {
                                if (GameGlobals.players[playerIndex].aiDifficulty == GameEnums.AIDifficulty.Easy)
                                {
                                    // For Easy, the score goes into the slot of the drawn node. A
                                    // node drawn twice just has its slot overwritten with the same
                                    // kind of count.
                                    nodeCount[randomNode] = CountConnections(randomNode, GameEnums.PlayerColor.Blue);
                                }
                                else
                                {
                                    nodeCount[i] = CountConnections(i, GameEnums.PlayerColor.Blue);
                                }
                            }
                            break;
                        case GameEnums.PlayerColor.Green:
                            if (gameboard[tmpLocation.X, tmpLocation.Y].greenClick)
                            {
                                if (GameGlobals.players[playerIndex].aiDifficulty == GameEnums.AIDifficulty.Easy)
                                {
                                    nodeCount[randomNode] = CountConnections(randomNode, GameEnums.PlayerColor.Green);
                                }
                                else
                                {
                                    nodeCount[i] = CountConnections(i, GameEnums.PlayerColor.Green);
                                }
                            }
                            break;
                        case GameEnums.PlayerColor.Red:
                            if (gameboard[tmpLocation.X, tmpLocation.Y].redClick)
                            {
                                if (GameGlobals.players[playerIndex].aiDifficulty == GameEnums.AIDifficulty.Easy)
                                {
                                    nodeCount[randomNode] = CountConnections(randomNode, GameEnums.PlayerColor.Red);
                                }
                                else
                                {
                                    nodeCount[i] = CountConnections(i, GameEnums.PlayerColor.Red);
                                }
                            }
                            break;
                        case GameEnums.PlayerColor.Yellow:
                            if (gameboard[tmpLocation.X, tmpLocation.Y].yellowClick)
                            {
                                if (GameGlobals.players[playerIndex].aiDifficulty == GameEnums.AIDifficulty.Easy)
                                {
                                    nodeCount[randomNode] = CountConnections(randomNode, GameEnums.PlayerColor.Yellow);
                                }
                                else
                                {
                                    nodeCount[i] = CountConnections(i, GameEnums.PlayerColor.Yellow);
                                }
                            }
                            break;
                    }
                }

                // A strict greater-than keeps the first node with the top score. For example, with
                // scores 0, 3, 5, 5 the target is node 2.
                for (int i = 0; i < nPieces; i++)
                {
                    if (nodeCount[i] > nTotal)
                    {
                        nTotal = nodeCount[i];
                        jNode = i;
                    }
                }
                // When every score is 0, jNode is still 0 here, but the result is then ignored by
                // the nTotal check below.
                tmpLocation = GetCoordinates(jNode);

                this.ClearConnections();
                // A score of 0 can mean that no clickable node has a matching connection, or that
                // nothing is clickable at all.
                if (nTotal == 0)
                {
                    //if zero, we can't find a node that will connect any pieces, so pick any available node
                    bool gotMoveLocation = false;
                    // The inner loop does not stop at a match, so the target becomes the last
                    // clickable cell in the first column (lowest x) that has any. For example, if
                    // column 0 has clickable cells at y 2 and 5, the target is (0, 5).
                    for (int i = 0; i < GameGlobals.GameBoardSizeX; i++)
                    {
                        for (int j = 0; j < GameGlobals.GameBoardSizeY; j++)
                        {
                            switch (GameGlobals.players[playerIndex].playercolor)
                            {
                                case GameEnums.PlayerColor.Blue:
                                    if (gameboard[i, j].blueClick)
                                    {
                                        gotMoveLocation = true;
                                        GameGlobals.players[playerIndex].locTargetX = i;
                                        GameGlobals.players[playerIndex].locTargetY = j;
                                    }
                                    break;
                                case GameEnums.PlayerColor.Green:
                                    if (gameboard[i, j].greenClick)
                                    {
                                        gotMoveLocation = true;
                                        GameGlobals.players[playerIndex].locTargetX = i;
                                        GameGlobals.players[playerIndex].locTargetY = j;
                                    }
                                    break;
                                case GameEnums.PlayerColor.Red:
                                    if (gameboard[i, j].redClick)
                                    {
                                        gotMoveLocation = true;
                                        GameGlobals.players[playerIndex].locTargetX = i;
                                        GameGlobals.players[playerIndex].locTargetY = j;
                                    }
                                    break;
                                case GameEnums.PlayerColor.Yellow:
                                    if (gameboard[i, j].yellowClick)
                                    {
                                        gotMoveLocation = true;
                                        GameGlobals.players[playerIndex].locTargetX = i;
                                        GameGlobals.players[playerIndex].locTargetY = j;
                                    }
                                    break;
                            }

                        }
                        // The outer loop stops after the first column that had a match. If no cell
                        // is clickable anywhere, the old target stays as it was.
                        if (gotMoveLocation)
                        {                            
                            break;
                        }
                    }
                }
                else
                {                    
                    // Once the target is set away from the cursor, the next calls take the
                    // movement branch until the cursor arrives.
                    GameGlobals.players[playerIndex].locTargetX = tmpLocation.X;
                    GameGlobals.players[playerIndex].locTargetY = tmpLocation.Y;
                }

            }
            
        }

        /// <summary>
        /// Method that returns the x,y position of the node based on the grid width & height
        /// </summary>
        /// <param name="node">actual node in the grid of 7x7=49</param>
        /// <returns>Returns a Point, .X = x value, .Y = y value</returns>        
        private Point GetCoordinates(int node)
        {
            // Node numbers run down each x column first: node = x * GameBoardSizeY + y. On a 7x7
            // board, node 10 gives (1, 3), because column 0 holds nodes 0 to 6 and column 1 starts
            // at 7. A negative node, or one past the last cell, finds no match and returns (0, 0).
            int counter = 0;
            Point tmpPoint = new Point(0, 0);
            bool foundloc = false;
            // The scan is linear in the node number; the flag lets the outer loop stop once the
            // inner loop has found the cell.
            for (int i = 0; i < GameGlobals.GameBoardSizeX; i++)
            {
                for (int j = 0; j < GameGlobals.GameBoardSizeY; j++)
                {                    
                    if (counter == node)
                    {
                        tmpPoint.X = i;
                        tmpPoint.Y = j;
                        foundloc = true;
                        break;
                    }
                    counter++;
                }
                if (foundloc)
                {
                    break;
                }
            }
            return tmpPoint;
        }

        /// <summary>
        /// Method that returns the amount of connecting nodes for a certain color
        /// </summary>
        /// <param name="node">node location in the 2d grid</param>
        /// <param name="color">the color of the node to also check for</param>
        /// <returns></returns>
        private int CountConnections(int node, GameEnums.PlayerColor color)
        {
            // Returns the number of nodeConnections entries of the given color reachable from this
            // node through neighbours. For each of the right, left, y+1 and y-1 neighbours inside
            // the board that has a matching entry, it adds 1, marks the entry Checked, and adds
            // that neighbour's own count. Example: a blue entry on the right neighbour, another on
            // its right neighbour, and nothing else gives 1 + (1 + 0) = 2. The starting node's own
            // entry is not counted.
            int valNodeCount = 0;
            int locx = 0; int locy = 0;
            int checkx = 0; int checky = 0;
            // The node number is turned back into x and y with the same column-first numbering
            // that GetCoordinates uses.
            Point tmpPoint = GetCoordinates(node);
            locx = tmpPoint.X; locy = tmpPoint.Y;

            // The right neighbour shares the row; bounds are checked before gameboard is indexed.
            checkx = locx + 1; checky = locy;
            if (checkx < GameGlobals.GameBoardSizeX)
            {
                // Unlike ChangeLight, each lookup also requires the entry's Color to match, so
                // entries of other colors neither count nor extend the search.
                switch (color)
                {
                    case GameEnums.PlayerColor.Blue:                        
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node && n.Color == GameEnums.PlayerColor.Blue);                        
                        break;
                    case GameEnums.PlayerColor.Green:                        
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node && n.Color == GameEnums.PlayerColor.Green);                        
                        break;
                    case GameEnums.PlayerColor.Red:                        
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node && n.Color == GameEnums.PlayerColor.Red);
                        break;
                    case GameEnums.PlayerColor.Yellow:
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node && n.Color == GameEnums.PlayerColor.Yellow);                        
                        break;
                }
                if (!(tmpInt == -1))
                {
                    valNodeCount += 1;
                    // Checked is set on each counted entry; its Location is then -1, so the
                    // FindIndex conditions here no longer match it.
                    nodeConnections[tmpInt].Checked = true;                   
                    // The neighbour's node value is passed on as a linear node number, and the
                    // recursive call turns it back into grid coordinates. Checked was set before
                    // this call because the call overwrites the shared tmpInt.
                    valNodeCount = valNodeCount + CountConnections(gameboard[checkx, checky].node, color);
                }
            }

            // checky is still locy, so this is the left neighbour on the same row.
            checkx = locx - 1;
            if (checkx > -1)
            {
                switch (color)
                {
                    case GameEnums.PlayerColor.Blue:                        
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node && n.Color == GameEnums.PlayerColor.Blue);
                        break;
                    case GameEnums.PlayerColor.Green:                        
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node && n.Color == GameEnums.PlayerColor.Green);                        
                        break;
                    case GameEnums.PlayerColor.Red:                        
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node && n.Color == GameEnums.PlayerColor.Red);                       
                        break;
                    case GameEnums.PlayerColor.Yellow:                        
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node && n.Color == GameEnums.PlayerColor.Yellow);                        
                        break;
                }
                if (!(tmpInt == -1))
                {
                    valNodeCount += 1;
                    nodeConnections[tmpInt].Checked = true;                    
                    valNodeCount = valNodeCount + CountConnections(gameboard[checkx, checky].node, color);
                }
            }

            // checkx goes back to locx so the last two checks look along y in the same column.
            checkx = locx; checky = locy + 1;
            if (checky < GameGlobals.GameBoardSizeY)
            {
                switch (color)
                {
                    case GameEnums.PlayerColor.Blue:                        
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node && n.Color == GameEnums.PlayerColor.Blue);                        
                        break;
                    case GameEnums.PlayerColor.Green:                        
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node && n.Color == GameEnums.PlayerColor.Green);                        
                        break;
                    case GameEnums.PlayerColor.Red:                        
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node && n.Color == GameEnums.PlayerColor.Red);                        
                        break;
                    case GameEnums.PlayerColor.Yellow:                        
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node && n.Color == GameEnums.PlayerColor.Yellow);                        
                        break;
                }
                if (!(tmpInt == -1))
                {
                    valNodeCount += 1;
                    nodeConnections[tmpInt].Checked = true;                    
                    valNodeCount = valNodeCount + CountConnections(gameboard[checkx, checky].node, color);
                }
            }

            // checkx is still locx from the previous step, so this is the y-1 neighbour.
            checky = locy - 1;
            if (checky > -1)
            {
                switch (color)
                {
                    case GameEnums.PlayerColor.Blue:                        
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node && n.Color == GameEnums.PlayerColor.Blue);                        
                        break;
                    case GameEnums.PlayerColor.Green:                        
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node && n.Color == GameEnums.PlayerColor.Green);                      
                        break;
                    case GameEnums.PlayerColor.Red:
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node && n.Color == GameEnums.PlayerColor.Red);
                        break;
                    case GameEnums.PlayerColor.Yellow:
                        tmpInt = nodeConnections.FindIndex(n => n.Location == gameboard[checkx, checky].node && n.Color == GameEnums.PlayerColor.Yellow);                        
                        break;
                }
                if (!(tmpInt == -1))
                {
                    // Each neighbour branch adds its own 1 plus everything reachable beyond it, so
                    // the result grows with the size of the connected same-color group around the
                    // node.
                    valNodeCount += 1;
                    nodeConnections[tmpInt].Checked = true;
                    valNodeCount = valNodeCount + CountConnections(gameboard[checkx, checky].node, color);
                }
            }
            
            // The total includes every match found along the recursion; each connection is
            // counted once, since a Checked one is not found again.
            return valNodeCount;
        }
    }
}
