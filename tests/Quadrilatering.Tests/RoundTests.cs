/*
 * A round, its end and its result, and the keyboard mode, played with pointer and keys.
 */
using System.Collections.Generic;
using System.Diagnostics;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Quadrilatering.Screens;
using Xunit;

namespace Quadrilatering.Tests
{
    [Collection("game")]
    public class RoundTests
    {
        readonly GameFixture game;

        public RoundTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// These helpers read the rounds' private fields by name, so they follow any renaming of
        /// those fields in QuadPhysScreen and QuadScreen.
        /// </summary>
        static List<Body> Balls(QuadPhysScreen round)
        {
            return GameFixture.Field<List<Body>>(round, "ballSet");
        }

        static PhysQuadrilateral Root(QuadPhysScreen round)
        {
            return GameFixture.Field<PhysQuadrilateral>(round, "rootQuad");
        }

        static Quadrilateral Root(QuadScreen screen)
        {
            return GameFixture.Field<Quadrilateral>(screen, "rootQuadrilateral");
        }

        /// <summary>
        /// A round of one ball, held still where InitializeBalls puts it: (31, 32) m, or pixel
        /// (310, 320).
        /// </summary>
        QuadPhysScreen StillRound()
        {
            // The round has a 640 × 640 area and one ball. That ball's velocity is zeroed before
            // Start, so it stays at pixel (310, 320) where the clicks aim.
            QuadPhysScreen round = new QuadPhysScreen(640, 640, 1, 1);
            Balls(round)[0].LinearVelocity = Vector2.Zero;
            game.Start(round);
            return round;
        }

        [Theory]
        [InlineData(310, 120)] // a new wall crosses the ball
        [InlineData(315, 325)] // the click lies within the ball's radius
        public void ClickSplitsAndAHitBallFlashesThenVanishes(int x, int y)
        {
            QuadPhysScreen round = StillRound();
            Body ball = Balls(round)[0];

            // A left click splits the leaf under the pointer. A ball hit by the split must start
            // flashing and stop moving.
            game.Click(x, y);
            // The clock starts right after the click, so the 1 to 3 second range bounds how long
            // the flash lasts before the ball is removed.
            var clock = Stopwatch.StartNew();
            Assert.Equal(4, game.Do(() => Root(round).GetChildren().Count));
            Assert.Equal(BallAnimationType.Flashing, game.Do(() => ((BallData)ball.UserData).animationType));
            Assert.Equal(Vector2.Zero, game.Do(() => ball.LinearVelocity));

            game.WaitFor(() => Balls(round).Count == 0, 3);
            Assert.InRange(clock.Elapsed.TotalSeconds, 1, 3);
            // With the last ball gone the round ends, and in this case the result's score is 1.
            game.WaitForTop<ResultScreen>();
            Assert.Equal(1, GameFixture.Field<double>(game.Top, "score"));
        }

        [Fact]
        public void ClickBesideTheBallSplitsAndARegionWithoutBallStays()
        {
            QuadPhysScreen round = StillRound();
            Body ball = Balls(round)[0];

            // (440, 200) is well away from the ball at (310, 320), so the split happens but the
            // ball stays Normal.
            game.Click(440, 200);
            Assert.Equal(4, game.Do(() => Root(round).GetChildren().Count));
            Assert.Equal(BallAnimationType.Normal, game.Do(() => ((BallData)ball.UserData).animationType));

            // (600, 50) falls in the top-right region, which holds no ball. The click must not
            // split it, so the leaf count stays at 4.
            game.Click(600, 50);
            Assert.Equal(4, game.Do(() => Root(round).GetLeafQuadrilateralList().Count));
        }

        [Fact]
        public void TimeRunsOutIntoTheResultAndAClickReturnsToTheMenu()
        {
            // With two balls, the timer reads just under 15 s after Start. The 14.8 lower bound
            // allows for frames that run before the read.
            QuadPhysScreen round = new QuadPhysScreen(640, 640, 2, 1);
            game.Start(round);
            var clock = Stopwatch.StartNew();
            Assert.InRange(game.Do(() => GameFixture.Field<double>(round, "gameTimeRemaining")), 14.8, 15);

            // The round ends on the timer alone. 13 to 18 s around a 15 s timer allows for the
            // clock starting after Start returned, and balls left at the end give a negative
            // score.
            game.WaitForTop<ResultScreen>(20);
            Assert.InRange(clock.Elapsed.TotalSeconds, 13, 18);
            Assert.True(GameFixture.Field<double>(game.Top, "score") < 0);

            // Any click on the result screen goes back to the main menu.
            game.Click(320, 320);
            game.WaitForTop<MainMenuScreen>();
        }

