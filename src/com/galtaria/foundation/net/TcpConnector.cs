/*
 * Opens one outgoing TCP connection without blocking the caller. Connect creates the socket and
 * keeps the pending ConnectAsync task. Update, polled by the owner, does nothing until that task
 * completes. On failure it closes the socket and raises OnConnectFailed; on success it wraps the
 * socket in a TcpReactor, forwards the reactor's break to OnConnectionBroken, and raises
 * OnConnected. Stop drops the pending task and closes through the reactor if there is one,
 * otherwise through the bare socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using com.galtaria.foundation.buffer;

namespace com.galtaria.foundation.net
{
    /// <summary>
    /// Dials EndPoint in the background; Update raises OnConnected, with Reactor on the new
    /// socket, or OnConnectFailed.
    /// </summary>
    public class TcpConnector : IConnector
    {
        private readonly Guid instanceId = Guid.NewGuid();
        private Socket socket;
        private Task connecting;
        private IReactor reactor;

        public EndPoint EndPoint { get; set; }

        public Guid InstanceID
        {
            get { return this.instanceId; }
        }

        public bool Connected
        {
            get { return this.reactor != null; }
        }

        public IReactor Reactor
        {
            get { return this.reactor; }
        }

        public event VoidDelegate OnConnected;

        public event ParamedDelegate<Exception> OnConnectFailed;

        public event VoidDelegate OnConnectionBroken;

        public event ParamedDelegate<Exception> OnException;

        public event ParamedDelegate<ByteArray> OnReceive;

        public bool Connect()
        {
            this.socket = new Socket(this.EndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            // ConnectAsync returns at once, and only Update inspects the task, so no event is
            // raised before Update runs after the task completes.
            this.connecting = this.socket.ConnectAsync(this.EndPoint);
            return true;
        }

        public bool Start()
        {
            return Connect();
        }

        public void Update()
        {
            if (this.connecting == null || !this.connecting.IsCompleted)
                return;
            Task done = this.connecting;
            // The field is cleared before any event is raised, so a completed connect is handled
            // once even if a handler calls Update again.
            this.connecting = null;
            if (done.IsFaulted)
            {
                this.socket.Close();
                if (this.OnConnectFailed != null)
                    this.OnConnectFailed(done.Exception.GetBaseException());
                return;
            }
            // The reactor is created but not started; callers reach it through Reactor and must
            // start it to receive.
            this.reactor = new TcpReactor(this.socket);
            this.reactor.OnConnectionBroken += () =>
            {
                if (this.OnConnectionBroken != null)
                    this.OnConnectionBroken();
            };
            if (this.OnConnected != null)
                this.OnConnected();
        }

        public bool Stop()
        {
            // Dropping the task keeps Update from reporting the result of a connect that is still
            // in flight.
            this.connecting = null;
            if (this.reactor != null)
                return this.reactor.Stop();
            if (this.socket != null)
                this.socket.Close();
            return true;
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
