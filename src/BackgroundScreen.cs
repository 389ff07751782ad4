/*
 * Draws the menu backdrop: a star texture stretched over the whole viewport, a title centered near
 * the top, and a planet, starbase and mothership sprite that each drift in a straight line and
 * pick a new random heading after a set number of updates. LoadContent must run before Update or
 * Draw, since it loads the textures and sets the starting positions and headings that both read.
 * Update moves each position one step along its heading per call and counts those calls per
 * object. Draw reads the positions, so drift speed depends on how often Update is called, not on
 * elapsed time.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace LanroTor
{
    /// <summary>
    /// A screen that draws the starfield background with slowly drifting
    /// objects and the title.
    /// </summary>
    internal class BackgroundScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Owned by this screen alone, so UnloadContent releases only the textures loaded here and
        /// leaves the game's shared content manager alone.
        /// </summary>
        Microsoft.Xna.Framework.Content.ContentManager content;

        Texture2D backgroundTexture;

        Texture2D texExtraLargePlanet;
        Texture2D texStarbase;
        Texture2D texShip;
        Texture2D texTitle;
        Texture2D texMothership;

        Rectangle rectExtralargePlanet;
        Rectangle rectStarbase;
        Rectangle rectShip;
        Rectangle rectTitle;
        Rectangle rectMothership;

        /// <summary>
        /// Top-left corners in pixels, kept as floats so steps of a tenth of a pixel or less per
        /// update add up instead of being rounded away.
        /// </summary>
        Vector2 posPlanet;
        Vector2 posStarbase;
        Vector2 posShip;
        Vector2 posMothership;


        /// <summary>
        /// Updates made since each object last chose a heading; each is compared against the
        /// matching max-move value below.
        /// </summary>
        int planetMove = 0;
        int starbaseMove = 0;
        int shipMove = 0;
        int mothershipMove=0;

        int planetTimeCount = 0;
        int starbaseTimeCount = 0;
        int shipTimeCount = 0;
        int mothershipTimeCount = 0;        

        /// <summary>
        /// Number of updates an object keeps one heading. The counter is tested with greater-than
        /// after it is incremented, so a limit of 1000 triggers the reset on the 1001st update.
        /// </summary>
        int planetMaxMove = 1000;
        int planetMoveSpeed = 4;
        int starbaseMaxMove = 1000;
        int starbaseMoveSpeed = 3;
        int shipMaxMove = 5000;
        int shipMoveSpeed = 2;
        int mothershipMaxMove = 1000;
        int mothershipMoveSpeed = 2;


        /// <summary>
        /// Per-update step in pixels on each axis, with each component in the range -0.1 to 0.1;
        /// zero until LoadContent picks the first heading.
        /// </summary>
        Vector2 planetMoveDirection = Vector2.Zero;
        Vector2 starbaseMoveDirection = Vector2.Zero;
        Vector2 shipMoveDirection = Vector2.Zero;
        Vector2 mothershipMoveDirection = Vector2.Zero;

        #endregion


        #region Initialization


        public BackgroundScreen()
        {
            // Half a second to fade in and out; Draw turns the resulting transition alpha into the
            // backdrop's brightness.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        #endregion

        #region Draw

        public override void LoadContent()
        {
            // Created only on the first load, so a later LoadContent call reuses the same manager.
            // It reads the game's services through ScreenManager, which must already be assigned
            // when this runs.
            if (content == null)
                content = new Microsoft.Xna.Framework.Content.ContentManager((this.ScreenManager.Game).Services, "Content");


            backgroundTexture = content.Load<Texture2D>("Textures/B1_stars");
            texExtraLargePlanet = content.Load<Texture2D>("Textures/extralargeplanet");
            texStarbase = content.Load<Texture2D>("Textures/epsilonbase");
            texTitle = content.Load<Texture2D>("Textures/epsilontitle");
            texShip = content.Load<Texture2D>("Textures/classbship");
            texMothership = content.Load<Texture2D>("Textures/mothership");

            rectExtralargePlanet = new Rectangle(100, 400, texExtraLargePlanet.Width, texExtraLargePlanet.Height);
            rectMothership = new Rectangle(1000, 200, texMothership.Width, texMothership.Height);
            rectShip = new Rectangle(800, 300, texShip.Width, texShip.Height);
            rectStarbase = new Rectangle(600,400, texStarbase.Width, texStarbase.Height);
            // Centers the title on the 1280-pixel-wide back buffer that Game1 requests: a
            // 600-pixel-wide title starts at x = 640 - 300 = 340. Its top edge sits at the
            // safe-zone margin.
            rectTitle = new Rectangle(1280 / 2 - texTitle.Width / 2, GameGlobals.safezoneY, texTitle.Width, texTitle.Height);


            // Starting corners for the drifting sprites; Draw places the mothership, planet and
            // starbase from these vectors, not from the rectangles above.
            posMothership = new Vector2(500,200);
            posShip = new Vector2(800, 300);
            posPlanet = new Vector2(100, 400);
            posStarbase = new Vector2(600, 150);

            // Lerp maps a random value in [0, 1) onto [-0.1, 0.1): a draw of 0.75 gives -0.1 +
            // 0.75 × 0.2 = 0.05 pixels per update. X and Y are drawn separately, so both direction
            // and speed vary.
            starbaseMoveDirection.X = MathHelper.Lerp(-0.1f, 0.1f, (float)GameGlobals.randomGen.NextDouble());
            starbaseMoveDirection.Y = MathHelper.Lerp(-0.1f, 0.1f, (float)GameGlobals.randomGen.NextDouble());

            planetMoveDirection.X = MathHelper.Lerp(-0.1f, 0.1f, (float)GameGlobals.randomGen.NextDouble());
            planetMoveDirection.Y = MathHelper.Lerp(-0.1f, 0.1f, (float)GameGlobals.randomGen.NextDouble());

            shipMoveDirection.X = MathHelper.Lerp(-0.1f, 0.1f, (float)GameGlobals.randomGen.NextDouble());
            shipMoveDirection.Y = MathHelper.Lerp(-0.1f, 0.1f, (float)GameGlobals.randomGen.NextDouble());

            mothershipMoveDirection.X = MathHelper.Lerp(-0.1f, 0.1f, (float)GameGlobals.randomGen.NextDouble());
            mothershipMoveDirection.Y = MathHelper.Lerp(-0.1f, 0.1f, (float)GameGlobals.randomGen.NextDouble());

        }


        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
        
        }


        /// <summary>
        /// Updates the background screen. Unlike most screens, this should not
        /// transition off even if it has been covered by another screen: it is
        /// supposed to be covered, after all! This overload forces the
        /// coveredByOtherScreen parameter to false in order to stop the base
        /// Update method wanting to transition off.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, false);
            planetTimeCount++;
            shipTimeCount++;
            starbaseTimeCount++;
            mothershipTimeCount++;

            // One step along the current heading; over a full heading of 1001 updates the planet
            // moves at most about 100 pixels per axis (0.1 × 1001).
            posPlanet.X += planetMoveDirection.X;
            posPlanet.Y += planetMoveDirection.Y;

            planetMove+=1;
            // Past the limit the count restarts at zero and a new random heading replaces the old
            // one, so the sprite turns at once rather than easing into the new direction.
            if (planetMove > planetMaxMove)
            {
                planetMove = 0;
                planetMoveDirection.X = MathHelper.Lerp(-0.1f, 0.1f, (float)GameGlobals.randomGen.NextDouble());
                planetMoveDirection.Y = MathHelper.Lerp(-0.1f, 0.1f, (float)GameGlobals.randomGen.NextDouble());
            }




            // The ship follows the same scheme with a limit of 5000, so it keeps each heading five
            // times as long as the others.
            posShip.X += shipMoveDirection.X;
            posShip.Y += shipMoveDirection.Y;

            shipMove+=1;
            if (shipMove > shipMaxMove)
            {
                shipMove = 0;
                shipMoveDirection.X = MathHelper.Lerp(-0.1f, 0.1f, (float)GameGlobals.randomGen.NextDouble());
                shipMoveDirection.Y = MathHelper.Lerp(-0.1f, 0.1f, (float)GameGlobals.randomGen.NextDouble());
            }

            // The starbase uses the same scheme and limit as the planet.
            posStarbase.X += starbaseMoveDirection.X;
            posStarbase.Y += starbaseMoveDirection.Y;

            starbaseMove+=1;
            if (starbaseMove > starbaseMaxMove)
            {
                starbaseMove = 0;
                starbaseMoveDirection.X = MathHelper.Lerp(-0.1f, 0.1f, (float)GameGlobals.randomGen.NextDouble());
                starbaseMoveDirection.Y = MathHelper.Lerp(-0.1f, 0.1f, (float)GameGlobals.randomGen.NextDouble());
            }


            mothershipTimeCount = 0;

            posMothership.X += mothershipMoveDirection.X;
            posMothership.Y += mothershipMoveDirection.Y;

            mothershipMove += 1;
            if (mothershipMove > mothershipMaxMove)
            {
                mothershipMove = 0;
                mothershipMoveDirection.X = MathHelper.Lerp(-0.1f, 0.1f, (float)GameGlobals.randomGen.NextDouble());
                mothershipMoveDirection.Y = MathHelper.Lerp(-0.1f, 0.1f, (float)GameGlobals.randomGen.NextDouble());
            }



        }

        /// <summary>
        /// Draws the background screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            // Spans the current viewport, so the star texture is stretched to whatever size the
            // viewport has.
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            // Using the transition alpha for all three color channels scales the backdrop's
            // brightness, so lower values darken it toward the black the game clears to rather
            // than making it see-through.
            byte fade = TransitionAlpha;

            spriteBatch.Begin();


            // Fill the screen with the background texture
            spriteBatch.Draw(backgroundTexture, fullscreen, new Color(fade, fade, fade));

            // SpriteBatch.Begin with no arguments draws in call order, so later sprites cover
            // earlier ones: the title is on top and the mothership lowest of these four. These are
            // tinted white and do not fade with the backdrop.
            spriteBatch.Draw(texMothership, posMothership, Color.White);
            spriteBatch.Draw(texExtraLargePlanet, posPlanet, Color.White);
            spriteBatch.Draw(texStarbase, posStarbase, Color.White);
            spriteBatch.Draw(texTitle, rectTitle, Color.White);

            spriteBatch.End();


        }




        #endregion
    }

}
