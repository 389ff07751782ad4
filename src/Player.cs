using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using static LanroTor.GameEnums;

namespace LanroTor
{
    /// <summary>
    /// Per-player state for one seat, either a human pad or a bot, holding cursor, pattern
    /// progress, strikes and an animated sprite frame.
    /// </summary>
    public class Player
    {
        internal GamePadState lastState;
        
        internal String PlayerInfoText = "join"; //Default text at beginning of game
        internal Texture2D picture;

        internal float cursorX = 0; //Sum of left and right trigger
        internal float cursorY = 0; //Sum of left and right trigger

        internal int locX = 0; //Current X in patter
        internal int locY = 0; //Current Y in patter
        internal int locTargetX = 0; //Goal X in patter
        internal int locTargetY = 0; //Goal Y in patter
        internal int pieceCount = 0;
        internal int Strikes = 0; //Error counter, 3 and your eliminated
        internal bool FirstMove = false;

        internal Vector2 posPlayer;
        internal Vector2 posPlayerScreen;
        internal Rectangle recPlayerInfoBackground;
        
        internal Vector2 posPlayerInfoStart; // Starting point for pad and name info
        internal Vector2 posPlayerInfoText; // Text info with player name and score
        internal Vector2 posPlayerScore; // Score location
        internal Vector2 posCursor; // location of cursor

        internal Vector2 posPlayerScoreText; //Current x and y for longer name/score objects
        internal Vector2 posStrikeStart; //Starting location for "X"s

        internal float CursorSpeed = 0.02f;

        internal Rectangle frameRectangle;
        int numberOfFrames = 15;
        internal int frameWidthHeight = 30;
        int currentFrame = 0;
        int TimeBetweenFrames = 3;
        int TimeCount = 0;

        // Overall Game Completion Score
        internal int Score = 0;

        internal AIDifficulty aiDifficulty;
        internal PlayerColor playercolor;
        internal Color colorPlayer;

        internal int chipsLeft = 0; // chips still to place this round
        internal int nNodes = 4; //counter for prevention of more than nNodes of RGBY being shown

        internal bool done = false; // if clicked all in row

        internal String Name; // player name
        internal bool HighscoreRecorded = false; //easy to see if this player has been added to highscore list

        public PlayerIndex playerIndex;
        public Boolean IsBot;

        internal PlayerAIData aiData; //Prototype for more complex AI structure....

        public Boolean Eliminated = false;

       // Constructor

        public Player()
        {
            aiData = new PlayerAIData();

            frameRectangle = new Rectangle(currentFrame * frameWidthHeight,0,frameWidthHeight, frameWidthHeight);
        }

        /// <summary>
        /// Only the AI data and the score are cleared here. Strikes, pattern position and the
        /// elimination flag keep their values.
        /// </summary>
        public void Reset()
        {
            aiData = new PlayerAIData();
            Score = 0;
        }

        // Stuff that always needs to be done
        internal void Update()
        {
            TimeCount++;
            // TimeCount has to exceed TimeBetweenFrames, so a frame lasts 4 updates, not 3.
            if (TimeCount > TimeBetweenFrames)
            {
                TimeCount = 0;
                currentFrame++;
                // currentFrame runs from 0 to 15 inclusive, which is 16 frames even though
                // numberOfFrames is 15. With 30-pixel frames the strip must be at least 480 pixels
                // wide.
                if (currentFrame > numberOfFrames)
                {
                    currentFrame = 0;
                }
            }
            frameRectangle.X = currentFrame * frameWidthHeight;
        }

        #region AI methods

        /// <summary>
        /// Accumulates decision time in seconds every call, whether or not the bot has a goal.
        /// </summary>
        internal void AIUpdate(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            aiData.CurrentDecisionTime += elapsed;

            if (aiData.HasGoal && !aiData.Stop)
            {

            }
        }

        #endregion
    }

    public class PlayerAIData
    {
        public float CurrentDecisionTime = 0;
        public bool HasGoal = false;
        public Vector3 goalLocation = Vector3.Zero;
        public bool Stop = false;
        internal AIState botState = AIState.Idle;
    }


}
