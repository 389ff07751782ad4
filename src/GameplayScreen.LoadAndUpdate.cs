/*
 * Loads the gameplay screen's content, advances it each frame, and starts a new game. LoadContent
 * fills the shared GameGlobals camera, lighting and texture state, loads every font, texture and
 * model, and creates four bot players. Each player's HUD positions are computed from texture
 * sizes, and each cursor is placed on a board corner projected to screen space. Update spins the
 * skybox, pumps music, creates a network session once a gamer is signed in, and advances the board
 * and controller models according to the game state. While Playing, it runs bot moves, the
 * open-board and winner checks, and a level countdown. mainMenu_NewGame resets the players and
 * sets Animating and the countdown, which Update later clears.
 */
#region

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using System.IO;

using LanroTor;
using XSIXNARuntime;
#endregion

namespace LanroTor
{
    partial class GameplayScreen : GameScreen
    {
        /// <summary>
        /// Builds all screen state in one pass. The board grid, the player list and the connections
        /// must exist before ClearBoard and ResetBoard run at the end, and the corner projections
        /// depend on the SAS view set earlier.
        /// </summary>
        public override void LoadContent()
        {
            // Keeps an existing content manager; otherwise creates one rooted at "Content", so
            // every Load path below is relative to that folder.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            Position.X = 0;
            Position.Y = 2;
            Position.Z = 20.0f;

            GameGlobals.Interest.X = 0;
            GameGlobals.Interest.Y = 0;
            GameGlobals.Interest.Z = 0;

            AspectRatio = 1.6f;
            // 45 degree vertical field of view, aspect 1.6, near plane 1 and far plane 20000; this
            // matrix is also copied into SASData below.
            projectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45), AspectRatio, 1, 20000);
            viewMatrix = Matrix.CreateLookAt(cameraPosition, Vector3.Zero, Vector3.Up);

            // A single point light with range 10000. SASData is replaced by a new container, so
            // lights from an earlier load are not kept.
            XSISASPointLight plight = new XSISASPointLight();
            plight.Color = GameGlobals.colorLightDefault;
            plight.Position = new Vector4(768, -432, 500, 1);
            plight.Range = 10000.0f;
            GameGlobals.SASData = new XSISASContainer();
            GameGlobals.SASData.PointLights.Add(plight);

            Font = content.Load<SpriteFont>("DefaultFont");
            fontInfo = content.Load<SpriteFont>("menuFont");
            fontLarge = content.Load<SpriteFont>("largefont");

            spriteBatch = new SpriteBatch(ScreenManager.GraphicsDevice);

            GameGlobals.spriteBatch = spriteBatch;

            Position = GameGlobals.CameraDefaultPosition;
            GameGlobals.Interest = Vector3.Zero;

            // The SAS camera gets its own near/far of 1 and 1000 and a component-wise copy of
            // Position, which CameraDefaultPosition has just set.
            GameGlobals.SASData.Camera.NearFarClipping.X = 1;
            GameGlobals.SASData.Camera.NearFarClipping.Y = 1000;
            GameGlobals.SASData.Camera.Position.X = Position.X;
            GameGlobals.SASData.Camera.Position.Y = Position.Y;
            GameGlobals.SASData.Camera.Position.Z = Position.Z;
            
            // ComputeViewAndProjection runs twice: first with viewMatrix, then after View is
            // replaced by a look-at from Position to Interest. The second view is the one later
            // passed to Get2DPositionFrom3DPosition for the cursor starts.
            GameGlobals.SASData.Projection = projectionMatrix;
            GameGlobals.SASData.View = viewMatrix;
            GameGlobals.SASData.ComputeViewAndProjection();

            GameGlobals.SASData.View = Matrix.CreateLookAt(Position, GameGlobals.Interest, Vector3.Up);
            GameGlobals.SASData.ComputeViewAndProjection();

            effectSkybox = content.Load<Effect>("Effects/SkyEffect");
            skyBoxTexture = content.Load<Texture2D>("Textures/circuitmap");

            // Parameters are looked up by name once here and kept as fields, so the effect file
            // must declare World, View, Projection and DiffuseTexture under exactly these names.
            paramWorld = effectSkybox.Parameters["World"];    
            paramView = effectSkybox.Parameters["View"];
            paramProjection = effectSkybox.Parameters["Projection"];
            paramDiffuseTexture = effectSkybox.Parameters["DiffuseTexture"];

