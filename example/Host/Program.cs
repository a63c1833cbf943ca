using System;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// dotnet run --project example/Host -- [--seed N] [--data DIR]
    /// Reads one command a line from standard input; the end of input closes the game like quit.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int? seed = null;
            string data = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
                else if (args[i] == "--data") data = args[i + 1];
                else
                {
                    Console.Error.WriteLine("usage: Host [--seed N] [--data DIR]");
                    return 2;
                }
            }

            GameHost host = new GameHost(seed, data);
            string line;
            while (!host.Quit && (line = Console.ReadLine()) != null)
            {
                Console.Write(host.Execute(line));
            }
            if (!host.Quit) host.Execute("quit");
            if (Engine.ErrorCount > 0)
            {
                Console.Error.WriteLine(Engine.ErrorCount + " error(s)");
                return 1;
            }
            return 0;
        }
    }
}
