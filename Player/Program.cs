using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Player
{
    // dotnet run --project Player -- --server 127.0.0.1:PORT --account NAME [--data DIR] [--update URL]
    // then commands on standard input, one a line (see Host). Frames run between commands.
    public static class Program
    {
        public static int Main(string[] args)
        {
            string server = null, account = null, data = null, update = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                case "--server": server = args[i + 1]; break;
                case "--account": account = args[i + 1]; break;
                case "--data": data = args[i + 1]; break;
                case "--update": update = args[i + 1]; break;
                default: return Usage();
                }
            }
            int colon = server == null ? -1 : server.LastIndexOf(':');
            int port;
            if (colon <= 0 || !int.TryParse(server.Substring(colon + 1), out port) || string.IsNullOrEmpty(account))
            {
                return Usage();
            }

            Host host = new Host(server.Substring(0, colon), port, account, data, update);
            host.RealTime = true;
            host.Boot();

            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                lines.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();

            // Frames go on while no command is waiting.
            while (!host.QuitRequested)
            {
                string line;
                if (lines.TryTake(out line, 0))
                {
                    string output = host.Execute(line);
                    if (output.Length > 0)
                    {
                        Console.WriteLine(output.TrimStart('\n'));
                    }
                    Console.Out.Flush();
                }
                else if (lines.IsCompleted)
                {
                    break;
                }
                else
                {
                    host.Step();
                }
            }
            Server.Disconnect();
            return 0;
        }

        private static int Usage()
        {
            Console.Error.WriteLine("usage: Player --server 127.0.0.1:PORT --account NAME [--data DIR] [--update URL]");
            return 2;
        }
    }
}