            // TileUVs(16, 8) is applied before LoadContent hands the sphere to the graphics
            // device.
            skybox = new SphereBox(10000, 5, 5);
            skybox.TileUVs(16, 8);
            skybox.LoadContent(ScreenManager.GraphicsDevice);

            texTitleScreen = content.Load<Texture2D>("Textures/lanrotortitle2");
            // Centers the title texture with integer halves; e.g. center (640, 360) and a 800x400
            // title give (240, 160). Press Start sits at the horizontal center, 60 px above the
            // title's bottom edge.
            posTitleScreen = new Vector2(posCenterScreen.X - texTitleScreen.Width / 2, posCenterScreen.Y - texTitleScreen.Height / 2);
            posPressStart = new Vector2(posCenterScreen.X, posTitleScreen.Y + texTitleScreen.Height - 60);

            texButton = content.Load<Texture2D>("Textures/Buttons/menubutton");
            texButtonA = content.Load<Texture2D>("Textures/Buttons/buttonA");
            texButtonB = content.Load<Texture2D>("Textures/Buttons/buttonB");
            texButtonStart = content.Load<Texture2D>("Textures/Buttons/buttonStart");
            texButtonX = content.Load<Texture2D>("Textures/Buttons/buttonX");

            // Moves the first button up by (count - 1) button heights plus gaps from a centered
            // position. Example: 3 items, height 50, gap 10, center Y 360 give Y = 360 - 25 - 100
            // - 20 = 215. If buttons are drawn downward every height + gap, the last one ends up
            // vertically centered. The pause menu uses the same formula with its own item count.
            posMenuButtonStart = new Vector2(posCenterScreen.X - texButton.Width / 2, posCenterScreen.Y - texButton.Height / 2 - texButton.Height * (GameGlobals.arrMainMenuItems.Length - 1) - GameGlobals.ButtonGap * (GameGlobals.arrMainMenuItems.Length - 1));
            posPauseButtonStart = new Vector2(posCenterScreen.X - texButton.Width / 2, posCenterScreen.Y - texButton.Height / 2 - texButton.Height * (GameGlobals.arrPauseMenuItems.Length - 1) - GameGlobals.ButtonGap * (GameGlobals.arrPauseMenuItems.Length - 1));

            // These go into GameGlobals rather than screen fields; texCircX becomes the picture of
            // all four players below.
            GameGlobals.texCircX = content.Load<Texture2D>("Textures/CircX");
            GameGlobals.texCrayX = content.Load<Texture2D>("Textures/CrayX");
            GameGlobals.texDimeX = content.Load<Texture2D>("Textures/DimeX");
            GameGlobals.texRubeX = content.Load<Texture2D>("Textures/RubeX");

            texScreen = content.Load<Texture2D>("Textures/videoscreen");
            texBackground = content.Load<Texture2D>("blank");
            texCursor = content.Load<Texture2D>("Textures/target");
            texScoreBox = content.Load<Texture2D>("Textures/scorebox");
            texLightBlue = content.Load<Texture2D>("Textures/lightblue");
            texLightGreen = content.Load<Texture2D>("Textures/lightgreen");
            texLightRed = content.Load<Texture2D>("Textures/lightred");
            texLightYellow = content.Load<Texture2D>("Textures/lightyellow");
            texStrike = content.Load<Texture2D>("Textures/strikeout");
            texCountdownBox = content.Load<Texture2D>("Textures/countdownbox");
            texWaitingAnimation = content.Load<Texture2D>("Textures/loadinganimationsmall");
            rectBackground = new Rectangle(0, 0, 120, 40);

            // Centers the countdown box on screen in the same way as the title.
            posCountdownBox = new Vector2(posCenterScreen.X - texCountdownBox.Width / 2, posCenterScreen.Y - texCountdownBox.Height / 2);

            // Each transitioning model targets the position it was created at. Controllers 2 and 4
            // also get TransitionFromRight, so the two pairs enter from different sides. Update
            // advances these transitions.
            mdlGameBoard = new BasicModel(Vector3.Zero, "Models/gameboard", "");
            mdlGameBoard.LoadContent(content);
            mdlGameBoard.TransitionOn = true;
            mdlGameBoard.posTarget = Vector3.Zero;

