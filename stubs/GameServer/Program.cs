// Stand-in for the game-engine server: command-line entry. Usage: GameServer <port> [<datafile>]; prints a line per request.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: GameServer <port> [<datafile>]");
                return 2;
            }
            string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "campaigns.json");
            var server = new GameEngineServer { RequestLogged = Console.WriteLine };
            server.Start(port, dataFile);
            Console.WriteLine("Game engine stand-in listening on " + server.BaseUrl + " with " + dataFile);
            var quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
            quit.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
