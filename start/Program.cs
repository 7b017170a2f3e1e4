// The start: builds the first scene, then runs the player loop on the commands read from standard input.
// `--joystick [name]` connects a controller before the game starts (the game reads it at boot).
using System;
using System.Collections.Generic;

namespace ProgramStart
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var joysticks = new List<string>();
            for (var i = 0; i < args.Length; i++)
                if (args[i] == "--joystick") joysticks.Add(i + 1 < args.Length && !args[i + 1].StartsWith("--") ? args[++i] : "Controller");
            var game = Game.Start(joysticks.ToArray());
            game.Run(Console.In, Console.Out);
            return 0;
        }
    }
}