            mdlController1 = new BasicModel(GameGlobals.posController1, "Models/controller1box", "");
            mdlController1.LoadContent(content);
            mdlController1.TransitionOn = true;
            mdlController1.posTarget = GameGlobals.posController1;
            
            mdlController2 = new BasicModel(GameGlobals.posController2, "Models/controller2box", "");
            mdlController2.LoadContent(content);
            mdlController2.TransitionOn = true;
            mdlController2.TransitionFromRight = true;
            mdlController2.posTarget = GameGlobals.posController2;

            mdlController3 = new BasicModel(GameGlobals.posController3, "Models/controller3box", "");
            mdlController3.LoadContent(content);
            mdlController3.TransitionOn = true;
            mdlController3.posTarget = GameGlobals.posController3;

            mdlController4 = new BasicModel(GameGlobals.posController4, "Models/controller4box", "");
            mdlController4.LoadContent(content);
            mdlController4.TransitionOn = true;
            mdlController4.TransitionFromRight = true;
            mdlController4.posTarget = GameGlobals.posController4;

            // The light and connector models get no transition flags. mdlLight's modelAsset is
            // shared by every board node created below.
            mdlLight = new BasicModel(Vector3.Zero, "Models/lightnode", "");
            mdlLight.LoadContent(content);

            mdlLightBlue = new BasicModel(Vector3.Zero, "Models/lightblue", "");
            mdlLightBlue.LoadContent(content);

            mdlLightGreen = new BasicModel(Vector3.Zero, "Models/lightgreen", "");
            mdlLightGreen.LoadContent(content);

            mdlLightRed = new BasicModel(Vector3.Zero, "Models/lightred", "");
            mdlLightRed.LoadContent(content);
            
            mdlLightYellow = new BasicModel(Vector3.Zero, "Models/lightyellow", "");
            mdlLightYellow.LoadContent(content);

            mdlConnector = new BasicModel(Vector3.Zero, "Models/connector", "");
            mdlConnector.LoadContent(content);

            mdlConnectorBlue = new BasicModel(Vector3.Zero, "Models/connectorblue", "");
            mdlConnectorBlue.LoadContent(content);

            mdlConnectorGreen = new BasicModel(Vector3.Zero, "Models/connectorgreen", "");
            mdlConnectorGreen.LoadContent(content);

            mdlConnectorRed = new BasicModel(Vector3.Zero, "Models/connectorred", "");
            mdlConnectorRed.LoadContent(content);

            mdlConnectorYellow = new BasicModel(Vector3.Zero, "Models/connectoryellow", "");
            mdlConnectorYellow.LoadContent(content);

            // Clearing before adding keeps the list at exactly four players after a reload. Update
            // and the cursor setup index players 0 to 3 directly.
            GameGlobals.players.Clear();

            // Player 1, an easy bot. Its info box sits 40 px below its video screen, and the X
            // button inside it is centered vertically: box Y 500, height 40 and button height 24
            // give 500 + 20 - 12 = 508. Text starts 8 px right of the button and 4 px higher, the
            // score box is 4 px below the info box, and strikes start 30 px right of the screen.
            tmpPlayer = new Player();
            tmpPlayer.playercolor = GameEnums.PlayerColor.Green;
            tmpPlayer.IsBot = true;
            tmpPlayer.Name = "Green (Easy)";
            tmpPlayer.aiDifficulty = GameEnums.AIDifficulty.Easy;
            tmpPlayer.picture = GameGlobals.texCircX;
            tmpPlayer.posPlayer = GameGlobals.posController1Pic;
            tmpPlayer.posPlayerScreen = GameGlobals.posController1Screen;
            tmpPlayer.colorPlayer = GameGlobals.colorGreen;
            tmpPlayer.recPlayerInfoBackground = new Rectangle((int)GameGlobals.posController1Screen.X, (int)GameGlobals.posController1Screen.Y + texScreen.Height + 40, texScoreBox.Width, texScoreBox.Height);
            tmpPlayer.posPlayerInfoStart = new Vector2(tmpPlayer.recPlayerInfoBackground.X + 2, tmpPlayer.recPlayerInfoBackground.Y + tmpPlayer.recPlayerInfoBackground.Height / 2 - texButtonX.Height / 2);
            tmpPlayer.posPlayerInfoText = new Vector2(tmpPlayer.posPlayerInfoStart.X + texButtonX.Width + 8, tmpPlayer.posPlayerInfoStart.Y - 4);
            tmpPlayer.posPlayerScore = new Vector2(GameGlobals.posController1Screen.X, tmpPlayer.recPlayerInfoBackground.Y + tmpPlayer.recPlayerInfoBackground.Height + 4);
            tmpPlayer.posPlayerScoreText = new Vector2(tmpPlayer.posPlayerScore.X + texScoreBox.Width / 2, tmpPlayer.posPlayerScore.Y + texScoreBox.Height / 2);
            tmpPlayer.posStrikeStart = new Vector2(tmpPlayer.posPlayerScreen.X + texScreen.Width + 30, tmpPlayer.posPlayerScreen.Y + 5);
            GameGlobals.players.Add(tmpPlayer);

