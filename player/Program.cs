// A stand-in for the Unity player: it loads scene 0 (or the scene named on the command line), runs frames and reads
// typed commands on standard input, which stand in for the mouse, keyboard and screen. Type "help" for the commands.
using System;
using System.Linq;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var player = new GamePlayer(Console.Out);
            player.Start(args.Length > 0 ? args[0] : null);
            string line;
            while (!player.Quit && (line = Console.ReadLine()) != null)
            {
                player.Run(line);
            }
            return 0;
        }
    }
}
