using System;

using System.Net.Sockets;
using System.Net;

using com.galtaria.foundation.buffer;


namespace com.galtaria.foundation.net
{
    /// <summary>
    /// One socket-level endpoint; Send returns false when the bytes could not be queued or written.
    /// </summary>
    public interface IReactor : INetworkWorker , IDisposable
    {
        EndPoint LocalEndPoint { get; }
        EndPoint RemoteEndPoint { get; }

        /// <summary>
        /// Send bytes of stream, return if it is successful.
        /// </summary>
        /// <param name="byteArray"></param>
        /// <returns></returns>
        bool Send( ByteArray byteArray);



        /// <summary>
        /// Bytes still held in the reactor's buffer.
        /// </summary>
        int BufferRemainder { get;}
    }
}
