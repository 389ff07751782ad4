/*
 * Shared static state and helpers used by the game's screens: engine handles, layout and speed
 * constants, colours, sound cue names, textures, menu strings, and save and highscore holders.
 * Screens read and write these fields directly; for example, MessageBoxScreen loads the A and B
 * button textures into them and draws its text with DrawCenteredText. DrawCenteredText and
 * DrawModel keep their working values in static scratch fields that every call overwrites.
 * DrawModel needs SASData to be assigned first. Two pure math helpers turn a heading toward a
 * target and project a 3-D point to screen pixels.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using XSIXNARuntime;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using static LanroTor.GameEnums;
using Microsoft.Xna.Framework.Storage;


namespace LanroTor
{
    /// <summary>
    /// Every member is static, so all screens share one copy of each value, and a change made by
    /// one screen is seen by all the others.
    /// </summary>
    class GameGlobals
    {
        static public Boolean LoadGame = false;

        static public Game game;
        static public GameComponentCollection gamecomponents;
        static public ContentManager content;
        /// <summary>
        /// DrawModel sets SASData.Model and calls SASData for every mesh, so this must be assigned
        /// before any model is drawn.
        /// </summary>
        static public XSISASContainer SASData;

        static public SpriteBatch spriteBatch;
        static public SpriteFont gameFont;
        static public SpriteFont labelFont;

        public const float CameraHeight = 300.0f;
        static public Vector3 CameraDefaultPosition = new Vector3(0, 0, 160.0f);
        static public Vector3 Interest;

        /// <summary>
        /// One shared generator for the whole game; several Random instances created close together
        /// can get the same time-based seed and repeat their sequences.
        /// </summary>
        static public Random randomGen = new Random();

        static public PlayerIndex controllerIndex = PlayerIndex.One;

        //Text Safezone
        public const int safezoneX = 128;
        /// <summary>
        /// 128 and 72 are each one tenth of 1280 and 720.
        /// </summary>
        public const int safezoneY = 72;

        // Local players
        public const int maxLocalGamers = 4;

        // Game board layout
        public const int GameBoardSizeX = 7;
        /// <summary>
        /// With a 7 by 7 board, seven steps of 15 starting at -45 end at -45 + 6 × 15 = 45, so a
        /// grid laid out from these values is centred on the origin.
        /// </summary>
        public const int GameBoardSizeY = 7;
        public const float GameBoardStartX = -45f;
        public const float GameBoardStartY = -45f;
        public const float GameBoardPieceGap = 15f;

        public const int ButtonGap = 10;

        //Scrolling Texture Speed
        static public float speedScrolling = .08f;

        //SpaceSkyboxSpeed
        static public float speedSkyboxX = .0002f;
        static public float speedSkyboxY = .0003f;

        //Cursor speed
        static public float cursorSpeedEasy = 0.02f;
        /// <summary>
        /// Speeds rise by 0.01 per difficulty step; Player.CursorSpeed starts at 0.02, the easy
        /// value.
        /// </summary>
        static public float cursorSpeedMedium = 0.03f;
        static public float cursorSpeedHard = 0.04f;
        static public float cursorSpeedExpert = 0.05f;

        // This holds the current Game State for accessibility.
        static public GameEnums.GameState currentGameState;
        /// <summary>
        /// Elimination is the mode in effect until a screen assigns another.
        /// </summary>
        static public GameEnums.GameType gameMode = GameEnums.GameType.Elimination;
        static public GameEnums.GameDifficulty gameDifficulty;

        static public NetworkSession networkSession;

        static public List<Player> players = new List<Player>();

        // Default player text when no controller connected
        static public String PlayerJoinText = "join";
        static public String PlayerCancelJoinText = "cancel";

        //X Y Z of each controller graphic
        static public Vector3 posController1 = new Vector3(-75, 45, 0);
        /// <summary>
        /// The four controller graphics sit in mirrored quadrants at ±75 on X and ±45 on Y.
        /// </summary>
        static public Vector3 posController2 = new Vector3(75, 45, 0);
        static public Vector3 posController3 = new Vector3(-75, -45, 0);
        static public Vector3 posController4 = new Vector3(75, -45, 0);

        // SCREEN location for control pic
        // additive of 13 adjust for positioning the call join picture
        static public Vector2 posController1Screen = new Vector2(138, 68);
        static public Vector2 posController2Screen = new Vector2(1052, 68);
        static public Vector2 posController3Screen = new Vector2(138, 562);
        static public Vector2 posController4Screen = new Vector2(1052, 562);

        // Position of call to action in middle of window
        static public Vector2 posController1Pic = new Vector2(posController1Screen.X + 13, posController1Screen.Y + 13);
        /// <summary>
        /// Each Pic position is its Screen position shifted by 13 on both axes, e.g. controller 2
        /// gives (1052 + 13, 68 + 13) = (1065, 81). This works because static field initializers
        /// run in textual order, after the Screen vectors are set.
        /// </summary>
        static public Vector2 posController2Pic = new Vector2(posController2Screen.X + 13, posController2Screen.Y + 13);
        static public Vector2 posController3Pic = new Vector2(posController3Screen.X + 13, posController3Screen.Y + 13);
        static public Vector2 posController4Pic = new Vector2(posController4Screen.X + 13, posController4Screen.Y + 13);

        // Main Menu
        static public String[] arrMainMenuItems = { "New Game", "Quit" };
        // Pause Menu
        static public String[] arrPauseMenuItems = { "Resume", "New Game", "Exit Game" };

        // Description of game types
        public static String descSurvival = "Progress through Endless\nLevels. Opponents\nincrease in difficulty";
        /// <summary>
        /// The \n breaks are drawn as separate lines when the text goes through DrawCenteredText,
        /// which centres each line on its own.
        /// </summary>
        public static String descEasy = "Eliminate Easy\nOpponents";
        public static String descMedium = "Eliminate Medium\nOpponents";
        public static String descHard = "Eliminate Hard\nOpponents";
        public static String descExpert = "Eliminate Expert\nOpponents";

        static public Vector4 colorLightDefault = new Vector4(1f, 1f, 1f, 1f);
        static public Color colorDefaultSelectedText = new Color(149, 242, 184);
        static public Color colorDefaultText = new Color(80, 150, 80);
        /// <summary>
        /// An alpha of 100 out of 255 makes this a translucent black.
        /// </summary>
        static public Color colorBackground = new Color(0, 0, 0, 100);

        //Colors for game pieces etc
        public static Color colorGreen = new Color(0, 186, 3);
        public static Color colorRed = new Color(186, 0, 3);
        public static Color colorBlue = new Color(10, 10, 255);
        public static Color colorYellow = new Color(186, 186, 0);

        // Buttons to display
        public static Texture2D texButtonA;
        /// <summary>
        /// These stay null until content loading assigns them; MessageBoxScreen.LoadContent fills
        /// the A and B buttons.
        /// </summary>
        public static Texture2D texButtonB;
        public static Texture2D texButtonX;
        public static Texture2D texButtonY;
        public static Texture2D uparrowTexture; 
        public static Texture2D downarrowTexture;

        // Player Pieces
        public static Texture2D texCircX;
        public static Texture2D texCrayX;
        public static Texture2D texDimeX;
        public static Texture2D texRubeX;

        static public int audioWidth = 100;

        // The global volume settings in the game
        static public float musicvolume = 1.0f;
        static public float soundeffectsVolume = 1.0f;

        // String references so I know the names of these sounds in PlayCue

        static public String musicMain = "mainmusic";
        static public String musicMenu = "menumusic";

        /// <summary>
        /// These are the names passed to MusicManager.Play, as the message box and pause menu do
        /// with the click sounds.
        /// </summary>
        static public String soundLost = "lost";
        static public String soundRedClick = "redclick";
        static public String soundBlueClick = "blueclick";
        static public String soundGreenClick = "greenclick";
        static public String soundYellowClick = "yellowclick";
        static public String soundNavigate = "navigate1";
        static public String soundWin = "win";


        // Cues for music 
        static public Cue cueMusicMain;
        static public Cue cueMusicMenu;

        #region New Drawing Utilities

        /// <summary>
        /// Scratch values for DrawCenteredText; every call overwrites them, and afterwards they
        /// hold the values of the last line drawn.
        /// </summary>
        static Vector2 textSize;
        static Vector2 centeredPosition;
        static string[] arrText;
        static Vector2 posText;

        /// <summary>
        /// Must be called between SpriteBatch.Begin and End. Each line is centred on position.X and
        /// on its own Y, starting at position.Y and moving down by the font's LineSpacing per line,
        /// so the first line is centred on the given point rather than the whole block.
        /// </summary>
        public static void DrawCenteredText(SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 position, Color color)
        {
            // Null or empty text draws nothing.
            if (String.IsNullOrEmpty(text))
                return;

            posText.X = position.X;
            posText.Y = position.Y;
            arrText = text.Split('\n');

            foreach (string s in arrText)
            {
                textSize = font.MeasureString(s);
                // The cast applies to the width before the division, so the halving is integer
                // division: a 101-pixel line gives 101 / 2 = 50, and its left edge lands at X -
                // 50.
                centeredPosition.X = posText.X - (int)textSize.X / 2;
                centeredPosition.Y = posText.Y - (int)textSize.Y / 2;
                // The layer depth is 1 - Y/720, so a line at Y = 360 gets 0.5 and lines lower on
                // screen get smaller depths; it only changes draw order when the batch was begun
                // with a depth-sorting mode.
                spriteBatch.DrawString(font, s, centeredPosition, color, 0, Vector2.Zero, 1, SpriteEffects.None, 1f - (posText.Y / 720));
                posText.Y += font.LineSpacing;
            }
        }

        static XSIAnimationData l_Animations;
        static Matrix[] transforms;
        static Matrix[] bones;
        static ModelMesh mesh;
        static Effect effect;
         
        // Draw a 3-D model
        public static void DrawModel(ref Model m, ref Matrix modelTransform, Vector3 colorOfModel)
        {

            // Draws every mesh of the model with modelTransform applied at the root. When the Tag
            // is not XSIAnimationData this is null, and the model is drawn with its static
            // technique.
            l_Animations = m.Tag as XSIAnimationData;
            transforms = new Matrix[m.Bones.Count];
            // The root transform is set before the absolute transforms are copied, so every bone
            // matrix includes modelTransform; the change stays on the model after the call.
            m.Root.Transform = modelTransform;
            m.CopyAbsoluteBoneTransformsTo(transforms);

            bool isSkinned = false;
            // Reset here so that bones left over from the previous model cannot be uploaded to
            // this one.
            bones = null;

            if (l_Animations != null)
            {

                l_Animations.ComputeBoneTransforms(transforms);
                bones = l_Animations.BoneTransforms;

                // Only a non-empty BoneTransforms array marks the model as skinned.
                if (bones != null && bones.Length > 0)
                    isSkinned = true;
            }

            for (int index = 0; index < m.Meshes.Count; index++)
            {
                mesh = m.Meshes[index];
                // Each mesh is placed by the absolute transform of its parent bone.
                SASData.Model = transforms[mesh.ParentBone.Index];
                SASData.ComputeModel();

                for (int j = 0; j < mesh.Effects.Count; j++)
                {
                    effect = mesh.Effects[j];

                    // The technique is chosen in order: Skinned for a skinned model that has it,
                    // otherwise Static, otherwise the first technique.
                    if (isSkinned && (effect.Techniques["Skinned"] != null))
                    {
                        effect.CurrentTechnique = effect.Techniques["Skinned"];
                    }
                    else
                    {
                        if (effect.Techniques["Static"] != null)
                        {
                            effect.CurrentTechnique = effect.Techniques["Static"];
                        }
                        else
                        {
                            effect.CurrentTechnique = effect.Techniques[0];
                        }

                    }

                    if (isSkinned)
                    {
                        // The bone matrices are uploaded only when the effect declares a Bones
                        // parameter.
                        if ((effect.Parameters["Bones"] != null) && isSkinned)
                            effect.Parameters["Bones"].SetValue(bones);
                    }
                    // Vector3.Zero means the material's colour is kept; any other value, e.g. (1,
                    // 0, 0), is written to DiffuseColor.
                    if (colorOfModel != Vector3.Zero)
                    {
                        effect.Parameters["DiffuseColor"].SetValue(colorOfModel);
                    }

                    // All of the things that need to be passed to the model
                    SASData.SetEffectParameterValue(effect.Parameters["AmbientColor"]);
                    SASData.SetEffectParameterValue(effect.Parameters["DiffuseColor"]);
                    SASData.SetEffectParameterValue(effect.Parameters["SpecularColor"]);
                    SASData.SetEffectParameterValue(effect.Parameters["SpecularPower"]);
                    SASData.SetEffectParameterValue(effect.Parameters["AmbientMap"]);
                    SASData.SetEffectParameterValue(effect.Parameters["AlbedoMap"]);
                    SASData.SetEffectParameterValue(effect.Parameters["NormalMap"]);
                    SASData.SetEffectParameterValue(effect.Parameters["AmbientSampler"]);
                    SASData.SetEffectParameterValue(effect.Parameters["AlbedoSampler"]);
                    SASData.SetEffectParameterValue(effect.Parameters["NormalSampler"]);
                    SASData.SetEffectParameterValue(effect.Parameters["lightpos0"]);
                    SASData.SetEffectParameterValue(effect.Parameters["lightcol0"]);
                    SASData.SetEffectParameterValue(effect.Parameters["Model"]);
                    SASData.SetEffectParameterValue(effect.Parameters["View"]);
                    SASData.SetEffectParameterValue(effect.Parameters["Bones"]);
                    SASData.SetEffectParameterValue(effect.Parameters["Projection"]);

                }
                // The mesh is drawn only after all of its effects have been configured.
                mesh.Draw();
            }
        }

        // Used for turning towardd target
        public static float GetRotationAngleTurnTowardTarget(Vector3 origin, Vector3 target,
                                              float currentAngle, float turnSpeed)
        {
            // When the points are equal there is no direction to face, so the angle is returned
            // unchanged.
            if (origin == target)
                return currentAngle;

            // turn towards the target
            float x = target.X - origin.X;
            float y = target.Y - origin.Y;
            // The heading is measured in the XY plane from the +X axis.
            float desiredAngle =(float)Math.Atan2(y, x);

            // Wrapping keeps the difference within -π to π so the turn goes the short way: desired
            // 170° against current -170° gives a raw 340°, which wraps to -20°.
            float difference = MathHelper.WrapAngle(desiredAngle - currentAngle);

            // This limits the turn per call; e.g. a 0.5 radian difference with turnSpeed 0.1 turns
            // only 0.1.
            difference = MathHelper.Clamp(difference, -turnSpeed, turnSpeed);

            return MathHelper.WrapAngle(currentAngle + difference);
        }

        // Projects a 3-D position to 2-D screen coordinates
        public static Vector2 Get2DPositionFrom3DPosition(ref Vector3 pos3d, ref Matrix view, ref Matrix projection)
        {
            // These are half of a 1280 by 720 screen: clip-space X from -1 to 1 becomes (X + 1) ×
            // 640, which runs from 0 to 1280.
            float WindowHeight = 360;
            float WindowWidth = 640;
            Vector4 position4Vector;
            Vector2 correctedPosition2d;

            position4Vector = new Vector4(pos3d, 1);
            position4Vector = Vector4.Transform(position4Vector, view);
            position4Vector = Vector4.Transform(position4Vector, projection);
            // The perspective divide turns clip space into normalized device coordinates.
            position4Vector /= position4Vector.W;

            // Y is negated because screen Y grows downward: an NDC Y of 0.5 gives (-0.5 + 1) × 360
            // = 180.
            correctedPosition2d = new Vector2((position4Vector.X + 1) * WindowWidth, (-position4Vector.Y + 1) * WindowHeight);

            return correctedPosition2d;
        }

        #endregion

        #region Storage Containers

        public static StorageDevice storageDevice;
        /// <summary>
        /// Holds the handle of a pending asynchronous storage operation between the frames that
        /// start it and finish it.
        /// </summary>
        public static IAsyncResult storageResult;
        public static String GameSaveName = "lanrotor.sav";
        public static String GameName = "HaXor LooZ";
        public static String GameHighscoreName = "lanrotorhighscores.sav";
        public static Highscores HighscoresSave = new Highscores();
        public static List<Highscore> lstHighscores = new List<Highscore>();
        /// <summary>
        /// Separate highscore lists are kept per difficulty, alongside the general lstHighscores.
        /// </summary>
        public static List<Highscore> lstHighscoresEasy = new List<Highscore>();
        public static List<Highscore> lstHighscoresMedium = new List<Highscore>();
        public static List<Highscore> lstHighscoresHard = new List<Highscore>();
        public static List<Highscore> lstHighscoresExpert = new List<Highscore>();
        public static GameSave gameSave = new GameSave();

        #endregion
    }

    /// <summary>
    /// A plain data holder for a message's text, colour, display time and screen position.
    /// </summary>
    public class MessageAlert
    {
        public String MessageText;
        public Color MessageColor;
        public int MessageShowTime;
        public Vector2 MessageLocation;
    }
   
}