            tmpPlayer = new Player();
            tmpPlayer.playercolor = GameEnums.PlayerColor.Red;
            tmpPlayer.IsBot = true;
            tmpPlayer.Name = "Red (Easy)";
            tmpPlayer.aiDifficulty = GameEnums.AIDifficulty.Easy;
            tmpPlayer.picture = GameGlobals.texCircX;
            tmpPlayer.posPlayer = GameGlobals.posController2Pic;
            tmpPlayer.colorPlayer = GameGlobals.colorRed;
            tmpPlayer.posPlayerScreen = GameGlobals.posController2Screen;
            // Players 2 and 4 mirror the left-hand layout. The info and score boxes shift 20 px
            // left, and strikes start left of the screen at screen X - 30 - strike width, so the
            // strike row ends 30 px before the screen.
            tmpPlayer.recPlayerInfoBackground = new Rectangle((int)GameGlobals.posController2Screen.X - 20, (int)GameGlobals.posController2Screen.Y + texScreen.Height + 40, texScoreBox.Width, texScoreBox.Height);
            tmpPlayer.posPlayerInfoStart = new Vector2(tmpPlayer.recPlayerInfoBackground.X + 2, tmpPlayer.recPlayerInfoBackground.Y + tmpPlayer.recPlayerInfoBackground.Height / 2 - texButtonX.Height / 2);
            tmpPlayer.posPlayerInfoText = new Vector2(tmpPlayer.posPlayerInfoStart.X + texButtonX.Width + 8, tmpPlayer.posPlayerInfoStart.Y - 4);
            tmpPlayer.posPlayerScore = new Vector2(GameGlobals.posController2Screen.X - 20, tmpPlayer.recPlayerInfoBackground.Y + tmpPlayer.recPlayerInfoBackground.Height + 4);
            tmpPlayer.posPlayerScoreText = new Vector2(tmpPlayer.posPlayerScore.X + texScoreBox.Width / 2, tmpPlayer.posPlayerScore.Y + texScoreBox.Height / 2);
            tmpPlayer.posStrikeStart = new Vector2(tmpPlayer.posPlayerScreen.X - 30 - texStrike.Width, tmpPlayer.posPlayerScreen.Y + 5);
            GameGlobals.players.Add(tmpPlayer);

