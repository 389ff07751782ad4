/*
 * Enumerations shared across the game: screen states, bot states, bot and game difficulty, game
 * type, link directions, the missing-link marker and the player colours. The setup screen turns
 * each GameDifficulty choice into an AIDifficulty for the bots and picks the GameType from that
 * choice.
 */
using System;
using Microsoft.Xna.Framework;

namespace LanroTor
    {
    class GameEnums
        {

        #region Game State Enum

            public enum GameState
            {
            StartScreen,
            SetupScreen,
            Playing,
            EndGame,
            PauseScreen,
            CheckForHighscores,
            };

        #endregion

        #region Game AIState Enum

            public enum AIState
            {
            ChoosePlacement,
            Idle,
            PlaceChit,
            };

            #endregion

        #region Game AIDifficulty

            public enum AIDifficulty
            {
            Easy,
            Medium,
            Hard,
            Expert,
            };

        #endregion

        #region Game Difficulty

            /// <summary>
            /// Survival has no AIDifficulty of the same name. Choosing it gives bots
            /// AIDifficulty.Easy and sets GameType.Survival, while every other value sets
            /// GameType.Elimination.
            /// </summary>
            public enum GameDifficulty
            {
            Survival,
            Easy,
            Medium,
            Hard,
            Expert,
            };

        #endregion

        #region Game Type

            public enum GameType
            {
            Survival,
            Elimination,
            };

        #endregion

        #region Node Direction

            /// <summary>
            /// The four ways a link can leave a node; GetConnection draws one with Next(4), so the
            /// values run 0 to 3.
            /// </summary>
            public enum NodeDirection
            {
            right,
            left,
            top,
            bottom,
            };

        #endregion

        #region Connection

            /// <summary>
            /// BNE marks "no link there yet": List.FindIndex answers -1 when no link matches.
            /// </summary>
            public enum Connection
            {
            BNE = -1,
            };

        #endregion

        #region Game Player Colors
            /// <summary>
            /// Values run 0 to 4 in declaration order. Empty is what a link with no single colour
            /// flag reports, and it is the starting light of a board piece.
            /// </summary>
            public enum PlayerColor
                {
                 Green,
                 Red,
                 Blue,
                 Yellow,
                 Empty

                }
            #endregion

        }
}
