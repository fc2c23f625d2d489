/*
 * Hands out one line at random from a fixed list of eight strings, sharing one static Random
 * across calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quadrilatering
{
    class InsultFactory
    {
        private static List<string> insults = new List<string>{ "I don't like you",
            "What have you even done today", "Just get out", "Have a miserable day", 
            "You seem dishonest", "Was that really a good idea", "Who even likes you",
            "You're such a drag"};
        private static Random rng = new Random();

        public static string RandomInsult()
        {
            // Next(Count) gives an index from 0 to Count minus 1, so every entry can be chosen.
            return insults[rng.Next(insults.Count)];
        }
    }
}
