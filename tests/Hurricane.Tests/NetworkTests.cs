/*
 * Tests the networking layer over real loopback sockets, plus one encoding step that runs without
 * a socket. Each package is a ByteArray whose first HeaderSize bytes are a header and whose UTF-8
 * body follows; Package builds one, Body reads one back on the server side, and ReadPackage reads
 * one off a raw client stream. Every socket test picks a port with FreePort, starts its listener
 * or channel, then polls with WaitFor for the other end's work to show up. Each test stops or
 * disposes whatever it started in a finally block.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Bootstrap;
using com.galtaria.foundation;
using com.galtaria.foundation.buffer;
using com.galtaria.foundation.channels;
using com.galtaria.foundation.net;
using com.galtaria.foundation.protocol;
using NetworkChannels;
using Xunit;

namespace Hurricane.Tests
{
    public class NetworkTests
    {
        /// <summary>
        /// Keeps the bodies of the packages a connection's policy is handed.
        /// </summary>
        private class RecordingPolicy : SessionPolicy
        {
            /// <summary>
            /// Concurrent because the channel hands packages to the policy on its own threads while
            /// the test thread polls Count and reads the queue.
            /// </summary>
            public readonly ConcurrentQueue<string> Bodies = new ConcurrentQueue<string>();

            public override bool HandleProtocol(ByteArray buffer)
            {
                this.Bodies.Enqueue(Body(buffer));
                // Returning true reports the package as handled.
                return true;
            }
        }

        private static ByteArray Package(string body, BufferFlag flag = BufferFlag.NONE)
        {
            ByteArray package = new ByteArray();
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            package.writeBytes(bytes, 0, bytes.Length);
            package.Flag = flag;
            return package;
        }

        private static string Body(ByteArray package)
        {
            // Skips the header, so the result holds only the body text that Package wrote.
            return Encoding.UTF8.GetString(package.Buffer, ByteArray.HeaderSize, package.Length - ByteArray.HeaderSize);
        }

        private static int FreePort()
        {
            // Port 0 makes the OS choose a free port; stopping the listener at once leaves that
            // port free for the channel under test to bind.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void WaitFor(Func<bool> done)
        {
            // Polls up to 500 times at 10 ms, about five seconds in all, and stops early once the
            // condition holds.
            for (int i = 0; i < 500 && !done(); i++)
                Thread.Sleep(10);
            // Checks the condition once more, so a timeout fails the test instead of letting it
            // carry on.
            Assert.True(done());
        }

        private static string ReadPackage(NetworkStream stream)
        {
            byte[] header = ReadExactly(stream, ByteArray.HeaderSize);
            // PackageLength gives the full length read from the header, header included, so the
            // body is that length minus HeaderSize.
            byte[] body = ReadExactly(stream, ByteArray.PackageLength(header, 0) - ByteArray.HeaderSize);
            return Encoding.UTF8.GetString(body);
        }

        private static byte[] ReadExactly(NetworkStream stream, int count)
        {
            byte[] bytes = new byte[count];
            // A reply that never arrives fails after five seconds instead of hanging;
            // Stream.ReadExactly also throws if the stream ends before count bytes.
            stream.ReadTimeout = 5000;
            stream.ReadExactly(bytes, 0, count);
            return bytes;
        }

        /// <summary>
        /// An echo server on loopback that writes back every byte it gets.
        /// </summary>
        private static TcpListener StartEchoServer()
        {
            TcpListener echo = new TcpListener(IPAddress.Loopback, 0);
            echo.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient peer = await echo.AcceptTcpClientAsync();
                    // Copying a peer's stream into itself writes every received byte straight back
                    // to the same client; the task is not awaited, so the loop goes on to accept
                    // the next client.
                    _ = peer.GetStream().CopyToAsync(peer.GetStream());
                }
            });
            return echo;
        }

        private static NetworkChannel Listen(int port, ISessionPolicy policy)
        {
            IdeaApplication.Instance.Initialize();
            // The channel is created by its type's full name, given a server config bound to the
            // chosen loopback port.
            NetworkChannel channel = (NetworkChannel)IdeaApplication.Instance.CreateChannel(typeof(NetworkChannel).FullName,
                new TcpServerConfig { Host = "127.0.0.1", Port = port });
            // Every session the channel opens gets the same policy instance, so one
            // RecordingPolicy sees the packages of all connections.
            channel.SessionFactory = new SessionFactory(() => policy);
            // Start must report success, otherwise the test fails here before any client connects.
            Assert.True(channel.Start(true));
            return channel;
        }

        [Fact]
        public void ProxyRelaysEachClientToTheServerAndBack()
        {
            TcpListener echo = StartEchoServer();
            int port = FreePort();
            TcpProxyHost proxy = new TcpProxyHost();
            // The proxy dials the echo server as its upstream and listens on the free port for
            // clients.
            proxy.StartProxy(new TcpClientConfig { Host = "127.0.0.1", Port = ((IPEndPoint)echo.LocalEndpoint).Port },
                new TcpServerConfig { Host = "127.0.0.1", Port = port });
            try
            {
                using TcpClient first = new TcpClient("127.0.0.1", port);
                using TcpClient second = new TcpClient("127.0.0.1", port);
                // Three rounds that alternate between two clients; each body carries the sender's
                // local endpoint and the round number, so a reply that went to the wrong client or
                // came out of order would not match.
                for (int i = 0; i < 3; i++)
                {
                    foreach (TcpClient client in new[] { first, second })
                    {
                        ByteArray package = Package(client.Client.LocalEndPoint + "#" + i);
                        client.GetStream().Write(package.Buffer, 0, package.Length);
                        Assert.Equal(client.Client.LocalEndPoint + "#" + i, ReadPackage(client.GetStream()));
                    }
                }
            }
            finally
            {
                proxy.Shutdown();
                echo.Stop();
            }
        }

        [Fact]
        public void ConnectorChannelSendsPendingPackagesInOrderAndDisconnectsBothEnds()
        {
            RecordingPolicy serverPolicy = new RecordingPolicy();
            int port = FreePort();
            NetworkChannel server = Listen(port, serverPolicy);
            TcpConnector connector = new TcpConnector { EndPoint = new IPEndPoint(IPAddress.Loopback, port) };
            ConnectorChannel client = new ConnectorChannel(connector);
            IConnection opened = null;
            client.OnOpen += connection => opened = connection;
            try
            {
                // Sent with no connection before the channel starts; the assertion below expects
                // it to reach the server first, ahead of the two packages sent after the open.
                client.Send(Package("before"), null);
                client.Start(true);
                WaitFor(() => opened != null);
                client.Send(Package("after-1"), opened);
                client.Send(Package("after-2"), opened);
                WaitFor(() => serverPolicy.Bodies.Count == 3);
                Assert.Equal(new[] { "before", "after-1", "after-2" }, serverPolicy.Bodies.ToArray());
                Assert.Single(server.Connections);

                // Disconnecting from the client side must also drop the server's only connection,
                // which the next wait checks.
                Assert.True(client.Disconnect(opened.Id));
                WaitFor(() => server.Connections.Count == 0);
                // After the disconnect, either the connector reports itself as no longer connected
                // or its reactor refuses the send.
                Assert.False(connector.Connected && connector.Reactor.Send(Package("late")));
            }
            finally
            {
                server.Dispose();
            }
        }

        [Fact]
        public void ChannelJoinsAPackageThatArrivesInPieces()
        {
            RecordingPolicy policy = new RecordingPolicy();
            int port = FreePort();
            NetworkChannel server = Listen(port, policy);
            try
            {
                using TcpClient socket = new TcpClient("127.0.0.1", port);
                ByteArray package = Package("split across writes");
                // Sends only the first five bytes, then waits 100 ms so the channel has had time
                // to deliver a partial package if it were going to.
                socket.GetStream().Write(package.Buffer, 0, 5);
                Thread.Sleep(100);
                Assert.Empty(policy.Bodies);
                // The rest of the package; exactly one complete body must then come out.
                socket.GetStream().Write(package.Buffer, 5, package.Length - 5);
                WaitFor(() => policy.Bodies.Count == 1);
                Assert.Equal("split across writes", policy.Bodies.Single());
            }
            finally
            {
                server.Dispose();
            }
        }

        [Fact]
        public void EncryptionStepEncryptsFlaggedPackagesOnly()
        {
            EncryptionStep step = new EncryptionStep();
            ByteArray secret = Package("secret body", BufferFlag.NEEDENCRYPTION);

            // A package flagged NEEDENCRYPTION comes back marked ENCRYPTED, and its plain body
            // text must not appear anywhere in the bytes sent.
            ByteArray sent = step.EncodePackage(secret, null);
            Assert.True(BufferHelper.TestFlag(sent.Flag, BufferFlag.ENCRYPTED));
            Assert.DoesNotContain("secret body", Encoding.UTF8.GetString(sent.Buffer, 0, sent.Length));

            ByteArray received = new ByteArray(true);
            // Copies the encrypted bytes into a fresh buffer, as a receiver would get them, before
            // decoding.
            received.writeBytes(sent.Buffer, 0, sent.Length);
            ByteArray decoded = step.DecodePackage(received, null);
            // Decoding must restore the exact original bytes, header included.
            Assert.Equal(secret.Buffer.Take(secret.Length), decoded.Buffer.Take(decoded.Length));

            ByteArray plain = Package("plain body");
            // A package without the flag goes through both directions untouched, as the very same
            // instance.
            Assert.Same(plain, step.EncodePackage(plain, null));
            Assert.Same(plain, step.DecodePackage(plain, null));
        }
    }
}
