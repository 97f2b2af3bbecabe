/*
 * Runs the game from a console. It reads --root (default ./run) and --seed (default 1), starts a
 * GameHost, then passes each line of standard input to it and prints the reply, until the host
 * quits or input ends.
 */
using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        /// <summary>dotnet run --project host [--root DIR] [--seed N]: starts the game and reads commands from standard input.</summary>
        public static int Main(string[] args)
        {
            string root = Path.Combine(Directory.GetCurrentDirectory(), "run");
            int seed = 1;
            // Each flag takes the next argument. A seed that fails to parse becomes 0, because
            // int.TryParse sets its out value to 0 on failure.
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--root") root = args[++i];
                else if (args[i] == "--seed") int.TryParse(args[++i], out seed);
            }
            var host = new GameHost(root, seed);
            Console.Write(host.Start());
            Console.WriteLine("Game folder: " + host.Root + ". Type help for the commands.");
            while (!host.HasQuit)
            {
                if (!Console.IsInputRedirected) Console.Write("> ");
                var line = Console.ReadLine();
                if (line == null) break;
                // Redirected input gets no prompt, so each line is echoed after "> " instead,
                // which keeps the output readable as a transcript.
                if (Console.IsInputRedirected) Console.WriteLine("> " + line);
                Console.Write(host.Execute(line));
            }
            if (!host.HasQuit) UnityEngine.Engine.SendApplicationQuit();
            return 0;
        }
    }
}
