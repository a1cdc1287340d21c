using System;
using Bootstrap;
using com.galtaria.foundation.net;

namespace Hurricane
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length == 4 && args[0] == "proxy")
                return RunProxy(int.Parse(args[1]), args[2], int.Parse(args[3]));
            Console.Error.WriteLine("usage: Hurricane proxy <listen-port> <server-host> <server-port>");
            return 2;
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
