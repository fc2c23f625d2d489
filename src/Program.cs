/*
 * Entry point: builds the game object, runs its loop, and disposes it through the using block once
 * Run returns.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quadrilatering.Screens;
#endregion

namespace Quadrilatering
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (Game game = new Game())
            {
                game.Run();
            }
        }
    }
}