            tmpPlayer = new Player();
            tmpPlayer.playercolor = GameEnums.PlayerColor.Blue;
            tmpPlayer.IsBot = true;
            tmpPlayer.Name = "Blue (Easy)";
            tmpPlayer.aiDifficulty = GameEnums.AIDifficulty.Easy;
            tmpPlayer.picture = GameGlobals.texCircX;
            tmpPlayer.posPlayer = GameGlobals.posController3Pic;
            tmpPlayer.colorPlayer = GameGlobals.colorBlue;
            tmpPlayer.posPlayerScreen = GameGlobals.posController3Screen;
            // Players 3 and 4 stack upward: the info box is 74 px above the screen, and the score
            // box sits above it at info Y - score box height - 4.
            tmpPlayer.recPlayerInfoBackground = new Rectangle((int)GameGlobals.posController3Screen.X, (int)GameGlobals.posController3Screen.Y - 74, texScoreBox.Width, texScoreBox.Height);
            tmpPlayer.posPlayerInfoStart = new Vector2(tmpPlayer.recPlayerInfoBackground.X + 2, tmpPlayer.recPlayerInfoBackground.Y + tmpPlayer.recPlayerInfoBackground.Height / 2 - texButtonX.Height / 2);
            tmpPlayer.posPlayerInfoText = new Vector2(tmpPlayer.posPlayerInfoStart.X + texButtonX.Width + 8, tmpPlayer.posPlayerInfoStart.Y - 4);
            tmpPlayer.posPlayerScore = new Vector2(GameGlobals.posController3Screen.X, tmpPlayer.recPlayerInfoBackground.Y - texScoreBox.Height - 4);
            tmpPlayer.posPlayerScoreText = new Vector2(tmpPlayer.posPlayerScore.X + texScoreBox.Width / 2, tmpPlayer.posPlayerScore.Y + texScoreBox.Height / 2);
            tmpPlayer.posStrikeStart = new Vector2(tmpPlayer.posPlayerScreen.X + texScreen.Width + 30, tmpPlayer.posPlayerScreen.Y + 5);
            GameGlobals.players.Add(tmpPlayer);

            tmpPlayer = new Player();
            tmpPlayer.playercolor = GameEnums.PlayerColor.Yellow;
            tmpPlayer.IsBot = true;
            tmpPlayer.Name = "Yellow (Easy)";
            tmpPlayer.aiDifficulty = GameEnums.AIDifficulty.Easy;
            tmpPlayer.picture = GameGlobals.texCircX;
            tmpPlayer.posPlayer = GameGlobals.posController4Pic;
            tmpPlayer.colorPlayer = GameGlobals.colorYellow;
            tmpPlayer.posPlayerScreen = GameGlobals.posController4Screen;
            tmpPlayer.recPlayerInfoBackground = new Rectangle((int)GameGlobals.posController4Screen.X - 20, (int)GameGlobals.posController4Screen.Y - 74, texScoreBox.Width, texScoreBox.Height);
            tmpPlayer.posPlayerInfoStart = new Vector2(tmpPlayer.recPlayerInfoBackground.X + 2, tmpPlayer.recPlayerInfoBackground.Y + tmpPlayer.recPlayerInfoBackground.Height / 2 - texButtonX.Height / 2);
            tmpPlayer.posPlayerInfoText = new Vector2(tmpPlayer.posPlayerInfoStart.X + texButtonX.Width + 8, tmpPlayer.posPlayerInfoStart.Y - 4);
            tmpPlayer.posPlayerScore = new Vector2(GameGlobals.posController4Screen.X - 20, tmpPlayer.recPlayerInfoBackground.Y - texScoreBox.Height - 4);
            tmpPlayer.posPlayerScoreText = new Vector2(tmpPlayer.posPlayerScore.X + texScoreBox.Width / 2, tmpPlayer.posPlayerScore.Y + texScoreBox.Height / 2);
            tmpPlayer.posStrikeStart = new Vector2(tmpPlayer.posPlayerScreen.X - 30 - texStrike.Width, tmpPlayer.posPlayerScreen.Y + 5);
            GameGlobals.players.Add(tmpPlayer);
            
            // The screen opens on the start screen, which gates the model updates in Update.
            GameGlobals.currentGameState = GameEnums.GameState.StartScreen;

            // All four selectedIndex entries start at -1.
            selectedIndex[0] = -1;
            selectedIndex[1] = -1;
            selectedIndex[2] = -1;
            selectedIndex[3] = -1;

            // Lay out the 7x7 board of nodes.
            int nodeIndex = 0;
            // X comes from the row and Y from the column: start + gap * index. nodeIndex counts
            // row-major, so node [r, c] gets r * GameBoardSizeY + c; e.g. [1, 2] on a 7-wide grid
            // gets 9.
            for (int row = 0; row < GameGlobals.GameBoardSizeX; row++)
            {
                for (int col = 0; col < GameGlobals.GameBoardSizeY; col++)
                {
                    gameboard[row, col] = new GameBoard(GameGlobals.GameBoardStartX + GameGlobals.GameBoardPieceGap * row, GameGlobals.GameBoardStartY + GameGlobals.GameBoardPieceGap * col, nodeIndex);
                    // The node model is created with empty asset names and then reuses mdlLight's
                    // loaded asset, so no per-node load occurs.
                    gameboard[row, col].piece = new BasicModel(gameboard[row, col].position, "", "");
                    gameboard[row, col].piece.modelAsset = mdlLight.modelAsset;
                    nodeIndex++;
                }
            }

