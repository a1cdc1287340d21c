using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using com.galtaria.foundation.buffer;

namespace com.galtaria.foundation.net
{
    /// <summary>
    /// One TCP socket. Bytes are received in the background and split into packages by their
    /// header's length; Update raises the packages (a carrier package as the packages it carries)
    /// and the break of the connection.
    /// </summary>
    public class TcpReactor : IReactor
    {
        private readonly Socket socket;
        private readonly Guid instanceId = Guid.NewGuid();
        private readonly EndPoint localEndPoint;
        private readonly EndPoint remoteEndPoint;
        private byte[] received = new byte[8192];
        private int receivedCount;
        private volatile Exception error;
        private volatile bool peerClosed;
        private readonly object sendLock = new object();
        private int stopped;

        public TcpReactor(Socket socket)
        {
            this.socket = socket;
            this.socket.NoDelay = true;
            this.localEndPoint = socket.LocalEndPoint;
            this.remoteEndPoint = socket.RemoteEndPoint;
        }

        public Guid InstanceID
        {
            get { return this.instanceId; }
        }

        public EndPoint LocalEndPoint
        {
            get { return this.localEndPoint; }
        }

        public EndPoint RemoteEndPoint
        {
            get { return this.remoteEndPoint; }
        }

        public int BufferRemainder
        {
            get { return this.receivedCount; }
        }

        public event VoidDelegate OnConnectionBroken;

        public event ParamedDelegate<Exception> OnException;

        public event ParamedDelegate<ByteArray> OnReceive;

        public bool Start()
        {
            Task.Run(ReceiveLoop);
            return true;
        }

        private async Task ReceiveLoop()
        {
            byte[] chunk = new byte[8192];
            try
            {
                int count;
                while ((count = await this.socket.ReceiveAsync(chunk, SocketFlags.None)) > 0)
                {
                    lock (this.socket)
                    {
                        if (this.receivedCount + count > this.received.Length)
                            Array.Resize(ref this.received, Math.Max(this.received.Length * 2, this.receivedCount + count));
                        Buffer.BlockCopy(chunk, 0, this.received, this.receivedCount, count);
                        this.receivedCount += count;
                    }
                }
            }
            catch (Exception err)
            {
                // A socket closed by Stop ends the loop with no error of its own.
                if (Volatile.Read(ref this.stopped) == 0)
                    this.error = err;
            }
            this.peerClosed = true;
        }

        public void Update()
        {
            foreach (ByteArray package in TakePackages())
            {
                if (this.OnReceive != null)
                    this.OnReceive(package);
            }
            Exception err = this.error;
            if (err != null)
            {
                this.error = null;
                if (this.OnException != null)
                    this.OnException(err);
            }
            if (this.peerClosed)
                Stop();
        }

        /// <summary>
        /// Takes every whole package from the received bytes; the rest waits for more.
        /// </summary>
        private List<ByteArray> TakePackages()
        {
            List<ByteArray> packages = new List<ByteArray>();
            lock (this.socket)
            {
                int offset = SplitPackages(this.received, 0, this.receivedCount, packages);
                this.receivedCount -= offset;
                Buffer.BlockCopy(this.received, offset, this.received, 0, this.receivedCount);
            }
            return packages;
        }

        /// <summary>
        /// Adds each whole package in data[offset..end) to packages, a carrier's inner packages in
        /// its place, and returns where the first incomplete package starts.
        /// </summary>
        private static int SplitPackages(byte[] data, int offset, int end, List<ByteArray> packages)
        {
            while (end - offset >= ByteArray.HeaderSize)
            {
                int length = ByteArray.PackageLength(data, offset);
                if (length < ByteArray.HeaderSize || end - offset < length)
                    break;
                ByteArray package = new ByteArray(true);
                package.writeBytes(data, offset, length);
                package.Rewind();
                package.ReadHeader();
                if (BufferHelper.TestFlag(package.Flag, BufferFlag.CARRIER))
                    SplitPackages(data, offset + ByteArray.HeaderSize, offset + length, packages);
                else
                    packages.Add(package);
                offset += length;
            }
            return offset;
        }

        public bool Send(ByteArray byteArray)
        {
            try
            {
                lock (this.sendLock)
                {
                    this.socket.Send(byteArray.Buffer, 0, byteArray.Length, SocketFlags.None);
                }
                return true;
            }
            catch (Exception)
            {
                // The socket is gone: closed here or by the peer.
                return false;
            }
        }

        /// <summary>
        /// Closes the socket and raises the break once, before returning.
        /// </summary>
        public bool Stop()
        {
            if (Interlocked.Exchange(ref this.stopped, 1) == 1)
                return false;
            this.socket.Close();
            if (this.OnConnectionBroken != null)
                this.OnConnectionBroken();
            return true;
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
