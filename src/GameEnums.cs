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

        #region Game AIDifficlty

            /// <summary>
            /// There is no Survival value here; Survival setup gives bots Easy instead.
            /// </summary>
            public enum AIDifficulty
            {
            Easy,
            Medium,
            Hard,
            Expert,
            };

        #endregion

        #region Game Difficlty

            /// <summary>
            /// The numbers do not line up with AIDifficulty: Easy is 1 here but 0 there, so casting
            /// between the two shifts the level by one.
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

        #region Game Player Colors
            /// <summary>
            /// Empty is the last value and marks a board spot with no colour; GameBoard.light
            /// starts with it.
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
