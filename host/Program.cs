using System;
using System.IO;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The way a player runs the game here: dotnet run --project host [save folder]. Builds the
    /// scene, then reads commands from standard input until quit or its end.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var folder = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
            Directory.CreateDirectory(folder);
            Console.WriteLine(Commands.Help);
            Console.WriteLine("Saved state: " + folder);
            Scene.Build(folder);
            Console.WriteLine(Scene.EditorReport);

            // Typed-in lines are on the terminal already; piped ones are echoed for the transcript.
            var echo = Console.IsInputRedirected;
            string line;
            while (!Commands.Quit && !Application.quitRequested && (line = Console.ReadLine()) != null)
            {
                if (echo) Console.WriteLine("> " + line);
                var output = Commands.Run(line);
                if (!string.IsNullOrEmpty(output)) Console.WriteLine(output);
            }
            return 0;
        }
    }
}
