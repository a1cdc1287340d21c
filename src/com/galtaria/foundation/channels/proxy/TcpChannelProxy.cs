using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using com.galtaria.foundation.buffer;
using com.galtaria.foundation.net;
using NetworkChannels;

namespace com.galtaria.foundation.channels.proxy
{
    /// <summary>
    /// Relays each connection of a local channel to the server: one ConnectorChannel a connection,
    /// packages passed both ways, and the close of either end closing the other.
    /// </summary>
    public class TcpChannelProxy
    {
        private readonly IChannel pipeChannel;
        private readonly TcpClientConfig client;
        private readonly ConcurrentDictionary<Guid, ConnectorChannel> relays = new ConcurrentDictionary<Guid, ConnectorChannel>();
        private volatile IPEndPoint serverEndPoint;

        public TcpChannelProxy(IChannel pipeChannel, TcpClientConfig client)
        {
            this.pipeChannel = pipeChannel;
            this.client = client;
        }

        /// <summary>
        /// Resolves the server once; from here until Stop, each new connection gets a relay, which
        /// runs on its own thread.
        /// </summary>
        public void Run()
        {
            this.serverEndPoint = this.client.ToEndPoint();
        }

        public void ConnectNew(IConnection target)
        {
            IPEndPoint server = this.serverEndPoint;
            if (server == null)
            {
                target.Close();
                return;
            }
            Guid id = target.Id;
            TcpConnector connector = IdeaApplication.Instance.NetworkFactory.CreateConnector();
            connector.EndPoint = server;
            ConnectorChannel relay = new ConnectorChannel(connector, id);
            relay.SessionFactory = new SessionFactory(() => new RelayPolicy(this.pipeChannel, id));
            relay.OnOpenFailed += (err, message) => this.pipeChannel.Disconnect(id);
            target.SessionPolicy.OnClose = () => CloseRelay(id);
            this.relays[id] = relay;
            relay.Start(false);
        }

        /// <summary>
        /// Sends a package from a local connection on to the server through its relay.
        /// </summary>
        public void Forward(ByteArray buffer, IConnection source)
        {
            ConnectorChannel relay;
            if (this.relays.TryGetValue(source.Id, out relay))
                relay.Send(buffer, relay.GetConnection(source.Id));
        }

        public void Stop()
        {
            this.serverEndPoint = null;
            Task.WaitAll(this.relays.Keys.Select(CloseRelay).ToArray());
        }

        /// <summary>
        /// A relay's close blocks for a while, so it runs in the background.
        /// </summary>
        private Task CloseRelay(Guid id)
        {
            ConnectorChannel relay;
            if (!this.relays.TryRemove(id, out relay))
                return Task.CompletedTask;
            return Task.Run(relay.Close);
        }

        /// <summary>
        /// The server's side of a relay: its packages go back to the local connection, and its close
        /// closes that connection.
        /// </summary>
        private class RelayPolicy : SessionPolicy
        {
            private readonly IChannel pipeChannel;
            private readonly Guid localId;

            public RelayPolicy(IChannel pipeChannel, Guid localId)
            {
                this.pipeChannel = pipeChannel;
                this.localId = localId;
                this.OnClose = () => pipeChannel.Disconnect(localId);
            }

            public override bool HandleProtocol(ByteArray buffer)
            {
                return this.pipeChannel.Send(buffer, this.pipeChannel.GetConnection(this.localId));
            }
        }
    }
}
