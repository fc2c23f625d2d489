/*
 * Pairs a static wall body with its length in meters; the body's position is the wall's centre and
 * its rotation the wall's direction, which is all the drawing code needs to lay a line along it.
 */
using FarseerPhysics.Dynamics;

namespace Quadrilatering
{
    class Wall
    {
        public Body wallBody;
        public float length;

        public Wall(Body wallBody, float length)
        {
            this.wallBody = wallBody;
            this.length = length;
        }
    }
}
