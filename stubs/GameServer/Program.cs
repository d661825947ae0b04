// Stand-in for the game server: console entry, port from args[0] or GAME_SERVER_PORT (default 7799), runs until killed.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            int port = int.TryParse(portText, out int p) ? p : 7799;

            var server = new StandInServer { Log = Console.WriteLine };
            server.Start(port);
            Console.WriteLine("game server stand-in listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
