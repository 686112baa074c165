using System;

namespace LanreVio.Example
{
    /// <summary>
    /// Reads the input language from standard input, one command a line, and prints the status after each.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Game.Start();
            Console.Write(Game.Status());

            string line;
            while (!Game.Quit && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;

                Console.WriteLine("> " + line);
                Console.Write(Game.Run(line) is string error ? error + "\n" : Game.Status());
            }

            if (Game.Quit)
                Console.WriteLine("quit");
        }
    }
}
