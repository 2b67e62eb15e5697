// The example program: starts the game on the stand-in engine and reads typed commands, one a line,
// from standard input until end of input, "quit", or the game quitting (Application.Quit).
using System;
using UnityEngine;

namespace CrossbarChallenge.Host
{
    public static class Program
    {
        public static void Main()
        {
            GameHost host = new GameHost { RealTime = true };
            host.Print(GameHost.Usage);
            host.Start();
            string line;
            while (!host.QuitRequested && !EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                host.Do(line);
            }
        }
    }
}
