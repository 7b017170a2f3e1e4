// The start: builds the first scene, then runs the player loop on the commands read from standard input.
using System;

namespace ProgramStart
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var game = Game.Start();
            game.Run(Console.In, Console.Out);
            return 0;
        }
    }
}
