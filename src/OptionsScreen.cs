/*
 * Shows a small popup with two volume settings, music and sound effects, centered on a point
 * passed to the constructor. HandleInput moves the selection between the two rows. While left or
 * right is held, it steps the selected volume in GameGlobals and pushes it to MusicManager. Update
 * fades the selection values, and Draw paints the labels, one bar per volume and a Back prompt.
 * LoadContent must run before Draw, since it builds the background rectangle and the text
 * positions.
 */
#region File Description
#endregion

#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion
namespace LanroTor
{
    internal class OptionsScreen : GameScreen
    {
        /// <summary>
        /// hPad is the left text margin and the Back button's inset from the right and bottom
        /// edges. vPad is the top margin and also each volume bar's height.
        /// </summary>
        const int hPad = 44;
        const int vPad = 20;
        private Texture2D bgTexture;
        private Texture2D adjustTexture;
        /// <summary>
        /// Selected row: 0 is music and 1 is effects. HandleInput wraps it between the two.
        /// </summary>
        int SelectedIndex = 0;
        int backgroundWidth = 260;
        int backgroundHeight = 150;
        /// <summary>
        /// Separate ContentManager used only for the bar texture and unloaded in UnloadContent. The
        /// other textures come from the game's shared manager and stay loaded.
        /// </summary>
        ContentManager content;
        float selectionFade;
        float effectsSelectionFade;
        int xStartPos;
        int yStartPos;
        Rectangle backgroundRect;
        Rectangle adjustRect;
        // Text start positions.
        Vector2 musicPos;
        Vector2 effectsPos;

        /// <summary>
        /// The arguments are the popup's center point, not its top-left corner.
        /// </summary>
        public OptionsScreen(int xRectPos, int yRectPos)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
            IsPopup = true;

            xStartPos = xRectPos;
            yStartPos = yRectPos;
        }