        [Fact]
        public void TimeRunsOutWhileTheLastBallFlashesIntoOneResult()
        {
            QuadPhysScreen round = StillRound();
            Body ball = Balls(round)[0];
            // The test waits until under 1.2 s remain and then hits the ball. A flash of at least
            // about a second then outlasts the timer, yet only one result must appear, with a
            // score of 0.
            game.WaitFor(() => GameFixture.Field<double>(round, "gameTimeRemaining") < 1.2, 16);

            game.Click(315, 325);
            Assert.Equal(BallAnimationType.Flashing, game.Do(() => ((BallData)ball.UserData).animationType));
            game.WaitForTop<ResultScreen>();
            Assert.Equal(0, GameFixture.Field<double>(game.Top, "score"));
        }

        [Fact]
        public void RightClickPausesCancelGoesOnAndOkEndsTheRound()
        {
            QuadPhysScreen round = new QuadPhysScreen(640, 640, 2, 1);
            game.Start(round);

            // Button 3 puts up a box, and during ten frames with the box up the timer must not
            // move.
            game.Click(320, 600, 3);
            Assert.IsType<MessageBoxScreen>(game.Top);
            double left = game.Do(() => GameFixture.Field<double>(round, "gameTimeRemaining"));
            game.Frames(10);
            Assert.Equal(left, game.Do(() => GameFixture.Field<double>(round, "gameTimeRemaining")));

            // Button 3 again cancels the box, and the timer must resume within two seconds.
            game.Click(320, 600, 3);
            game.WaitFor(() => GameFixture.Field<double>(round, "gameTimeRemaining") < left, 2);

            // The box is opened again and accepted with a left click. This ends the round early
            // with a negative score.
            game.Click(320, 600, 3);
            game.Click(320, 600);
            game.WaitForTop<ResultScreen>();
            Assert.True(GameFixture.Field<double>(game.Top, "score") < 0);
        }

        [Fact]
        public void KeyboardModeBouncesMovesSplitsResetsAndLeaves()
        {
            // The keyboard screen's ball starts moving down, with positive Y. Within four seconds
            // it must turn with its Y between 55 and 64 m, near the bottom of the 64 m area.
            QuadScreen screen = new QuadScreen(640, 640);
            game.Start(screen);
            Body body = GameFixture.Field<List<Body>>(screen, "bodySet")[0];
            Assert.True(game.Do(() => body.LinearVelocity.Y) > 0);
            game.WaitFor(() => body.LinearVelocity.Y < 0, 4);
            Assert.InRange(game.Do(() => body.Position.Y), 55, 64);

            // Space at the cursor's starting point leaves the root unsplit.
            game.Key("space");
            Assert.Null(game.Do(() => Root(screen).getChildren()));

            // The cursor starts at Y = 320. Holding Up with shift moves it 10 to 30 pixels, while
            // Up alone, held for the same count, moves it 50 to 150 pixels.
            game.Key("shift+w", 10);
            float slow = 320 - game.Do(() => GameFixture.Field<Vector2>(screen, "cursorPosition").Y);
            game.Key("Up", 10);
            float fast = 320 - slow - game.Do(() => GameFixture.Field<Vector2>(screen, "cursorPosition").Y);
            Assert.InRange(slow, 10, 30);
            Assert.InRange(fast, 50, 150);

            // From the moved cursor, space splits the root into four, and "r" clears the children
            // again.
            game.Key("space");
            Assert.Equal(4, game.Do(() => Root(screen).getChildren().Count));
            game.Key("r");
            Assert.Null(game.Do(() => Root(screen).getChildren()));

            // Holding Left drives the cursor to x = 0, where it stops. Space at that edge makes no
            // split and leaves the keyboard screen on top.
            game.Key("Left", 90);
            Assert.Equal(0, game.Do(() => GameFixture.Field<Vector2>(screen, "cursorPosition").X));
            game.Key("space");
            Assert.Same(screen, game.Top);
            Assert.Null(game.Do(() => Root(screen).getChildren()));

            // Escape leaves the keyboard mode for the main menu.
            game.Key("Escape");
            game.WaitForTop<MainMenuScreen>();
        }
    }
}
