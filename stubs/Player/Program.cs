// The engine's player: reads commands from standard input, one a line, and prints what it does.
using System;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Host host = new Host();
            host.StartServer();
            host.Boot();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                if (line == "quit")
                {
                    break;
                }
                Console.Write(host.Run(line));
            }
            host.Shutdown();
            return 0;
        }
    }
}
