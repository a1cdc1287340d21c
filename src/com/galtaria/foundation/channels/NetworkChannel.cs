/*
 * Admits peers from the acceptor as connections keyed by Guid, and pumps the acceptor and every
 * connection from Update, which is called either by the caller or by the channel's own thread.
 * Received packages pass through ReceivePipeline into their connection, and sent ones pass through
 * SendPipeline and leave through the connection's reactor. Every read or change of the shared
 * connection table takes its lock, and loops work on a copy of it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using com.galtaria.foundation.buffer;
using com.galtaria.foundation.net;
using com.galtaria.foundation.threads;
using com.galtaria.foundation.util;

namespace com.galtaria.foundation.channels
{
    /// <summary>
    /// A listening channel: each peer its acceptor takes becomes a connection in the table.
    /// Received packages run through the receive pipeline to their connection; sent ones through
    /// the send pipeline to SendImpl.
    /// </summary>
    public class NetworkChannel : IChannel
    {
        /// <summary>
        /// Filled by HandleAccept and cleared entry by entry by DropConnection, both under a lock
        /// on this dictionary.
        /// </summary>
        private readonly Dictionary<Guid, IConnection> connections = new Dictionary<Guid, IConnection>();

        protected bool _connected;

        protected ThreadEx _hostThread;

        public NetworkChannel()
        {
            // Both pipelines start with no steps, so until steps are added, packages pass through
            // them unchanged. Each connection gets its own SessionPolicy from the factory.
            this.ReceivePipeline = new Pipeline();
            this.SendPipeline = new Pipeline();
            this.SessionFactory = new SessionFactory(() => new SessionPolicy());
        }

        public Dictionary<Guid, IConnection> Connections
        {
            get { return this.connections; }
        }

        public IAcceptor Acceptor { get; set; }

        public IPipeline ReceivePipeline { get; set; }

        public IPipeline SendPipeline { get; set; }

        public IFactory<ISessionPolicy> SessionFactory { get; set; }

        public session.ISessionManagerPolicy SessionManagerPolicy { get; set; }

        public event ParamedDelegate<Exception, string> OnOpenFailed;

        public event ParamedDelegate<Exception> OnException;

        public event ParamedDelegate<IConnection> OnOpen;

        /// <summary>
        /// Starts listening; a channel without an acceptor has nothing to start.
        /// </summary>
        public virtual bool Init()
        {
            // Without an acceptor the channel still counts as started, so RunAsEventLoop goes on
            // to create its thread.
            if (this.Acceptor == null)
                return true;
            this.Acceptor.OnAcceptNew += HandleAccept;
            // Acceptor errors are reported as open failures, with the exception's message as the
            // text.
            this.Acceptor.OnException += err => HandleOpenFailed(err, err.Message);
            return this.Acceptor.Start();
        }

        public virtual bool Start(bool dedicatedThread)
        {
            // Without a dedicated thread, the caller must call Update itself.
            if (!dedicatedThread)
                return Init();
            return RunAsEventLoop();
        }

        /// <summary>
        /// Runs Init, then calls Update on a thread of its own until the channel is closed.
        /// </summary>
        protected bool RunAsEventLoop()
        {
            if (!Init())
                return false;
            this._hostThread = new ThreadEx(() =>
            {
                try
                {
                    return Update();
                }
                catch (Exception err)
                {
                    // An exception from one pass goes to OnException, and the pass still returns
                    // 10, the same delay as a normal pass.
                    if (this.OnException != null)
                        this.OnException(err);
                    return 10;
                }
            });
            this._hostThread.Start();
            return true;
        }

        /// <summary>
        /// Pumps the acceptor and every connection; returns the milliseconds until the next call.
        /// </summary>
        public virtual int Update()
        {
            if (this.Acceptor != null)
                this.Acceptor.Update();
            // Iterating a copy lets HandleAccept and DropConnection change the table while
            // connections are updated.
            foreach (IConnection connection in this.Snapshot())
            {
                connection.Update();
            }
            return 10;
        }

        public virtual void Close()
        {
            // The loop thread is stopped before the acceptor and connections are shut down, and
            // clearing the field makes a later Close skip this step.
            if (this._hostThread != null)
            {
                this._hostThread.Stop();
                this._hostThread = null;
            }
            if (this.Acceptor != null)
                this.Acceptor.Dispose();
            foreach (IConnection connection in this.Snapshot())
            {
                connection.Close();
            }
        }

        public virtual void Dispose()
        {
            Close();
        }

        public bool Send(ByteArray buffer, IConnection target)
        {
            // The send pipeline encodes in reverse step order first, so SendImpl gets the encoded
            // package.
            return SendImpl(target, this.SendPipeline.HandleOutgoingPackage(buffer, target));
        }

        protected virtual bool SendImpl(IConnection target, ByteArray data)
        {
            // Returns false when there is no target, the target has no reactor, or the reactor
            // refuses the data. Sent bytes are counted only after a successful send.
            if (target == null || target.Reactor == null || !target.Reactor.Send(data))
                return false;
            target.UpdateSendBytes(data);
            return true;
        }

        public void HandleIncome(ByteArray buffer, IConnection session)
        {
            this.ReceivePipeline.HandleIncomingPackage(buffer, session);
        }

        public void BroadCast(bool validOnly, ByteArray buffer)
        {
            foreach (IConnection connection in this.Snapshot())
            {
                // With validOnly false, every connection is sent the same buffer; with true,
                // connections whose Valid is false are skipped.
                if (!validOnly || connection.Valid)
                    Send(buffer, connection);
            }
        }

        public virtual IConnection GetConnection(Guid id)
        {
            lock (this.connections)
            {
                IConnection connection;
                this.connections.TryGetValue(id, out connection);
                return connection;
            }
        }

        public virtual EndPoint GetRemoteEndPoint(Guid id)
        {
            IConnection connection = GetConnection(id);
            if (connection == null || connection.Reactor == null)
                return null;
            return connection.Reactor.RemoteEndPoint;
        }

        public virtual bool Disconnect(Guid id)
        {
            IConnection connection = GetConnection(id);
            if (connection == null)
                return false;
            // Only closes the connection and returns true; it does not remove the table entry,
            // which only DropConnection does here.
            connection.Close();
            return true;
        }

        public void DropConnection(NetworkConnection tcpConnection, bool proactive)
        {
            lock (this.connections)
            {
                this.connections.Remove(tcpConnection.Id);
            }
        }

        protected void HandleOpenFailed(Exception err, string message)
        {
            if (this.OnOpenFailed != null)
                this.OnOpenFailed(err, message);
        }

        protected void HandleOpen(IConnection connection)
        {
            if (this.OnOpen != null)
                this.OnOpen(connection);
        }

        private void HandleAccept(IReactor reactor)
        {
            // Each accepted reactor gets a new connection with a fresh policy from SessionFactory.
            NetworkConnection connection = new NetworkConnection(reactor, this, this.SessionFactory.Create());
            // With no manager policy every peer is allowed; otherwise ConnectionAllowed must pass
            // before Verify is even called, and both must pass.
            bool allowed = this.SessionManagerPolicy == null
                || (this.SessionManagerPolicy.ConnectionAllowed(connection) && this.SessionManagerPolicy.Verify(connection));
            if (!allowed || !connection.Start())
            {
                // A refused or unstarted connection is never added to the table and raises no
                // OnOpen; only its reactor is stopped.
                reactor.Stop();
                return;
            }
            lock (this.connections)
            {
                // The connection is in the table before OnOpen handlers run, so they can find it
                // with GetConnection.
                this.connections.Add(connection.Id, connection);
            }
            HandleOpen(connection);
        }

        private List<IConnection> Snapshot()
        {
            lock (this.connections)
            {
                return new List<IConnection>(this.connections.Values);
            }
        }
    }
}
