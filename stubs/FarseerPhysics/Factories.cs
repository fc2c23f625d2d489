/*
 * Stand-in for the Farseer physics library's BodyFactory and ShapeType: Aether.Physics2D makes the
 * bodies, static until the game says otherwise, and the stand-in Body wraps them.
 */
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;

namespace FarseerPhysics.Factories
{
    public static class BodyFactory
    {
        /// <summary>
        /// A width × height box centred on position.
        /// </summary>
        public static Body CreateRectangle(World world, float width, float height, float density, Vector2 position)
        {
            return new Body(world.world.CreateRectangle(width, height, density, position));
        }

        public static Body CreateCircle(World world, float radius, float density, Vector2 position)
        {
            return new Body(world.world.CreateCircle(radius, density, position));
        }
    }
}

namespace FarseerPhysics.Collision.Shapes
{
    /// <summary>
    /// In Aether.Physics2D's order, so its values cast across.
    /// </summary>
    public enum ShapeType
    {
        Unknown = -1,
        Circle = 0,
        Edge = 1,
        Polygon = 2,
        Chain = 3,
    }
}
