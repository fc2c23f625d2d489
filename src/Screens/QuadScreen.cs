/*
 * Runs a gameplay screen where the player steers a cursor and presses Space to split the
 * quadrilateral under it, while balls bounce inside the quadrilateral tree. The constructor builds
 * a root quadrilateral covering the whole screen, a list of Ball objects moved by hand in pixels,
 * and a zero-gravity Farseer world with two circle bodies and four static walls. Update advances
 * only the Farseer world and the base screen. Update2 holds the hand-written ball motion, edge
 * reflection and ball-to-ball response. HandleInput moves the cursor, resets the root or splits
 * the quadrilateral under the cursor. Draw renders leaf edges, cursor, balls and Farseer bodies in
 * that order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;

using System;
using System.Collections.Generic;

namespace Quadrilatering.Screens
{
    /// <summary>
    /// Keeps two simulations side by side: Ball objects in pixel space, handled in Update2, and
    /// Farseer bodies in meters, stepped in Update, each drawn by its own method.
    /// </summary>
    class QuadScreen : GameScreen
    {
        /// <summary>
        /// Pixels per Farseer meter. Positions and sizes are divided by it on the way into the
        /// world and multiplied by it when drawn, so (300, 300) px becomes (30, 30) m and a 1.6 m
        /// radius draws as 16 px.
        /// </summary>
        private const float MeterInPixels = 10f;
        
        /// <summary>
        /// Created once in LoadContent and unloaded in UnloadContent; the cursor and ball textures
        /// and the font belong to it.
        /// </summary>
        ContentManager content;

        /// <summary>
        /// A 1x1 white texture made at load time; scaled and rotated, it draws every edge and wall
        /// line.
        /// </summary>
        Texture2D pixelTexture;
        Texture2D cursorTexture;
        Texture2D ballTexture;

        SpriteFont quadFont;

        /// <summary>
        /// Receives only the first root quadrilateral; drawAngles reads it, while splitting and
        /// edge drawing walk the tree from rootQuadrilateral.
        /// </summary>
        HashSet<Quadrilateral> quadrilateralSet;
        List<Ball> ballSet;

        /// <summary>
        /// Root of the quadrilateral tree whose leaves are the regions drawn on screen; pressing R
        /// replaces it with a fresh full-screen one.
        /// </summary>
        Quadrilateral rootQuadrilateral;
        int screenWidth, screenHeight;

        /// <summary>
        /// Multiplier on each ball's velocity per Update2 call, taken from the constructor's speed
        /// argument.
        /// </summary>
        float gameSpeed;

        Vector2 cursorPosition;
        /// <summary>
        /// Cursor position copied on the last new Space press, used to pick and split a
        /// quadrilateral.
        /// </summary>
        Vector2 splitPoint;
        Random rng;

        /// <summary>
        /// bodySet holds the moving Farseer circles and wallSet the four static edge rectangles;
        /// drawBodies reads both.
        /// </summary>
        private World _world;
        private List<Body> bodySet;
        private List<Body> wallSet;

        /// <summary>
        /// Width and height are the playfield size in pixels; the defaults give two balls at speed
        /// 1.
        /// </summary>
        public QuadScreen(int width, int height, int balls = 2, int speed = 1)
        {
            rng = new Random();
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            quadrilateralSet = new HashSet<Quadrilateral>();

            rootQuadrilateral = new Quadrilateral(new Vector2(0, 0), new Vector2(width, 0), new Vector2(width, height), new Vector2(0, height));

            quadrilateralSet.Add(rootQuadrilateral);

            cursorPosition = new Vector2(width / 2, height / 2);
            screenWidth = width;
            screenHeight = height;

            splitPoint = Vector2.Zero;

            ballSet = new List<Ball>();

            // Spaces the balls evenly along the horizontal centre line: with width 800 and 2
            // balls, dist = 800 / 3 = 266 by integer division, so they start at x = 266 and x =
            // 532.
            int dist = screenWidth / (balls + 1);
          
            for (int k = 0; k < balls; k++)
            {
                Vector2 dir = new Vector2();
                // Each component is drawn from [-1, 1) and the vector is then normalised, giving a
                // random unit-length direction.
                dir.X = (float)rng.NextDouble() * 2 - 1;
                dir.Y = (float)rng.NextDouble() * 2 - 1;
                dir = Vector2.Normalize(dir);
                ballSet.Add(new Ball(new Vector2(dist * (k + 1), screenHeight / 2), dir, 16));
            }

            gameSpeed = speed;

            bodySet = new List<Body>();
            wallSet = new List<Body>();

            // Zero gravity leaves the bodies moving only from their start velocity and collisions.
            _world = new World(Vector2.Zero);

            Vector2 tempPos = new Vector2(300, 300);

            // Radius 1.6 m is 16 px at MeterInPixels = 10, and restitution 1 with friction 0 keeps
            // bounces from losing speed. The start velocity (0, 16) m/s is 160 px per second down
            // the screen.
            Body tempBall = BodyFactory.CreateCircle(_world, 1.6f, 1f, tempPos / MeterInPixels);
            tempBall.BodyType = BodyType.Dynamic;
            tempBall.Restitution = 1f;
            tempBall.Friction = 0f;
            tempBall.LinearVelocity = new Vector2(0, 16);
            bodySet.Add(tempBall);

            // Adding new Vector2() adds zero, so this body starts at the same (30, 30) m as the
            // first.
            tempBall = BodyFactory.CreateCircle(_world, 1.6f, 1f, tempPos / MeterInPixels + new Vector2());
            tempBall.BodyType = BodyType.Dynamic;
            tempBall.Restitution = 1f;
            tempBall.Friction = 0f;
            tempBall.LinearVelocity = new Vector2(0, 16);
            bodySet.Add(tempBall);

            // Walls are static rectangles 0.16 m (1.6 px) thick whose length is a full screen side
            // in meters.
            Body wall = BodyFactory.CreateRectangle(_world, screenWidth / MeterInPixels, 0.16f, 1f, Vector2.Zero); 
            wall.IsStatic = true;
            wall.Restitution = 1;
            wall.Friction = 0;
            wallSet.Add(wall);

            wall = BodyFactory.CreateRectangle(_world, screenWidth / MeterInPixels, 0.16f, 1f, new Vector2(0, screenHeight) / MeterInPixels); // Create a rectangle
            wall.IsStatic = true;
            wall.Restitution = 1;
            wall.Friction = 0;
            wallSet.Add(wall);

            wall = BodyFactory.CreateRectangle(_world, screenHeight / MeterInPixels, 0.16f, 1f, Vector2.Zero); // Create a rectangle
            // A quarter turn makes the length run vertically; drawBodies uses a nonzero Rotation
            // to choose screenHeight as the drawn length.
            wall.Rotation = (float)Math.PI / 2;
            wall.IsStatic = true;
            wall.Restitution = 1;
            wall.Friction = 0;
            wallSet.Add(wall);

            // Right wall at x = screenWidth, converted to meters and rotated like the left one.
            wall = BodyFactory.CreateRectangle(_world, screenHeight / MeterInPixels, 0.16f, 1f, new Vector2(screenWidth,0) / MeterInPixels); // Create a rectangle
            wall.Rotation = (float)Math.PI / 2;
            wall.IsStatic = true;
            wall.Restitution = 1;
            wall.Friction = 0;
            wallSet.Add(wall);
            
        }

        /// <summary>
        /// Creates the ContentManager only if none exists, loads the cursor and ball textures and
        /// the font, and fills the pixel texture with white so a tint colour draws as exactly that
        /// colour.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            pixelTexture = new Texture2D(ScreenManager.GraphicsDevice, 1, 1);
            cursorTexture = content.Load<Texture2D>("cursor");
            ballTexture = content.Load<Texture2D>("quadball");
            pixelTexture.SetData(new[] { Color.White });

            quadFont = content.Load<SpriteFont>("gamefont");
        }
        /// <summary>
        /// pixelTexture was made on the GraphicsDevice rather than through content, so it needs its
        /// own Dispose after content.Unload.
        /// </summary>
        public override void UnloadContent()
        {
            base.UnloadContent();
            content.Unload();
            pixelTexture.Dispose();
        }

        /// <summary>
        /// Converts the frame time from milliseconds to seconds (16.7 ms becomes 0.0167 s) to step
        /// the Farseer world; the Ball objects are not moved here.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            _world.Step((float)gameTime.ElapsedGameTime.TotalMilliseconds * 0.001f);
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Moves each Ball by velocity * gameSpeed pixels, reflects it off quadrilateral edges it
        /// has crossed, then handles overlapping pairs of balls.
        /// </summary>
        public void Update2(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // update the balls 
            foreach (Ball b in ballSet)
            {
                // The post-decrement test passes for 4, 3, 2 and 1 and fails at 0, so at most four
                // reflections are done per ball per call.
                int reflectionLimit = 4;

                b.position += b.velocity * gameSpeed;

                // Find the segment of the Quadrilateral the ball collided with
                List<Vector2> quadsegpoints = rootQuadrilateral.ballCollisionCheckGetSegment(b);
                // A null segment ends the loop; otherwise each reflection moves the ball, and the
                // search repeats so a second edge, as at a corner, can also be handled.
                while (quadsegpoints != null && reflectionLimit-- > 0)
                {
                    // Get the normal of the line    
                    Vector2 normal = new Vector2(quadsegpoints[0].Y - quadsegpoints[1].Y, quadsegpoints[1].X - quadsegpoints[0].X);
                    // For an edge from p0 to p1 with direction (dx, dy) the normal is (-dy, dx);
                    // the root's top edge (0,0) to (w,0) gives (0, 1), pointing down into the
                    // screen.
                    normal.Normalize();

                    // parametize it to find both points
                    Vector2 a = new Vector2(quadsegpoints[0].X + (b.getRadius() * normal.X), quadsegpoints[0].Y + (b.getRadius() * normal.Y));
                    // a and c are the edge ends moved one ball radius along the normal, so the
                    // centre is mirrored across that offset line, not the edge itself.
                    Vector2 c = new Vector2(quadsegpoints[1].X + (b.getRadius() * normal.X), quadsegpoints[1].Y + (b.getRadius() * normal.Y));

                    // find the reflection!

                    // case 1: they are the same x value 
                    if (c.X == a.X)
                    {
                        // Mirror about the vertical line.
                        b.position = new Vector2(b.position.X + 2 * (a.X - b.position.X), b.position.Y);
                    }
                    // case 2:
                    else
                    {
                        // find m, b for the line
                        float m = (c.Y - a.Y) / (c.X - a.X);
                        // The offset line is written as y = m x + bC; a vertical line has no
                        // finite slope, which is why equal x values take the first branch.
                        float bC = a.Y - (m * a.X);

                        // find the point on the line closest to the point 
                        float invMC = 1 + m * m;
                        // x is the foot of the perpendicular from the centre to the line, and the
                        // centre is mirrored through it. For y = x (m = 1, bC = 0) and centre (3,
                        // 1): x = (3 + 1) / 2 = 2, giving (4 - 3, 4 - 1) = (1, 3).
                        float x = ((b.position.X + (b.position.Y - bC) * m) / invMC);
                        b.position = new Vector2(2 * x - b.position.X, 2 * x * m - b.position.Y + 2 * bC);
                    }

                    // Reflect the velocity about the normal.
                    b.velocity = Vector2.Reflect(b.velocity, normal);
                    // Vector2.Reflect gives v - 2 (v·n) n, so only the part of the velocity along
                    // the normal has flipped before the edge search reruns from the mirrored
                    // position.
                    quadsegpoints = rootQuadrilateral.ballCollisionCheckGetSegment(b);
                }
            }

            // Experimenting with ball-ball collisions
            for (int k = 0; k < ballSet.Count; k++)
            {

                // Each unordered pair is checked once, with q always after k.
                for (int q = k + 1; q < ballSet.Count; q++)
                {
                    // A pair is handled only when the centres are closer than the sum of the radii
                    // and IsMovingTowards returns true for at least one ordering.
                    if (Vector2.Distance(ballSet[k].position, ballSet[q].position) <
                        ballSet[k].getRadius() + ballSet[q].getRadius() &&
                        (ballSet[k].IsMovingTowards(ballSet[q]) || ballSet[q].IsMovingTowards(ballSet[k])))
                    {
                        // Get the normal of the line    
                        Vector2 normal = new Vector2(ballSet[k].position.Y - ballSet[q].position.Y, ballSet[q].position.X - ballSet[k].position.X);
                        normal.Normalize();

                        // parametize it to find both points
                        Vector2 midpoint = (ballSet[k].position + ballSet[q].position) * .5f;
                        // ab holds two points on the line through the midpoint at right angles to
                        // the centre line, one on each side of the midpoint at the sum of the
                        // radii.
                        Vector2 offset = (ballSet[k].getRadius() + ballSet[q].getRadius()) * normal;
                        List<Vector2> ab = new List<Vector2>();
                        ab.Add(midpoint + offset);
                        ab.Add(midpoint - offset);

                        Vector2 collisionDirection = new Vector2(ballSet[q].position.X - ballSet[k].position.X, ballSet[q].position.Y - ballSet[k].position.Y);
                        // Unit vector from ball k toward ball q; it shifts that line by each
                        // ball's radius and later sets the axis of the velocity change.
                        collisionDirection.Normalize();

                        // The line is moved one radius of ball k toward ball q, and ball k's
                        // centre is mirrored across it with the same two-branch method as the edge
                        // reflections.
                        Vector2 a = new Vector2(ab[0].X + (ballSet[k].getRadius() * collisionDirection.X), ab[0].Y + (ballSet[k].getRadius() * collisionDirection.Y));
                        Vector2 c = new Vector2(ab[1].X + (ballSet[k].getRadius() * collisionDirection.X), ab[1].Y + (ballSet[k].getRadius() * collisionDirection.Y));

                        // find the reflection!

                        // case 1: they are the same x value 
                        if (c.X == a.X)
                        {
                            // Mirror about the vertical line.
                            ballSet[k].position = new Vector2(ballSet[k].position.X + 2 * (a.X - ballSet[k].position.X), ballSet[k].position.Y);
                        }
                        // case 2:
                        else
                        {
                            // find m, b for the line
                            float m = (c.Y - a.Y) / (c.X - a.X);
                            float bC = a.Y - (m * a.X);

                            // find the point on the line closest to the point 
                            float invMC = 1 + m * m;
                            float x = ((ballSet[k].position.X + (ballSet[k].position.Y - bC) * m) / invMC);
                            ballSet[k].position = new Vector2(2 * x - ballSet[k].position.X, 2 * x * m - ballSet[k].position.Y + 2 * bC);
                        }


                        // Reversed, the direction points from q toward k, so the line is shifted
                        // by q's radius toward k before q is mirrored.
                        collisionDirection.X = collisionDirection.X * -1;
                        collisionDirection.Y = collisionDirection.Y * -1;

                        a = new Vector2(ab[0].X + (ballSet[q].getRadius() * collisionDirection.X), ab[0].Y + (ballSet[q].getRadius() * collisionDirection.Y));
                        c = new Vector2(ab[1].X + (ballSet[q].getRadius() * collisionDirection.X), ab[1].Y + (ballSet[q].getRadius() * collisionDirection.Y));

                        // find the reflection!

                        // case 1: they are the same x value 
                        if (c.X == a.X)
                        {
                            // Mirror about the vertical line.
                            ballSet[q].position = new Vector2(ballSet[q].position.X + 2 * (a.X - ballSet[q].position.X), ballSet[q].position.Y);
                        }
                        // case 2:
                        else
                        {
                            // find m, b for the line
                            float m = (c.Y - a.Y) / (c.X - a.X);
                            float bC = a.Y - (m * a.X);

                            // find the point on the line closest to the point 
                            float invMC = 1 + m * m;
                            float x = ((ballSet[q].position.X + (ballSet[q].position.Y - bC) * m) / invMC);
                            ballSet[q].position = new Vector2(2 * x - ballSet[q].position.X, 2 * x * m - ballSet[q].position.Y + 2 * bC);
                        }
                        // After finishing the Calculation for the reflection do it for the velocities of both balls.
                        double perpendicularAngleFromXAxisInRadians = Math.Atan2(collisionDirection.Y, collisionDirection.X);
                       
                        // Each velocity's angle is rotated by minus the angle of the reversed
                        // collisionDirection so X lies along the centre line; X is negated and the
                        // result rotated back.
                        Vector2 normalSpaceVelocity1 = new Vector2();
                        Vector2 normalSpaceVelocity2 = new Vector2();

                        // Get the velocities onto a normalized grid
                        normalSpaceVelocity1.X = (float)Math.Cos(Math.Atan2(ballSet[k].velocity.Y, ballSet[k].velocity.X) - perpendicularAngleFromXAxisInRadians);
                        normalSpaceVelocity1.Y = (float)Math.Sin(Math.Atan2(ballSet[k].velocity.Y, ballSet[k].velocity.X) - perpendicularAngleFromXAxisInRadians);

                        normalSpaceVelocity2.X = (float)Math.Cos(Math.Atan2(ballSet[q].velocity.Y, ballSet[q].velocity.X) - perpendicularAngleFromXAxisInRadians);
                        normalSpaceVelocity2.Y = (float)Math.Sin(Math.Atan2(ballSet[q].velocity.Y, ballSet[q].velocity.X) - perpendicularAngleFromXAxisInRadians);

                        // fix the x values
                        normalSpaceVelocity1.X = normalSpaceVelocity1.X * -1;
                        // With collisionDirection (-1, 0) the angle is π; a ball k velocity (1, 0)
                        // rotates to (-1, 0), the flip gives (1, 0), and rotating back by π yields
                        // (-1, 0), so k now moves away from q.
                        normalSpaceVelocity2.X = normalSpaceVelocity2.X * -1;

                        // The y values do not change, only the x values change.
                        ballSet[k].velocity = new Vector2((float)Math.Cos(Math.Atan2(normalSpaceVelocity1.Y, normalSpaceVelocity1.X) + perpendicularAngleFromXAxisInRadians),
                            (float)Math.Sin(Math.Atan2(normalSpaceVelocity1.Y, normalSpaceVelocity1.X) + perpendicularAngleFromXAxisInRadians));

                        // Ball q uses the same angle, so each ball reverses its part along the
                        // centre line while the part along the tangent keeps its sign.
                        ballSet[q].velocity = new Vector2((float)Math.Cos(Math.Atan2(normalSpaceVelocity2.Y, normalSpaceVelocity2.X) + perpendicularAngleFromXAxisInRadians),
                            (float)Math.Sin(Math.Atan2(normalSpaceVelocity2.Y, normalSpaceVelocity2.X) + perpendicularAngleFromXAxisInRadians));
                    }
                }
            }
        }

        /// <summary>
        /// Reads held keys and new presses once per call; the split point is copied before this
        /// call's cursor movement, so a split uses the position from before the move.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input null in QuadScreen.HandleInput");

            bool doLeft = false, doRight = false, doUp = false, doDown = false, doSplit = false;

            // Pixels moved per call; holding either Shift drops it to 1.
            int speed = 5;
            // Held keys are read only from keyboard state index 0.
            KeyboardState keyboardState = input.CurrentKeyboardStates[0];

            if (keyboardState.IsKeyDown(Keys.Escape))
            {
                // Escape hands over to LoadingScreen with a MainMenuScreen; the rest of this call
                // still runs.
                LoadingScreen.Load(ScreenManager, false, null, new MainMenuScreen());
            }
            if (keyboardState.IsKeyDown(Keys.Left) || keyboardState.IsKeyDown(Keys.A))
            {
                doLeft = true;
            }
            if (keyboardState.IsKeyDown(Keys.Right) || keyboardState.IsKeyDown(Keys.D))
            {
                doRight = true;
            }
            if (keyboardState.IsKeyDown(Keys.Up) || keyboardState.IsKeyDown(Keys.W))
            {
                doUp = true;
            }
            if (keyboardState.IsKeyDown(Keys.Down) || keyboardState.IsKeyDown(Keys.S))
            {
                doDown = true;
            }
            if (keyboardState.IsKeyDown(Keys.LeftShift) || keyboardState.IsKeyDown(Keys.RightShift))
            {
                speed = 1;
            }
            // Space counts only on a new press, so holding it splits once; R is checked only when
            // Space was not newly pressed.
            if (input.IsNewKeyPress(Keys.Space, null, out PlayerIndex player))
            {
                doSplit = true;
                splitPoint.X = cursorPosition.X;
                splitPoint.Y = cursorPosition.Y;
            }
            else if (input.IsNewKeyPress(Keys.R, null, out player))
            {
                // Replaces the root with a fresh full-screen quadrilateral, dropping all splits;
                // quadrilateralSet keeps the first root.
                rootQuadrilateral = new Quadrilateral(new Vector2(0, 0), new Vector2(screenWidth, 0), 
                    new Vector2(screenWidth, screenHeight), new Vector2(0, screenHeight));
            }

            // Opposite keys held together cancel. The bound test uses the position before the
            // step, so the cursor can pass an edge by up to speed - 1 pixels: at X = 3 a step of 5
            // leaves it at -2, then it stops.
            if (doLeft && !doRight)
            {
                if (cursorPosition.X > 0)
                    cursorPosition.X -= speed;
            }
            else if (doRight && !doLeft)
            {
                // The right and bottom limits come from the viewport size, not screenWidth and
                // screenHeight.
                if (cursorPosition.X < ScreenManager.GraphicsDevice.Viewport.Width - 1)
                    cursorPosition.X += speed;
            }

            if (doUp && !doDown)
            {
                if (cursorPosition.Y > 0)
                    cursorPosition.Y -= speed;
            }
            else if (doDown && !doUp)
            {
                if (cursorPosition.Y < ScreenManager.GraphicsDevice.Viewport.Height - 1)
                    cursorPosition.Y += speed;
            }
            

            // cut off where the split point is
            if (doSplit)
            {
                // A null result leaves pointCollides empty below, so nothing is split.
                Quadrilateral quadToSplit = rootQuadrilateral.getQuadrilateralContainingPoint(splitPoint);
                HashSet<Ball> pointCollides = new HashSet<Ball>();
                HashSet<Ball> wallBallCollides = new HashSet<Ball>();

                foreach (Ball b in ballSet)
                {
                    // Only balls inside the chosen quadrilateral are counted, and any one reported
                    // by newWallBallCollisionCheck blocks the split.
                    if (quadToSplit != null && quadToSplit.containsPoint(b.position))
                    {
                        pointCollides.Add(b);
                        if (quadToSplit.newWallBallCollisionCheck(splitPoint, b))
                        {
                            wallBallCollides.Add(b);
                        }
                    }
                }

                // A split needs at least one ball in the quadrilateral; with none the press does
                // nothing. If any of those balls is caught by the wall check, a console message is
                // written and the quadrilateral stays whole.
                if (pointCollides.Count > 0)
                {
                    // oh no you did a bad thing
                    if (wallBallCollides.Count > 0)
                    {
                        Console.WriteLine("PENALTY TIME!");
                    }
                    else
                    {
                        // Once getChildren is non-null, drawQuadRecursive draws a quadrilateral's
                        // children instead of it.
                        quadToSplit.createChildrenUsingPoint(splitPoint);
                    }

                }
            }
        }

        /// <summary>
        /// With Begin's default settings, sprites appear in call order, so bodies draw over balls,
        /// balls over the cursor and the cursor over edges.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.LightGray, 0, 0);

            ScreenManager.SpriteBatch.Begin();

            drawQuads(ScreenManager.SpriteBatch);
            drawCursor(ScreenManager.SpriteBatch);
            drawBalls(ScreenManager.SpriteBatch);

            drawBodies(ScreenManager.SpriteBatch);

            ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// Converts meters back to pixels; circles are centred on the ball texture, and walls are
        /// the pixel texture stretched to a full screen side and 1 px high, starting at the body
        /// position.
        /// </summary>
        private void drawBodies(SpriteBatch spriteBatch)
        {
            Vector2 origin = new Vector2(ballTexture.Width/2f, ballTexture.Height/2f);
            foreach (Body body in bodySet)
            {
                Vector2 position = body.Position * MeterInPixels;
                spriteBatch.Draw(ballTexture, position, null, Color.Blue, body.Rotation, origin, 1f, SpriteEffects.None, 0f);
            }
            foreach (Body body in wallSet)
            {
                Vector2 position = body.Position * MeterInPixels;
                float width = body.Rotation == 0 ? screenWidth : screenHeight;
                float height = 1;
                spriteBatch.Draw(pixelTexture, position, null, Color.Violet, body.Rotation, Vector2.Zero, new Vector2(width, height), SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Centres the cursor texture, rounding half its size up: a 15 px wide texture gives
        /// ceil(7.5) = 8, so it is drawn from cursorPosition.X - 8.
        /// </summary>
        private void drawCursor(SpriteBatch spriteBatch)
        {
            Vector2 newPosition = new Vector2();
            newPosition.X = cursorPosition.X - (float)Math.Ceiling((double)cursorTexture.Width / 2);
            newPosition.Y = cursorPosition.Y - (float)Math.Ceiling((double)cursorTexture.Height / 2);
            spriteBatch.Draw(cursorTexture, newPosition, Color.White);
        }
        private void drawQuads(SpriteBatch spriteBatch)
        {
            drawQuadRecursive(spriteBatch, rootQuadrilateral);
        }

        /// <summary>
        /// Recurses through the tree and draws only quadrilaterals whose getChildren returns null,
        /// as four red edges each with a light pink parallel line.
        /// </summary>
        private void drawQuadRecursive(SpriteBatch spriteBatch, Quadrilateral quad)
        {
            if (quad.getChildren() != null)
            {
                foreach (Quadrilateral q in quad.getChildren())
                {
                    drawQuadRecursive(spriteBatch, q);
                }
            }
            else
            {
                List<Vector2> points = quad.getPoints();
                // Edge k runs from point k to point (k + 1) % 4, so the last edge closes back to
                // point 0.
                for (int k = 0; k < 4; k++)
                {
                    // Get the distance and angle of the line to be drawn
                    float distance = Vector2.Distance(points[k], points[(k + 1) % 4]);
                    // The line stretches the 1x1 texture to distance pixels on X and 1 on Y,
                    // rotated by angle around its start point.
                    float angle = (float)Math.Atan2(points[(k + 1) % 4].Y - points[k].Y, points[(k + 1) % 4].X - points[k].X);
                    // Draw the line

                    spriteBatch.Draw(pixelTexture, points[k], null, Color.Red, angle, Vector2.Zero, new Vector2(distance, 1), SpriteEffects.None, 0);

                    // find the normal
                    Vector2 normal = new Vector2(points[k].Y - points[(k + 1) % 4].Y, points[(k + 1) % 4].X - points[k].X);
                    normal.Normalize();

                    // Shifting 16 px along the normal shows, for a 16 px radius, the line Update2
                    // mirrors a ball centre across.
                    normal.X = normal.X * 16;
                    normal.Y = normal.Y * 16;

                    // Use the parametized points
                    Vector2 point1 = new Vector2(points[k].X + normal.X, points[k].Y + normal.Y);
                    Vector2 point2 = new Vector2(points[(k + 1) % 4].X + normal.X, points[(k + 1) % 4].Y + normal.Y);

                    distance = Vector2.Distance(point1, point2);
                    angle = (float)Math.Atan2(point2.Y - point1.Y, point2.X - point1.X);

                    // Draw the line
                    spriteBatch.Draw(pixelTexture, point1, null, Color.LightPink, angle, Vector2.Zero, new Vector2(distance, 1), SpriteEffects.None, 0);
                }
            }
        }

        /// <summary>
        /// Writes each corner's angle, rounded to two decimals, at that corner for every
        /// quadrilateral in quadrilateralSet.
        /// </summary>
        private void drawAngles(SpriteBatch spriteBatch)
        {
            foreach (Quadrilateral q in quadrilateralSet)
            {
                List<Vector2> points = q.getPoints();
                List<double> angles = q.getAngles();
                for (int k = 0; k < 4; k++)
                {
                    spriteBatch.DrawString(quadFont, Math.Round(angles[k], 2).ToString(), points[k], Color.Black);
                }
            }
        }

        /// <summary>
        /// Calls ballCollisionCheck on the root for each ball before drawing it; the texture's
        /// top-left goes at position minus the radius on both axes, so position is the ball centre.
        /// </summary>
        private void drawBalls(SpriteBatch spriteBatch)
        {

            foreach (Ball ball in ballSet)
            {
                rootQuadrilateral.ballCollisionCheck(ball);
                spriteBatch.Draw(ballTexture, ball.position - new Vector2(ball.getRadius()), Color.White);
            }
        }

        
    }
}
