/*
 * The round's regions and balls as QuadPhysScreen joins them, on the physics stand-in, and the
 * keyboard screen's Quadrilateral with its Ball.
 */
using System.Collections.Generic;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using Xunit;

namespace Quadrilatering.Tests
{
    public class PhysicsTests
    {
        /// <summary>
        /// At ten pixels per meter, the 640-pixel area is 64 m on a side.
        /// </summary>
        const float MeterInPixels = 10;

        /// <summary>
        /// With zero gravity, balls move only by their set velocity and by bounces. xUnit builds a
        /// new PhysicsTests for each test, so every test gets a fresh World.
        /// </summary>
        readonly World world = new World(Vector2.Zero);

        /// <summary>
        /// The root QuadPhysScreen makes for its 640×640 area.
        /// </summary>
        PhysQuadrilateral Root()
        {
            // The walls lie 1 m in from each edge, so the playing square runs from 1 to 63 m, 62 m
            // on a side.
            return new PhysQuadrilateral(world, MeterInPixels, new List<Vector2> {
                new Vector2(1, 1), new Vector2(63, 1), new Vector2(63, 63), new Vector2(1, 63) }, true);
        }

        /// <summary>
        /// A ball as QuadPhysScreen.InitializeBalls makes it.
        /// </summary>
        Body Ball(Vector2 position, Vector2 velocity)
        {
            // A radius of 1.6 m is 16 pixels. Restitution 1 with friction 0 keeps the speed
            // through wall bounces.
            Body ball = BodyFactory.CreateCircle(world, 1.6f, 1, position);
            ball.BodyType = BodyType.Dynamic;
            ball.Restitution = 1;
            ball.Friction = 0;
            ball.LinearVelocity = velocity;
            ball.UserData = new BallData(100, 0, 1, BallAnimationType.Normal, 0);
            return ball;
        }

        [Fact]
        public void BallBouncesInsideTheRootWalls()
        {
            PhysQuadrilateral root = Root();
            // The ball's speed is sqrt(20² + 5²) ≈ 20.62 m/s. Assert.Equal with precision 1 rounds
            // this to 20.6, so the speed must survive the bounces.
            Body ball = Ball(new Vector2(31, 32), new Vector2(20, 5));
            bool turned = false;

            // 600 steps of 1/60 s make ten seconds, enough for the ball to cross the 62 m square
            // about three times. It must therefore turn at the right wall and still lie inside on
            // every step.
            for (int i = 0; i < 600; i++)
            {
                world.Step(1 / 60f);
                Assert.True(root.ContainsPoint(ball.Position));
                turned |= ball.LinearVelocity.X < 0;
            }
            Assert.True(turned);
            Assert.Equal(20.6f, ball.LinearVelocity.Length(), 1);
        }

        [Fact]
        public void SplitMakesFourChildrenWhoseWallsHoldTheBall()
        {
            PhysQuadrilateral root = Root();
            // A split at the centre (32, 32) cuts the square into four 31 m squares.
            root.CreateChildrenUsingPoint(world, MeterInPixels, new Vector2(32, 32));
            Body ball = Ball(new Vector2(16, 16), new Vector2(15, 11));

            Assert.Equal(4, root.GetLeafQuadrilateralList().Count);
            PhysQuadrilateral leaf = root.GetLeafQuadrilateralContainingPoint(ball.Position);
            // The ball at (16, 16) must be in child 0, the region from (1, 1) to (32, 32). Its
            // area is 31 × 31 = 961.
            Assert.Same(root.GetChildren()[0], leaf);
            Assert.Equal(961, leaf.GetArea(), 3);
            // The same leaf must hold the ball for ten seconds, so the new inner walls at x = 32
            // and y = 32 stop it as the outer walls do.
            for (int i = 0; i < 600; i++)
            {
                world.Step(1 / 60f);
                Assert.Same(leaf, root.GetLeafQuadrilateralContainingPoint(ball.Position));
            }
        }

