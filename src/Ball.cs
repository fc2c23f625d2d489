/*
 * A ball of the keyboard screen and of Quadrilateral's checks: a centre, a velocity and a whole
 * radius, all in pixels.
 */
using Microsoft.Xna.Framework;

namespace Quadrilatering
{
    class Ball
    {
        public Vector2 position;
        public Vector2 velocity;
        int radius;

        public Ball(Vector2 position, Vector2 velocity, int radius)
        {
            this.position = position;
            this.velocity = velocity;
            this.radius = radius;
        }

        public int getRadius()
        {
            return radius;
        }

        /// <summary>
        /// True when the velocity has a part pointing from this ball toward the other one.
        /// </summary>
        public bool IsMovingTowards(Ball other)
        {
            return Vector2.Dot(velocity, other.position - position) > 0;
        }
    }
}