        public override void LoadContent()
        {
            // Created only on the first load, so a later LoadContent reuses the same manager.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            adjustTexture = content.Load<Texture2D>("blank");

            int halfWidthPos = backgroundWidth / 2;
            int halfHeightPos = backgroundHeight / 2;
            // Centers the box on the constructor point. For example, a center of (640, 360) gives
            // a 260 by 150 rectangle at (510, 285).
            backgroundRect = new Rectangle(xStartPos-halfWidthPos, yStartPos-halfHeightPos, backgroundWidth, backgroundHeight);
            this.bgTexture = ScreenManager.Game.Content.Load<Texture2D>("Content/Textures/messagescreen");
            GameGlobals.texButtonA = ScreenManager.Game.Content.Load<Texture2D>("Content/Textures/Buttons/ButtonA");
            GameGlobals.texButtonB = ScreenManager.Game.Content.Load<Texture2D>("Content/Textures/Buttons/ButtonB");

            musicPos = new Vector2(backgroundRect.X + hPad, backgroundRect.Y + vPad);
            effectsPos = new Vector2(musicPos.X, musicPos.Y + 30);
            // The bar's left edge is fixed at 16 pixels plus audioWidth inside the right edge, so
            // the bar grows rightward with volume. Draw rewrites its Y and width for each row.
            adjustRect = new Rectangle(backgroundRect.X + backgroundRect.Width - 16 - GameGlobals.audioWidth, (int)musicPos.Y, (int)(GameGlobals.audioWidth * GameGlobals.musicvolume), vPad);
        }
        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void HandleInput(InputState input)
        {
            // The chain is if/else, so within one call either the selection moves or a volume
            // changes, never both.
            if (input.MenuUp)
            {
                SelectedIndex--;
                if (SelectedIndex < 0)
                {
                    SelectedIndex = 1;
                }
            }
            else if(input.MenuDown)
            {
                SelectedIndex++;
                if (SelectedIndex > 1)
                {
                    SelectedIndex = 0;
                }
            }
            else if (input.MenuLeftHold)
            {
                switch (SelectedIndex)
                {
                    case 0:
                        // Each held update moves the volume by 0.01 and clamps it to 0..1. For
                        // example, 0.005 - 0.01 gives 0 rather than a negative value.
                        GameGlobals.musicvolume = MathHelper.Clamp(GameGlobals.musicvolume - 0.01f, 0.0f, 1.0f);
                        MusicManager.UpdateMusicVolume(GameGlobals.musicvolume);
                        break;
                    case 1:
                        // A click plays on each effects step, so the player hears the new effects
                        // level as it changes.
                        MusicManager.Play(GameGlobals.soundBlueClick);
                        GameGlobals.soundeffectsVolume = MathHelper.Clamp(GameGlobals.soundeffectsVolume - 0.01f, 0.0f, 1.0f);
                        MusicManager.UpdateSoundFXVolume(GameGlobals.soundeffectsVolume);
                        break;
                }
            }
            else if (input.MenuRightHold)
            {
                switch (SelectedIndex)
                {
                    case 0:
                        GameGlobals.musicvolume = MathHelper.Clamp(GameGlobals.musicvolume + 0.01f, 0.0f, 1.0f);
                        MusicManager.UpdateMusicVolume(GameGlobals.musicvolume);
                        break;
                    case 1:
                        MusicManager.Play(GameGlobals.soundYellowClick);
                        GameGlobals.soundeffectsVolume = MathHelper.Clamp(GameGlobals.soundeffectsVolume + 0.01f, 0.0f, 1.0f);
                        MusicManager.UpdateSoundFXVolume(GameGlobals.soundeffectsVolume);
                        break;
                }
            }
            // Not chained to the checks above, so select or cancel closes the screen even in a
            // frame where the selection or a volume also changed.
            if (input.MenuCancel || input.MenuSelect)
            {
                MusicManager.Play(GameGlobals.soundGreenClick);
                MusicManager.Play(GameGlobals.soundBlueClick);
                ExitScreen();
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passes false for coveredByOtherScreen, so the base transition logic treats this
            // popup as uncovered even when another screen lies over it.
            base.Update(gameTime, otherScreenHasFocus, false);

            // Fade the selection highlights.
            float fadeAmount = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;
            // At four units per second of game time, the selected row's value reaches 1 in a
            // quarter second.
            if (SelectedIndex == 0)
            {
                selectionFade = Math.Min(selectionFade + fadeAmount, 1f);
                effectsSelectionFade = Math.Min(effectsSelectionFade- fadeAmount, 0f);
            }
            else
            {
                effectsSelectionFade = Math.Min(effectsSelectionFade + fadeAmount, 1f);
                selectionFade = Math.Min(selectionFade - fadeAmount, 0f);
            }
        }
        public override void Draw(GameTime gameTime)
        {
            // Draw texts/popup
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            byte fade = TransitionAlpha;

            Color drawColor = new Color(GameGlobals.colorDefaultText.R, GameGlobals.colorDefaultText.G, GameGlobals.colorDefaultText.B, fade);
            // Grey whose brightness follows the transition value. It is used for the selected
            // label, and the matching adjDrawColor2 draws the bars and background.
            Color adjDrawColor = new Color(fade, fade, fade);
            Color adjustDrawColor = new Color(GameGlobals.colorDefaultSelectedText.R, GameGlobals.colorDefaultSelectedText.G, GameGlobals.colorDefaultSelectedText.B, fade);
            Color adjDrawColor2 = new Color(fade, fade, fade);

            double time = gameTime.TotalGameTime.TotalSeconds;

            float pulsate = (float)Math.Sin(time * 6) + 1;

            float scale = 1 + pulsate * 0.05f;
            float scale2 = 1 + pulsate * 0.05f * effectsSelectionFade;

            Vector2 measurement = new Vector2(0, 0);

            spriteBatch.Begin();
            spriteBatch.Draw(bgTexture, backgroundRect, adjDrawColor2);

            if(SelectedIndex == 0)
            {
                spriteBatch.DrawString(ScreenManager.Font, "Music", musicPos, adjDrawColor);
                spriteBatch.DrawString(ScreenManager.Font, "Effects", effectsPos, drawColor);
            }
            else
            {
                spriteBatch.DrawString(ScreenManager.Font, "Music", musicPos, drawColor);
                spriteBatch.DrawString(ScreenManager.Font, "Effects", effectsPos, adjDrawColor);
            }
            // adjustRect is reused for both bars, and only its width and Y change. For example,
            // with an audioWidth of 100 and music at 0.5, the first bar is 50 pixels wide.
            adjustRect.Width = (int)(GameGlobals.audioWidth * GameGlobals.musicvolume);
            adjustRect.Y = (int)musicPos.Y;
            spriteBatch.Draw(adjustTexture, adjustRect, adjDrawColor2);

            adjustRect.Width = (int)(GameGlobals.audioWidth * GameGlobals.soundeffectsVolume);
            adjustRect.Y = (int)effectsPos.Y;
            spriteBatch.Draw(adjustTexture, adjustRect, adjDrawColor2);

            int extraW = (int)ScreenManager.Font.MeasureString("Back").X;
            // Places the B icon hPad from the right and bottom edges, shifted further left by the
            // width of "Back", so the label fits 4 pixels to its right.
            Rectangle backbuttonRect = new Rectangle(backgroundRect.X + backgroundRect.Width - hPad - extraW, backgroundRect.Y + backgroundRect.Height - hPad, 30, 30);
            Vector2 backTextPos = new Vector2(backbuttonRect.X + backbuttonRect.Width + 4, backbuttonRect.Y);

            spriteBatch.Draw(GameGlobals.texButtonB, backbuttonRect, adjDrawColor2);
            spriteBatch.DrawString(ScreenManager.Font, "Back", backTextPos, adjustDrawColor);
            spriteBatch.End();
        }
    }
}
