/*
 * Declares a class with no fields, methods or base type.
 */
using Microsoft.Xna.Framework;

namespace Quadrilatering
{
    class WallCreationRaycast
    {
    }
}
