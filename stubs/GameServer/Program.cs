// Stand-in for the game server: `dotnet run --project stubs/GameServer -- PORT [--patch DIR] [--freeze ACCOUNT]`.
using System;
using System.Threading;

namespace GameServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 20001;
            GameServer server = new GameServer();
            for (int i = 0; i < args.Length; ++i)
            {
                if (args[i] == "--patch" && i + 1 < args.Length)
                {
                    server.PatchFolder = args[++i];
                }
                else if (args[i] == "--freeze" && i + 1 < args.Length)
                {
                    server.State.Freeze(args[++i]);
                }
                else if (!int.TryParse(args[i], out port))
                {
                    Console.Error.WriteLine("usage: GameServer PORT [--patch DIR] [--freeze ACCOUNT]");
                    return 2;
                }
            }
            server.Start(port);
            new Thread(() => server.RunConsole(Console.In)) { IsBackground = true, Name = "GameServer.Console" }.Start();
            Console.WriteLine("Ctrl-C stops the server.");
            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
