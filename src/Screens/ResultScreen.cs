/*
 * Shows the end-of-game screen. The constructor stores the final score and picks a random taunt
 * from InsultFactory, and LoadContent loads the font through a content manager owned by this
 * screen. Draw lays out fixed text lines around the viewport centre. HandleInput returns to the
 * main menu on a left click, but only after it has once seen the button up, so a click still held
 * from the game does not skip the screen at once.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Quadrilatering.Screens
{
    class ResultScreen : GameScreen
    {
        double score;
        SpriteFont gameFont;
        string insult;

        static List<string> resultLines = new List<string> { "Game over", "Your score is {0}", "Click or press space", "to return to menu."};
        ContentManager content;
        /// <summary>
        /// Becomes true the first time the left button is seen released; until then presses are
        /// ignored.
        /// </summary>
        bool leftButtonReleased;

        public ResultScreen(double s = 0)
        {            
            score = s;
            leftButtonReleased = false;
            insult = InsultFactory.RandomInsult();
        }

        public override void LoadContent()
        {
            base.LoadContent();
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            gameFont = content.Load<SpriteFont>("gamefont");
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
            content.Unload();
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            MouseState mState = Mouse.GetState();
            // The mouse is polled directly instead of through InputState, and a press counts only
            // after an earlier frame has set leftButtonReleased.
            if (leftButtonReleased && mState.LeftButton == ButtonState.Pressed)
            {
                ExitScreen();
                LoadingScreen.Load(ScreenManager, false, null, new MainMenuScreen());
            }
            else if (mState.LeftButton == ButtonState.Released)
            {
                leftButtonReleased = true;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.LightGray, 0f, 0);

            ScreenManager.SpriteBatch.Begin();

            DrawScore(ScreenManager.SpriteBatch);

            ScreenManager.SpriteBatch.End();
        }

        private void DrawScore(SpriteBatch spriteBatch)
        {
            Vector2 position;
            Vector2 origin;
            position.X = ScreenManager.GraphicsDevice.Viewport.Width / 2;
            position.Y = ScreenManager.GraphicsDevice.Viewport.Height / 2;

            // Each line is placed by subtracting an origin from the viewport centre: "Game Over"
            // sits two line heights above centre and the score line one height above. The first
            // instruction line sits at centre and the second one height below, since a negative
            // origin Y pushes text down.
            String s = "Game Over";
            origin.X = gameFont.MeasureString(s).X / 2;
            origin.Y = gameFont.MeasureString(s).Y * 2;
            spriteBatch.DrawString(gameFont, s, position - origin, Color.Black);
            
            // Only a negative score is printed, with two decimals, so -3.456 shows as "Your score
            // is: -3.46"; zero or any positive score shows the failure line instead.
            if (score < 0)
            {
                s = "Your score is: " + String.Format("{0:f2}", score);
                origin.X = gameFont.MeasureString(s).X / 2;
                origin.Y = gameFont.MeasureString(s).Y;
                spriteBatch.DrawString(gameFont, s, position - origin, Color.Black);
            }
            else
            {

                s = "Balls annihilated: failure";
                origin.X = gameFont.MeasureString(s).X / 2;
                origin.Y = gameFont.MeasureString(s).Y;
                spriteBatch.DrawString(gameFont, s, position - origin, Color.Black);
            }
            
            s = "Click left mouse button";
            origin.X = gameFont.MeasureString(s).X/2;
            origin.Y = 0;
            spriteBatch.DrawString(gameFont, s, position - origin, Color.Black);

            s = "to return to menu";
            origin.X = gameFont.MeasureString(s).X / 2;
            origin.Y = gameFont.MeasureString(s).Y * -1;
            spriteBatch.DrawString(gameFont, s, position - origin, Color.Black);

            s = insult;
            // The taunt is drawn at half scale with a zero origin, so its drawn width is half its
            // measured width; moving left by a quarter of the measured width centres it, and -4
            // line heights put its top four full-size lines below centre.
            origin.X = gameFont.MeasureString(s).X/4;
            origin.Y = gameFont.MeasureString(s).Y*-4;
            spriteBatch.DrawString(gameFont, s, position - origin, Color.SlateGray, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
        }
    }
}