        [Fact]
        public void ConcaveSplitIsRefusedAndAddsNoWalls()
        {
            PhysQuadrilateral root = Root();
            Vector2 nearCorner = new Vector2(3, 3);
            // (3, 3) lies 2 m from the corner (1, 1). The point is refused, and calling
            // CreateChildrenUsingPoint anyway must leave the root without children.
            Assert.False(root.IsCreationPointValid(world, MeterInPixels, nearCorner));

            root.CreateChildrenUsingPoint(world, MeterInPixels, nearCorner);
            Assert.Null(root.GetChildren());

            // A refused split would have walled (3,3) to (63,32); the ball passes that line and
            // turns only at the top wall.
            Body ball = Ball(new Vector2(40, 40), new Vector2(0, -15));
            // The ball starts at y = 40 moving up at 15 m/s. Its centre can come no closer to the
            // top wall at y = 1 than its radius, 1 + 1.6 = 2.6. Reaching that takes about 2.5 s of
            // the 3 s run, so the lowest Y must fall between 2.5 and 3.
            float highest = 40;
            for (int i = 0; i < 180; i++)
            {
                world.Step(1 / 60f);
                highest = MathHelper.Min(highest, ball.Position.Y);
            }
            Assert.InRange(highest, 2.5f, 3f);
        }

        [Fact]
        public void ContainsBallSkipsAFlashingBall()
        {
            PhysQuadrilateral root = Root();
            Body ball = Ball(new Vector2(31, 32), Vector2.Zero);
            List<Body> balls = new List<Body> { ball };

            // A ball with Normal animation counts as inside the region, and the same ball counts
            // as absent once it is Flashing.
            Assert.True(root.ContainsBall(balls));
            ((BallData)ball.UserData).animationType = BallAnimationType.Flashing;
            Assert.False(root.ContainsBall(balls));
        }

        [Fact]
        public void QuadrilateralSplitsRefusesAndLooksUp()
        {
            // This Quadrilateral works in pixels, covering 0 to 640 on both axes.
            Quadrilateral root = new Quadrilateral(new Vector2(0, 0), new Vector2(640, 0), new Vector2(640, 640), new Vector2(0, 640));

            // (20, 20) is too near a corner and is refused without making children. (320, 200) is
            // accepted and makes four children.
            Assert.False(root.createChildrenUsingPoint(new Vector2(20, 20)));
            Assert.Null(root.getChildren());

            Assert.True(root.createChildrenUsingPoint(new Vector2(320, 200)));
            Assert.Equal(4, root.getChildren().Count);
            // Child 2 is the bottom-right region, which holds (600, 600). A point outside the
            // root, such as (700, 600), gives null.
            Assert.Same(root.getChildren()[2], root.getQuadrilateralContainingPoint(new Vector2(600, 600)));
            Assert.Null(root.getQuadrilateralContainingPoint(new Vector2(700, 600)));
        }

        [Fact]
        public void NewWallBallCheckFindsABallOnANewLine()
        {
            Quadrilateral root = new Quadrilateral(new Vector2(0, 0), new Vector2(640, 0), new Vector2(640, 640), new Vector2(0, 640));
            // The ball has a radius of 16 pixels and sits at (213, 320).
            Ball ball = new Ball(new Vector2(213, 320), Vector2.Zero, 16);

            // A split at (320, 320) makes a new wall that meets the ball, while a split at (320,
            // 200) makes walls that miss it.
            Assert.True(root.newWallBallCollisionCheck(new Vector2(320, 320), ball));
            Assert.False(root.newWallBallCollisionCheck(new Vector2(320, 200), ball));
        }

        [Fact]
        public void BallCollisionCheckMeetsTheInnerWallOfItsRegion()
        {
            Quadrilateral root = new Quadrilateral(new Vector2(0, 0), new Vector2(640, 0), new Vector2(640, 640), new Vector2(0, 640));
            // After a centre split, the ball at (310, 100) lies 10 pixels left of the inner wall
            // at x = 320. That is within its 16-pixel radius, so the check reports child 0, the
            // top-left region.
            root.createChildrenUsingPoint(new Vector2(320, 320));

            Assert.Same(root.getChildren()[0], root.ballCollisionCheck(new Ball(new Vector2(310, 100), Vector2.Zero, 16)));
        }
    }
}
