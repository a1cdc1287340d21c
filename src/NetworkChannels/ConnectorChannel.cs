/*
 * Runs a client-side channel on top of an IConnector. Init or Start subscribes to the connector's
 * events and calls Connect. When the connected event fires, a NetworkConnection is built on the
 * connector's Reactor, buffered outgoing bytes are flushed and the connection is started. Until
 * then, SendImpl appends data to a pending buffer. Both paths lock the channel object, so a send
 * cannot interleave with the flush. Update drives the connector and then the active connection,
 * and Dispose, Close and Disconnect all end in ShutdownConnector.
 */
using System;
using System.Text;
using com.galtaria.foundation;
using com.galtaria.foundation.net;
using com.galtaria.foundation.log;
using com.galtaria.foundation.channels;
using com.galtaria.foundation.buffer;
using System.Net;
using System.Net.Sockets;
using FeatureSwitches;

namespace NetworkChannels
{
    /// <summary>
    /// 连接频道
    /// </summary>
    sealed class ConnectorChannel : NetworkChannel
    {
        /// <summary>
        /// Set to null by ShutdownConnector, after which Init, Update and GetRemoteEndPoint do
        /// nothing useful.
        /// </summary>
        private IConnector _connector;//连接者

        /// <summary>
        /// Null until something is sent before the link is up. Cleared after HandleConnected
        /// flushes it.
        /// </summary>
        private ByteArray _pendingData;//等待发送的数据

        private IConnection _activeConnection;//当前的这条连接（我们连接别人），即客户端的连接，非网络连接的ID

        /// <summary>
        /// A non-empty value makes Start run the event loop instead of calling Init.
        /// </summary>
        private Guid _sessionId;

        public Guid GetSessionId()
        {
            return _sessionId;
        }

        public void SetSessionId(Guid a)
        {
            _sessionId = a;
        }

        public IConnection GetActiveConnection()
        {
            return _activeConnection;
        }

        public void SetActiveConnection(IConnection a)
        {
            _activeConnection = a;
        }

        public Guid ID
        {
            get
            {
                // Gives Guid.Empty when no connector was supplied or after shutdown.
                return _connector == null ? Guid.Empty : _connector.InstanceID;
            }
        }

        public ConnectorChannel(IConnector connector) :
            base()
        {
            this._connector = connector;
        }

        public ConnectorChannel(IConnector connector, Guid id) :
            base()
        {
            this._connector = connector;
            SetSessionId(id);
        }

        //连接到对方
        public override bool Init()
        {
            if (this._connector == null)
                return false;
            this._connector.OnConnected += HandleConnected;
            this._connector.OnConnectionBroken += HandleConnectionBroken;
            this._connector.OnConnectFailed += HandleConnectFailed;
            this._connector.OnException += HandleException;
            // Handlers are attached before Connect, so events raised from inside Connect still
            // reach this channel.
            return _connector.Connect();
        }

        internal void HandleConnectionBroken()
        {
            LogService.Info(this, FeatureFlags.GetString(65566), new object[0]);
        }

        internal void HandleException(Exception err)
        {
            // Exceptions from the connector are passed on with empty message text.
            HandleOpenFailed(err, string.Empty);
        }

        internal void HandleConnectFailed(Exception err)
        {
            HandleOpenFailed(err, FeatureFlags.GetString(65636));
        }

        //更新连接者
        public override int Update()
        {
            // Returns 10 on every path.
            if (this._connector == null)
                return 10;
            _connector.Update();//调用本身的update
            if (this._activeConnection != null)
            {//调用子对象的update
                this._activeConnection.Update();
            }
            return 10;
        }

        //销毁内部的网络连接
        internal void ShutdownConnector()
        {
            if (this._connector != null)
            {
                // Clearing _connected first sends later SendImpl calls into the pending buffer.
                this._connected = false; 
                this._connector.Dispose();
                this._connector = null;
            }
            // Blocks the calling thread for two seconds even when the connector was already gone.
            System.Threading.Thread.Sleep(2000);
            if (this._hostThread != null)
            {
                this._hostThread.Stop();
                this._hostThread = null;
            }
        }

        private void HandleConnected()
        {
            // When switch 3600 is off, _connected stays false and no connection is created, so
            // sends keep buffering.
            if (FeatureFlags.IsEnabled(3600))
            {
                // Sends from other threads wait until the pending data is flushed, so none is
                // left behind in a buffer that is never sent.
                lock (this)
                {
                    this._connected = true;//接通服务器
                    this._activeConnection = new NetworkConnection(this._connector.Reactor, this, SessionFactory.Create());
                    LogService.Info(this, FeatureFlags.GetString(65684), new object[0]);
                    if (this._pendingData != null)
                    {
                        // The buffered bytes go straight to the Reactor before the connection
                        // starts. They are then dropped so they are not sent twice.
                        this._connector.Reactor.Send(this._pendingData);
                        this._pendingData = null;
                    }
                    if (this._activeConnection.Start())
                    {
                        HandleOpen(this._activeConnection);
                    }
                    else
                    {
                        // _connected and _activeConnection stay set even when Start fails.
                        HandleConnectFailed(new Exception(FeatureFlags.GetString(65740)));
                    }
                }
            }
        }

        public override bool Start(bool isMainThread)
        {
            // The result of Init is ignored, and Start returns true in every case.
            if (GetSessionId() != Guid.Empty || isMainThread)
                RunAsEventLoop();
            else
                Init();

            return true;
        }

        //释放，只杀死了内部连接器
        public override void Dispose()
        {
            ShutdownConnector();
        }

        public override void Close()
        {
            ShutdownConnector();
        }

        protected override bool SendImpl(IConnection connection, ByteArray data)
        {
            lock (this)
            {
                // With switch 3604 on, every send replaces the pending buffer with one holding
                // only this data, even while connected. With it off, connected sends go out
                // directly and the rest accumulate.
                bool resetPending = FeatureFlags.IsEnabled(3604);
                if (!resetPending)
                {//我们的网络连接对象已经与对方建立连接了后
                    if (this._connected)
                    {
                        this._connector.Reactor.Send(data);
                        return true;
                    }
                    LogService.Warn(this, FeatureFlags.GetString(65846), new object[0]);
                }
                if (resetPending || this._pendingData == null)
                {
                    this._pendingData = new ByteArray();
                    this._pendingData.Flag = BufferHelper.SetFlag(this._pendingData.Flag, BufferFlag.CARRIER, true);
                }
                // Two sends of 3 and 5 bytes before connecting leave one 8-byte buffer, which
                // HandleConnected sends in a single Reactor.Send.
                this._pendingData.writeByteArray(data);
                return true;
            }
        }

        public override EndPoint GetRemoteEndPoint(Guid connID)
        {
            // connID is ignored. There is only the connector's single remote end.
            if (this._connector != null && this._connector.Reactor != null)
            {
                return this._connector.Reactor.RemoteEndPoint;
            }
            return null;
        }

        public override bool Disconnect(Guid connID)
        {
            this.ShutdownConnector();
            return true;
        }

        public override IConnection GetConnection(Guid connID)
        {
            // connID is ignored. The result is null until HandleConnected runs.
            return this._activeConnection;
        }
    }
}
