/*
 * Records the end-of-game scores of human players into one of five ranked highscore lists, chosen
 * by GameGlobals.gameDifficulty, then saves the lists and opens a HighscoreScreen that marks each
 * new entry. CheckForHighscore places each qualifying player at the first entry whose score the
 * player meets or beats, inserts there and drops the list's last entry so the length stays the
 * same. After all four players are handled, it finds each new entry again by name and score,
 * because later insertions can shift earlier ones or push them out. SaveHighscores writes all five
 * lists as one XML file in the storage container. If the save fails, a Yes/No box appears, and Yes
 * calls SaveHighscores again. All state is shared through GameGlobals: the players array, the five
 * lists and the storage device.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace LanroTor
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    internal partial class GameplayScreen : GameScreen
    {
        #region Check for Highscore
        /// <summary>
        /// Works on the four slots of GameGlobals.players by fixed index 0 to 3, so the array must
        /// hold at least four entries. HighscoreRecorded guards each player, so a player is
        /// considered at most once per game, and bots never enter a list. The method can be called
        /// again as more players are eliminated. A call in which nobody places saves nothing and
        /// shows nothing.
        /// </summary>
        private void CheckForHighscore(int playerindex)
        {
            //CheckFor Highscores
            int tmpPlayer1index = -1;
            // There is one result per player slot. -1 means the player did not place in this call:
            // skipped, already recorded or scored too low. Any other value is the row of the
            // player's new entry in the list that was updated.
            int tmpPlayer2index = -1;
            int tmpPlayer3index = -1;
            int tmpPlayer4index = -1;
            // Each difficulty writes to its own list. The five cases differ only in which list
            // they touch and in when a player qualifies. A difficulty value not listed here leaves
            // all four results at -1, so nothing is saved or shown.
            switch (GameGlobals.gameDifficulty)
            {
                // Survival records a player only once Eliminated is true. Unlike the other modes,
                // GameOver alone is not enough, so a player still alive when the game ends is not
                // entered by this case.
                case GameEnums.GameDifficulty.Survival :
                    //Player 1
                    if ((GameGlobals.players[0].IsBot == false) && (GameGlobals.players[0].Eliminated == true) && (GameGlobals.players[0].HighscoreRecorded == false))
                    {
                        // The flag is set before the search, so a player whose score is too low is
                        // also treated as done and is not checked again on a later call.
                        GameGlobals.players[0].HighscoreRecorded = true;
                        // The list is expected to be sorted from highest to lowest score, and the
                        // insert-and-trim steps below keep it that way. An empty list never enters
                        // the loop body, so the player is not placed.
                        for (int hscounter = 0; hscounter < GameGlobals.lstHighscores.Count; hscounter++)
                        {
                            // Using >= ranks a new score ahead of an older equal one. Example:
                            // with scores 500, 300, 200, 100, a player score of 300 stops at row 1
                            // because 300 >= 300. A score of 50 matches no row and leaves the
                            // index at -1.
                            if (GameGlobals.players[0].Score >= GameGlobals.lstHighscores[hscounter].Score)
                            {
                                tmpPlayer1index = hscounter;
                                break;
                            }
                        }
                        // -1 here covers both an empty list and a score below every row. In either
                        // case the list is left unchanged.
                        if (tmpPlayer1index != -1)
                        {
                            // The new entry takes the player's Name and Score as they are now. The
                            // FindIndex lookups at the end of the case match on these same two
                            // values, read from the player again.
                            Highscore tmpHighscore = new Highscore();
                            tmpHighscore.PlayerName = GameGlobals.players[0].Name;
                            tmpHighscore.Score = GameGlobals.players[0].Score;
                            // Continuing the example, inserting at row 1 gives 500, 300 (new),
                            // 300, 200, 100.
                            GameGlobals.lstHighscores.Insert(tmpPlayer1index, tmpHighscore);
                            // Dropping the last row restores the old length, giving 500, 300
                            // (new), 300, 200. The insert index is always below the old count, so
                            // the dropped row is never the one just added.
                            GameGlobals.lstHighscores.RemoveAt(GameGlobals.lstHighscores.Count - 1);
                        }
                    }
                    //Player 2
                    if ((GameGlobals.players[1].IsBot == false) && (GameGlobals.players[1].Eliminated == true) && (GameGlobals.players[1].HighscoreRecorded == false))
                    {
                        // Same steps as player 1, run against the list as player 1 may have just
                        // changed it. Players placed in one call therefore compete for rows in
                        // slot order.
                        GameGlobals.players[1].HighscoreRecorded = true;
                        for (int hscounter = 0; hscounter < GameGlobals.lstHighscores.Count; hscounter++)
                        {
                            if (GameGlobals.players[1].Score >= GameGlobals.lstHighscores[hscounter].Score)
                            {
                                tmpPlayer2index = hscounter;
                                break;
                            }
                        }
                        // Player 2's row is read after player 1's insertion. It is correct at this
                        // moment but can still move when players 3 or 4 are inserted.
                        if (tmpPlayer2index != -1)
                        {
                            Highscore tmpHighscore = new Highscore();
                            tmpHighscore.PlayerName = GameGlobals.players[1].Name;
                            tmpHighscore.Score = GameGlobals.players[1].Score;
                            GameGlobals.lstHighscores.Insert(tmpPlayer2index, tmpHighscore);
                            GameGlobals.lstHighscores.RemoveAt(GameGlobals.lstHighscores.Count - 1);
                        }
                    }

                    //Player 3
                    if ((GameGlobals.players[2].IsBot == false) && (GameGlobals.players[2].Eliminated == true) && (GameGlobals.players[2].HighscoreRecorded == false))
                    {
                        // Same placement steps for player 3. The index found here is provisional
                        // until the FindIndex pass below.
                        GameGlobals.players[2].HighscoreRecorded = true;
                        for (int hscounter = 0; hscounter < GameGlobals.lstHighscores.Count; hscounter++)
                        {
                            if (GameGlobals.players[2].Score >= GameGlobals.lstHighscores[hscounter].Score)
                            {
                                tmpPlayer3index = hscounter;
                                break;
                            }
                        }
                        if (tmpPlayer3index != -1)
                        {
                            Highscore tmpHighscore = new Highscore();
                            tmpHighscore.PlayerName = GameGlobals.players[2].Name;
                            tmpHighscore.Score = GameGlobals.players[2].Score;
                            GameGlobals.lstHighscores.Insert(tmpPlayer3index, tmpHighscore);
                            GameGlobals.lstHighscores.RemoveAt(GameGlobals.lstHighscores.Count - 1);
                        }
                    }
                    //Player 4
                    if ((GameGlobals.players[3].IsBot == false) && (GameGlobals.players[3].Eliminated == true) && (GameGlobals.players[3].HighscoreRecorded == false))
                    {
                        // Player 4 is placed last, so the row from this search is also its final
                        // row. Every row above the insertion point has a higher score, so the
                        // later FindIndex finds this same entry.
                        GameGlobals.players[3].HighscoreRecorded = true;
                        for (int hscounter = 0; hscounter < GameGlobals.lstHighscores.Count; hscounter++)
                        {
                            if (GameGlobals.players[3].Score >= GameGlobals.lstHighscores[hscounter].Score)
                            {
                                tmpPlayer4index = hscounter;
                                break;
                            }
                        }
                        if (tmpPlayer4index != -1)
                        {
                            Highscore tmpHighscore = new Highscore();
                            tmpHighscore.PlayerName = GameGlobals.players[3].Name;
                            tmpHighscore.Score = GameGlobals.players[3].Score;
                            GameGlobals.lstHighscores.Insert(tmpPlayer4index, tmpHighscore);
                            GameGlobals.lstHighscores.RemoveAt(GameGlobals.lstHighscores.Count - 1);
                        }
                    }

                    // Each placed player's entry is found again, because a later insertion can
                    // shift it down or push it off the end. Example with 500, 300, 200, 100:
                    // player 1 scoring 400 lands at row 1 (500, 400, 300, 200). Player 2 scoring
                    // 600 then lands at row 0 (600, 500, 400, 300), so player 1's final row is 2.
                    // If the entry was pushed out, FindIndex returns -1. The lookup returns the
                    // first row matching both name and score.
                    if (tmpPlayer1index != -1) tmpPlayer1index = GameGlobals.lstHighscores.FindIndex(delegate(Highscore h) { return h.PlayerName == GameGlobals.players[0].Name && h.Score == GameGlobals.players[0].Score; });
                    if (tmpPlayer2index != -1) tmpPlayer2index = GameGlobals.lstHighscores.FindIndex(delegate(Highscore h) { return h.PlayerName == GameGlobals.players[1].Name && h.Score == GameGlobals.players[1].Score; });
                    if (tmpPlayer3index != -1) tmpPlayer3index = GameGlobals.lstHighscores.FindIndex(delegate(Highscore h) { return h.PlayerName == GameGlobals.players[2].Name && h.Score == GameGlobals.players[2].Score; });
                    if (tmpPlayer4index != -1) tmpPlayer4index = GameGlobals.lstHighscores.FindIndex(delegate(Highscore h) { return h.PlayerName == GameGlobals.players[3].Name && h.Score == GameGlobals.players[3].Score; });
                break;

                // Easy, Medium, Hard and Expert also accept a player who is not eliminated once
                // GameOver is true, so survivors are recorded when the game ends.
                case GameEnums.GameDifficulty.Easy :
                    //Player 1
                    if ((GameGlobals.players[0].IsBot == false) && (GameGlobals.players[0].Eliminated == true || GameOver == true) && (GameGlobals.players[0].HighscoreRecorded == false))
                    {
                        // Setting the flag here means a survivor recorded at game over is not
                        // entered a second time if a later call sees the same player eliminated.
                        GameGlobals.players[0].HighscoreRecorded = true;
                        for (int hscounter = 0; hscounter < GameGlobals.lstHighscoresEasy.Count; hscounter++)
                        {
                            // The Easy list is ranked the same way: the player takes the first row
                            // whose score they meet or beat.
                            if (GameGlobals.players[0].Score >= GameGlobals.lstHighscoresEasy[hscounter].Score)
                            {
                                tmpPlayer1index = hscounter;
                                break;
                            }
                        }
                        if (tmpPlayer1index != -1)
                        {
                            Highscore tmpHighscore = new Highscore();
                            tmpHighscore.PlayerName = GameGlobals.players[0].Name;
                            tmpHighscore.Score = GameGlobals.players[0].Score;
                            GameGlobals.lstHighscoresEasy.Insert(tmpPlayer1index, tmpHighscore);
                            // Trimming keeps lstHighscoresEasy at the length it had before the
                            // insert.
                            GameGlobals.lstHighscoresEasy.RemoveAt(GameGlobals.lstHighscoresEasy.Count - 1);
                        }
                    }
                    //Player 2
                    if ((GameGlobals.players[1].IsBot == false) && (GameGlobals.players[1].Eliminated == true || GameOver == true) && (GameGlobals.players[1].HighscoreRecorded == false))
                    {
                        GameGlobals.players[1].HighscoreRecorded = true;
                        for (int hscounter = 0; hscounter < GameGlobals.lstHighscoresEasy.Count; hscounter++)
                        {
                            if (GameGlobals.players[1].Score >= GameGlobals.lstHighscoresEasy[hscounter].Score)
                            {
                                tmpPlayer2index = hscounter;
                                break;
                            }
                        }
                        if (tmpPlayer2index != -1)
                        {
                            Highscore tmpHighscore = new Highscore();
                            tmpHighscore.PlayerName = GameGlobals.players[1].Name;
                            tmpHighscore.Score = GameGlobals.players[1].Score;
                            GameGlobals.lstHighscoresEasy.Insert(tmpPlayer2index, tmpHighscore);
                            GameGlobals.lstHighscoresEasy.RemoveAt(GameGlobals.lstHighscoresEasy.Count - 1);
                        }
                    }

                    //Player 3
                    if ((GameGlobals.players[2].IsBot == false) && (GameGlobals.players[2].Eliminated == true || GameOver == true) && (GameGlobals.players[2].HighscoreRecorded == false))
                    {
                        GameGlobals.players[2].HighscoreRecorded = true;
                        for (int hscounter = 0; hscounter < GameGlobals.lstHighscoresEasy.Count; hscounter++)
                        {
                            if (GameGlobals.players[2].Score >= GameGlobals.lstHighscoresEasy[hscounter].Score)
                            {
                                tmpPlayer3index = hscounter;
                                break;
                            }
                        }
                        if (tmpPlayer3index != -1)
                        {
                            Highscore tmpHighscore = new Highscore();
                            tmpHighscore.PlayerName = GameGlobals.players[2].Name;
                            tmpHighscore.Score = GameGlobals.players[2].Score;
                            GameGlobals.lstHighscoresEasy.Insert(tmpPlayer3index, tmpHighscore);
                            GameGlobals.lstHighscoresEasy.RemoveAt(GameGlobals.lstHighscoresEasy.Count - 1);
                        }
                    }
                    //Player 4
                    if ((GameGlobals.players[3].IsBot == false) && (GameGlobals.players[3].Eliminated == true || GameOver == true) && (GameGlobals.players[3].HighscoreRecorded == false))
                    {
                        GameGlobals.players[3].HighscoreRecorded = true;
                        for (int hscounter = 0; hscounter < GameGlobals.lstHighscoresEasy.Count; hscounter++)
                        {
                            if (GameGlobals.players[3].Score >= GameGlobals.lstHighscoresEasy[hscounter].Score)
                            {
                                tmpPlayer4index = hscounter;
                                break;
                            }
                        }
                        if (tmpPlayer4index != -1)
                        {
                            Highscore tmpHighscore = new Highscore();
                            tmpHighscore.PlayerName = GameGlobals.players[3].Name;
                            tmpHighscore.Score = GameGlobals.players[3].Score;
                            GameGlobals.lstHighscoresEasy.Insert(tmpPlayer4index, tmpHighscore);
                            GameGlobals.lstHighscoresEasy.RemoveAt(GameGlobals.lstHighscoresEasy.Count - 1);
                        }
                    }

                    // Finds the final rows in the Easy list after all four insertions, for the
                    // same reason as in Survival.
                    if (tmpPlayer1index != -1) tmpPlayer1index = GameGlobals.lstHighscoresEasy.FindIndex(delegate(Highscore h) { return h.PlayerName == GameGlobals.players[0].Name && h.Score == GameGlobals.players[0].Score; });
                    if (tmpPlayer2index != -1) tmpPlayer2index = GameGlobals.lstHighscoresEasy.FindIndex(delegate(Highscore h) { return h.PlayerName == GameGlobals.players[1].Name && h.Score == GameGlobals.players[1].Score; });
                    if (tmpPlayer3index != -1) tmpPlayer3index = GameGlobals.lstHighscoresEasy.FindIndex(delegate(Highscore h) { return h.PlayerName == GameGlobals.players[2].Name && h.Score == GameGlobals.players[2].Score; });
                    if (tmpPlayer4index != -1) tmpPlayer4index = GameGlobals.lstHighscoresEasy.FindIndex(delegate(Highscore h) { return h.PlayerName == GameGlobals.players[3].Name && h.Score == GameGlobals.players[3].Score; });
                break;

                // Medium mirrors Easy, using lstHighscoresMedium for both the placement and the
                // final lookups.
                case GameEnums.GameDifficulty.Medium :
                    //Player 1
                    if ((GameGlobals.players[0].IsBot == false) && (GameGlobals.players[0].Eliminated == true || GameOver == true) && (GameGlobals.players[0].HighscoreRecorded == false))
                    {
                        GameGlobals.players[0].HighscoreRecorded = true;
                        for (int hscounter = 0; hscounter < GameGlobals.lstHighscoresMedium.Count; hscounter++)
                        {
                            if (GameGlobals.players[0].Score >= GameGlobals.lstHighscoresMedium[hscounter].Score)
                            {
                                tmpPlayer1index = hscounter;
                                break;
                            }
                        }
                        if (tmpPlayer1index != -1)
                        {
                            Highscore tmpHighscore = new Highscore();
                            tmpHighscore.PlayerName = GameGlobals.players[0].Name;
                            tmpHighscore.Score = GameGlobals.players[0].Score;
                            // Insert and trim keep lstHighscoresMedium sorted from high to low and
                            // fixed in length.
                            GameGlobals.lstHighscoresMedium.Insert(tmpPlayer1index, tmpHighscore);
                            GameGlobals.lstHighscoresMedium.RemoveAt(GameGlobals.lstHighscoresMedium.Count - 1);
                        }
                    }
                    //Player 2
                    if ((GameGlobals.players[1].IsBot == false) && (GameGlobals.players[1].Eliminated == true || GameOver == true) && (GameGlobals.players[1].HighscoreRecorded == false))
                    {
                        GameGlobals.players[1].HighscoreRecorded = true;
                        for (int hscounter = 0; hscounter < GameGlobals.lstHighscoresMedium.Count; hscounter++)
                        {
                            if (GameGlobals.players[1].Score >= GameGlobals.lstHighscoresMedium[hscounter].Score)
                            {
                                tmpPlayer2index = hscounter;
                                break;
                            }
                        }
                        if (tmpPlayer2index != -1)
                        {
                            Highscore tmpHighscore = new Highscore();
                            tmpHighscore.PlayerName = GameGlobals.players[1].Name;
                            tmpHighscore.Score = GameGlobals.players[1].Score;
                            GameGlobals.lstHighscoresMedium.Insert(tmpPlayer2index, tmpHighscore);
                            GameGlobals.lstHighscoresMedium.RemoveAt(GameGlobals.lstHighscoresMedium.Count - 1);
                        }
                    }
                    //Player 3
                    if ((GameGlobals.players[2].IsBot == false) && (GameGlobals.players[2].Eliminated == true || GameOver == true) && (GameGlobals.players[2].HighscoreRecorded == false))
                    {
                        GameGlobals.players[2].HighscoreRecorded = true;
                        for (int hscounter = 0; hscounter < GameGlobals.lstHighscoresMedium.Count; hscounter++)
                        {
                            if (GameGlobals.players[2].Score >= GameGlobals.lstHighscoresMedium[hscounter].Score)
                            {
                                tmpPlayer3index = hscounter;
                                break;
                            }
                        }
                        if (tmpPlayer3index != -1)
                        {
                            Highscore tmpHighscore = new Highscore();
                            tmpHighscore.PlayerName = GameGlobals.players[2].Name;
                            tmpHighscore.Score = GameGlobals.players[2].Score;
                            GameGlobals.lstHighscoresMedium.Insert(tmpPlayer3index, tmpHighscore);
                            GameGlobals.lstHighscoresMedium.RemoveAt(GameGlobals.lstHighscoresMedium.Count - 1);
                        }
                    }
                    //Player 4
                    if ((GameGlobals.players[3].IsBot == false) && (GameGlobals.players[3].Eliminated == true || GameOver == true) && (GameGlobals.players[3].HighscoreRecorded == false))
                    {
                        GameGlobals.players[3].HighscoreRecorded = true;
                        for (int hscounter = 0; hscounter < GameGlobals.lstHighscoresMedium.Count; hscounter++)
                        {
                            if (GameGlobals.players[3].Score >= GameGlobals.lstHighscoresMedium[hscounter].Score)
                            {
                                tmpPlayer4index = hscounter;
                                break;
                            }
                        }
                        if (tmpPlayer4index != -1)
                        {
                            Highscore tmpHighscore = new Highscore();
                            tmpHighscore.PlayerName = GameGlobals.players[3].Name;
                            tmpHighscore.Score = GameGlobals.players[3].Score;
                            GameGlobals.lstHighscoresMedium.Insert(tmpPlayer4index, tmpHighscore);
                            GameGlobals.lstHighscoresMedium.RemoveAt(GameGlobals.lstHighscoresMedium.Count - 1);
                        }
                    }

                    // Final rows in the Medium list, with -1 for any entry that a later player
                    // pushed out.
                    if (tmpPlayer1index != -1) tmpPlayer1index = GameGlobals.lstHighscoresMedium.FindIndex(delegate(Highscore h) { return h.PlayerName == GameGlobals.players[0].Name && h.Score == GameGlobals.players[0].Score; });
                    if (tmpPlayer2index != -1) tmpPlayer2index = GameGlobals.lstHighscoresMedium.FindIndex(delegate(Highscore h) { return h.PlayerName == GameGlobals.players[1].Name && h.Score == GameGlobals.players[1].Score; });
                    if (tmpPlayer3index != -1) tmpPlayer3index = GameGlobals.lstHighscoresMedium.FindIndex(delegate(Highscore h) { return h.PlayerName == GameGlobals.players[2].Name && h.Score == GameGlobals.players[2].Score; });
                    if (tmpPlayer4index != -1) tmpPlayer4index = GameGlobals.lstHighscoresMedium.FindIndex(delegate(Highscore h) { return h.PlayerName == GameGlobals.players[3].Name && h.Score == GameGlobals.players[3].Score; });
                break;

                // Hard mirrors Easy, using lstHighscoresHard throughout.
                case GameEnums.GameDifficulty.Hard :
                    //Player 1
                    if ((GameGlobals.players[0].IsBot == false) && (GameGlobals.players[0].Eliminated == true || GameOver == true) && (GameGlobals.players[0].HighscoreRecorded == false))
                    {
                        GameGlobals.players[0].HighscoreRecorded = true;
                        for (int hscounter = 0; hscounter < GameGlobals.lstHighscoresHard.Count; hscounter++)
                        {
                            if (GameGlobals.players[0].Score >= GameGlobals.lstHighscoresHard[hscounter].Score)
                            {
                                tmpPlayer1index = hscounter;
                                break;
                            }
                        }
                        if (tmpPlayer1index != -1)
                        {
                            Highscore tmpHighscore = new Highscore();
                            tmpHighscore.PlayerName = GameGlobals.players[0].Name;
                            tmpHighscore.Score = GameGlobals.players[0].Score;
                            // Same insert-and-trim on the Hard list. The list must be non-empty
                            // for this to run, because the search above only sets an index inside
                            // the loop.
                            GameGlobals.lstHighscoresHard.Insert(tmpPlayer1index, tmpHighscore);
                            GameGlobals.lstHighscoresHard.RemoveAt(GameGlobals.lstHighscoresHard.Count - 1);
                        }
                    }
                    //Player 2
                    if ((GameGlobals.players[1].IsBot == false) && (GameGlobals.players[1].Eliminated == true || GameOver == true) && (GameGlobals.players[1].HighscoreRecorded == false))
                    {
                        GameGlobals.players[1].HighscoreRecorded = true;
                        for (int hscounter = 0; hscounter < GameGlobals.lstHighscoresHard.Count; hscounter++)
                        {
                            if (GameGlobals.players[1].Score >= GameGlobals.lstHighscoresHard[hscounter].Score)
                            {
                                tmpPlayer2index = hscounter;
                                break;
                            }
                        }
                        if (tmpPlayer2index != -1)
                        {
                            Highscore tmpHighscore = new Highscore();
                            tmpHighscore.PlayerName = GameGlobals.players[1].Name;
                            tmpHighscore.Score = GameGlobals.players[1].Score;
                            GameGlobals.lstHighscoresHard.Insert(tmpPlayer2index, tmpHighscore);
                            GameGlobals.lstHighscoresHard.RemoveAt(GameGlobals.lstHighscoresHard.Count - 1);
                        }
                    }

                    //Player 3
                    if ((GameGlobals.players[2].IsBot == false) && (GameGlobals.players[2].Eliminated == true || GameOver == true) && (GameGlobals.players[2].HighscoreRecorded == false))
                    {
                        GameGlobals.players[2].HighscoreRecorded = true;
                        for (int hscounter = 0; hscounter < GameGlobals.lstHighscoresHard.Count; hscounter++)
                        {
                            if (GameGlobals.players[2].Score >= GameGlobals.lstHighscoresHard[hscounter].Score)
                            {
                                tmpPlayer3index = hscounter;
                                break;
                            }
                        }
                        if (tmpPlayer3index != -1)
                        {
                            Highscore tmpHighscore = new Highscore();
                            tmpHighscore.PlayerName = GameGlobals.players[2].Name;
                            tmpHighscore.Score = GameGlobals.players[2].Score;
                            GameGlobals.lstHighscoresHard.Insert(tmpPlayer3index, tmpHighscore);
                            GameGlobals.lstHighscoresHard.RemoveAt(GameGlobals.lstHighscoresHard.Count - 1);
                        }
                    }
                    //Player 4
                    if ((GameGlobals.players[3].IsBot == false) && (GameGlobals.players[3].Eliminated == true || GameOver == true) && (GameGlobals.players[3].HighscoreRecorded == false))
                    {
                        GameGlobals.players[3].HighscoreRecorded = true;
                        for (int hscounter = 0; hscounter < GameGlobals.lstHighscoresHard.Count; hscounter++)
                        {
                            if (GameGlobals.players[3].Score >= GameGlobals.lstHighscoresHard[hscounter].Score)
                            {
                                tmpPlayer4index = hscounter;
                                break;
                            }
                        }
                        if (tmpPlayer4index != -1)
                        {
                            Highscore tmpHighscore = new Highscore();
                            tmpHighscore.PlayerName = GameGlobals.players[3].Name;
                            tmpHighscore.Score = GameGlobals.players[3].Score;
                            GameGlobals.lstHighscoresHard.Insert(tmpPlayer4index, tmpHighscore);
                            GameGlobals.lstHighscoresHard.RemoveAt(GameGlobals.lstHighscoresHard.Count - 1);
                        }
                    }

                    // Final rows in the Hard list after all four players have been placed.
                    if (tmpPlayer1index != -1) tmpPlayer1index = GameGlobals.lstHighscoresHard.FindIndex(delegate(Highscore h) { return h.PlayerName == GameGlobals.players[0].Name && h.Score == GameGlobals.players[0].Score; });
                    if (tmpPlayer2index != -1) tmpPlayer2index = GameGlobals.lstHighscoresHard.FindIndex(delegate(Highscore h) { return h.PlayerName == GameGlobals.players[1].Name && h.Score == GameGlobals.players[1].Score; });
                    if (tmpPlayer3index != -1) tmpPlayer3index = GameGlobals.lstHighscoresHard.FindIndex(delegate(Highscore h) { return h.PlayerName == GameGlobals.players[2].Name && h.Score == GameGlobals.players[2].Score; });
                    if (tmpPlayer4index != -1) tmpPlayer4index = GameGlobals.lstHighscoresHard.FindIndex(delegate(Highscore h) { return h.PlayerName == GameGlobals.players[3].Name && h.Score == GameGlobals.players[3].Score; });
                break;

                // Expert mirrors Easy, using lstHighscoresExpert throughout.
                case GameEnums.GameDifficulty.Expert :
                    //Player 1
                    if ((GameGlobals.players[0].IsBot == false) && (GameGlobals.players[0].Eliminated == true || GameOver == true) && (GameGlobals.players[0].HighscoreRecorded == false))
                    {
                        GameGlobals.players[0].HighscoreRecorded = true;
                        for (int hscounter = 0; hscounter < GameGlobals.lstHighscoresExpert.Count; hscounter++)
                        {
                            if (GameGlobals.players[0].Score >= GameGlobals.lstHighscoresExpert[hscounter].Score)
                            {
                                tmpPlayer1index = hscounter;
                                break;
                            }
                        }
                        if (tmpPlayer1index != -1)
                        {
                            Highscore tmpHighscore = new Highscore();
                            tmpHighscore.PlayerName = GameGlobals.players[0].Name;
                            tmpHighscore.Score = GameGlobals.players[0].Score;
                            // Same insert-and-trim on the Expert list, so its length never changes
                            // here.
                            GameGlobals.lstHighscoresExpert.Insert(tmpPlayer1index, tmpHighscore);
                            GameGlobals.lstHighscoresExpert.RemoveAt(GameGlobals.lstHighscoresExpert.Count - 1);
                        }
                    }
                    //Player 2
                    if ((GameGlobals.players[1].IsBot == false) && (GameGlobals.players[1].Eliminated == true || GameOver == true) && (GameGlobals.players[1].HighscoreRecorded == false))
                    {
                        GameGlobals.players[1].HighscoreRecorded = true;
                        for (int hscounter = 0; hscounter < GameGlobals.lstHighscoresExpert.Count; hscounter++)
                        {
                            if (GameGlobals.players[1].Score >= GameGlobals.lstHighscoresExpert[hscounter].Score)
                            {
                                tmpPlayer2index = hscounter;
                                break;
                            }
                        }
                        if (tmpPlayer2index != -1)
                        {
                            Highscore tmpHighscore = new Highscore();
                            tmpHighscore.PlayerName = GameGlobals.players[1].Name;
                            tmpHighscore.Score = GameGlobals.players[1].Score;
                            GameGlobals.lstHighscoresExpert.Insert(tmpPlayer2index, tmpHighscore);
                            GameGlobals.lstHighscoresExpert.RemoveAt(GameGlobals.lstHighscoresExpert.Count - 1);
                        }
                    }

                    //Player 3
                    if ((GameGlobals.players[2].IsBot == false) && (GameGlobals.players[2].Eliminated == true || GameOver == true) && (GameGlobals.players[2].HighscoreRecorded == false))
                    {
                        GameGlobals.players[2].HighscoreRecorded = true;
                        for (int hscounter = 0; hscounter < GameGlobals.lstHighscoresExpert.Count; hscounter++)
                        {
                            if (GameGlobals.players[2].Score >= GameGlobals.lstHighscoresExpert[hscounter].Score)
                            {
                                tmpPlayer3index = hscounter;
                                break;
                            }
                        }
                        if (tmpPlayer3index != -1)
                        {
                            Highscore tmpHighscore = new Highscore();
                            tmpHighscore.PlayerName = GameGlobals.players[2].Name;
                            tmpHighscore.Score = GameGlobals.players[2].Score;
                            GameGlobals.lstHighscoresExpert.Insert(tmpPlayer3index, tmpHighscore);
                            GameGlobals.lstHighscoresExpert.RemoveAt(GameGlobals.lstHighscoresExpert.Count - 1);
                        }
                    }
                    //Player 4
                    if ((GameGlobals.players[3].IsBot == false) && (GameGlobals.players[3].Eliminated == true || GameOver == true) && (GameGlobals.players[3].HighscoreRecorded == false))
                    {
                        GameGlobals.players[3].HighscoreRecorded = true;
                        for (int hscounter = 0; hscounter < GameGlobals.lstHighscoresExpert.Count; hscounter++)
                        {
                            if (GameGlobals.players[3].Score >= GameGlobals.lstHighscoresExpert[hscounter].Score)
                            {
                                tmpPlayer4index = hscounter;
                                break;
                            }
                        }
                        if (tmpPlayer4index != -1)
                        {
                            Highscore tmpHighscore = new Highscore();
                            tmpHighscore.PlayerName = GameGlobals.players[3].Name;
                            tmpHighscore.Score = GameGlobals.players[3].Score;
                            GameGlobals.lstHighscoresExpert.Insert(tmpPlayer4index, tmpHighscore);
                            GameGlobals.lstHighscoresExpert.RemoveAt(GameGlobals.lstHighscoresExpert.Count - 1);
                        }
                    }

                    // Final rows in the Expert list, found after every insertion in this call.
                    if (tmpPlayer1index != -1) tmpPlayer1index = GameGlobals.lstHighscoresExpert.FindIndex(delegate(Highscore h) { return h.PlayerName == GameGlobals.players[0].Name && h.Score == GameGlobals.players[0].Score; });
                    if (tmpPlayer2index != -1) tmpPlayer2index = GameGlobals.lstHighscoresExpert.FindIndex(delegate(Highscore h) { return h.PlayerName == GameGlobals.players[1].Name && h.Score == GameGlobals.players[1].Score; });
                    if (tmpPlayer3index != -1) tmpPlayer3index = GameGlobals.lstHighscoresExpert.FindIndex(delegate(Highscore h) { return h.PlayerName == GameGlobals.players[2].Name && h.Score == GameGlobals.players[2].Score; });
                    if (tmpPlayer4index != -1) tmpPlayer4index = GameGlobals.lstHighscoresExpert.FindIndex(delegate(Highscore h) { return h.PlayerName == GameGlobals.players[3].Name && h.Score == GameGlobals.players[3].Score; });
                break;
            }
            // Acts only when at least one player ends up with a row. If a later entry in the same
            // call pushed out every new one, nothing is saved or shown.
            if (tmpPlayer1index != -1 || tmpPlayer2index != -1 || tmpPlayer3index != -1 || tmpPlayer4index != -1)
            {
                // Guide.IsTrialMode is true while the game runs as a trial. In that case the
                // updated lists stay in memory only, but the highscore screen still opens.
                if (!Guide.IsTrialMode)
                {
                    // Runs before the highscore screen is created, so any error message box from a
                    // failed save is added to the ScreenManager before the highscore screen.
                    SaveHighscores();
                }
                // Receives the four final rows in player order, with -1 for each slot that did not
                // place.
                HighscoreScreen highscoreScreen = new HighscoreScreen(tmpPlayer1index, tmpPlayer2index, tmpPlayer3index, tmpPlayer4index);
                // The handler only returns, so accepting the highscore screen triggers nothing
                // further in this class.
                highscoreScreen.Accepted += new EventHandler<EventArgs>(highscoreScreen_Accepted);
                // The method returns right after adding the screen and does not wait for it to
                // close.
                this.ScreenManager.AddScreen(highscoreScreen);
            }
        }
        #endregion

        /// <summary>
        /// Accepted handler for HighscoreScreen. It returns at once and changes no state.
        /// </summary>
        private void highscoreScreen_Accepted(object sender, EventArgs e)
        {
            return;
        }

        #region Save Highscores
        /// <summary>
        /// Writes all five lists to one file and replaces the previous file, so every call saves
        /// every difficulty's list even if only one changed. It needs GameGlobals.storageDevice to
        /// be set and connected. Otherwise, and on any exception, it shows a retry prompt instead
        /// of throwing.
        /// </summary>
        private void SaveHighscores()
        {
            // Declared outside the try so the catch block can dispose a container that was opened
            // before the failure.
            StorageContainer container = null;
            try
            {
                // A null or disconnected device skips the write and goes straight to the retry
                // prompt in the else branch.
                if (GameGlobals.storageDevice != null && GameGlobals.storageDevice.IsConnected)
                {
                    // Open a storage container.
                    container = GameGlobals.storageDevice.OpenContainer(GameGlobals.GameName);

                    // Get the path of the save game.
                    string filename = System.IO.Path.Combine(container.Path, GameGlobals.GameHighscoreName);

                    // Create the data to save.
                    Highscores data = new Highscores();
                    // The Highscores object carries the five lists in members named for each
                    // difficulty. The serializer writes each member as a separate element.
                    data.highscores = GameGlobals.lstHighscores;
                    data.easyhighscores = GameGlobals.lstHighscoresEasy;
                    data.mediumhighscores = GameGlobals.lstHighscoresMedium;
                    data.hardhighscores = GameGlobals.lstHighscoresHard;
                    data.experthighscores = GameGlobals.lstHighscoresExpert;

                    // Open the file, creating it if necessary.
                    using (System.IO.FileStream stream = System.IO.File.Open(filename, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                    {
                        // Convert the object to XML data and put it in the stream.
                        System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Highscores));
                        // XmlSerializer writes the public members of Highscores into the stream.
                        // FileMode.Create has already truncated any older file, so no bytes from a
                        // longer earlier save remain.
                        serializer.Serialize(stream, data);

                        // The stream is closed before the container is disposed, so the file is
                        // complete when the container commits it.
                        stream.Close();
                    }

                    // Dispose the container, to commit changes.
                    container.Dispose();
                }
                else
                {
                    //There was an error saving the game
                    MessageBoxScreen errorMessageBox = new MessageBoxScreen("There was a problem\nSaving Highscores\nDo you want to\ntry again?", "Yes", "No");
                    // Yes retries the whole save through errorMessageBox_Accepted. No goes to
                    // errorMessageBox_Cancelled, which drops this save.
                    errorMessageBox.Accepted += new EventHandler<EventArgs>(errorMessageBox_Accepted);
                    errorMessageBox.Cancelled += new EventHandler<EventArgs>(errorMessageBox_Cancelled);
                    this.ScreenManager.AddScreen(errorMessageBox);
                }
            }
            catch (Exception)
            {
                // The container is released on failure too, so it is not left open for the next
                // attempt.
                if (container != null)
                    container.Dispose();
                // With the device cleared, a retry from this prompt reaches the else branch above.
                // It keeps showing the prompt until GameGlobals.storageDevice again holds a
                // connected device.
                GameGlobals.storageDevice = null;
                // Same prompt and handlers as the missing-device case, so the user sees one
                // message for both kinds of failure.
                MessageBoxScreen errorMessageBox = new MessageBoxScreen("There was a problem\nSaving Highscores\nDo you want to\ntry again?", "Yes", "No");
                errorMessageBox.Accepted += new EventHandler<EventArgs>(errorMessageBox_Accepted);
                errorMessageBox.Cancelled += new EventHandler<EventArgs>(errorMessageBox_Cancelled);
                this.ScreenManager.AddScreen(errorMessageBox);
            }
        }

        /// <summary>
        /// No answer: the lists are not written now. They remain in GameGlobals, and the next
        /// SaveHighscores call writes all five.
        /// </summary>
        private void errorMessageBox_Cancelled(object sender, EventArgs e)
        {
            return;
        }

        /// <summary>
        /// Yes answer: calls SaveHighscores again. If that attempt fails it adds another prompt, so
        /// the user can retry any number of times.
        /// </summary>
        private void errorMessageBox_Accepted(object sender, EventArgs e)
        {
            SaveHighscores();
        }
        #endregion
    }
}
