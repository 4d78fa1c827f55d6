// The start: launches the game on the engine stand-in and reads typed commands from standard input.
using System;
using System.IO;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The environment gives the defaults, and the flags below override them.
            string save = Environment.GetEnvironmentVariable("PATROL_SAVE");
            string promo = Environment.GetEnvironmentVariable("PATROL_PROMO");
            bool debug = false, signedIn = false, ads = false;
            // Arguments are read in flag-value pairs. A last flag with no value is ignored, and so
            // are unknown flags.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--save") save = args[i + 1];
                else if (args[i] == "--promo") promo = args[i + 1];
                else if (args[i] == "--debug") debug = args[i + 1] == "on";
                else if (args[i] == "--signed-in") signedIn = args[i + 1] == "on";
                else if (args[i] == "--ads") ads = args[i + 1] == "on";
            }
            save = save ?? Path.Combine(Environment.CurrentDirectory, "save");
            promo = promo ?? Path.Combine(AppContext.BaseDirectory, "data", "promos.txt");
            Driver.Launch(save, promo, debug, signedIn, ads);
            // The first screen is printed before any input is read.
            Console.Write(Driver.Show());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Input ends at "quit" (surrounding spaces allowed) or at end of input.
                if (line.Trim() == "quit") break;
                Console.Write(Driver.Run(line));
                // The game can also end the loop by asking to quit.
                if (UnityEngine.Application.QuitRequested) break;
            }
            return 0;
        }
    }
}
