/*
 * Accepts TCP connections on a background async loop and hands them to the caller's thread through
 * a concurrent queue. Start binds and listens, then starts AcceptLoop, which enqueues each
 * accepted socket. Update, polled by the owner, drains the queue and raises OnAcceptNew with a new
 * TcpReactor for each socket. Stop closes the listener, and the loop ends with the resulting
 * exception.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using com.galtaria.foundation.buffer;

namespace com.galtaria.foundation.net
{
    /// <summary>
    /// Listens on EndPoint; Update raises OnAcceptNew with a reactor for each peer accepted since.
    /// </summary>
    public class TcpAcceptor : IAcceptor
    {
        private readonly Guid instanceId = Guid.NewGuid();
        /// <summary>
        /// The accept loop's continuations fill this queue and Update drains it, so it is the only
        /// state the two sides share.
        /// </summary>
        private readonly ConcurrentQueue<Socket> accepted = new ConcurrentQueue<Socket>();
        private Socket listener;

        public EndPoint EndPoint { get; set; }

        public Guid InstanceID
        {
            get { return this.instanceId; }
        }

        public event ParamedDelegate<IReactor> OnAcceptNew;

        public event VoidDelegate OnConnectionBroken;

        public event ParamedDelegate<Exception> OnException;

        public event ParamedDelegate<ByteArray> OnReceive;

        public bool Start()
        {
            try
            {
                this.listener = new Socket(this.EndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                this.listener.Bind(this.EndPoint);
                // Up to 100 pending connections may wait here before AcceptAsync takes them.
                this.listener.Listen(100);
            }
            catch (SocketException err)
            {
                // A bind or listen failure goes to OnException, and Start returns false without
                // starting the loop.
                if (this.OnException != null)
                    this.OnException(err);
                return false;
            }
            AcceptLoop(this.listener);
            return true;
        }

        private async void AcceptLoop(Socket socket)
        {
            try
            {
                while (true)
                {
                    this.accepted.Enqueue(await socket.AcceptAsync());
                }
            }
            catch (Exception)
            {
                // The listener was closed by Stop.
            }
        }

        public void Update()
        {
            Socket socket;
            while (this.accepted.TryDequeue(out socket))
            {
                if (this.OnAcceptNew != null)
                    this.OnAcceptNew(new TcpReactor(socket));
            }
        }

        public bool Stop()
        {
            if (this.listener == null)
                return false;
            this.listener.Close();
            // Clearing the field makes a second Stop return false.
            this.listener = null;
            return true;
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
