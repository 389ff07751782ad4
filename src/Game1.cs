/*
 * Sets up and runs the game. The constructor requests a 1280×720 back buffer, registers the screen
 * manager and gamer services as components, stores the component collection, the game and its
 * content manager in GameGlobals, and queues the intro screen as the first screen. LoadContent
 * seeds the overall high score list and four difficulty lists with ten default entries. Draw
 * clears to black before the registered components, including the screen manager, draw over it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace LanroTor
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Created in the constructor; the preferred settings set below are applied when the
        /// graphics device is made.
        /// </summary>
        private GraphicsDeviceManager graphics;
        /// <summary>
        /// Kept so the first screen can be queued once the manager is registered as a component.
        /// </summary>
        private ScreenManager screenManager;

        public Game1()
            : base()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferMultiSampling = false;
            // BackgroundScreen centers its title on this 1280-pixel width.
            graphics.PreferredBackBufferWidth = 1280; 
            graphics.PreferredBackBufferHeight = 720;
            // Requires the graphics device to support at least pixel shader model 2.0.
            graphics.MinimumPixelShaderProfile = ShaderProfile.PS_2_0;

            screenManager = new ScreenManager(this);
            // As a registered component, the screen manager is updated and drawn by the game loop
            // together with the game's other components.
            Components.Add(screenManager);

            
            MusicManager.Initialize();

            // Stores the component collection, the game and its content manager in static fields
            // so other classes can reach them; UnloadContent later unloads that same content
            // manager.
            GameGlobals.gamecomponents = Components;
            GameGlobals.game = this;
            GameGlobals.content = Content;

            // Activate the first screens.
            screenManager.AddScreen(new IntroScreen());

            Components.Add(new GamerServicesComponent(this));
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
        
            // Each default entry is a single Highscore object added to all five lists, so the
            // lists share instances: changing an entry's name or score through one list changes it
            // in the other four.
            Highscore highscoreDATA = new Highscore();
            highscoreDATA.PlayerName = "Jonathan"; highscoreDATA.Score = 10;
            GameGlobals.lstHighscores.Add(highscoreDATA);
            GameGlobals.lstHighscoresEasy.Add(highscoreDATA);
            GameGlobals.lstHighscoresMedium.Add(highscoreDATA);
            GameGlobals.lstHighscoresHard.Add(highscoreDATA);
            GameGlobals.lstHighscoresExpert.Add(highscoreDATA);

            // Entries go in by descending score, ten down to one, so each list's default block is
            // sorted highest first; anything already in a list stays ahead of it because Add
            // appends.
            highscoreDATA = new Highscore();
            highscoreDATA.PlayerName = "Adrian"; highscoreDATA.Score = 9;
            GameGlobals.lstHighscores.Add(highscoreDATA);
            GameGlobals.lstHighscoresEasy.Add(highscoreDATA);
            GameGlobals.lstHighscoresMedium.Add(highscoreDATA);
            GameGlobals.lstHighscoresHard.Add(highscoreDATA);
            GameGlobals.lstHighscoresExpert.Add(highscoreDATA);

            highscoreDATA = new Highscore();
            highscoreDATA.PlayerName = "Kevin"; highscoreDATA.Score = 8;
            GameGlobals.lstHighscores.Add(highscoreDATA);
            GameGlobals.lstHighscoresEasy.Add(highscoreDATA);
            GameGlobals.lstHighscoresMedium.Add(highscoreDATA);
            GameGlobals.lstHighscoresHard.Add(highscoreDATA);
            GameGlobals.lstHighscoresExpert.Add(highscoreDATA);

            highscoreDATA = new Highscore();
            highscoreDATA.PlayerName = "Dante"; highscoreDATA.Score = 7;
            GameGlobals.lstHighscores.Add(highscoreDATA);
            GameGlobals.lstHighscoresEasy.Add(highscoreDATA);
            GameGlobals.lstHighscoresMedium.Add(highscoreDATA);
            GameGlobals.lstHighscoresHard.Add(highscoreDATA);
            GameGlobals.lstHighscoresExpert.Add(highscoreDATA);

            highscoreDATA = new Highscore();
            highscoreDATA.PlayerName = "Morris"; highscoreDATA.Score = 6;
            GameGlobals.lstHighscores.Add(highscoreDATA);
            GameGlobals.lstHighscoresEasy.Add(highscoreDATA);
            GameGlobals.lstHighscoresMedium.Add(highscoreDATA);
            GameGlobals.lstHighscoresHard.Add(highscoreDATA);
            GameGlobals.lstHighscoresExpert.Add(highscoreDATA);

            highscoreDATA = new Highscore();
            highscoreDATA.PlayerName = "Stephen"; highscoreDATA.Score = 5;
            GameGlobals.lstHighscores.Add(highscoreDATA);
            GameGlobals.lstHighscoresEasy.Add(highscoreDATA);
            GameGlobals.lstHighscoresMedium.Add(highscoreDATA);
            GameGlobals.lstHighscoresHard.Add(highscoreDATA);
            GameGlobals.lstHighscoresExpert.Add(highscoreDATA);

            highscoreDATA = new Highscore();
            highscoreDATA.PlayerName = "Tim"; highscoreDATA.Score = 4;
            GameGlobals.lstHighscores.Add(highscoreDATA);
            GameGlobals.lstHighscoresEasy.Add(highscoreDATA);
            GameGlobals.lstHighscoresMedium.Add(highscoreDATA);
            GameGlobals.lstHighscoresHard.Add(highscoreDATA);
            GameGlobals.lstHighscoresExpert.Add(highscoreDATA);

            highscoreDATA = new Highscore();
            highscoreDATA.PlayerName = "Linus"; highscoreDATA.Score = 3;
            GameGlobals.lstHighscores.Add(highscoreDATA);
            GameGlobals.lstHighscoresEasy.Add(highscoreDATA);
            GameGlobals.lstHighscoresMedium.Add(highscoreDATA);
            GameGlobals.lstHighscoresHard.Add(highscoreDATA);
            GameGlobals.lstHighscoresExpert.Add(highscoreDATA);

            highscoreDATA = new Highscore();
            highscoreDATA.PlayerName = "Richard"; highscoreDATA.Score = 2;
            GameGlobals.lstHighscores.Add(highscoreDATA);
            GameGlobals.lstHighscoresEasy.Add(highscoreDATA);
            GameGlobals.lstHighscoresMedium.Add(highscoreDATA);
            GameGlobals.lstHighscoresHard.Add(highscoreDATA);
            GameGlobals.lstHighscoresExpert.Add(highscoreDATA);

            highscoreDATA = new Highscore();
            highscoreDATA.PlayerName = "Tsutomu"; highscoreDATA.Score = 1;
            GameGlobals.lstHighscores.Add(highscoreDATA);
            GameGlobals.lstHighscoresEasy.Add(highscoreDATA);
            GameGlobals.lstHighscoresMedium.Add(highscoreDATA);
            GameGlobals.lstHighscoresHard.Add(highscoreDATA);
            GameGlobals.lstHighscoresExpert.Add(highscoreDATA);

        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// game-specific content.
        /// </summary>
        protected override void UnloadContent()
        {

            // Unloads only assets loaded through the shared content manager; BackgroundScreen and
            // ControlsScreen use managers of their own and free them in their own UnloadContent.
            GameGlobals.content.Unload();     
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Clearing to black first means anything drawn at reduced brightness or alpha, such as
            // a fading backdrop, blends toward black.
            graphics.GraphicsDevice.Clear(Color.Black);


            // base.Draw draws the registered components, so the screen manager's screens appear
            // over the cleared buffer.
            base.Draw(gameTime);
        }


    }
}