            // Place each player's cursor on its starting corner.
            posPlayer1Start = GameGlobals.Get2DPositionFrom3DPosition(ref gameboard[0, 6].position, ref GameGlobals.SASData.View, ref GameGlobals.SASData.Projection);
            // The projected point is the node's screen position. Subtracting half the cursor size
            // makes the cursor texture centered on it, since sprites draw from the top-left. locX
            // and locY record the grid cell: player 1 at [0, 6], 2 at [6, 6], 3 at [0, 0], 4 at
            // [6, 0].
            GameGlobals.players[0].posCursor = new Vector2(posPlayer1Start.X, posPlayer1Start.Y);
            GameGlobals.players[0].posCursor.X -= texCursor.Width / 2;
            GameGlobals.players[0].posCursor.Y -= texCursor.Height / 2;
            GameGlobals.players[0].locX = 0;
            GameGlobals.players[0].locY = 6;

            posPlayer2Start = GameGlobals.Get2DPositionFrom3DPosition(ref gameboard[6, 6].position, ref GameGlobals.SASData.View, ref GameGlobals.SASData.Projection);
            GameGlobals.players[1].posCursor = new Vector2(posPlayer2Start.X, posPlayer2Start.Y);
            GameGlobals.players[1].posCursor.X -= texCursor.Width / 2;
            GameGlobals.players[1].posCursor.Y -= texCursor.Height / 2;
            GameGlobals.players[1].locX = 6;
            GameGlobals.players[1].locY = 6;

            posPlayer3Start = GameGlobals.Get2DPositionFrom3DPosition(ref gameboard[0, 0].position, ref GameGlobals.SASData.View, ref GameGlobals.SASData.Projection);
            GameGlobals.players[2].posCursor = new Vector2(posPlayer3Start.X, posPlayer3Start.Y);
            GameGlobals.players[2].posCursor.X -= texCursor.Width / 2;
            GameGlobals.players[2].posCursor.Y -= texCursor.Height / 2;
            GameGlobals.players[2].locX = 0;
            GameGlobals.players[2].locY = 0;

            posPlayer4Start = GameGlobals.Get2DPositionFrom3DPosition(ref gameboard[6, 0].position, ref GameGlobals.SASData.View, ref GameGlobals.SASData.Projection);
            GameGlobals.players[3].posCursor = new Vector2(posPlayer4Start.X, posPlayer4Start.Y);
            GameGlobals.players[3].posCursor.X -= texCursor.Width / 2;
            GameGlobals.players[3].posCursor.Y -= texCursor.Height / 2;
            GameGlobals.players[3].locX = 6;
            GameGlobals.players[3].locY = 0;

            // Fills all nPieces by nPieces connection slots, each with a BasicModel that has empty
            // asset names.
            for (int x = 0; x < nPieces; x++)
            {
                for (int y = 0; y < nPieces; y++)
                {
                    connections[x, y] = new Connections();
                    connections[x, y].gsprite = new BasicModel(Vector3.Zero, "", "");
                }
            }

            // Runs only after the node grid and connections have been filled above;
            // mainMenu_NewGame repeats the same pair.
            ClearBoard();
            ResetBoard();

            // Zeroes the score timer that Update accumulates while Playing.
            tsScoreTime = new System.TimeSpan();
            ScoreTimeNumberMilliseconds = 0;

