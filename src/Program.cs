using System;
using System.IO;
using Bootstrap;
using com.galtaria.foundation.net;
using Gameplay;

namespace Hurricane
{
    internal static class Program
    {
        /// <summary>
        /// Starts the game (each argument names an intro slide), or with "proxy" the TCP proxy.
        /// </summary>
        private static int Main(string[] args)
        {
            if (args.Length == 4 && args[0] == "proxy")
                return RunProxy(int.Parse(args[1]), args[2], int.Parse(args[3]));
            if (args.Length > 0 && args[0] == "proxy")
            {
                Console.Error.WriteLine("usage: Hurricane proxy <listen-port> <server-host> <server-port>");
                return 2;
            }
            // The game reads its content, language and saves from the program's folder.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            new MainGame(args).Run();
            return 0;
        }

        /// <summary>
        /// Relays each connection on the local port to the server until standard input ends.
        /// </summary>
        private static int RunProxy(int listenPort, string serverHost, int serverPort)
        {
            TcpProxyHost host = new TcpProxyHost();
            host.StartProxy(new TcpClientConfig { Host = serverHost, Port = serverPort },
                new TcpServerConfig { Host = "127.0.0.1", Port = listenPort });
            Console.In.ReadToEnd();
            host.Shutdown();
            return 0;
        }
    }
}
