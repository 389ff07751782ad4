/*
 * Holds the state of the gameplay screen: content and fonts, textures and screen positions, 3D
 * models, skybox effect parameters, gamepad state, the board grid and connection tables, piece
 * counts, menu indices and reusable scratch values. The constructor sets only the screen
 * transition durations.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.IO.IsolatedStorage;

namespace LanroTor
{
    // This screen implements the actual game logic.
    partial class GameplayScreen : GameScreen
    {
        #region Fields

        private ContentManager content;
        private SpriteFont gameFont;
        private SpriteFont fontLarge;
        private GraphicsDeviceManager graphics;
        private PlayerIndex controllingPlayer;


        private Vector3 Position;
        private List<ModelAsset> Models;
        private SpriteFont Font;
        private SpriteFont lucidaConsole, fontInfo;

        public SpriteBatch spriteBatch;
        int CurrentModel = 0;
        float AspectRatio;
        Matrix projectionMatrix;
        Matrix viewMatrix;
        bool ShowStatus = false;

        /// <summary>
        /// Holds the gamepad state for this frame and for the one before it.
        /// </summary>
        GamePadState currentState, lastState;

        int TotalElapsedFrames=0;

        /// <summary>
        /// The camera starts above the origin, at GameGlobals.CameraHeight on the Z axis.
        /// </summary>
        Vector3 cameraPosition = new Vector3(0, 0, GameGlobals.CameraHeight);

        Viewport mainViewport;

        TimeSpan tsScoreTime;
        int ScoreTimeNumberMilliseconds;
        
        bool GameLoadHighscoresRequested = false;
        bool CheckingForWinner = false;
        bool Animating = false;
        bool LevelCountdownStart = false;
        int LevelCountdown;
        Vector2 posCountdownBox;

        // content files
        Texture2D texTitleScreen;
        Texture2D texScreen;
        Texture2D texButtonA;
        Texture2D texButtonB;
        Texture2D texButton;
        Texture2D texButtonStart;
        Texture2D texButtonX;
        Texture2D texBackground;
        Texture2D texCursor;
        Texture2D texLightRed, texLightBlue, texLightGreen, texLightYellow;
        Texture2D texCountdownBox,texScoreBox;
        Texture2D texWaitingAnimation;
        Texture2D texStrike;
        Vector2 posTitleScreen;
        Vector2 posPressStart;
        Vector2 posMenuButtonStart;
        Vector2 posPauseButtonStart;
        Rectangle rectBackground;
        /// <summary>
        /// Holds one selected index per local gamer, up to GameGlobals.maxLocalGamers, and every
        /// entry starts at zero.
        /// </summary>
        int[] selectedIndex=new int[GameGlobals.maxLocalGamers];

        bool UsingKeyboard = false;
 
        /// <summary>
        /// The board grid's dimensions come from GameGlobals rather than the 7x7 noted on nPieces,
        /// so the two must be kept consistent by hand.
        /// </summary>
        GameBoard [,] gameboard = new GameBoard[GameGlobals.GameBoardSizeX, GameGlobals.GameBoardSizeY];
        /// <summary>
        /// Its 49 by 49 size equals nPieces on each side, giving one entry for each pair of piece
        /// indices from 0 to 48.
        /// </summary>
        Connections[,] connections = new Connections[49, 49];
        List<Connections> nodeConnections = new List<Connections>();

        int nPieces = 49; // 7x7
        int nNodes = 2;
        int nChips = 1;
        /// <summary>
        /// These hold the same starting values as nNodes and nChips, so the originals are still on
        /// hand after those counts change.
        /// </summary>
        int StartnNodes = 2;
        int StartnChips = 1;

        Vector2 posPlayer1Start;
        Vector2 posPlayer2Start;
        Vector2 posPlayer3Start;
        Vector2 posPlayer4Start;

        /// <summary>
        /// The point (640, 360) is the middle of a 1280 by 720 screen.
        /// </summary>
        Vector2 posCenterScreen = new Vector2(640, 360);

        bool GameOver = false;

        #region Models
        BasicModel mdlGameBoard;
        BasicModel mdlConnector;
        BasicModel mdlConnectorBlue, mdlConnectorGreen, mdlConnectorRed, mdlConnectorYellow;
        BasicModel mdlLightBlue, mdlLightGreen, mdlLightRed, mdlLightYellow, mdlLight;
        #endregion

        #region Controllers
        BasicModel mdlController1, mdlController2, mdlController3, mdlController4;
        #endregion

        #region Skybox
        SphereBox skybox;
        Effect effectSkybox;
        /// <summary>
        /// These parameters of effectSkybox receive the world, view and projection matrices and the
        /// diffuse texture.
        /// </summary>
        EffectParameter paramWorld, paramView, paramProjection, paramDiffuseTexture;
        Texture2D skyBoxTexture;

        #endregion

        #region Temp Variables
        /// <summary>
        /// The fields in this region are scratch values kept on the instance. They are not locals,
        /// so their contents carry over between uses.
        /// </summary>
        Matrix worldMatrix = Matrix.Identity;
        Matrix tmpMatrix;
        float skyboxRotationX = 0;
        float skyboxRotationY = 0;
        int HighscorePlayerIndex = 0;
        string strPressStart = "[press start]";
        Player tmpPlayer;
        int tmpInt;
        float dx, dy;
        Vector2 posTmpV2,posTmpV2b;
        Connections tmpConnection;
        /// <summary>
        /// The list is created once, together with the screen.
        /// </summary>
        List<Connections> lstTmpConnections = new List<Connections>();
        #endregion
        
        int mainMenuIndex = 0;
        int pauseMenuIndex = 0;
        #endregion
        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public GameplayScreen()
        {
            // The screen takes 1.5 seconds to transition on and 0.5 seconds to transition off.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion
    }
}
