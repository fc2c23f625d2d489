/*
 * Runs one timed round in a Farseer world with no gravity, where balls bounce inside a root
 * quadrilateral. A left click on the leaf quadrilateral under the cursor splits it into children
 * and penalizes balls caught on the new lines. A right click opens a confirm box and pauses play.
 * The constructor builds the world, the root quad and the balls, and LoadContent must run before
 * Draw because drawing uses its textures and font. Update steps physics, counts down the timer and
 * advances flash animations. The round ends with a ResultScreen when time runs out, the player
 * confirms the exit, or no balls remain.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;

namespace Quadrilatering.Screens
{
    class QuadPhysScreen : GameScreen
    {
        /// <summary>
        /// Round length in seconds; gameTimeRemaining starts here and loses elapsed milliseconds
        /// times 0.001 each unpaused update.
        /// </summary>
        const double gameTimeLimit = 15;
        const float ballRadius = 1.6f;
        /// <summary>
        /// Area of one ball in square meters, about 8.04 for radius 1.6; ComputeScore measures leaf
        /// areas against it.
        /// </summary>
        const double ballArea = Math.PI * ballRadius * ballRadius;

        /// <summary>
        /// Pixels per meter, used to convert between screen and world in both directions: a
        /// 640-pixel side is 64 meters, and a body at 32 meters draws at pixel 320.
        /// </summary>
        const float MeterInPixels = 10;

        ContentManager content;
        Texture2D pixelTexture;
        Texture2D cursorTexture;
        Texture2D ballTexture;
        Texture2D ballTextureAnimated;
        SpriteFont quadFont;
        
        SoundEffect missSound;
        
        int gameAreaPixelWidth;
        int gameAreaPixelHeight;
        float gameAreaMeterWidth;
        float gameAreaMeterHeight;
        int ballCount;
        /// <summary>
        /// Scales both the launch speed of the balls (12 + 4 * gameSpeed m/s) and the score
        /// multiplier (3 - gameSpeed).
        /// </summary>
        int gameSpeed;
        /// <summary>
        /// Set on the frame a button goes down and cleared only on release, so holding a button
        /// acts as one click.
        /// </summary>
        bool leftMouseDown;
        bool rightMouseDown;
        /// <summary>
        /// Set by AssessPenalty and consumed in Update, so several penalties in one frame play the
        /// miss sound once.
        /// </summary>
        bool playMissSound;

        /// <summary>
        /// Set while the exit confirm box is open; Update and HandleInput do nothing while it is
        /// set, and the Cancelled handler clears it.
        /// </summary>
        bool gameIsPaused;
        double gameTimeRemaining;
        World gameWorld;
        List<Body> ballSet;
        List<Wall> wallSet;
        PhysQuadrilateral rootQuad;
        /// <summary>
        /// Staging list for balls to remove, emptied after each removal pass so bodies are never
        /// removed from ballSet while it is being enumerated.
        /// </summary>
        List<Body> destroyBallSet;

        Random rng;

        /// <summary>
        /// Example: width 640 and height 640 give a 64 by 64 meter area. The world must exist
        /// before the root quad and the balls are built, because both are created in it.
        /// </summary>
        public QuadPhysScreen(int width, int height, int balls = 2, int speed = 1)
        {
            gameAreaPixelWidth = width;
            gameAreaPixelHeight = height;
            gameAreaMeterWidth = width / MeterInPixels;
            gameAreaMeterHeight = height / MeterInPixels;
            ballCount = balls;
            gameSpeed = speed;

            leftMouseDown = false;
            rightMouseDown = false;

            gameIsPaused = false;
            gameTimeRemaining = gameTimeLimit;
            // Zero gravity, so balls move only by their launch velocity and their bounces.
            gameWorld = new World(Vector2.Zero);
            ballSet = new List<Body>();
            wallSet = new List<Wall>();
            destroyBallSet = new List<Body>();

            rng = new Random();

            InitializeRootQuad();
            InitializeBalls(balls, gameSpeed);
        }

        private void InitializeRootQuad()
        {
            // Corners are inset one meter from every edge; for a 64 meter area they are (1,1),
            // (63,1), (63,63) and (1,63), in clockwise screen order.
            rootQuad = new PhysQuadrilateral(gameWorld, MeterInPixels, new List<Vector2> {
                new Vector2(1, 1), new Vector2(gameAreaMeterWidth - 1, 1),
                new Vector2(gameAreaMeterWidth - 1, gameAreaMeterHeight - 1),
                new Vector2(1, gameAreaMeterHeight - 1)
            }, true);
        }

        /// <summary>
        /// Set up the core boundaries for the game. These walls are unbreakable.
        /// </summary>
        private void InitializeTestBoundaries()
        {
            if (wallSet == null)
            {
                wallSet = new List<Wall>();
            }

            // Each wall is a 16 by 0.1 meter static rectangle, centered 16 meters in from a corner
            // and turned by a multiple of 60 degrees, so the four walls cut across the corners.
            Body wall1 = BodyFactory.CreateRectangle(gameWorld, 16, 0.1f, 1, new Vector2(16, 16));
            wall1.IsStatic = true;
            // Restitution 1 and zero friction let balls bounce off without losing speed or gaining
            // spin.
            wall1.Restitution = 1;
            wall1.Friction = 0;
            wall1.Rotation = (float)(Math.PI / 3);
            wallSet.Add(new Wall(wall1, 16));

            wall1 = BodyFactory.CreateRectangle(gameWorld, 16, 0.1f, 1, new Vector2(gameAreaMeterWidth - 16, 16));
            wall1.IsStatic = true;
            wall1.Restitution = 1;
            wall1.Friction = 0;
            wall1.Rotation = (float)(2 * Math.PI / 3);
            wallSet.Add(new Wall(wall1, 16));

            wall1 = BodyFactory.CreateRectangle(gameWorld, 16, 0.1f, 1, new Vector2(16, gameAreaMeterHeight - 16));
            wall1.IsStatic = true;
            wall1.Restitution = 1;
            wall1.Friction = 0;
            wall1.Rotation = (float)(-Math.PI / 3);
            wallSet.Add(new Wall(wall1, 16));

            wall1 = BodyFactory.CreateRectangle(gameWorld, 16, 0.1f, 1, new Vector2(gameAreaMeterWidth - 16, gameAreaMeterHeight - 16));
            wall1.IsStatic = true;
            wall1.Restitution = 1;
            wall1.Friction = 0;
            wall1.Rotation = (float)(-2 * Math.PI / 3);
            wallSet.Add(new Wall(wall1, 16));
        }

        private void InitializeBoundaries()
        {
            if (wallSet == null)
            {
                wallSet = new List<Wall>();
            }

            // The top wall is width minus 2 meters long, centered at x = width / 2, so for 64
            // meters it runs from x 1 to x 63 at y 1, on the root quad's edge.
            Body wall1 = BodyFactory.CreateRectangle(gameWorld, gameAreaMeterWidth - 2, 0.1f, 1,
                new Vector2(gameAreaMeterWidth / 2, 1));
            wall1.IsStatic = true;
            wall1.Restitution = 1;
            wall1.Friction = 0;
            wallSet.Add(new Wall(wall1, gameAreaMeterWidth - 2));

            wall1 = BodyFactory.CreateRectangle(gameWorld, gameAreaMeterWidth - 2, 0.1f, 1, 
                new Vector2(gameAreaMeterWidth / 2, gameAreaMeterHeight - 1));
            wall1.IsStatic = true;
            wall1.Restitution = 1;
            wall1.Friction = 0;
            wallSet.Add(new Wall(wall1, gameAreaMeterWidth - 2));

            wall1 = BodyFactory.CreateRectangle(gameWorld, gameAreaMeterHeight - 2, 0.1f, 1, 
                new Vector2(1, gameAreaMeterHeight / 2));
            wall1.IsStatic = true;
            wall1.Restitution = 1;
            wall1.Friction = 0;
            // Rotating by 90 degrees turns the horizontal rectangle into the vertical left wall at
            // x = 1.
            wall1.Rotation = (float)(Math.PI / 2);
            wallSet.Add(new Wall(wall1, gameAreaMeterHeight - 2));

            wall1 = BodyFactory.CreateRectangle(gameWorld, gameAreaMeterHeight - 2, 0.1f, 1, 
                new Vector2(gameAreaMeterWidth - 1, gameAreaMeterHeight / 2));
            wall1.IsStatic = true;
            wall1.Restitution = 1;
            wall1.Friction = 0;
            wall1.Rotation = (float)(Math.PI / 2);
            wallSet.Add(new Wall(wall1, gameAreaMeterHeight - 2));
        }

        /// <summary>
        /// Set up the balls to play around with.
        /// </summary>
        /// <param name="numberOfBalls"></param>
        private void InitializeBalls(int numberOfBalls, int speedFactor)
        {
            if (ballSet == null)
            {
                ballSet = new List<Body>();
            }
            // Balls are spread evenly on the horizontal midline; with 64 meters and 2 balls the
            // spacing is 62 / 3, about 20.67, putting them at x about 20.67 and 41.33, y 32.
            float horizontalSpacing = (gameAreaMeterWidth - 2) / (numberOfBalls + 1);
            float ballY = gameAreaMeterHeight / 2;
            for (int i = 0; i < numberOfBalls; ++i)
            {
                Body ball = BodyFactory.CreateCircle(gameWorld, ballRadius, 1, new Vector2(horizontalSpacing * (i + 1), ballY));
                ball.BodyType = BodyType.Dynamic;
                ball.Restitution = 1;
                ball.Friction = 0;

                // Both components are drawn from -1 up to 1, giving a random direction; Normalize
                // makes it unit length before it is scaled.
                Vector2 velocity = new Vector2(((float)rng.NextDouble() * 2) - 1, ((float)rng.NextDouble() * 2) - 1);
                velocity.Normalize();
                // Speed is 12 + 4 * gameSpeed meters per second, for example 16 at speed 1.
                velocity *= 12 + (4 * gameSpeed);
                ball.LinearVelocity = velocity;
                // Every ball carries a BallData starting in Normal animation; Update, the draw
                // methods, the raycast callback and the penalty code all cast UserData back to
                // BallData.
                ball.UserData = new BallData(100, 0, 1, BallAnimationType.Normal, 0);
                ballSet.Add(ball);
            }
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // The content manager is created only once, so reloading reuses it; Unload in
            // UnloadContent releases every asset loaded through it.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            // A 1x1 texture filled with white below; tinting and stretching it draws colored lines
            // of any length.
            pixelTexture = new Texture2D(ScreenManager.GraphicsDevice, 1, 1);
            cursorTexture = content.Load<Texture2D>("cursor");
            ballTexture = content.Load<Texture2D>("quadball");
            ballTextureAnimated = content.Load<Texture2D>("jezbawl_line_inviz");
            pixelTexture.SetData(new Color[] { Color.White });
            quadFont = content.Load<SpriteFont>("gamefont");
            missSound = content.Load<SoundEffect>("miss_1");
        }

        public override void UnloadContent()
        {
            base.UnloadContent();

            content.Unload();
            // pixelTexture was created directly rather than loaded through content, so
            // content.Unload does not release it and it is disposed here.
            pixelTexture.Dispose();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Update physics
            if (!gameIsPaused)
            {
                // Steps the world by the elapsed time in seconds, for example 16.67 ms becomes
                // 0.01667 s.
                gameWorld.Step((float)gameTime.ElapsedGameTime.TotalMilliseconds * 0.001f);

                // update time
                gameTimeRemaining -= (gameTime.ElapsedGameTime.TotalMilliseconds) * 0.001;
                // On timeout, balls still flashing from a penalty are removed first, so they are
                // excluded from the score.
                if (gameTimeRemaining <= 0)
                {
                    // destroy any balls marked for flashing animation
                    foreach (Body ballBody in ballSet)
                    {
                        BallData bd = (BallData)ballBody.UserData;
                        if (bd.animationType == BallAnimationType.Flashing)
                        {
                            bd.animationType = BallAnimationType.Destroyed;
                            destroyBallSet.Add(ballBody);
                        }
                    }
                    // Removal runs after the loop above because removing from ballSet while
                    // enumerating it would throw.
                    foreach (Body ballBody in destroyBallSet)
                    {
                        gameWorld.RemoveBody(ballBody);
                        ballSet.Remove(ballBody);
                    }
                    destroyBallSet.Clear();

                    ExitScreen();
                    LoadingScreen.Load(ScreenManager, false, null,
                        new ResultScreen(ComputeScore()));
                    // Returning skips the animation pass and base.Update for this last frame.
                    return;
                }

                // animate balls
                foreach (Body ballBody in ballSet)
                {
                    BallData bd = (BallData)ballBody.UserData;
                    // Only penalized balls animate. animationTime counts down in milliseconds;
                    // once it reaches zero, a Flashing ball is marked Destroyed and queued for
                    // removal.
                    if (bd.animationType != BallAnimationType.Normal)
                    {
                        // update animation times (regardless of animation type)
                        bd.animationTime -= (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                        if (bd.animationTime <= 0)
                        {
                            if (bd.animationType == BallAnimationType.Flashing)
                            {
                                // destroy this ball!
                                bd.animationType = BallAnimationType.Destroyed;
                                destroyBallSet.Add(ballBody);
                            }
                        }
                        else
                        {
                            // update animation frame
                            bd.frameTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                            // Subtracting the interval instead of zeroing the timer keeps the
                            // leftover time. The modulo wraps the frame: with 36 frames, frame 35
                            // goes back to 0.
                            if (bd.frameTimer >= bd.frameInterval)
                            {
                                bd.frameTimer -= bd.frameInterval;
                                bd.animationFrame = (bd.animationFrame + 1) % bd.totalFrames;
                            }
                        }
                    }
                }
                foreach (Body ballBody in destroyBallSet)
                {
                    gameWorld.RemoveBody(ballBody);
                    ballSet.Remove(ballBody);
                }
                destroyBallSet.Clear();

                if (playMissSound)
                {
                    missSound.Play();
                    playMissSound = false;
                }

                // With every ball removed, the round ends at once with a fixed result value of 1.
                if (ballSet.Count == 0)
                {
                    ExitScreen();
                    LoadingScreen.Load(ScreenManager, false, null,
                        new ResultScreen(1));
                }

                // base.Update runs only while the game is unpaused.
                base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target,
                               Color.LightGray, 0, 0);

            // Later draws land on top, so the quad lines cover the balls and the cursor, and the
            // timer is drawn over all of them.
            ScreenManager.SpriteBatch.Begin();
            DrawBalls(ScreenManager.SpriteBatch);
            DrawCursor(ScreenManager.SpriteBatch);
            DrawQuads(ScreenManager.SpriteBatch, rootQuad);
            DrawTimer(ScreenManager.SpriteBatch);
            ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// Recurses down the quad tree; only leaves, whose GetChildren returns null, draw their
        /// edges, so split quads are drawn through their children.
        /// </summary>
        private void DrawQuads(SpriteBatch spriteBatch, PhysQuadrilateral quad)
        {
            List<PhysQuadrilateral> childSet = quad.GetChildren();
            if (childSet != null)
            {
                foreach (PhysQuadrilateral child in childSet)
                {
                    DrawQuads(spriteBatch, child);
                }
            }
            else
            {
                Vector2 renderPosition = Vector2.Zero;
                // draw each of the walls
                foreach (Wall wall in quad.GetEdges())
                {
                    // Wall bodies are positioned at their center, while the sprite origin is its
                    // top-left corner, so the start point is moved back half a length along the
                    // rotation. Example: a top wall centered at (32,1) with rotation 0 and length
                    // 62 starts at (1,1) meters, or (10,10) pixels.
                    renderPosition = wall.wallBody.Position * MeterInPixels;
                    renderPosition.X -= (float)Math.Cos(wall.wallBody.Rotation) * (wall.length / 2) * MeterInPixels;
                    renderPosition.Y -= (float)Math.Sin(wall.wallBody.Rotation) * (wall.length / 2) * MeterInPixels;
                    // The white pixel is stretched to the wall's length in pixels, 1 pixel thick,
                    // and turned by the body's rotation.
                    spriteBatch.Draw(pixelTexture, renderPosition, null, Color.DarkGreen,
                        wall.wallBody.Rotation, Vector2.Zero, new Vector2(wall.length * MeterInPixels, 1), SpriteEffects.None, 0);
                }
            }
        }

        private void DrawBalls(SpriteBatch spriteBatch)
        {
            // The rotation origin is the center of ballTexture, and the pixels come from frames of
            // ballTextureAnimated.
            Vector2 imageCenter = new Vector2(ballTexture.Width / 2f, ballTexture.Height / 2f);
            foreach (Body ballBody in ballSet)
            {
                Vector2 renderPosition = ballBody.Position * MeterInPixels;
                BallData bd = (BallData)ballBody.UserData;
                if (bd.animationType != BallAnimationType.Destroyed)
                {
                    // Frames sit side by side in 32-pixel cells, so frame 3 is read from x 96;
                    // Destroyed balls are skipped.
                    spriteBatch.Draw(ballTextureAnimated, renderPosition,
                        new Rectangle(bd.animationFrame * 32, 0, 32, 32), Color.White,
                        ballBody.Rotation, imageCenter, 1, SpriteEffects.None, 0);
                }
            }
        }

        /// <summary>
        /// Draws wallSet with the same center-to-start-point math as DrawQuads.
        /// </summary>
        private void DrawWalls(SpriteBatch spriteBatch)
        {
            // draw the border walls
            foreach (Wall wall in wallSet)
            {
                Vector2 renderPosition = wall.wallBody.Position * MeterInPixels;
                renderPosition.X -= (float)Math.Cos(wall.wallBody.Rotation) * (wall.length / 2) * MeterInPixels;
                renderPosition.Y -= (float)Math.Sin(wall.wallBody.Rotation) * (wall.length / 2) * MeterInPixels;
                spriteBatch.Draw(pixelTexture, renderPosition, null, Color.DarkGreen,
                    wall.wallBody.Rotation, Vector2.Zero, new Vector2(wall.length * MeterInPixels, 1), SpriteEffects.None, 0);
            }
        }

        private void DrawTimer(SpriteBatch spriteBatch)
        {
            // One decimal place, for example 12.3 seconds.
            string timerText = gameTimeRemaining.ToString("f1");
            // Using the measured text size as the origin puts the text's bottom-right corner at 16
            // pixels left of the area's bottom-right corner.
            spriteBatch.DrawString(quadFont, timerText,
                new Vector2(gameAreaPixelWidth - 16, gameAreaPixelHeight), Color.Red,
                0, quadFont.MeasureString(timerText), 1, SpriteEffects.None, 1);
        }

        /// <summary>
        /// Centers the cursor image on the mouse. While unpaused, it draws a line from the mouse to
        /// the center of each edge of the leaf quad under it, violet when that leaf contains a ball
        /// and black otherwise.
        /// </summary>
        private void DrawCursor(SpriteBatch spriteBatch)
        {
            MouseState mState = Mouse.GetState();
            Vector2 imageCenter = new Vector2(cursorTexture.Width / 2f, cursorTexture.Height / 2f);
            Vector2 mousePosition = new Vector2(mState.X, mState.Y);
            spriteBatch.Draw(cursorTexture, mousePosition, null, Color.White, 0, imageCenter, 1, SpriteEffects.None, 0);

            if (!gameIsPaused)
            {
                // Mouse pixels are divided by MeterInPixels to get world meters for the leaf
                // lookup.
                PhysQuadrilateral qLoc = rootQuad.GetLeafQuadrilateralContainingPoint(mState.X / MeterInPixels, mState.Y / MeterInPixels);
                if (qLoc != null)
                {
                    Color lineColor = qLoc.ContainsBall(ballSet) ? Color.Violet : Color.Black;
                    foreach (Wall wall in qLoc.GetEdges())
                    {
                        // Atan2 of the pixel offset points the line at the edge's center, and the
                        // x scale is the distance in pixels, so the line ends exactly there.
                        spriteBatch.Draw(pixelTexture, mousePosition, null, lineColor,
                            (float)Math.Atan2(
                                (double)(wall.wallBody.Position.Y * MeterInPixels) - mState.Y,
                                (double)(wall.wallBody.Position.X * MeterInPixels) - mState.X
                            ),
                            Vector2.Zero, new Vector2(Vector2.Distance(mousePosition, wall.wallBody.Position * MeterInPixels), 1),
                            SpriteEffects.None, 0);
                    }
                }
            }
        }

        public override void HandleInput(InputState input)
        {
            // While the confirm box is open, this screen ignores input; the message box screen
            // handles it.
            if (gameIsPaused)
            {
                return;
            }

            base.HandleInput(input);

            // left clicking indicates where a quad divider should be placed during gameplay.
            // right clicking asks whether to end the game.
            MouseState mState = Mouse.GetState();

            // The right button is checked first, so a left press made in the same frame is
            // ignored.
            if (mState.RightButton == ButtonState.Pressed && !rightMouseDown)
            {
                rightMouseDown = true;
                MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("End this game?");
                confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;
                confirmExitMessageBox.Cancelled += ConfirmExitMessageBoxCancelled;
                ScreenManager.AddScreen(confirmExitMessageBox, ControllingPlayer);
                // Pausing also stops physics and the timer in Update until the Cancelled handler
                // clears the flag.
                gameIsPaused = true;
            }
            else if (mState.LeftButton == ButtonState.Pressed && !leftMouseDown)
            {
                leftMouseDown = true;
                Vector2 creationPoint = new Vector2(mState.X / MeterInPixels, mState.Y / MeterInPixels);
                Console.WriteLine("Make walls at pixel {0}, {1}", mState.X, mState.Y);
                Console.WriteLine("Make walls at world {0}, {1}", creationPoint.X, creationPoint.Y);
                // A split needs all three conditions: a leaf under the click, a ball inside that
                // leaf, and a creation point that IsCreationPointValid accepts.
                PhysQuadrilateral clickedQuad = rootQuad.GetLeafQuadrilateralContainingPoint(creationPoint);
                if (clickedQuad != null && clickedQuad.ContainsBall(ballSet)
                    && clickedQuad.IsCreationPointValid(gameWorld, MeterInPixels, creationPoint))
                {
                    // go through and penalize all balls within the affected cast area
                    // penalty makes them flash and die
                    foreach (Wall wall in clickedQuad.GetEdges())
                    {
                        // Casts a ray from the click to the center of each edge of the leaf;
                        // WallRaycast penalizes every unpenalized ball the rays cross.
                        gameWorld.RayCast(WallRaycast, creationPoint, wall.wallBody.Position);
                    }

                    // regardless of gameworld raycast we still want to nuke any un-walled ball that is too close to the creation point
                    foreach (Body ballBody in ballSet)
                    {
                        BallData data = (BallData)ballBody.UserData;
                        // Only Normal balls are checked, so a ball already penalized by a ray does
                        // not have its flash timer restarted.
                        if (data.animationType == BallAnimationType.Normal && Vector2.Distance(creationPoint, ballBody.Position) <= ballRadius)
                        {
                            ballBody.LinearVelocity = Vector2.Zero;
                            // Clearing the collision mask of the ball's first fixture and zeroing
                            // its speed freeze the ball in place until its flash ends and it is
                            // removed.
                            ballBody.FixtureList[0].CollidesWith = 0; // train it to go no further
                            AssessPenalty(data);
                        }
                    }

                    // Children are created after the penalties, so the rays and the distance check
                    // see the world as it was before the split.
                    clickedQuad.CreateChildrenUsingPoint(gameWorld, MeterInPixels, creationPoint);
                }
            }

            // Clearing the flags on release lets the next press count as a new click.
            if (mState.LeftButton == ButtonState.Released)
            {
                leftMouseDown = false;
            }
            if (mState.RightButton == ButtonState.Released)
            {
                rightMouseDown = false;
            }
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you end game" 
        /// messagebox.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // gameIsPaused stays set, so this screen stays inert while it exits.
            ExitScreen();
            LoadingScreen.Load(ScreenManager, false, null,
                new ResultScreen(ComputeScore()));
        }

        void ConfirmExitMessageBoxCancelled(object sender, PlayerIndexEventArgs e)
        {
            // Resumes physics, the timer and input on the next frame.
            gameIsPaused = false;
        }

        /// <summary>
        /// Callback used to judge walls going into the world.
        /// </summary>
        private float WallRaycast(Fixture fixture, Vector2 point, Vector2 normal, float fraction)
        {
            // stop walls when they'd touch a non-wall object
            if (fixture.ShapeType == FarseerPhysics.Collision.Shapes.ShapeType.Circle)
            {
                // Circle fixtures are treated as balls, so their UserData is cast to BallData.
                BallData bd = (BallData)fixture.Body.UserData;
                if (bd.animationType == BallAnimationType.Normal)
                {
                    fixture.CollidesWith = 0; // train it to go no further
                    fixture.Body.LinearVelocity = Vector2.Zero;
                    AssessPenalty(bd);
                    // Returning 1 keeps the ray at full length and continues, so every Normal ball
                    // along it is reported and penalized. Returning -1 makes Farseer ignore walls
                    // and already penalized balls.
                    return 1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Set up a ball's variables so that it flashes for BOTH punishment and fun!
        /// </summary>
        private void AssessPenalty(BallData bd)
        {
            // A flash lasts 1800 ms, and 36 frames at 50 ms each also take 1800 ms, so the
            // animation plays once.
            bd.animationTime = 1800;
            bd.animationFrame = 0;
            bd.animationType = BallAnimationType.Flashing;
            bd.frameInterval = 50;
            bd.totalFrames = 36;
            playMissSound = true;
        }

        /// <summary>
        /// Determine quality of game.
        /// </summary>
        private double ComputeScore()
        {
            // Each ball adds 0.125 - (A - (A - L) / A) / (A * n), where A is ballArea, L is the
            // area of its leaf and n is the ball count. Smaller leaves give larger terms. Example:
            // A = 8.04, L = 10 and n = 2 give about -0.39 per ball, so two balls sum to -0.78,
            // times 518.5 is about -404.6, and times 2 at speed 1 is about -809.
            double ret = 0;
            // when we haven't initialized yet, or part of the game is lost, prevent crash
            if (ballSet.Count == 0)
            {
                ret = 0;
            }
            else
            {
                foreach (Body ballBody in ballSet)
                {
                    PhysQuadrilateral bodyLeaf = rootQuad.GetLeafQuadrilateralContainingPoint(ballBody.Position);
                    // compute inversely proportional area
                    ret += 0.125 - ((ballArea - 1/( ballArea / (ballArea - bodyLeaf.GetArea()))) / ( ballArea * ballSet.Count) );
                }
                ret *= 518.5;
            }
            // The multiplier is 2 at speed 1, 1 at speed 2 and 0 at speed 3.
            return ret * (3 - gameSpeed);
        }
    }
}
