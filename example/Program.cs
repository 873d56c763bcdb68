using System;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The start: builds the scene the engine would load, then runs frames and reads the player's
    /// commands from standard input, one a line.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            EngineHost.Reset();
            Scene.Build();
            EngineHost.Step();
            string line;
            while (!Commands.Quit && (line = Console.ReadLine()) != null)
            {
                try
                {
                    Console.Write(Commands.Execute(line));
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
        }
    }
}
