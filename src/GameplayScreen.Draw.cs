/*
 * Renders the gameplay screen every frame and holds the helpers for sign-in checks, network
 * session events and board setup. Draw clears the device, aims the camera from Position toward
 * GameGlobals.Interest and draws a rotated skybox. It then branches on
 * GameGlobals.currentGameState: the title screen, the setup and pause layouts, or the playing
 * layout, each drawing 3D models first and sprite-batch overlays after them. ResetBoard refills
 * each player's chip and node counts, places the four controllers' players at fixed grid
 * coordinates and then calls SetConnections. SetConnections asks GetConnection to accept random
 * node indices for each player in turn. HookSessionEvents routes session and sign-in events to
 * handlers that mainly call networkSession.Update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace LanroTor
{
    partial class GameplayScreen : GameScreen
    {
       
        /// <summary>
        /// Draws one frame. The order is skybox, then 3D models for the current state, then 2D
        /// sprites. SpriteBatch.Begin in this XNA render-state model turns on alpha blending and
        /// turns off the depth buffer, which is why the 3D render states are set again before any
        /// model draw that follows sprite work. Any state not named in the switch gets only the
        /// skybox and base.Draw.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Clear resets the colour, depth and stencil buffers, so every depth test this frame
            // starts from an empty depth buffer. The four states that follow are the opaque 3D
            // defaults that the model draws further down expect.
            ScreenManager.GraphicsDevice.Clear(Color.Black);
            ScreenManager.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            ScreenManager.GraphicsDevice.RenderState.DepthBufferEnable = true;
            ScreenManager.GraphicsDevice.RenderState.DepthBufferWriteEnable = true ;
            ScreenManager.GraphicsDevice.RenderState.CullMode = Microsoft.Xna.Framework.Graphics.CullMode.CullCounterClockwiseFace;

            // Counts Draw calls rather than Update calls, so its rate follows the rendered frame
            // rate.
            TotalElapsedFrames++;
            
            // The camera sits at this screen's Position and looks at the shared interest point,
            // with +Y as up. ComputeViewAndProjection runs after View is assigned so that whatever
            // it derives uses this frame's camera.
            GameGlobals.SASData.View = Matrix.CreateLookAt(Position,GameGlobals.Interest, Vector3.Up);
            GameGlobals.SASData.ComputeViewAndProjection();



            // The skybox rotations are stored in degrees and converted here. XNA matrices multiply
            // row vectors, so the X rotation is applied before the Y rotation. For example,
            // skyboxRotationX = 90 and skyboxRotationY = 0 turn the box a quarter turn about X
            // only.
            tmpMatrix = Matrix.CreateRotationX(MathHelper.ToRadians(skyboxRotationX)) * Matrix.CreateRotationY(MathHelper.ToRadians(skyboxRotationY));
            // The effect and its first pass must be begun before skybox.Render. The parameters are
            // set inside the pass, so CommitChanges is needed to push them to the device before
            // drawing.
            effectSkybox.Begin();
            effectSkybox.Techniques[0].Passes[0].Begin();
            paramWorld.SetValue(tmpMatrix);
            paramView.SetValue(GameGlobals.SASData.View);
            paramProjection.SetValue(GameGlobals.SASData.Projection);
            paramDiffuseTexture.SetValue(skyBoxTexture);
            effectSkybox.CommitChanges();
            // Culling is turned off so the faces of the box are drawn no matter which way they
            // wind as seen from inside. Depth writes are turned off so the skybox leaves the depth
            // buffer at its cleared value and every model drawn later passes the depth test
            // against it.
            ScreenManager.GraphicsDevice.RenderState.CullMode = Microsoft.Xna.Framework.Graphics.CullMode.None;
            ScreenManager.GraphicsDevice.RenderState.DepthBufferWriteEnable = false;
            skybox.Render(ScreenManager.GraphicsDevice);
            // Restores depth writes and counter-clockwise culling before the pass ends, so the
            // models drawn below get the normal opaque setup.
            ScreenManager.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
            ScreenManager.GraphicsDevice.RenderState.CullMode = Microsoft.Xna.Framework.Graphics.CullMode.CullCounterClockwiseFace;
            effectSkybox.Techniques[0].Passes[0].End();
            effectSkybox.End();

            
            
            // Picks what to draw on top of the skybox from the shared game state. Setup and Pause
            // share one case, and Playing and CheckForHighscores share another.
            switch (GameGlobals.currentGameState)
            {
                // The title screen is drawn as sprites first. The board and controller models are
                // drawn afterwards only while the board is transitioning off, so during that
                // transition they appear over the title image.
                case GameEnums.GameState.StartScreen:

                    spriteBatch.Begin();
                    spriteBatch.Draw(texTitleScreen, posTitleScreen, Color.White);

                    // The press-start prompt is centred on posPressStart by the shared helper, in
                    // the selected-text colour.
                    GameGlobals.DrawCenteredText(spriteBatch, Font, strPressStart, posPressStart, GameGlobals.colorDefaultSelectedText);

                    spriteBatch.End();

                    if (mdlGameBoard.TransitionOff) //boards/controllers will all be together during transition
                    {
                        // The sprite batch has just changed blending and depth state, so the
                        // opaque 3D states are restored before the models are drawn.
                        ScreenManager.GraphicsDevice.RenderState.AlphaBlendEnable = false;
                        ScreenManager.GraphicsDevice.RenderState.DepthBufferEnable = true;
                        ScreenManager.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
                        ScreenManager.GraphicsDevice.RenderState.CullMode = Microsoft.Xna.Framework.Graphics.CullMode.CullCounterClockwiseFace;

                        mdlGameBoard.Draw(gameTime);
                        mdlController1.Draw(gameTime);
                        mdlController2.Draw(gameTime);
                        mdlController3.Draw(gameTime);
                        mdlController4.Draw(gameTime);

                    }

                    break;
                // Setup and Pause draw the same board, controllers and player panels. Pause also
                // draws the pieces and connections, and the controller-4 block draws a different
                // menu in each state.
                case GameEnums.GameState.SetupScreen:
                case GameEnums.GameState.PauseScreen:

                    // Re-applies the opaque 3D states before the models. The skybox code above
                    // already restored them, but setting them here keeps this case independent of
                    // that code.
                    ScreenManager.GraphicsDevice.RenderState.AlphaBlendEnable = false;
                    ScreenManager.GraphicsDevice.RenderState.DepthBufferEnable = true;
                    ScreenManager.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
                    ScreenManager.GraphicsDevice.RenderState.CullMode = Microsoft.Xna.Framework.Graphics.CullMode.CullCounterClockwiseFace;

                    mdlGameBoard.Draw(gameTime);
                    mdlController1.Draw(gameTime);
                    mdlController2.Draw(gameTime);
                    mdlController3.Draw(gameTime);
                    mdlController4.Draw(gameTime);

                    // Paused, the pieces and connections are drawn on the setup layout.
                    if(GameGlobals.currentGameState == GameEnums.GameState.PauseScreen)
                    {

                        // Walks every cell of the GameBoardSizeX by GameBoardSizeY grid, so
                        // gameboard must be at least that large and each cell's piece must be
                        // non-null.
                        for (int cx = 0; cx < GameGlobals.GameBoardSizeX; cx++)
                        {
                            for (int i = 0; i < GameGlobals.GameBoardSizeY; i++)
                            {
                                gameboard[cx, i].piece.Draw(gameTime);
                            }
                        }
                        // Every stored connection sprite is drawn. An empty nodeConnections list
                        // simply draws none.
                        for (int i = 0; i < nodeConnections.Count; i++)
                        {
                            nodeConnections[i].gsprite.Draw(gameTime);
                        }
                    }



                    // A single sprite batch holds all four player panels and the menu. Sprites
                    // drawn later in the batch appear over earlier ones.
                    spriteBatch.Begin();
                    // A player's panel stays hidden while that controller's model is still
                    // transitioning on. The panel is the screen texture tinted in the player's
                    // colour, the player picture, the info background tinted in colorBackground,
                    // the X-button icon and the player's info text.
                    if (!mdlController1.TransitionOn)
                    {
                        spriteBatch.Draw(texScreen, GameGlobals.players[(int)Controllers.player1].posPlayerScreen, GameGlobals.players[(int)Controllers.player1].colorPlayer);
                        spriteBatch.Draw(texScreen, GameGlobals.players[(int)Controllers.player1].posPlayerScreen, GameGlobals.players[(int)Controllers.player1].colorPlayer);
                        spriteBatch.Draw(GameGlobals.players[(int)Controllers.player1].picture, GameGlobals.players[(int)Controllers.player1].posPlayer, Color.White);

                        spriteBatch.Draw(texBackground, GameGlobals.players[(int)Controllers.player1].recPlayerInfoBackground, GameGlobals.colorBackground);

                        spriteBatch.Draw(texButtonX, GameGlobals.players[(int)Controllers.player1].posPlayerInfoStart, Color.White);
                        spriteBatch.DrawString(fontInfo, GameGlobals.players[(int)Controllers.player1].PlayerInfoText, GameGlobals.players[(int)Controllers.player1].posPlayerInfoText, GameGlobals.colorDefaultSelectedText);
                        
                    }
                    // Same panel as player 1, placed using player 2's stored positions.
                    if (!mdlController2.TransitionOn)
                    {
                        spriteBatch.Draw(texScreen, GameGlobals.players[(int)Controllers.player2].posPlayerScreen, GameGlobals.players[(int)Controllers.player2].colorPlayer);
                        spriteBatch.Draw(texScreen, GameGlobals.players[(int)Controllers.player2].posPlayerScreen, GameGlobals.players[(int)Controllers.player2].colorPlayer);
                        spriteBatch.Draw(GameGlobals.players[(int)Controllers.player2].picture, GameGlobals.players[(int)Controllers.player2].posPlayer, Color.White);
                        spriteBatch.Draw(texBackground, GameGlobals.players[(int)Controllers.player2].recPlayerInfoBackground, GameGlobals.colorBackground);

                        spriteBatch.Draw(texButtonX, GameGlobals.players[(int)Controllers.player2].posPlayerInfoStart, Color.White);
                        spriteBatch.DrawString(fontInfo, GameGlobals.players[(int)Controllers.player2].PlayerInfoText, GameGlobals.players[(int)Controllers.player2].posPlayerInfoText, GameGlobals.colorDefaultSelectedText);
                        
                    }
                    // Same panel, placed using player 3's stored positions.
                    if (!mdlController3.TransitionOn)
                    {
                        spriteBatch.Draw(texScreen, GameGlobals.players[(int)Controllers.player3].posPlayerScreen, GameGlobals.players[(int)Controllers.player3].colorPlayer);
                        spriteBatch.Draw(texScreen, GameGlobals.players[(int)Controllers.player3].posPlayerScreen, GameGlobals.players[(int)Controllers.player3].colorPlayer);
                        spriteBatch.Draw(GameGlobals.players[(int)Controllers.player3].picture, GameGlobals.players[(int)Controllers.player3].posPlayer, Color.White);
                        spriteBatch.Draw(texBackground, GameGlobals.players[(int)Controllers.player3].recPlayerInfoBackground, GameGlobals.colorBackground);

                        spriteBatch.Draw(texButtonX, GameGlobals.players[(int)Controllers.player3].posPlayerInfoStart, Color.White);
                        spriteBatch.DrawString(fontInfo, GameGlobals.players[(int)Controllers.player3].PlayerInfoText, GameGlobals.players[(int)Controllers.player3].posPlayerInfoText, GameGlobals.colorDefaultSelectedText);
                        
                    }
                    // Same panel for player 4. This block also contains the menu, so the setup and
                    // pause menus are hidden while controller 4 is transitioning on.
                    if (!mdlController4.TransitionOn)
                    {
                        spriteBatch.Draw(texScreen, GameGlobals.players[(int)Controllers.player4].posPlayerScreen, GameGlobals.players[(int)Controllers.player4].colorPlayer);
                        spriteBatch.Draw(texScreen, GameGlobals.players[(int)Controllers.player4].posPlayerScreen, GameGlobals.players[(int)Controllers.player4].colorPlayer);
                        spriteBatch.Draw(GameGlobals.players[(int)Controllers.player4].picture, GameGlobals.players[(int)Controllers.player4].posPlayer, Color.White);
                        spriteBatch.Draw(texBackground, GameGlobals.players[(int)Controllers.player4].recPlayerInfoBackground, GameGlobals.colorBackground);

                        spriteBatch.Draw(texButtonX, GameGlobals.players[(int)Controllers.player4].posPlayerInfoStart, Color.White);
                        spriteBatch.DrawString(fontInfo, GameGlobals.players[(int)Controllers.player4].PlayerInfoText, GameGlobals.players[(int)Controllers.player4].posPlayerInfoText, GameGlobals.colorDefaultSelectedText);

                        if (GameGlobals.currentGameState == GameEnums.GameState.SetupScreen)
                        {
                            // Buttons stack downward from posMenuButtonStart, and each label is
                            // centred on its button's centre. With a 200x50 button at (100, 300),
                            // the first label is centred at (200, 325). Width / 2 and Height / 2
                            // are integer divisions, so an odd width such as 201 gives 100.
                            posTmpV2 = posMenuButtonStart;
                            posTmpV2b = new Vector2(posTmpV2.X + texButton.Width / 2, posTmpV2.Y + texButton.Height / 2);
                            for (int i = 0; i < GameGlobals.arrMainMenuItems.Length; i++)
                            {
                                spriteBatch.Draw(texButton, posTmpV2, Color.White);
                                // Only the entry at mainMenuIndex gets the selected colour. An
                                // index outside the array highlights nothing.
                                if(mainMenuIndex == i)
                                {
                                    GameGlobals.DrawCenteredText(spriteBatch, Font, GameGlobals.arrMainMenuItems[i], posTmpV2b, GameGlobals.colorDefaultSelectedText);
                                }
                                else
                                {
                                    GameGlobals.DrawCenteredText(spriteBatch, Font, GameGlobals.arrMainMenuItems[i], posTmpV2b, GameGlobals.colorDefaultText);
                                }
                                // Both the button corner and the label centre move down by one
                                // button height plus ButtonGap. With a height of 50 and a gap of
                                // 10, the second button starts at y = 360.
                                posTmpV2.Y += texButton.Height + GameGlobals.ButtonGap;
                                posTmpV2b.Y += texButton.Height + GameGlobals.ButtonGap;
                                
                            }

                        }
                        else if (GameGlobals.currentGameState == GameEnums.GameState.PauseScreen)
                        {
                            // Same vertical layout as the setup menu, using the pause items and
                            // pauseMenuIndex.
                            posTmpV2 = posMenuButtonStart;
                            posTmpV2b = new Vector2(posTmpV2.X + texButton.Width / 2, posTmpV2.Y + texButton.Height / 2);
                            for (int i = 0; i < GameGlobals.arrPauseMenuItems.Length; i++)
                            {
                                spriteBatch.Draw(texButton, posTmpV2, Color.White);
                                if (pauseMenuIndex == i)
                                {
                                    GameGlobals.DrawCenteredText(spriteBatch, Font, GameGlobals.arrPauseMenuItems[i], posTmpV2b, GameGlobals.colorDefaultSelectedText);
                                }
                                else
                                {
                                    GameGlobals.DrawCenteredText(spriteBatch, Font, GameGlobals.arrPauseMenuItems[i], posTmpV2b, GameGlobals.colorDefaultText);
                                }
                                posTmpV2.Y += texButton.Height + GameGlobals.ButtonGap;
                                posTmpV2b.Y += texButton.Height + GameGlobals.ButtonGap;

                            }


                        }
                    }

                    // Ends the batch for the setup and pause layouts. The sprites are submitted
                    // here, after all the 3D drawing in this case.
                    spriteBatch.End();

                    break;

                // Playing and score-checking states share one layout, with the board, pieces and
                // player panels visible behind whatever is drawn later.
                case GameEnums.GameState.Playing:
                case GameEnums.GameState.CheckForHighscores:


                    // The board, controllers, every grid piece and every connection are drawn as
                    // opaque 3D first, so the player panels, countdown and cursors appear over
                    // them.
                    ScreenManager.GraphicsDevice.RenderState.AlphaBlendEnable = false;
                    ScreenManager.GraphicsDevice.RenderState.DepthBufferEnable = true;
                    ScreenManager.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
                    ScreenManager.GraphicsDevice.RenderState.CullMode = Microsoft.Xna.Framework.Graphics.CullMode.CullCounterClockwiseFace;

                    mdlGameBoard.Draw(gameTime);
                    mdlController1.Draw(gameTime);
                    mdlController2.Draw(gameTime);
                    mdlController3.Draw(gameTime);
                    mdlController4.Draw(gameTime);

                    for (int cx = 0; cx < GameGlobals.GameBoardSizeX; cx++)
                    {
                        for (int i = 0; i < GameGlobals.GameBoardSizeY; i++)
                        {
                            gameboard[cx, i].piece.Draw(gameTime);
                        }
                    }
                    for (int i = 0; i < nodeConnections.Count; i++)
                    {
                        nodeConnections[i].gsprite.Draw(gameTime);
                    }



                    spriteBatch.Begin();
                    // A panel is drawn only when its controller has finished transitioning on and
                    // the mode allows it. In Survival every player's panel shows; in Elimination
                    // only a player who is not Eliminated shows. Any other gameMode value shows no
                    // panels.
                    if ((!mdlController1.TransitionOn) && ((GameGlobals.gameMode == GameEnums.GameType.Elimination && !GameGlobals.players[(int)Controllers.player1].Eliminated) || GameGlobals.gameMode == GameEnums.GameType.Survival))
                    {
                        spriteBatch.Draw(texScreen ,GameGlobals.players[(int)Controllers.player1].posPlayerScreen, GameGlobals.players[(int)Controllers.player1].colorPlayer);
                        spriteBatch.Draw(texScreen, GameGlobals.players[(int)Controllers.player1].posPlayerScreen, GameGlobals.players[(int)Controllers.player1].colorPlayer);
                        spriteBatch.Draw(GameGlobals.players[(int)Controllers.player1].picture, GameGlobals.players[(int)Controllers.player1].posPlayer,Color.White);
                        spriteBatch.Draw(texBackground, GameGlobals.players[(int)Controllers.player1].recPlayerInfoBackground, GameGlobals.colorBackground);
                        // The chip row starts at the left edge of the info background, half the
                        // texBackground texture's height below its top. The offset uses the
                        // texture's height, not the rectangle's.
                        posTmpV2.X = GameGlobals.players[(int)Controllers.player1].recPlayerInfoBackground.X ;
                        posTmpV2.Y = GameGlobals.players[(int)Controllers.player1].recPlayerInfoBackground.Y + texBackground.Height / 2;
                        // One chip sprite per remaining chip, each shifted right by the chip width
                        // plus 2 pixels. With 16-pixel chips and 3 chips left, they sit at X, X+18
                        // and X+36. Zero chips draws nothing.
                        for (int i = 0; i < GameGlobals.players[(int)Controllers.player1].chipsLeft; i++)
                        {
                            spriteBatch.Draw(texLightGreen, posTmpV2, Color.White);
                            posTmpV2.X += (texLightGreen.Width + 2);
                        }
                        // Strike marks stack downward from posStrikeStart, each texStrike.Height
                        // below the previous one with no gap.
                        posTmpV2.X = GameGlobals.players[(int)Controllers.player1].posStrikeStart.X ;
                        posTmpV2.Y = GameGlobals.players[(int)Controllers.player1].posStrikeStart.Y ;
                        for (int i = 0; i < GameGlobals.players[(int)Controllers.player1].Strikes; i++)
                        {
                            spriteBatch.Draw(texStrike, posTmpV2, Color.White);
                            posTmpV2.Y += (texStrike.Height );
                        }
                        spriteBatch.Draw(texScoreBox, GameGlobals.players[(int)Controllers.player1].posPlayerScore,Color.White);
                        // The score is drawn as text centred on posPlayerScoreText, in the
                        // player's colour, over the score box.
                        GameGlobals.DrawCenteredText(spriteBatch, fontInfo, GameGlobals.players[(int)Controllers.player1].Score.ToString(), GameGlobals.players[(int)Controllers.player1].posPlayerScoreText, GameGlobals.players[(int)Controllers.player1].colorPlayer);

                        // A player with no chips left shows one frame of the waiting animation,
                        // chosen by frameRectangle as the source rectangle, next to a "waiting"
                        // label in the info area.
                        if (GameGlobals.players[(int)Controllers.player1].chipsLeft == 0)
                        {
                            spriteBatch.Draw(texWaitingAnimation,GameGlobals.players[(int)Controllers.player1].posPlayerInfoStart,GameGlobals.players[(int)Controllers.player1].frameRectangle ,Color.White);
                            spriteBatch.DrawString(fontInfo,"waiting",GameGlobals.players[(int)Controllers.player1].posPlayerInfoText,GameGlobals.colorDefaultSelectedText);
                        }

                    }
                    // Same panel logic as player 1; only the chip texture differs. The chip
                    // spacing still uses texLightGreen's width.
                    if ((!mdlController2.TransitionOn) && ((GameGlobals.gameMode == GameEnums.GameType.Elimination && !GameGlobals.players[(int)Controllers.player2].Eliminated) || GameGlobals.gameMode == GameEnums.GameType.Survival))
                    {
                        spriteBatch.Draw(texScreen, GameGlobals.players[(int)Controllers.player2].posPlayerScreen,GameGlobals.players[(int)Controllers.player2].colorPlayer);
                        spriteBatch.Draw(texScreen, GameGlobals.players[(int)Controllers.player2].posPlayerScreen, GameGlobals.players[(int)Controllers.player2].colorPlayer);
                        spriteBatch.Draw(GameGlobals.players[(int)Controllers.player2].picture, GameGlobals.players[(int)Controllers.player2].posPlayer, Color.White);
                        spriteBatch.Draw(texBackground, GameGlobals.players[(int)Controllers.player2].recPlayerInfoBackground, GameGlobals.colorBackground);
                        posTmpV2.X = GameGlobals.players[(int)Controllers.player2].recPlayerInfoBackground.X ;
                        posTmpV2.Y = GameGlobals.players[(int)Controllers.player2].recPlayerInfoBackground.Y + texBackground.Height / 2;
                        for (int i = 0; i < GameGlobals.players[(int)Controllers.player2].chipsLeft; i++)
                        {
                            spriteBatch.Draw(texLightRed, posTmpV2, Color.White);
                            posTmpV2.X += (texLightGreen.Width + 2);
                        }
                        posTmpV2.X = GameGlobals.players[(int)Controllers.player2].posStrikeStart.X ;
                        posTmpV2.Y = GameGlobals.players[(int)Controllers.player2].posStrikeStart.Y;
                        for (int i = 0; i < GameGlobals.players[(int)Controllers.player2].Strikes; i++)
                        {
                            spriteBatch.Draw(texStrike, posTmpV2, Color.White);
                            posTmpV2.Y += (texStrike.Height);
                        }
                        spriteBatch.Draw(texScoreBox, GameGlobals.players[(int)Controllers.player2].posPlayerScore,Color.White);
                        GameGlobals.DrawCenteredText(spriteBatch, fontInfo, GameGlobals.players[(int)Controllers.player2].Score.ToString(), GameGlobals.players[(int)Controllers.player2].posPlayerScoreText, GameGlobals.players[(int)Controllers.player2].colorPlayer);
                        if (GameGlobals.players[(int)Controllers.player2].chipsLeft == 0)
                        {
                            spriteBatch.Draw(texWaitingAnimation, GameGlobals.players[(int)Controllers.player2].posPlayerInfoStart,GameGlobals.players[(int)Controllers.player2].frameRectangle, Color.White);
                            spriteBatch.DrawString(fontInfo, "waiting", GameGlobals.players[(int)Controllers.player2].posPlayerInfoText, GameGlobals.colorDefaultSelectedText);
                        }

                    }
                    // Same panel logic for player 3, with blue chips and the same
                    // texLightGreen-based spacing.
                    if ((!mdlController3.TransitionOn) && ((GameGlobals.gameMode == GameEnums.GameType.Elimination && !GameGlobals.players[(int)Controllers.player3].Eliminated) || GameGlobals.gameMode == GameEnums.GameType.Survival))
                    {
                        spriteBatch.Draw(texScreen, GameGlobals.players[(int)Controllers.player3].posPlayerScreen, GameGlobals.players[(int)Controllers.player3].colorPlayer);
                        spriteBatch.Draw(texScreen, GameGlobals.players[(int)Controllers.player3].posPlayerScreen, GameGlobals.players[(int)Controllers.player3].colorPlayer);
                        spriteBatch.Draw(GameGlobals.players[(int)Controllers.player3].picture, GameGlobals.players[(int)Controllers.player3].posPlayer, Color.White);
                        spriteBatch.Draw(texBackground, GameGlobals.players[(int)Controllers.player3].recPlayerInfoBackground, GameGlobals.colorBackground);
                        posTmpV2.X = GameGlobals.players[(int)Controllers.player3].recPlayerInfoBackground.X;
                        posTmpV2.Y = GameGlobals.players[(int)Controllers.player3].recPlayerInfoBackground.Y + texBackground.Height / 2;
                        for (int i = 0; i < GameGlobals.players[(int)Controllers.player3].chipsLeft; i++)
                        {
                            spriteBatch.Draw(texLightBlue, posTmpV2, Color.White);
                            posTmpV2.X += (texLightGreen.Width + 2);
                        }
                        posTmpV2.X = GameGlobals.players[(int)Controllers.player3].posStrikeStart.X ;
                        posTmpV2.Y = GameGlobals.players[(int)Controllers.player3].posStrikeStart.Y ;
                        for (int i = 0; i < GameGlobals.players[(int)Controllers.player3].Strikes; i++)
                        {
                            spriteBatch.Draw(texStrike, posTmpV2, Color.White);
                            posTmpV2.Y += (texStrike.Height);
                        }

                        spriteBatch.Draw(texScoreBox, GameGlobals.players[(int)Controllers.player3].posPlayerScore, Color.White);
                        GameGlobals.DrawCenteredText(spriteBatch, fontInfo, GameGlobals.players[(int)Controllers.player3].Score.ToString(), GameGlobals.players[(int)Controllers.player3].posPlayerScoreText, GameGlobals.players[(int)Controllers.player3].colorPlayer);
                        if (GameGlobals.players[(int)Controllers.player3].chipsLeft == 0)
                        {
                            spriteBatch.Draw(texWaitingAnimation, GameGlobals.players[(int)Controllers.player3].posPlayerInfoStart, GameGlobals.players[(int)Controllers.player3].frameRectangle, Color.White);
                            spriteBatch.DrawString(fontInfo, "waiting", GameGlobals.players[(int)Controllers.player3].posPlayerInfoText, GameGlobals.colorDefaultSelectedText);
                        }

                    }
                    // Same panel logic for player 4, with yellow chips. The chip loop starts on
                    // the same source line as the Y assignment.
                    if ((!mdlController4.TransitionOn) && ((GameGlobals.gameMode == GameEnums.GameType.Elimination && !GameGlobals.players[(int)Controllers.player4].Eliminated) || GameGlobals.gameMode == GameEnums.GameType.Survival))
                    {
                        spriteBatch.Draw(texScreen, GameGlobals.players[(int)Controllers.player4].posPlayerScreen, GameGlobals.players[(int)Controllers.player4].colorPlayer);
                        spriteBatch.Draw(texScreen, GameGlobals.players[(int)Controllers.player4].posPlayerScreen, GameGlobals.players[(int)Controllers.player4].colorPlayer);
                        spriteBatch.Draw(GameGlobals.players[(int)Controllers.player4].picture, GameGlobals.players[(int)Controllers.player4].posPlayer, Color.White);
                        spriteBatch.Draw(texBackground, GameGlobals.players[(int)Controllers.player4].recPlayerInfoBackground, GameGlobals.colorBackground);
                        posTmpV2.X = GameGlobals.players[(int)Controllers.player4].recPlayerInfoBackground.X;
                        posTmpV2.Y = GameGlobals.players[(int)Controllers.player4].recPlayerInfoBackground.Y + texBackground.Height / 2; for (int i = 0; i < GameGlobals.players[(int)Controllers.player4].chipsLeft; i++)
                        {
                            spriteBatch.Draw(texLightYellow, posTmpV2, Color.White);
                            posTmpV2.X += (texLightGreen.Width + 2);
                        }
                        posTmpV2.X = GameGlobals.players[(int)Controllers.player4].posStrikeStart.X  ;
                        posTmpV2.Y = GameGlobals.players[(int)Controllers.player4].posStrikeStart.Y ;
                        for (int i = 0; i < GameGlobals.players[(int)Controllers.player4].Strikes; i++)
                        {
                            spriteBatch.Draw(texStrike, posTmpV2, Color.White);
                            posTmpV2.Y += (texStrike.Height);
                        }

                        spriteBatch.Draw(texScoreBox, GameGlobals.players[(int)Controllers.player4].posPlayerScore, Color.White);
                        GameGlobals.DrawCenteredText(spriteBatch, fontInfo, GameGlobals.players[(int)Controllers.player4].Score.ToString(), GameGlobals.players[(int)Controllers.player4].posPlayerScoreText, GameGlobals.players[(int)Controllers.player4].colorPlayer);
                        if (GameGlobals.players[(int)Controllers.player4].chipsLeft == 0)
                        {
                            spriteBatch.Draw(texWaitingAnimation, GameGlobals.players[(int)Controllers.player4].posPlayerInfoStart, GameGlobals.players[(int)Controllers.player4].frameRectangle, Color.White);
                            spriteBatch.DrawString(fontInfo, "waiting", GameGlobals.players[(int)Controllers.player4].posPlayerInfoText, GameGlobals.colorDefaultSelectedText);
                        }
                    }
                    // While the level countdown runs, the countdown box and the number are shown
                    // and cursors are hidden. When LevelCountdown reaches 0 or below, "GO!"
                    // replaces the number, for example 3, 2, 1, GO!.
                    if (LevelCountdownStart)
                    {
                        spriteBatch.Draw(texCountdownBox, posCountdownBox, Color.White);
                        if (LevelCountdown > 0)
                        {
                            GameGlobals.DrawCenteredText(spriteBatch, fontLarge, LevelCountdown.ToString(), posCenterScreen, GameGlobals.colorDefaultText);
                        }
                        else
                        {
                            GameGlobals.DrawCenteredText(spriteBatch, fontLarge, "GO!", posCenterScreen, GameGlobals.colorDefaultText);
                        }
                    }
                    else
                    {
                        // Once the countdown is over, a cursor is drawn in the player's colour for
                        // every player, by list index, who still has chips and is not Eliminated.
                        // This check does not look at gameMode or at the controller transition.
                        for (int i = 0; i < GameGlobals.players.Count; i++)
                        {
                            if (GameGlobals.players[i].chipsLeft > 0 && !GameGlobals.players[i].Eliminated)
                            {
                                spriteBatch.Draw(texCursor, GameGlobals.players[i].posCursor, GameGlobals.players[i].colorPlayer);
                            }
                        }
                    }
                    // Ends the playing batch. Panels, countdown and cursors are all submitted
                    // together, over the 3D scene.
                    spriteBatch.End();



                    break;
            }
            

            // The base screen draw runs last, after this screen's content.
            base.Draw(gameTime);

        }
        #region InputHelpers
        /// <summary>
        /// Scans the currently signed-in gamers and returns true as soon as one uses the given
        /// controller index. It returns false when nobody is signed in or no gamer matches.
        /// </summary>
        private bool PlayerSignedIn(PlayerIndex player)
        {
            bool signedIn = false;
            for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
            {
                if (Gamer.SignedInGamers[i].PlayerIndex == player)
                {
                    signedIn = true;
                    break;
                }
            }
            return signedIn;
        }

        #endregion //InputHelpers

        #region NetworkHelpers
        /// <summary>
        /// Requires GameGlobals.networkSession to be non-null at call time. Each call adds one more
        /// subscription, so calling it twice makes every handler run twice per event. SignedIn and
        /// SignedOut are static events on SignedInGamer, so they fire for any profile change, not
        /// only for this session.
        /// </summary>
        private void HookSessionEvents()
        {
            GameGlobals.networkSession.GamerJoined += new EventHandler<GamerJoinedEventArgs>(networkSession_GamerJoined);
            GameGlobals.networkSession.GamerLeft += new EventHandler<GamerLeftEventArgs>(networkSession_GamerLeft);
            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(SignedInGamer_SignedIn);
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);
        }
        /// <summary>
        /// Handles a gamer joining the session.
        /// </summary>
        void networkSession_GamerJoined(object sender, GamerJoinedEventArgs e)
        {
            // Update the session so it tells windows live people have joined, allows
            // other players to join, and maintains a current list of gamers
            GameGlobals.networkSession.Update();
        }

        /// <summary>
        /// Handles a gamer leaving the session.
        /// </summary>
        void networkSession_GamerLeft(object sender, GamerLeftEventArgs e)
        {
            // Update the session so it tells windows live people have left, allows
            // other players to join, and maintains a current list of gamers
            GameGlobals.networkSession.Update();
        }

        /// <summary>
        /// Sign-outs can arrive when no session exists, so the session is updated only when one is
        /// present.
        /// </summary>
        void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            if (GameGlobals.networkSession != null)
            {
                GameGlobals.networkSession.Update();
            }
        }

        /// <summary>
        /// Dereferences networkSession without a null check, so a session must exist whenever a
        /// sign-in can arrive. Gamertags are compared against every local gamer, and one match is
        /// enough to skip adding the gamer.
        /// </summary>
        void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            // Check to see if the person is already a local gamer
            bool alreadyLocal = false;
            for (int i = 0; i < GameGlobals.networkSession.LocalGamers.Count; i++)
            {
                if (e.Gamer.Gamertag == GameGlobals.networkSession.LocalGamers[i].Gamertag)
                {
                    alreadyLocal = true;
                }
            }

            // If not already local, add them as a local gamer
            if (!alreadyLocal)
            {
                // Any exception from AddLocalGamer is swallowed, and the session update below
                // still runs either way.
                try
                {
                    GameGlobals.networkSession.AddLocalGamer(e.Gamer);
                }
                catch
                {
                    // A gamer can leave while querying for their interface options
                }
            }

            // Update the current network session
            GameGlobals.networkSession.Update();
        }
        /// <summary>
        /// Clear out all details about this board setup layout
        /// </summary>
        private void ClearBoard()
        {
            // Connections are removed first. Then every grid cell gets all four colour click flags
            // set to true, its light set to Empty, and its piece pointed back at mdlLight's model
            // asset.
            nodeConnections.Clear();
            for (int cx = 0; cx < GameGlobals.GameBoardSizeX; cx++)
            {
                for (int ix = 0; ix < GameGlobals.GameBoardSizeY; ix++)
                {
                    gameboard[cx, ix].greenClick = true;
                    gameboard[cx, ix].redClick = true;
                    gameboard[cx, ix].blueClick = true;
                    gameboard[cx, ix].yellowClick = true;
                    gameboard[cx, ix].light = GameEnums.PlayerColor.Empty;
                    gameboard[cx, ix].piece.modelAsset = mdlLight.modelAsset;
                }
            }
        }
        /// <summary>
        /// Reset gameboard layout based on whether we're playing Elimination or Survival
        /// </summary>
        private void ResetBoard()
        {
            // Every player is refilled to nChips chips and nNodes nodes, and FirstMove is set
            // again. In Elimination mode an eliminated player is marked done so they sit out. In
            // any other mode, or for a player still in, done is cleared.
            for (int i = 0; i < GameGlobals.players.Count; i++)
            {
                GameGlobals.players[i].chipsLeft = nChips;
                GameGlobals.players[i].nNodes = nNodes;
                if (GameGlobals.players[i].Eliminated && GameGlobals.gameMode == GameEnums.GameType.Elimination)
                {
                    GameGlobals.players[i].done = true;
                }
                else
                {
                    GameGlobals.players[i].done = false;
                }
                GameGlobals.players[i].FirstMove = true;

            }
            // Each controller's player is placed at a fixed cell: player 1 at (0,6), player 2 at
            // (6,6), player 3 at (0,0) and player 4 at (6,0). Each target is set equal to the
            // position, so no move is pending.
            GameGlobals.players[(int)Controllers.player1].locX = 0;
            GameGlobals.players[(int)Controllers.player1].locY = 6;
            GameGlobals.players[(int)Controllers.player1].locTargetX = GameGlobals.players[(int)Controllers.player1].locX;
            GameGlobals.players[(int)Controllers.player1].locTargetY = GameGlobals.players[(int)Controllers.player1].locY;
            GameGlobals.players[(int)Controllers.player2].locX = 6;
            GameGlobals.players[(int)Controllers.player2].locY = 6;
            GameGlobals.players[(int)Controllers.player2].locTargetX = GameGlobals.players[(int)Controllers.player2].locX;
            GameGlobals.players[(int)Controllers.player2].locTargetY = GameGlobals.players[(int)Controllers.player2].locY;
            GameGlobals.players[(int)Controllers.player3].locX = 0;
            GameGlobals.players[(int)Controllers.player3].locY = 0;
            GameGlobals.players[(int)Controllers.player3].locTargetX = GameGlobals.players[(int)Controllers.player3].locX;
            GameGlobals.players[(int)Controllers.player3].locTargetY = GameGlobals.players[(int)Controllers.player3].locY;
            GameGlobals.players[(int)Controllers.player4].locX = 6;
            GameGlobals.players[(int)Controllers.player4].locY = 0;
            GameGlobals.players[(int)Controllers.player4].locTargetX = GameGlobals.players[(int)Controllers.player4].locX;
            GameGlobals.players[(int)Controllers.player4].locTargetY = GameGlobals.players[(int)Controllers.player4].locY;

            // Runs after the loop above because SetConnections reads each player's freshly set
            // nNodes.
            SetConnections();
        }
        /// <summary>
        /// Set starting positions for players in the middle of the gameboard (nNodes random nodes)
        /// </summary>
        private void SetConnections()
        {
            // Runs nNodes rounds, and in each round every player in list order gets one accepted
            // node. With nNodes = 3 and four players, GetConnection must accept twelve times in
            // total.
            int nodeindex1 = 0;
            int nodeindex2 = 0;
            for (int i = 0; i < nNodes; i++)
            {
                for (int cx = 0; cx < GameGlobals.players.Count; cx++)
                {
                    // For the player's colour, collects the existing connections of that colour
                    // and takes the number still owed. For example, nNodes = 3 with one blue
                    // connection already stored gives 2. A colour not listed leaves nodeindex2 at
                    // its previous value.
                    switch (GameGlobals.players[cx].playercolor)
                    {
                        case GameEnums.PlayerColor.Blue:
                            lstTmpConnections = nodeConnections.FindAll(item => item.Color == GameEnums.PlayerColor.Blue);
                            nodeindex2 = GameGlobals.players[cx].nNodes - lstTmpConnections.Count;
                            
                            break;
                        case GameEnums.PlayerColor.Green:
                            lstTmpConnections = nodeConnections.FindAll(item => item.Color == GameEnums.PlayerColor.Green);
                            nodeindex2 = GameGlobals.players[cx].nNodes - lstTmpConnections.Count;
                            
                            break;
                        case GameEnums.PlayerColor.Red:
                            lstTmpConnections = nodeConnections.FindAll(item => item.Color == GameEnums.PlayerColor.Red);
                            nodeindex2 = GameGlobals.players[cx].nNodes - lstTmpConnections.Count;
                            
                            break;
                        case GameEnums.PlayerColor.Yellow:
                            lstTmpConnections = nodeConnections.FindAll(item => item.Color == GameEnums.PlayerColor.Yellow);
                            nodeindex2 = GameGlobals.players[cx].nNodes - lstTmpConnections.Count;
                            
                            break;
                    }
                    // Random.Next(nPieces) gives an index from 0 to nPieces - 1. The loop repeats
                    // until GetConnection accepts the index for this player's colour, so at least
                    // one acceptable index must exist or it never ends.
                    do
                    {
                        nodeindex1 = GameGlobals.randomGen.Next(nPieces);
                    }
                    while (!GetConnection(nodeindex1, GameGlobals.players[cx].playercolor));
                }
            }
        }
        #endregion
        
    }
}
