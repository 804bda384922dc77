// Starts the game and reads typed commands, one a line, from standard input (see README).
using System;
using System.Linq;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Both the default for new threads and the current thread use the invariant culture,
            // so a number like 1.5 parses and prints the same on any machine locale.
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            bool debug = args.Contains("--debug");
            // With args {"--data", "x"}, the index is 0 and 1 < 2, so "x" is the data path. If
            // "--data" is the last argument, or is absent, null is passed.
            var dataArg = Array.IndexOf(args, "--data");
            UnityEngine.Debug.ToConsole = args.Contains("--log");
            var host = new GameHost(dataArg >= 0 && dataArg + 1 < args.Length ? args[dataArg + 1] : null, debug) { Bundles = !args.Contains("--no-bundles") };
            host.Boot();
            host.Wait(1f);
            Console.WriteLine("started; type 'show' to look around, 'quit' to end");
            string line;
            // The loop stops when the game asks to quit or when standard input ends, since
            // ReadLine then returns null.
            while (!UnityEngine.Application.QuitRequested && (line = Console.ReadLine()) != null)
            {
                var output = host.Execute(line);
                // Empty output prints nothing, and trailing whitespace is trimmed before printing.
                if (output.Length > 0) Console.WriteLine(output.TrimEnd());
            }
            host.Stop();
            return 0;
        }
    }
}