            // The menu cue is kept in GameGlobals so mainMenu_NewGame can stop it.
            GameGlobals.cueMusicMenu = MusicManager.PlayMusic(GameGlobals.musicMenu);
        }

        /// <summary>
        /// Releases everything loaded through this screen's content manager, including the models
        /// loaded with it.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
        }

        /// <summary>
        /// Runs every frame. Skybox, music, network and model-transition work happens even when the
        /// screen is inactive; gameplay logic runs only while IsActive.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Rotation drops by speed times the elapsed whole milliseconds. The checks below wrap
            // it back into 0 to 360 as long as one frame's step is under 360; e.g. 2 - 5 = -3
            // becomes 357.
            skyboxRotationX -= GameGlobals.speedSkyboxX * gameTime.ElapsedGameTime.Milliseconds;
            skyboxRotationY -= GameGlobals.speedSkyboxY * gameTime.ElapsedGameTime.Milliseconds;

            if (skyboxRotationX > 360)
            {
                skyboxRotationX -= 360;
            }
            if (skyboxRotationY > 360)
            {
                skyboxRotationY -= 360;
            }
            if (skyboxRotationX < 0)
            {
                skyboxRotationX += 360;
            }
            if (skyboxRotationY < 0)
            {
                skyboxRotationY += 360;
            }

            MusicManager.Update();

            // The null check makes this run once per session: a SystemLink session for up to
            // maxLocalGamers local and 4 total gamers. Host migration and join-in-progress are
            // allowed, the session is pumped once, and event hooks are attached only in this
            // branch, so they are not added twice to the same session.
            if (Gamer.SignedInGamers.Count > 0 && GameGlobals.networkSession == null)
            {
                GameGlobals.networkSession = NetworkSession.Create(NetworkSessionType.SystemLink, GameGlobals.maxLocalGamers, 4);
                GameGlobals.networkSession.AllowHostMigration = true;
                GameGlobals.networkSession.AllowJoinInProgress = true;

                GameGlobals.networkSession.Update();

                // Register for session events.
                HookSessionEvents();
            }

            // The board animates during setup and pause, and on the start screen only while
            // transitioning off. Once both transition flags are false, Animating is cleared.
            if (GameGlobals.currentGameState == GameEnums.GameState.SetupScreen || GameGlobals.currentGameState == GameEnums.GameState.PauseScreen || (GameGlobals.currentGameState == GameEnums.GameState.StartScreen && mdlGameBoard.TransitionOff))
            {
                mdlGameBoard.Update(gameTime);

                if (!mdlGameBoard.TransitionOff && !mdlGameBoard.TransitionOn)
                {
                    Animating = false;
                }
            }


            // Controllers move in pairs: 1 and 3 follow mdlController1's TransitionOff, and 2 and
            // 4 follow mdlController2's.
            if (GameGlobals.currentGameState == GameEnums.GameState.SetupScreen || GameGlobals.currentGameState == GameEnums.GameState.PauseScreen || (GameGlobals.currentGameState == GameEnums.GameState.StartScreen && mdlController1.TransitionOff))
            {
                mdlController1.Update(gameTime);
                mdlController3.Update(gameTime);
            }
            if (GameGlobals.currentGameState == GameEnums.GameState.SetupScreen || GameGlobals.currentGameState == GameEnums.GameState.PauseScreen || (GameGlobals.currentGameState == GameEnums.GameState.StartScreen && mdlController2.TransitionOff))
            {
                mdlController2.Update(gameTime);
                mdlController4.Update(gameTime);
            }

            // In Elimination mode, any controller that is transitioning off is advanced regardless
            // of the game state, so an eliminated player's box can leave during play.
            if (GameGlobals.gameMode == GameEnums.GameType.Elimination)
            {
                if (mdlController1.TransitionOff)
                    mdlController1.Update(gameTime);
                if (mdlController2.TransitionOff)
                    mdlController2.Update(gameTime);
                if (mdlController3.TransitionOff)
                    mdlController3.Update(gameTime);
                if (mdlController4.TransitionOff)
                    mdlController4.Update(gameTime);

            }

            if (IsActive)
            {
                if (GameGlobals.currentGameState == GameEnums.GameState.CheckForHighscores)
                {
                    // Polls the asynchronous storage selector each frame. Clearing the flag before
                    // loading ensures EndShowStorageDeviceSelector is called once per request;
                    // then highscores load and are checked for HighscorePlayerIndex.
                    if (GameLoadHighscoresRequested && GameGlobals.storageResult.IsCompleted)
                    {
                        GameGlobals.storageDevice = Guide.EndShowStorageDeviceSelector(GameGlobals.storageResult);
                        GameLoadHighscoresRequested = false;
                        LoadHighscores();
                        CheckForHighscore(HighscorePlayerIndex);
                    }
                }

                if (GameGlobals.currentGameState == GameEnums.GameState.Playing)
                {
                
                    // Player updates, AI moves and end-of-game checks pause while Animating is
                    // true, which the countdown below holds until it runs out.
                    if(!Animating)
                    {
                        for (int i = 0; i < GameGlobals.players.Count; i++)
                        {
                            GameGlobals.players[i].Update();
                            // A bot moves only while it is not eliminated, is not done and still
                            // has chips left.
                            if (GameGlobals.players[i].IsBot && !(GameGlobals.players[i].Eliminated) && GameGlobals.players[i].chipsLeft > 0 && !(GameGlobals.players[i].done))
                            {
                                AIMove(i);
                            }
                        }

                        CheckForOpenBoard();

                        // Uses indices 0 to 3 directly, so this relies on the four players created
                        // in LoadContent. CheckingForWinner stops repeat calls in later frames.
                        if (GameGlobals.players[0].done && GameGlobals.players[1].done && GameGlobals.players[2].done && GameGlobals.players[3].done && !CheckingForWinner) //end of game
                        {
                            CheckForWinner();
                        }
                    }

                    // The TimeSpan is rebuilt each frame from the running int millisecond total.
                    ScoreTimeNumberMilliseconds += (int)gameTime.ElapsedGameTime.TotalMilliseconds;
                    tsScoreTime = new System.TimeSpan(0, 0, 0, 0, ScoreTimeNumberMilliseconds);

                    // Each time more than a second has built up, the timer resets to 0 and the
                    // countdown drops. From 3 it goes 2, 1, 0 (soundLost plays at 0), then -1,
                    // which clears Animating and ends the countdown, so play resumes after roughly
                    // four seconds. Time past the one second is dropped at each reset.
                    if (LevelCountdownStart)
                    {
                        if (tsScoreTime.TotalSeconds > 1)
                        {
                            ScoreTimeNumberMilliseconds = 0;
                            LevelCountdown--;

                            if (LevelCountdown < 0)
                            {
                                Animating = false;
                                LevelCountdownStart = false;
                            }
                            else if (LevelCountdown == 0)
                            {
                                MusicManager.Play(GameGlobals.soundLost);
                            }
                        }
                    }
                }
            }
            // The base screen update runs last, after all gameplay state for this frame.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }


        /// <summary>
        /// Starts a new game from the menu. It resets score, strikes, elimination and highscore
        /// flags for every player, restores node and chip counts from their start values, and sets
        /// Animating with a countdown of 3 so Update holds the players until it passes below zero.
        /// </summary>
        void mainMenu_NewGame(object sender, System.EventArgs e)
        {
            GameGlobals.currentGameState = GameEnums.GameState.Playing;
            GameOver = false;

            for (int i = 0; i < GameGlobals.players.Count; i++)
            {
                GameGlobals.players[i].Score = 0;
                GameGlobals.players[i].Strikes = 0;
                GameGlobals.players[i].Eliminated = false;
                GameGlobals.players[i].HighscoreRecorded = false;
            }
            nNodes = StartnNodes;
            nChips = StartnChips;

            Animating = true;

            LevelCountdownStart = true;
            tsScoreTime = new System.TimeSpan();
            ScoreTimeNumberMilliseconds = 0;
            LevelCountdown = 3;
            
            ClearBoard();
            ResetBoard();

            // The null check comes first because the menu cue may never have been created;
            // IsPlaying is read only on a real cue.
            if(GameGlobals.cueMusicMenu != null)
                if (GameGlobals.cueMusicMenu.IsPlaying)
                {
                    MusicManager.Stop(GameGlobals.cueMusicMenu);
                }

            // Main music starts only if no main cue exists or it has stopped, so starting another
            // game does not layer a second copy.
            if (GameGlobals.cueMusicMain == null || !GameGlobals.cueMusicMain.IsPlaying)
            {
                GameGlobals.cueMusicMain = MusicManager.Play(GameGlobals.musicMain);
            }
        }
    }
}
