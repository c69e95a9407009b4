using System;

namespace Host
{
    /// <summary>
    /// The start: plays the engine's part for the game in src/ (see README.md).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("host: not yet booting the game");
            return 0;
        }
    }
}
